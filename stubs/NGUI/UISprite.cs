// Stand-in for NGUI 2.x UISprite: a sprite from an atlas, by name, with a fill amount.
using UnityEngine;

[AddComponentMenu("NGUI/UI/Sprite")]
public class UISprite : UIWidget
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName = "";
	[SerializeField] float mFillAmount = 1f;

	UIAtlas.Sprite mSprite;

	public UIAtlas atlas
	{
		get { return mAtlas; }
		set { if (mAtlas != value) { mAtlas = value; mSprite = null; mChanged = true; } }
	}

	public string spriteName
	{
		get { return mSpriteName; }
		set
		{
			if (string.IsNullOrEmpty(value)) { if (!string.IsNullOrEmpty(mSpriteName)) { mSpriteName = ""; mSprite = null; mChanged = true; } }
			else if (mSpriteName != value) { mSpriteName = value; mSprite = null; mChanged = true; }
		}
	}

	/// <summary>
	/// The atlas entry for spriteName. Art that is not there is a blank sprite of that name with
	/// NGUI's default one-unit rectangles, as missing art is blank everywhere in these stand-ins.
	/// </summary>
	public UIAtlas.Sprite sprite
	{
		get
		{
			if (mSprite == null || mSprite.name != mSpriteName)
			{
				mSprite = (mAtlas != null) ? mAtlas.GetSprite(mSpriteName) : null;
				if (mSprite == null) { mSprite = new UIAtlas.Sprite(); mSprite.name = mSpriteName; }
			}
			return mSprite;
		}
	}

	/// <summary>How much of the sprite is shown, 0 to 1 (filled sprites).</summary>
	public float fillAmount
	{
		get { return mFillAmount; }
		set { float val = Mathf.Clamp01(value); if (mFillAmount != val) { mFillAmount = val; mChanged = true; } }
	}
}
