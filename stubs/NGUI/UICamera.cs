// Stand-in for NGUI 2.x UICamera: the event state NGUI keeps (current touch, last hit, the game's
// patched isHitObj) and Notify. There is no screen to raycast, so the host delivers taps, drags
// and typing through Click, Press/Drag/Release and Type, which send the messages NGUI's camera sends.
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("NGUI/UI/Camera")]
[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
	/// <summary>One mouse button or finger and what it is over, pressing and dragging.</summary>
	public class MouseOrTouch
	{
		public Vector2 pos;
		public GameObject current;
		public GameObject pressed;
		public bool dragStarted = false;
	}

	static List<UICamera> mList = new List<UICamera>();

	/// <summary>The touch being handled (the last one after a tap).</summary>
	static public MouseOrTouch currentTouch = new MouseOrTouch();

	/// <summary>The last raycast hit on a UI object.</summary>
	static public RaycastHit lastHit;

	/// <summary>The game's patch: whether the current touch is on a UI object (the 3D scene ignores it then).</summary>
	static public bool isHitObj = false;

	/// <summary>The camera that saw the current touch.</summary>
	static public Camera currentCamera = null;

	/// <summary>The object the mouse is over; touches never hover.</summary>
	static public GameObject hoveredObject;

	void Awake () { mList.Add(this); }

	void OnDestroy () { mList.Remove(this); }

	/// <summary>Whether the object is the one highlighted (hovered).</summary>
	static public bool IsHighlighted (GameObject go)
	{
		return hoveredObject != null && hoveredObject == go;
	}

	/// <summary>Send funcName(obj) to the object's scripts, as NGUI sends every event.</summary>
	static public void Notify (GameObject go, string funcName, object obj)
	{
		if (NGUITools.GetActive(go)) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// A tap on the object, as NGUI's camera delivers it on a touch screen: a press (Press), then
	/// OnPress(false) and OnClick. Without an enabled collider (a disabled UIButton) nothing is hit
	/// and false is returned, as a finger would not reach it.
	/// </summary>
	static public bool Click (GameObject go)
	{
		if (!Press(go)) return false;
		Release();
		return true;
	}

	/// <summary>
	/// A finger put down on the object: the touch ray hits the object's collider (currentTouch,
	/// lastHit, isHitObj), then OnPress(true). On a blank layout an object under a draggable panel
	/// is a row of the list and carries what the real layout's rows carry, a UIDragPanelContents
	/// (a slider excepted). False when nothing is hit.
	/// </summary>
	static public bool Press (GameObject go)
	{
		if (!NGUITools.GetActive(go)) return false;
		if (Host.IsPadded(go) && NGUITools.Peek<UISlider>(go) == null && NGUITools.FindInParents<UIDraggablePanel>(go) != null)
			go.GetComponent<UIDragPanelContents>();
		RaycastHit hit;
		if (!HitOn(go, out hit)) return false;
		UICamera cam = FindCameraFor(go);
		currentCamera = (cam != null) ? cam.camera : null;

		MouseOrTouch touch = new MouseOrTouch();
		if (currentCamera != null)
		{
			Vector3 sp = currentCamera.WorldToScreenPoint(go.transform.position);
			touch.pos = new Vector2(sp.x, sp.y);
		}
		touch.current = go;
		touch.pressed = go;
		currentTouch = touch;
		lastHit = hit;
		isHitObj = true;

		Notify(go, "OnPress", true);
		return true;
	}

	/// <summary>The pressed finger moves by delta (screen pixels): OnDrag(delta) to the pressed object.</summary>
	static public void Drag (Vector2 delta)
	{
		MouseOrTouch touch = currentTouch;
		if (touch.pressed == null) return;
		touch.pos += delta;
		touch.dragStarted = true;
		Notify(touch.pressed, "OnDrag", delta);
	}

	/// <summary>The finger lifts: OnPress(false), then OnClick unless it was dragged, as NGUI sends no click after a drag.</summary>
	static public void Release ()
	{
		MouseOrTouch touch = currentTouch;
		GameObject go = touch.pressed;
		if (go == null) return;
		Notify(go, "OnPress", false);
		if (!touch.dragStarted && touch.pressed == touch.current) Notify(go, "OnClick", null);

		touch.pressed = null;
		isHitObj = false;
	}

	/// <summary>
	/// Typing into an input, as on the device: the input is selected, the touch keyboard's text
	/// becomes its text (UIInput.OnKeyboardText), and it is deselected.
	/// </summary>
	static public void Type (GameObject go, string text)
	{
		if (go == null) return;
		// On a blank layout the object typed into is the input the real layout has there.
		UIInput input = Host.IsPadded(go) ? go.GetComponent<UIInput>() : NGUITools.Peek<UIInput>(go);
		Notify(go, "OnSelect", true);
		if (input != null) input.OnKeyboardText(text);
		Notify(go, "OnSelect", false);
	}

	/// <summary>The UICamera whose object is above go, else any UICamera.</summary>
	static UICamera FindCameraFor (GameObject go)
	{
		UICamera cam = NGUITools.FindInParents<UICamera>(go);
		if (cam != null) return cam;
		foreach (UICamera c in mList) if (c != null) return c;
		return null;
	}

	/// <summary>The touch ray's hit on the object's collider: the pointer is put on it for the raycast.</summary>
	static bool HitOn (GameObject go, out RaycastHit hit)
	{
		hit = new RaycastHit();
		Collider col = go.collider;
		GameObject before = Host.PointerTarget;
		Host.PointerTarget = go;
		bool ok = col != null && Physics.Raycast(new Ray(Vector3.zero, Vector3.forward), out hit);
		Host.PointerTarget = before;
		return ok;
	}
}
