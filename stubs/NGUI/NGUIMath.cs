// Stand-in for NGUI 2.x NGUIMath: widget bounds relative to a parent, plainly (positions and
// scales, no rotation), and the rectangle constraint the draggable panel uses.
using UnityEngine;

static public class NGUIMath
{
	/// <summary>A point in t's local space, expressed in root's local space.</summary>
	static public Vector3 ToRoot (Transform t, Transform root, Vector3 p)
	{
		while (t != null && t != root)
		{
			Vector3 s = t.localScale;
			p = new Vector3(p.x * s.x, p.y * s.y, p.z * s.z) + t.localPosition;
			t = t.parent;
		}
		return p;
	}

	/// <summary>
	/// Bounds of every active widget under child, in root's local space. False when there is none.
	/// </summary>
	static public bool CalculateRelativeWidgetBounds (Transform root, Transform child, out Vector3 min, out Vector3 max)
	{
		min = Vector3.zero;
		max = Vector3.zero;
		bool found = false;
		UIWidget[] widgets = child.GetComponentsInChildren<UIWidget>();

		foreach (UIWidget w in widgets)
		{
			Vector2 lo, hi;
			w.GetLocalRect(out lo, out hi);
			Vector3 a = ToRoot(w.transform, root, new Vector3(lo.x, lo.y, 0f));
			Vector3 b = ToRoot(w.transform, root, new Vector3(hi.x, hi.y, 0f));

			if (!found)
			{
				min = Vector3.Min(a, b);
				max = Vector3.Max(a, b);
				found = true;
			}
			else
			{
				min = Vector3.Min(min, Vector3.Min(a, b));
				max = Vector3.Max(max, Vector3.Max(a, b));
			}
		}
		return found;
	}

	/// <summary>
	/// The offset that moves the rectangle (minRect, maxRect) inside the area (minArea, maxArea);
	/// content larger than the area only has to cover it.
	/// </summary>
	static public Vector2 ConstrainRect (Vector2 minRect, Vector2 maxRect, Vector2 minArea, Vector2 maxArea)
	{
		Vector2 offset = Vector2.zero;
		float contentX = maxRect.x - minRect.x;
		float contentY = maxRect.y - minRect.y;
		float areaX = maxArea.x - minArea.x;
		float areaY = maxArea.y - minArea.y;

		if (contentX > areaX) { float diff = contentX - areaX; minArea.x -= diff; maxArea.x += diff; }
		if (contentY > areaY) { float diff = contentY - areaY; minArea.y -= diff; maxArea.y += diff; }

		if (minRect.x < minArea.x) offset.x += minArea.x - minRect.x;
		if (maxRect.x > maxArea.x) offset.x -= maxRect.x - maxArea.x;
		if (minRect.y < minArea.y) offset.y += minArea.y - minRect.y;
		if (maxRect.y > maxArea.y) offset.y -= maxRect.y - maxArea.y;
		return offset;
	}
}
