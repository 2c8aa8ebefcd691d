// Stand-in for NGUI 2.x UIPanel: the clipping rectangle and alpha of a group of widgets.
using UnityEngine;

[AddComponentMenu("NGUI/UI/Panel")]
public class UIPanel : MonoBehaviour
{
	public enum Clipping
	{
		None,
		HardClip,
		AlphaClip,
		SoftClip,
	}

	[SerializeField] Clipping mClipping = Clipping.None;
	[SerializeField] Vector4 mClipRange = Vector4.zero;
	[SerializeField] Vector2 mClipSoftness = new Vector2(40f, 40f);
	[SerializeField] float mAlpha = 1f;

	public Clipping clipping { get { return mClipping; } set { mClipping = value; } }

	/// <summary>Clipping rectangle in the panel's space: x, y = centre, z, w = width, height.</summary>
	public Vector4 clipRange { get { return mClipRange; } set { mClipRange = value; } }

	public Vector2 clipSoftness { get { return mClipSoftness; } set { mClipSoftness = value; } }

	public float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }

	/// <summary>
	/// The offset that brings the content bounds (min, max, in the panel's space) back over the
	/// clipping rectangle. Zero when the panel does not clip.
	/// </summary>
	public Vector3 CalculateConstrainOffset (Vector2 min, Vector2 max)
	{
		if (mClipRange.z <= 0f || mClipRange.w <= 0f) return Vector3.zero;
		float hx = mClipRange.z * 0.5f;
		float hy = mClipRange.w * 0.5f;
		Vector2 minArea = new Vector2(mClipRange.x - hx, mClipRange.y - hy);
		Vector2 maxArea = new Vector2(mClipRange.x + hx, mClipRange.y + hy);

		if (mClipping == Clipping.SoftClip)
		{
			minArea.x += mClipSoftness.x; minArea.y += mClipSoftness.y;
			maxArea.x -= mClipSoftness.x; maxArea.y -= mClipSoftness.y;
		}
		Vector2 offset = NGUIMath.ConstrainRect(min, max, minArea, maxArea);
		return new Vector3(offset.x, offset.y, 0f);
	}
}
