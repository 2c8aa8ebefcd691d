// Stand-in for NGUI 2.x UIButtonColor: tints the tween target on hover and press with a TweenColor,
// back to its own color afterwards. UIButton (in src) derives from it.
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Button Color")]
public class UIButtonColor : MonoBehaviour
{
	public GameObject tweenTarget;
	public Color hover = new Color(0.6f, 1f, 0.2f, 1f);
	public Color pressed = Color.grey;
	public float duration = 0.2f;

	protected Color mColor = Color.white;
	protected bool mStarted = false;
	protected bool mHighlighted = false;

	/// <summary>The color the target has when it is neither hovered nor pressed.</summary>
	public Color defaultColor
	{
		get { Start(); return mColor; }
		set { Start(); mColor = value; }
	}

	protected void Start ()
	{
		if (!mStarted)
		{
			mStarted = true;
			Init();
		}
	}

	protected virtual void OnEnable ()
	{
		if (mStarted && mHighlighted) OnHover(UICamera.IsHighlighted(gameObject));
	}

	protected void OnDisable ()
	{
		if (mStarted && tweenTarget != null)
		{
			TweenColor tc = NGUITools.Peek<TweenColor>(tweenTarget);
			if (tc != null)
			{
				tc.color = mColor;
				tc.enabled = false;
			}
		}
	}

	protected void Init ()
	{
		if (tweenTarget == null) tweenTarget = gameObject;
		UIWidget widget = tweenTarget.GetComponentInChildren<UIWidget>();
		if (widget != null) mColor = widget.color;
		OnEnable();
	}

	protected virtual void OnPress (bool isPressed)
	{
		if (enabled)
		{
			Start();
			TweenColor.Begin(tweenTarget, duration, isPressed ? pressed : (UICamera.IsHighlighted(gameObject) ? hover : mColor));
		}
	}

	protected virtual void OnHover (bool isOver)
	{
		if (enabled)
		{
			Start();
			TweenColor.Begin(tweenTarget, duration, isOver ? hover : mColor);
			mHighlighted = isOver;
		}
	}
}
