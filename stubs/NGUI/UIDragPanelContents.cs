// Stand-in for NGUI 2.x UIDragPanelContents: a drag on this object drags the draggable panel above it.
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Drag Panel Contents")]
public class UIDragPanelContents : MonoBehaviour
{
	public UIDraggablePanel draggablePanel;

	void OnDrag (Vector2 delta)
	{
		if (!enabled) return;
		if (draggablePanel == null) draggablePanel = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
		if (draggablePanel != null) draggablePanel.SimulateDrag(new Vector3(delta.x, delta.y, 0f));
	}
}
