/*
 * Destroys its GameObject once the attached particle system and its children stop being alive, or
 * as soon as the component is disabled.
 */
using UnityEngine;

public class EffectItem : MonoBehaviour {
	private ParticleSystem mEffobj;
	
	void Start() {
		mEffobj = base.gameObject.GetComponent<ParticleSystem>();
	}
	
	void Update() {
		if (mEffobj != null) {
			if (mEffobj.IsAlive(true) == false) {
				mEffobj = null;
				Destroy(base.gameObject);
			}
		}
	}
	
	void OnDisable() {
		Destroy(base.gameObject);
	}
}
