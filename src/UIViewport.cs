/*
 * Each late update, fits this camera's viewport to the screen rectangle between two world markers,
 * as the source camera sees them; the source defaults to the main camera.
 */
using UnityEngine;

[AddComponentMenu("NGUI/UI/Viewport Camera")]
[ExecuteInEditMode]
[RequireComponent( typeof( Camera ) )]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	Camera mCam;

	void Start ()
	{
		mCam = camera;
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);
			// Screen y grows upward, so br.y is the origin; e.g. tl.y 600 and br.y 200 on an
			// 800-pixel screen give height 0.5 and orthographic size 0.5 × fullSize.
			Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height,
							(br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);
			float aspect = fullSize * rect.height;
			
			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != aspect) mCam.orthographicSize = aspect;
		}
	}
}
