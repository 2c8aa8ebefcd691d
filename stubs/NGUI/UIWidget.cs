// Stand-in for NGUI 2.x UIWidget: the base of every drawn element. Holds color, alpha, pivot,
// depth and texture; nothing is drawn.
using UnityEngine;

public abstract class UIWidget : MonoBehaviour
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mDepth = 0;
	[SerializeField] protected Material mMat;
	[SerializeField] protected Texture mTex;

	protected bool mChanged = true;

	public Color color
	{
		get { return mColor; }
		set { if (mColor != value) { mColor = value; mChanged = true; } }
	}

	public float alpha
	{
		get { return mColor.a; }
		set { Color c = mColor; c.a = value; color = c; }
	}

	public Pivot pivot
	{
		get { return mPivot; }
		set { if (mPivot != value) { mPivot = value; mChanged = true; } }
	}

	public int depth
	{
		get { return mDepth; }
		set { if (mDepth != value) { mDepth = value; mChanged = true; } }
	}

	public virtual Material material
	{
		get { return mMat; }
		set { if (mMat != value) { mMat = value; mChanged = true; } }
	}

	/// <summary>The texture drawn: the one set on the widget, else the material's.</summary>
	public virtual Texture mainTexture
	{
		get { if (mTex != null) return mTex; Material mat = material; return (mat != null) ? mat.mainTexture : null; }
		set { if (mTex != value) { mTex = value; mChanged = true; } }
	}

	public void MarkAsChanged () { mChanged = true; }

	/// <summary>
	/// Size of the widget in its own space before its scale: NGUI 2 widgets are one unit square and
	/// take their pixel size from localScale. Labels override this with their text size.
	/// </summary>
	public virtual Vector2 relativeSize { get { return Vector2.one; } }

	/// <summary>Corners of the widget in its own space, placed around its pivot.</summary>
	public void GetLocalRect (out Vector2 lo, out Vector2 hi)
	{
		Vector2 size = relativeSize;
		int p = (int)mPivot;
		float px = (p % 3) * 0.5f;          // 0 left, 0.5 centre, 1 right
		float py = (p / 3) * 0.5f;          // 0 top, 0.5 middle, 1 bottom
		lo = new Vector2(-px * size.x, -(1f - py) * size.y);
		hi = new Vector2((1f - px) * size.x, py * size.y);
	}
}
