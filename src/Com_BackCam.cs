/*
 * Destroys this object at startup when the screen aspect ratio exactly matches 600:400.
 */
using UnityEngine;

public class Com_BackCam : MonoBehaviour {
	void Awake () {
		float aBaseRatio = (600f / 400f);
		float aRatio = Screen.width / (float)Screen.height;
		if(Mathf.Abs(aRatio - aBaseRatio) <= float.Epsilon) {
			Destroy(gameObject);
		}
	}
}
