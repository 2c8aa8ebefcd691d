// Stand-in for NGUI 2.x UISlider: a 0..1 value; a change (or ForceUpdate) sends
// eventReceiver.functionName with the value. A drag moves the value with the finger.
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Slider")]
public class UISlider : MonoBehaviour
{
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";

	[SerializeField] float rawValue = 1f;

	public float sliderValue
	{
		get { return rawValue; }
		set { Set(value, false); }
	}

	/// <summary>Apply the value again and notify even if it did not change.</summary>
	public void ForceUpdate () { Set(rawValue, true); }

	/// <summary>
	/// A drag from the thumb: the value follows the finger along the slider's width, which NGUI
	/// takes from its box collider when no foreground is set (a blank layout's is one unit wide).
	/// </summary>
	void OnDrag (Vector2 delta)
	{
		BoxCollider box = collider as BoxCollider;
		if (enabled && box != null && box.size.x > 0f) Set(rawValue + delta.x / box.size.x, false);
	}

	void Set (float input, bool force)
	{
		float val = Mathf.Clamp01(input);

		if (force || rawValue != val)
		{
			rawValue = val;
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
				eventReceiver.SendMessage(functionName, val, SendMessageOptions.DontRequireReceiver);
		}
	}
}
