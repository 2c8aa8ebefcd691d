/*
 * Marks a collider's object with the touch point that Com_AvgCam reports on release.
 */
using UnityEngine;

public class Com_HomeModeTouchPos : MonoBehaviour 
{
	public ETouchPoint mTouchPoint;
}
