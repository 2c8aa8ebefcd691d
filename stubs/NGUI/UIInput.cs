// Stand-in for NGUI 2.x UIInput: an editable text shown through its label. Typing comes from the
// touch keyboard as on the device (UICamera.Type): the whole text, cut to maxChars.
using UnityEngine;

[AddComponentMenu("NGUI/UI/Input (Basic)")]
public class UIInput : MonoBehaviour
{
	public UILabel label;
	public int maxChars = 0;
	public string caratChar = "|";

	string mText = "";
	string mDefaultText = "";
	bool mDoInit = true;
	bool mSelected = false;

	/// <summary>The text typed in; setting it shows it on the label.</summary>
	public string text
	{
		get
		{
			if (mDoInit) Init();
			return mText;
		}
		set
		{
			if (mDoInit) Init();
			mText = value ?? "";
			UpdateLabel();
		}
	}

	void Awake ()
	{
		if (mDoInit) Init();
	}

	void Init ()
	{
		mDoInit = false;
		if (label == null) label = GetComponentInChildren<UILabel>();

		if (label == null)
		{
			// On a blank layout the input gets the child "Label" that NGUI's input prefab has.
			GameObject child = Host.PadChild(gameObject, "Label");
			if (child != null) label = child.GetComponent<UILabel>();
		}
		if (label != null) mDefaultText = label.text;
	}

	void OnSelect (bool isSelected)
	{
		if (mDoInit) Init();
		if (label == null || !enabled) return;
		mSelected = isSelected;
		UpdateLabel();
	}

	/// <summary>The touch keyboard's text came in: it replaces the text, cut to maxChars.</summary>
	public void OnKeyboardText (string keyboardText)
	{
		if (mDoInit) Init();
		string s = keyboardText ?? "";
		if (maxChars > 0 && s.Length > maxChars) s = s.Substring(0, maxChars);

		if (mText != s)
		{
			mText = s;
			UpdateLabel();
			SendMessage("OnInputChanged", this, SendMessageOptions.DontRequireReceiver);
		}
	}

	void UpdateLabel ()
	{
		if (label == null) return;
		string s = mText;
		if (string.IsNullOrEmpty(s) && !mSelected) s = mDefaultText;
		label.text = mSelected ? s + caratChar : s;
	}
}
