// Stand-in for NGUI 2.x UILabel: holds the text, font and effect color; the game's patched
// textWidth is a plain estimate from the text.
using UnityEngine;

[AddComponentMenu("NGUI/UI/Label")]
public class UILabel : UIWidget
{
	[SerializeField] UIFont mFont;
	[SerializeField] string mText = "";
	[SerializeField] Color mEffectColor = Color.black;
	[SerializeField] bool mEncoding = true;     // [RRGGBB] and [-] in the text are colors, not text

	public UIFont font
	{
		get { return mFont; }
		set { if (mFont != value) { mFont = value; mChanged = true; } }
	}

	public string text
	{
		get { return mText; }
		set
		{
			if (string.IsNullOrEmpty(value)) { if (!string.IsNullOrEmpty(mText)) mText = ""; mChanged = true; }
			else if (mText != value) { mText = value; mChanged = true; }
		}
	}

	public Color effectColor
	{
		get { return mEffectColor; }
		set { if (mEffectColor != value) { mEffectColor = value; mChanged = true; } }
	}

	/// <summary>
	/// Text size in units of the font size: a wide (CJK) character is one unit, any other half a
	/// unit; the width is the widest line, the height the number of lines.
	/// </summary>
	public override Vector2 relativeSize
	{
		get
		{
			float widest = 0f, line = 0f;
			int lines = 1;
			string s = mText;

			for (int i = 0; i < s.Length; ++i)
			{
				char c = s[i];

				if (c == '\n') { ++lines; line = 0f; continue; }

				if (mEncoding && c == '[')
				{
					if (i + 2 < s.Length && s[i + 1] == '-' && s[i + 2] == ']') { i += 2; continue; }
					if (i + 7 < s.Length && s[i + 7] == ']' && IsHex(s, i + 1, 6)) { i += 7; continue; }
				}
				line += (c >= 0x2E80) ? 1f : 0.5f;
				if (line > widest) widest = line;
			}
			return new Vector2(widest, lines);
		}
	}

	/// <summary>The game's patch: the width of the text in pixels (text size times the label's scale).</summary>
	public int textWidth
	{
		get { return Mathf.RoundToInt(relativeSize.x * transform.localScale.x); }
	}

	static bool IsHex (string s, int start, int count)
	{
		for (int i = start; i < start + count; ++i)
		{
			char c = s[i];
			if (!((c >= '0' && c <= '9') || (c >= 'a' && c <= 'f') || (c >= 'A' && c <= 'F'))) return false;
		}
		return true;
	}
}
