// Stand-in for NGUI 2.x UIDraggablePanel: a clipped panel whose content is moved by moving the
// panel and shifting its clipRange the other way, with the game's patched SimulateDrag.
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
[AddComponentMenu("NGUI/Interaction/Draggable Panel")]
public class UIDraggablePanel : MonoBehaviour
{
	/// <summary>Which axes the content moves along (x, y); z is not used.</summary>
	public Vector3 scale = Vector3.one;

	/// <summary>Where ResetPosition puts the content: 0 = left/top edge, 1 = right/bottom edge.</summary>
	public Vector2 relativePositionOnReset = Vector2.zero;

	public bool restrictWithinPanel = true;
	public UIScrollBar horizontalScrollBar;
	public UIScrollBar verticalScrollBar;

	Transform mTrans;
	UIPanel mPanel;

	public UIPanel panel { get { Init(); return mPanel; } }

	void Awake () { Init(); }

	void Init ()
	{
		if (mPanel != null) return;
		mTrans = transform;
		mPanel = NGUITools.Peek<UIPanel>(gameObject);
		if (mPanel == null) mPanel = gameObject.AddComponent<UIPanel>();
	}

	/// <summary>Bounds of the content in the panel's space; false when there is no widget.</summary>
	bool GetBounds (out Vector3 min, out Vector3 max)
	{
		Init();
		return NGUIMath.CalculateRelativeWidgetBounds(mTrans, mTrans, out min, out max);
	}

	public bool shouldMoveVertically
	{
		get
		{
			Vector3 min, max;
			if (!GetBounds(out min, out max)) return false;
			float size = max.y - min.y;
			if (mPanel.clipping == UIPanel.Clipping.SoftClip) size += mPanel.clipSoftness.y * 2f;
			return size > mPanel.clipRange.w;
		}
	}

	/// <summary>Move the content by "relative": the panel moves, the clipping rectangle moves back.</summary>
	public void MoveRelative (Vector3 relative)
	{
		Init();
		mTrans.localPosition += relative;
		Vector4 cr = mPanel.clipRange;
		cr.x -= relative.x;
		cr.y -= relative.y;
		mPanel.clipRange = cr;
		UpdateScrollbars(false);
	}

	/// <summary>Bring the content back over the clipping rectangle if it was moved past its edge.</summary>
	public void RestrictWithinBounds (bool instant)
	{
		Vector3 min, max;
		if (!GetBounds(out min, out max)) return;
		Vector3 constraint = mPanel.CalculateConstrainOffset(min, max);
		if (constraint.magnitude > 0.001f) MoveRelative(constraint);
	}

	/// <summary>
	/// The game's patch: drag the content by delta as a touch would (along the panel's axes), then
	/// keep it within bounds. A zero delta only re-fits the content after the list changed.
	/// </summary>
	public void SimulateDrag (Vector3 delta)
	{
		MoveRelative(new Vector3(delta.x * scale.x, delta.y * scale.y, 0f));
		if (restrictWithinPanel) RestrictWithinBounds(true);
	}

	/// <summary>
	/// Put the content at a relative position: x 0..1 from left to right, y 0..1 from top to bottom.
	/// With updateScrollbars the scroll bars follow; otherwise the panel itself moves.
	/// </summary>
	public void SetDragAmount (float x, float y, bool updateScrollbars)
	{
		Vector3 min, max;
		if (!GetBounds(out min, out max)) return;
		Vector4 cr = mPanel.clipRange;
		float hx = cr.z * 0.5f;
		float hy = cr.w * 0.5f;
		float left = min.x + hx;
		float right = max.x - hx;
		float bottom = min.y + hy;
		float top = max.y - hy;

		if (mPanel.clipping == UIPanel.Clipping.SoftClip)
		{
			left -= mPanel.clipSoftness.x;
			right += mPanel.clipSoftness.x;
			bottom -= mPanel.clipSoftness.y;
			top += mPanel.clipSoftness.y;
		}

		float ox = Mathf.Lerp(left, right, x);
		float oy = Mathf.Lerp(top, bottom, y);

		if (!updateScrollbars)
		{
			Vector3 pos = mTrans.localPosition;
			if (scale.x != 0f) pos.x += cr.x - ox;
			if (scale.y != 0f) pos.y += cr.y - oy;
			mTrans.localPosition = pos;
		}
		if (scale.x != 0f) cr.x = ox;
		if (scale.y != 0f) cr.y = oy;
		mPanel.clipRange = cr;

		if (updateScrollbars) UpdateScrollbars(false);
	}

	/// <summary>Move the content back to relativePositionOnReset.</summary>
	public void ResetPosition ()
	{
		SetDragAmount(relativePositionOnReset.x, relativePositionOnReset.y, false);
		SetDragAmount(relativePositionOnReset.x, relativePositionOnReset.y, true);
	}

	/// <summary>Set the scroll bars to where the clipping rectangle is over the content.</summary>
	public void UpdateScrollbars (bool recalculateBounds)
	{
		if (horizontalScrollBar == null && verticalScrollBar == null) return;
		Vector3 min, max;
		if (!GetBounds(out min, out max)) return;
		Vector4 cr = mPanel.clipRange;

		if (horizontalScrollBar != null)
		{
			float free = (max.x - min.x) - cr.z;
			horizontalScrollBar.scrollValue = (free > 0f) ? ((cr.x - cr.z * 0.5f) - min.x) / free : 0f;
		}
		if (verticalScrollBar != null)
		{
			float free = (max.y - min.y) - cr.w;
			verticalScrollBar.scrollValue = (free > 0f) ? (max.y - (cr.y + cr.w * 0.5f)) / free : 0f;
		}
	}
}
