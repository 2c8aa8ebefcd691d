// Stand-in for NGUI 2.x UITweener: the base of the tweens. Steps its factor each frame (after the
// delay), samples the subclass, and when a one-shot play ends calls onFinished and sends
// callWhenFinished to eventReceiver.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method
	{
		Linear,
		EaseIn,
		EaseOut,
		EaseInOut,
		BounceIn,
		BounceOut,
	}

	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	public delegate void OnFinished (UITweener tween);

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public float delay = 0f;
	public float duration = 1f;
	public int tweenGroup = 0;
	public GameObject eventReceiver;
	public string callWhenFinished;
	public OnFinished onFinished;

	bool mStarted = false;
	float mDelayLeft = 0f;
	float mAmountPerDelta = 1f;
	float mFactor = 0f;

	/// <summary>Factor change per second: 1 / duration, negative when playing in reverse.</summary>
	public float amountPerDelta
	{
		get
		{
			float apd = (duration > 0f) ? 1f / duration : 1000f;
			return (mAmountPerDelta < 0f) ? -apd : apd;
		}
	}

	/// <summary>How far the tween is, 0 to 1.</summary>
	public float tweenFactor { get { return mFactor; } }

	public AnimationOrTween.Direction direction
	{
		get { return (mAmountPerDelta < 0f) ? AnimationOrTween.Direction.Reverse : AnimationOrTween.Direction.Forward; }
	}

	void Update ()
	{
		float delta = Time.deltaTime;

		if (!mStarted)
		{
			mStarted = true;
			mDelayLeft = delay;
		}
		if (mDelayLeft > 0f)
		{
			mDelayLeft -= delta;
			if (mDelayLeft > 0f) return;
			delta = -mDelayLeft;
		}

		mAmountPerDelta = amountPerDelta;
		mFactor += mAmountPerDelta * delta;

		if (style == Style.Loop)
		{
			if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f)
			{
				mFactor = 1f - (mFactor - Mathf.Floor(mFactor));
				mAmountPerDelta = -mAmountPerDelta;
			}
			else if (mFactor < 0f)
			{
				mFactor = -mFactor;
				mFactor -= Mathf.Floor(mFactor);
				mAmountPerDelta = -mAmountPerDelta;
			}
		}

		if (style == Style.Once && (mFactor > 1f || mFactor < 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);

			// Disabled first, so a callback may play the tween again.
			if ((mFactor == 1f && mAmountPerDelta > 0f) || (mFactor == 0f && mAmountPerDelta < 0f)) enabled = false;
			if (onFinished != null) onFinished(this);
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
		}
		else Sample(mFactor, false);
	}

	/// <summary>Apply the tween at the given factor, eased by the method.</summary>
	public void Sample (float factor, bool isFinished)
	{
		float val = Mathf.Clamp01(factor);

		if (method == Method.EaseIn) val = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - val));
		else if (method == Method.EaseOut) val = Mathf.Sin(0.5f * Mathf.PI * val);
		else if (method == Method.EaseInOut) val = val - Mathf.Sin(val * 2f * Mathf.PI) / (2f * Mathf.PI);
		else if (method == Method.BounceIn) val = 1f - Bounce(1f - val);
		else if (method == Method.BounceOut) val = Bounce(val);

		OnUpdate(val, isFinished);
	}

	static float Bounce (float val)
	{
		if (val < 0.363636f) return 7.5685f * val * val;
		if (val < 0.727272f) { val -= 0.545454f; return 7.5625f * val * val + 0.75f; }
		if (val < 0.909090f) { val -= 0.818181f; return 7.5625f * val * val + 0.9375f; }
		val -= 0.9545454f;
		return 7.5625f * val * val + 0.984375f;
	}

	/// <summary>Play forward or in reverse from where the tween is.</summary>
	public void Play (bool forward)
	{
		mAmountPerDelta = Mathf.Abs(amountPerDelta);
		if (!forward) mAmountPerDelta = -mAmountPerDelta;
		enabled = true;
	}

	/// <summary>Go back to the start of the current direction (and start the delay again).</summary>
	public void Reset ()
	{
		mStarted = false;
		mFactor = (mAmountPerDelta < 0f) ? 1f : 0f;
		Sample(mFactor, false);
	}

	/// <summary>Play in the other direction.</summary>
	public void Toggle ()
	{
		if (mFactor > 0f) mAmountPerDelta = -amountPerDelta;
		else mAmountPerDelta = Mathf.Abs(amountPerDelta);
		enabled = true;
	}

	abstract protected void OnUpdate (float factor, bool isFinished);

	/// <summary>Get or add the tween T on the object and start it from its beginning.</summary>
	static public T Begin<T> (GameObject go, float duration) where T : UITweener
	{
		T comp = NGUITools.Peek<T>(go);
		if (comp == null) comp = go.AddComponent<T>();
		comp.mStarted = false;
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.mAmountPerDelta = Mathf.Abs(comp.mAmountPerDelta);
		comp.style = Style.Once;
		comp.enabled = true;
		return comp;
	}
}
