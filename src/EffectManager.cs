/*
 * Spawns effect prefabs by id as children of a target, with zeroed local position and rotation and
 * unit scale, and gives each an EffectItem so it removes itself when done. The Transform overload
 * uses an already preloaded object and does nothing if that object is absent. The GameObject
 * overload loads through RMS and attaches the effect when the load callback runs.
 */
using UnityEngine;

public class EffectManager {
	public static void PlayEft(int effId, Transform t) {
		string eftName = GFunction.GetEffectName(effId);
		
		Object obj = RMSPreLoadMgr.GetResObj(eftName);
		
		if (obj != null) {
			GameObject go = Object.Instantiate(obj) as GameObject;
			go.AddComponent<EffectItem>();
			go.transform.parent = t;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			go.transform.localEulerAngles = Vector3.zero;
		}
	}

	public static void PlayEft(int effId, GameObject gObj) {
		string eftName = GFunction.GetEffectName(effId);
		
		RMS.Inst.LoadEx(eftName, delegate(Object obj) {
			GameObject go = Object.Instantiate(obj) as GameObject;
			go.AddComponent<EffectItem>();
			go.transform.parent = gObj.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			go.transform.localEulerAngles = Vector3.zero;
		});
	}
	
	public static void EndEft(int effId, GameObject gObj) {
		if (gObj != null) {
			// Unity names instantiated copies with a "(Clone)" suffix, which is how a spawned
			// effect is found again; only the first match is destroyed.
			string eftName = GFunction.GetEffectName(effId) + "(Clone)";
			
			GameObject chgObj = GameObjectUtil.FindChildGameObjectByName(gObj, eftName);
			
			if (chgObj != null) {
				Object.DestroyImmediate(chgObj);
			}
		}
	}
	
	public static bool IsEftPlaying(int effId, GameObject gObj) {
		if (gObj != null) {
			string eftName = GFunction.GetEffectName(effId) + "(Clone)";
			
			GameObject chgObj = GameObjectUtil.FindChildGameObjectByName(gObj, eftName);
			
			return (chgObj != null);
		}
		
		return false;
	}
}
