// Stand-in for NGUI 2.x UICheckbox: a checked flag with radio groups; a change notifies
// onStateChange and eventReceiver.functionName. With the game's patched onCheckedClick, called on
// every click with the new state and this checkbox's GameObject.
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Checkbox")]
public class UICheckbox : MonoBehaviour
{
	public delegate void OnStateChange (bool state);

	/// <summary>The game's patch: the click callback's shape.</summary>
	public delegate void OnCheckedClick (bool isChecked, GameObject go);

	public UISprite checkSprite;
	public bool startsChecked = true;
	public Transform radioButtonRoot;
	public bool optionCanBeNone = false;
	public GameObject eventReceiver;
	public string functionName = "OnActivate";
	public OnStateChange onStateChange;

	/// <summary>The game's patch: called after each click toggled (or, in a radio group, checked) the box.</summary>
	public OnCheckedClick onCheckedClick;

	bool mChecked = true;
	bool mStarted = false;

	/// <summary>
	/// Whether the box is checked. In a radio group a started box cannot be unchecked directly
	/// (unless optionCanBeNone); checking it unchecks the others of its group.
	/// </summary>
	public bool isChecked
	{
		get { return mChecked; }
		set { if (radioButtonRoot == null || value || optionCanBeNone || !mStarted) Set(value); }
	}

	void Awake ()
	{
		if (checkSprite != null) checkSprite.alpha = startsChecked ? 1f : 0f;
	}

	void Start ()
	{
		if (eventReceiver == null) eventReceiver = gameObject;
		mChecked = !startsChecked;
		mStarted = true;
		Set(startsChecked);
	}

	void OnClick ()
	{
		if (!enabled) return;
		isChecked = !isChecked;
		if (onCheckedClick != null) onCheckedClick(mChecked, gameObject);
	}

	void Set (bool state)
	{
		if (!mStarted)
		{
			mChecked = state;
			startsChecked = state;
			if (checkSprite != null) checkSprite.alpha = state ? 1f : 0f;
		}
		else if (mChecked != state)
		{
			if (radioButtonRoot != null && state)
			{
				UICheckbox[] cbs = radioButtonRoot.GetComponentsInChildren<UICheckbox>(true);

				for (int i = 0, imax = cbs.Length; i < imax; ++i)
				{
					UICheckbox cb = cbs[i];
					if (cb != this && cb.radioButtonRoot == radioButtonRoot) cb.Set(false);
				}
			}

			mChecked = state;
			if (checkSprite != null) checkSprite.alpha = mChecked ? 1f : 0f;

			if (onStateChange != null) onStateChange(mChecked);
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
				eventReceiver.SendMessage(functionName, mChecked, SendMessageOptions.DontRequireReceiver);
		}
	}
}
