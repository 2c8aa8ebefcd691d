// Stand-in for NGUI 2.x UITable: lays its children out in rows and columns by their widget
// bounds, sorted by name when asked, and calls onReposition.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The table never keeps its content inside a clipping panel after a layout: this stub has no
/// keepWithinPanel, unlike NGUI 2.x's UITable, whose keepWithinPanel option pulls the laid-out
/// children back within the panel it sits in.
/// </summary>
[AddComponentMenu("NGUI/Interaction/Table")]
public class UITable : MonoBehaviour
{
	public delegate void OnReposition ();

	public enum Direction
	{
		Down,
		Up,
	}

	/// <summary>Children per row; 0 puts every child in one row.</summary>
	public int columns = 0;
	public Direction direction = Direction.Down;
	public Vector2 padding = Vector2.zero;
	public bool sorted = false;
	public bool hideInactive = true;
	public bool repositionNow = false;
	public OnReposition onReposition;

	bool mStarted = false;

	void Start ()
	{
		mStarted = true;
		Reposition();
	}

	void Update ()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	/// <summary>Lay the children out now (or at Start if the table has not started).</summary>
	public void Reposition ()
	{
		if (!mStarted)
		{
			repositionNow = true;
			return;
		}
		Transform myTrans = transform;
		List<Transform> children = new List<Transform>();

		for (int i = 0; i < myTrans.childCount; ++i)
		{
			Transform child = myTrans.GetChild(i);
			if (child != null && (!hideInactive || child.gameObject.activeInHierarchy)) children.Add(child);
		}
		if (sorted) children.Sort(delegate (Transform a, Transform b) { return string.CompareOrdinal(a.name, b.name); });

		int cols = (columns > 0) ? columns : children.Count;
		int rows = (cols > 0) ? (children.Count + cols - 1) / cols : 0;
		Vector3[] mins = new Vector3[children.Count];
		Vector3[] maxs = new Vector3[children.Count];
		float[] colWidth = new float[Mathf.Max(cols, 1)];
		float[] rowHeight = new float[Mathf.Max(rows, 1)];

		for (int i = 0; i < children.Count; ++i)
		{
			Transform t = children[i];
			if (!NGUIMath.CalculateRelativeWidgetBounds(t, t, out mins[i], out maxs[i])) { mins[i] = Vector3.zero; maxs[i] = Vector3.zero; }
			Vector3 s = t.localScale;
			mins[i] = new Vector3(mins[i].x * s.x, mins[i].y * s.y, 0f);
			maxs[i] = new Vector3(maxs[i].x * s.x, maxs[i].y * s.y, 0f);
			int x = i % cols, y = i / cols;
			colWidth[x] = Mathf.Max(colWidth[x], maxs[i].x - mins[i].x);
			rowHeight[y] = Mathf.Max(rowHeight[y], maxs[i].y - mins[i].y);
		}

		for (int i = 0; i < children.Count; ++i)
		{
			int x = i % cols, y = i / cols;
			float xOffset = padding.x, yOffset = padding.y;
			for (int c = 0; c < x; ++c) xOffset += colWidth[c] + padding.x * 2f;
			for (int r = 0; r < y; ++r) yOffset += rowHeight[r] + padding.y * 2f;

			Transform t = children[i];
			Vector3 pos = t.localPosition;
			pos.x = xOffset - mins[i].x;
			pos.y = (direction == Direction.Down) ? -yOffset - maxs[i].y : yOffset - mins[i].y;
			t.localPosition = pos;
		}

		if (onReposition != null) onReposition();
	}
}
