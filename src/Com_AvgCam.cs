/*
 * Raycasts from this camera when a touch begins in home mode and keeps the hit object, then on
 * release sends that object's Com_HomeModeTouchPos point to UI012_AvgMode. When nothing usable was
 * hit, it sends None and disables itself. StartCountDown arms a timer that does the same once
 * ENABLE_TIME game seconds pass.
 */
using UnityEngine;

public class Com_AvgCam : MonoBehaviour {
	const int ENABLE_TIME = 15;

	Camera mCam;
	GameObject mHitObj;
	Vector2 mStartPos;
	uint mStartTime=0;

	void Awake () {
		mCam = gameObject.GetComponent<Camera>();
	}

	void Update () {
		UpdateEnableTime();
		if(Input.touchCount > 0) {
			if(Input.touches[0].phase == TouchPhase.Began) {
				mStartPos = Input.touches[0].position;
				Down ();
			}
			else if(Input.touches[0].phase == TouchPhase.Ended) {
				Up ();
				mStartPos = Vector2.zero;
			}
		}
	}

	void Up() {
		// A null hit object means the raycast missed or the touch began outside home mode.
		if(!mHitObj) { NoTouchAndDisable(); mHitObj = null; return; }
		if(!GFunction.ChkIsHomeMode()) return;
		Com_HomeModeTouchPos aPos = mHitObj.GetComponent<Com_HomeModeTouchPos>();
		if(!aPos) { NoTouchAndDisable(); mHitObj = null; return; }
		ETouchPoint aTouchPoint = aPos.mTouchPoint;
		MonoSingleton<UI012_AvgMode>.Inst.HomeModeTouch(aTouchPoint);
		mHitObj = null;
	}
	
	void Down() {
		if(!GFunction.ChkIsHomeMode()) { mHitObj = null; return; } 
		mHitObj = GetHitObj(mStartPos);
	}

	GameObject GetHitObj(Vector2 pos) {
		RaycastHit aHit;
		Ray aRay = mCam.ScreenPointToRay(pos);
		if(Physics.Raycast(aRay, out aHit)) {
			return aHit.transform.gameObject;
		}
		return null;
	}

	void UpdateEnableTime() {
		// A start time of 0 means no countdown; the <= check keeps the unsigned subtraction from
		// wrapping, e.g. start 100, now 115 gives 15 and disables.
		if((mStartTime != 0) && mStartTime <= GData.mGame_Sec) {
			if((GData.mGame_Sec - mStartTime) >= ENABLE_TIME) {
				NoTouchAndDisable(); 
				mHitObj = null;
			}
		}
	}

	void NoTouchAndDisable() {
		MonoSingleton<UI012_AvgMode>.Inst.HomeModeTouch(ETouchPoint.None);
		mStartTime = 0;
		enabled = false;
	}

	public void StartCountDown() {
		mStartTime = GData.mGame_Sec;
	}
}
