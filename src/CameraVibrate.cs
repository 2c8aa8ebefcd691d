/*
 * Shakes an object's local rotation for a set time by jumping to a random small offset from its
 * starting angles each frame. When time is up it restores the angles, calls the optional callback
 * once with its stored argument, and removes itself. SetDuration must run before the first Update,
 * since a zero duration makes the component destroy itself at once.
 */
using UnityEngine;

public class CameraVibrate : MonoBehaviour {
	private float mTimeDuration;
	private Vector3 mOriAngles = Vector3.zero;
	private float mDt;
	private System.Action<int> mFuncCallBack;
	private int mFuncPra1;

	void Start() {
		// Captured once in Start. Every shake offset is taken from these angles, so offsets never
		// add up between frames.
		mOriAngles = new Vector3(base.gameObject.transform.localRotation.eulerAngles.x,
			                    base.gameObject.transform.localRotation.eulerAngles.y,
								base.gameObject.transform.localRotation.eulerAngles.z);
	}
	
	void Update() {
		if (mTimeDuration != 0) {
			if (GFunction.ChkTimeOut(ref mDt, Time.deltaTime, mTimeDuration) == true) {
				if (mFuncCallBack != null) {
					mFuncCallBack(mFuncPra1);
					mFuncCallBack = null;
				}

				mTimeDuration = 0;
				base.gameObject.transform.localEulerAngles = new Vector3(mOriAngles.x, mOriAngles.y, mOriAngles.z);
				Destroy(this);
			}
			else {
				UpdateVibrate();
			}
		}
		else {
			Destroy(this);
		}
	}
	
	private void UpdateVibrate() {
		// The remainder picks one of eight offsets: one degree along x or y, or half a degree
		// along both.
		int rIdx = GData.mRandomSeed.Next(0xFFFF) % 8;
		
		switch(rIdx) {
			case 1:
				base.gameObject.transform.localEulerAngles = new Vector3(mOriAngles.x - 1f, mOriAngles.y, mOriAngles.z);
				break;
			case 2:
				base.gameObject.transform.localEulerAngles = new Vector3(mOriAngles.x + 1f, mOriAngles.y, mOriAngles.z);
				break;
			case 5:
				base.gameObject.transform.localEulerAngles = new Vector3(mOriAngles.x, mOriAngles.y - 1f, mOriAngles.z);
				break;
			case 4:
				base.gameObject.transform.localEulerAngles = new Vector3(mOriAngles.x, mOriAngles.y + 1f, mOriAngles.z);
				break;
			case 0:
				base.gameObject.transform.localEulerAngles = new Vector3(mOriAngles.x + 0.5f, mOriAngles.y + 0.5f, mOriAngles.z);
				break;
			case 7:
				base.gameObject.transform.localEulerAngles = new Vector3(mOriAngles.x - 0.5f, mOriAngles.y - 0.5f, mOriAngles.z);
				break;
			case 3:
				base.gameObject.transform.localEulerAngles = new Vector3(mOriAngles.x + 0.5f, mOriAngles.y - 0.5f, mOriAngles.z);
				break;
			case 6:
				base.gameObject.transform.localEulerAngles = new Vector3(mOriAngles.x - 0.5f, mOriAngles.y + 0.5f, mOriAngles.z);
				break;
		}
	}

	public void SetDuration(float timeDuration, System.Action<int> funcCallBack, int funcPra1) {
		// Zero or negative durations fall back to 0.2 s.
		if (timeDuration > 0) {
			mTimeDuration = timeDuration;
		}
		else {
			mTimeDuration = 0.2f;
		}

		mFuncCallBack = funcCallBack;
		mFuncPra1 = funcPra1;
	}
}
