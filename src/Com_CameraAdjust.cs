/*
 * Fits the attached camera's viewport to a 1.5 aspect ratio by shrinking and centering its rect,
 * then removes this component.
 */
using UnityEngine;

public class Com_CameraAdjust : MonoBehaviour {
	// Use this for initialization
	void Start () {
		float aBaseRatio = (600f / 400f); 
		float aRatio = Screen.width / (float)Screen.height;
		float aDstX = 0f; float aDstY = 0f;
		float aDstWidth = 1f; float aDstHeight = 1f;
		if(aRatio > aBaseRatio) {
			// E.g. 1920x1080 (1.78): width 1.5/1.78≈0.84 and X≈0.08 leave side bars.
			aDstWidth = aBaseRatio / aRatio;
			aDstX = (1f - aDstWidth) / 2f;
		}
		if(aBaseRatio > aRatio) {
			aDstHeight = aRatio / aBaseRatio;
			aDstY = (1f - aDstHeight) / 2f;
		}
		gameObject.GetComponent<Camera>().rect = new Rect(aDstX, aDstY, aDstWidth, aDstHeight);
		Destroy(this);
	}
}
