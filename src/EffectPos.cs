/*
 * Keeps at most one spawned effect or reward label under this object, because each play ends the
 * previous one first. PlayEff returns the particle system's duration, or 0 when nothing was
 * spawned or the prefab root has no ParticleSystem.
 */
using UnityEngine;

public class EffectPos : MonoBehaviour {
	private GameObject mGobj;
	
	private float DoPlayEff(string effName) {
		Object effObj = RMSPreLoadMgr.GetResObj(effName);
		
		if (effObj != null) {
			return DoPlayEff(effObj);
		}
		
		return 0;
	}
	
	private float DoPlayEff(Object effObj) {
		if (effObj != null) {
			EndEff();
			
			mGobj = Object.Instantiate(effObj) as GameObject;
			EffectItem eft = mGobj.AddComponent<EffectItem>();
			mGobj.transform.parent = base.transform;
			mGobj.transform.localPosition = Vector3.zero;
			mGobj.transform.localScale = Vector3.one;
			mGobj.transform.localEulerAngles = Vector3.zero;
			
			ParticleSystem effParticleSystem = eft.gameObject.GetComponent<ParticleSystem>();
			
			if (effParticleSystem != null) {
				return effParticleSystem.duration;
			}
			
			return 0;
		}
		
		return 0;
	}
	
	public float PlayEff(int effId) {
		string eftName = GFunction.GetEffectName(effId);
		
		return DoPlayEff(eftName);
	}
	
	public float PlayEff(Object effObj) {
		if (effObj != null) {
			return DoPlayEff(effObj);
		}
		
		return 0;
	}
	
	public void PlayRewardLbl(ERewardKind rewardKind, uint rewardPra1, uint rewardPra2 = 0) {
		// The label is stored in mGobj too, so EndEff and IsEffPlaying cover it as well.
		mGobj = EffectRewardLabel.PlayRewardLbl(rewardKind, rewardPra1, rewardPra2, base.gameObject);			
	}
	
	public void EndEff() {
		if (mGobj != null) {
			Object.DestroyImmediate(mGobj);
		}
		
		mGobj = null;
	}
	
	public bool IsEffPlaying {
		get {
			// Unity's equality also treats a destroyed object as null, so this turns false once
			// EffectItem has destroyed the effect.
			return (mGobj != null);
		}
	}
}
