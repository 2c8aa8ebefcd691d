// Stand-in for NGUI 2.x UIButtonTween: on its trigger (or Play) plays the UITweeners on the tween
// target and hands them the finish callbacks; with no tween there, the callbacks come at once.
using UnityEngine;
using AnimationOrTween;

/// <summary>
/// Play gathers the target's tweens of tweenGroup, activating the target first only under
/// EnableThenPlay; Update, when disableWhenFinished is set, deactivates the target once all those
/// tweens stopped in that direction.
/// </summary>
[AddComponentMenu("NGUI/Interaction/Button Tween")]
public class UIButtonTween : MonoBehaviour
{
	public GameObject tweenTarget;
	public int tweenGroup = 0;
	public Trigger trigger = Trigger.OnClick;
	public Direction playDirection = Direction.Forward;
	public bool resetOnPlay = false;
	public EnableCondition ifDisabledOnPlay = EnableCondition.DoNothing;
	public DisableCondition disableWhenFinished = DisableCondition.DoNotDisable;
	public bool includeChildren = false;
	public GameObject eventReceiver;
	public string callWhenFinished;
	public UITweener.OnFinished onFinished;

	UITweener[] mTweens;
	bool mStarted = false;

	void Start ()
	{
		mStarted = true;
		if (tweenTarget == null) tweenTarget = gameObject;
	}

	void OnHover (bool isOver)
	{
		if (enabled && (trigger == Trigger.OnHover || (trigger == Trigger.OnHoverTrue && isOver) || (trigger == Trigger.OnHoverFalse && !isOver))) Play(isOver);
	}

	void OnPress (bool isPressed)
	{
		if (enabled && (trigger == Trigger.OnPress || (trigger == Trigger.OnPressTrue && isPressed) || (trigger == Trigger.OnPressFalse && !isPressed))) Play(isPressed);
	}

	void OnClick ()
	{
		if (enabled && trigger == Trigger.OnClick) Play(true);
	}

	void OnDoubleClick ()
	{
		if (enabled && trigger == Trigger.OnDoubleClick) Play(true);
	}

	void OnSelect (bool isSelected)
	{
		if (enabled && (trigger == Trigger.OnSelect || (trigger == Trigger.OnSelectTrue && isSelected) || (trigger == Trigger.OnSelectFalse && !isSelected))) Play(true);
	}

	void OnActivate (bool isActive)
	{
		if (enabled && (trigger == Trigger.OnActivate || (trigger == Trigger.OnActivateTrue && isActive) || (trigger == Trigger.OnActivateFalse && !isActive))) Play(isActive);
	}

	void Update ()
	{
		if (disableWhenFinished == DisableCondition.DoNotDisable || mTweens == null) return;
		bool isFinished = true;
		bool properDirection = true;

		foreach (UITweener tw in mTweens)
		{
			if (tw == null || tw.tweenGroup != tweenGroup) continue;
			if (tw.enabled) { isFinished = false; break; }
			if ((int)tw.direction != (int)disableWhenFinished) { properDirection = false; break; }
		}

		if (isFinished)
		{
			if (properDirection) NGUITools.SetActive(tweenTarget, false);
			mTweens = null;
		}
	}

	/// <summary>Play the target's tweens forward (or per playDirection).</summary>
	public void Play (bool forward)
	{
		if (!mStarted) Start();
		GameObject go = (tweenTarget == null) ? gameObject : tweenTarget;

		if (!NGUITools.GetActive(go))
		{
			if (ifDisabledOnPlay != EnableCondition.EnableThenPlay) return;
			NGUITools.SetActive(go, true);
		}

		mTweens = includeChildren ? go.GetComponentsInChildren<UITweener>() : go.GetComponents<UITweener>();
		bool played = false;
		if (playDirection == Direction.Reverse) forward = !forward;

		foreach (UITweener tw in mTweens)
		{
			if (tw.tweenGroup != tweenGroup) continue;
			played = true;
			if (playDirection == Direction.Toggle) tw.Toggle();
			else tw.Play(forward);
			if (resetOnPlay) tw.Reset();
			tw.onFinished = onFinished;

			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			{
				tw.eventReceiver = eventReceiver;
				tw.callWhenFinished = callWhenFinished;
			}
		}

		// NGUI calls neither callback when there is no tween and only deactivates the target; here
		// both fire, and a target whose tweens all belong to other groups counts as having none.
		if (!played)
		{
			// Nothing to play: the tween is over at once.
			if (disableWhenFinished != DisableCondition.DoNotDisable) NGUITools.SetActive(tweenTarget, false);
			if (onFinished != null) onFinished(null);
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
				eventReceiver.SendMessage(callWhenFinished, null, SendMessageOptions.DontRequireReceiver);
		}
	}
}
