using UnityEngine;

/// <summary>
/// This class is shared by both UIButton and UIImageButton.
/// Her you can table a lot of common functionality that has been so far duplicated between the two.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Button")]
public class UIButton : UIButtonColor
{
	public Color disabledColor = Color.grey;

	protected override void OnEnable ()
	{
		// A disabled button snaps to disabledColor on enable instead of running the normal enable
		// path.
		if (isEnabled) base.OnEnable();
		else UpdateColor(false, true);
	}

	protected override void OnHover (bool isOver)
	{
		// Hover and press are ignored while disabled, so the greyed color is not overwritten.
		if (isEnabled) base.OnHover(isOver);
	}

	protected override void OnPress (bool isPressed)
	{
		if (isEnabled) base.OnPress(isPressed);
	}

	/// <summary>
	/// Whether the button is currently enabled. Disabled buttons have their collider turned off and their sprite greyed out.
	/// </summary>
	public bool isEnabled { get { Collider col = collider; return col && col.enabled; }
		// Without a collider the setter does nothing; the color updates only when the state
		// actually changes.
		set { Collider col = collider; if (!(bool)col) return; if (col.enabled != value) { col.enabled = value; UpdateColor(value, false); } } }

	/// <summary>
	/// Update the button color tweener.
	/// </summary>

	public void UpdateColor (bool shouldBeEnabled, bool immediate)
	{
		if (tweenTarget)
		{
			Color c = shouldBeEnabled ? defaultColor : disabledColor;
			TweenColor tc = TweenColor.Begin(tweenTarget, 0.15f, c);
			// Immediate mode applies the final color and stops the tween, skipping the 0.15 s
			// fade.
			if (immediate) { tc.color = c; tc.enabled = false; }
		}
	}
}
