// Stand-in for NGUI 2.x UIAnchor: the camera an object is anchored to; nothing is positioned
// (there is no screen).
using UnityEngine;

[AddComponentMenu("NGUI/UI/Anchor")]
public class UIAnchor : MonoBehaviour
{
	public Camera uiCamera = null;
}
