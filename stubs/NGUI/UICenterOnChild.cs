// Stand-in for NGUI 2.x UICenterOnChild: springs the draggable panel above it so that one child
// sits in the middle of the clipped area, then calls onFinished; with the game's patched
// ReCenter(Transform).
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Center On Child")]
public class UICenterOnChild : MonoBehaviour
{
	public float springStrength = 8f;
	public SpringPanel.OnFinished onFinished;

	UIDraggablePanel mDrag;
	GameObject mCenteredObject;

	/// <summary>The child the panel was last centred on.</summary>
	public GameObject centeredObject { get { return mCenteredObject; } }

	void OnEnable () { Recenter(); }

	/// <summary>Centre on the active child nearest to the middle of the clipped area.</summary>
	public void Recenter ()
	{
		if (mDrag == null) mDrag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
		if (mDrag == null) return;
		Transform panelTrans = mDrag.transform;
		Vector4 cr = mDrag.panel.clipRange;
		Vector3 centre = new Vector3(cr.x, cr.y, 0f);
		Transform closest = null;
		float min = float.MaxValue;

		for (int i = 0, imax = transform.childCount; i < imax; ++i)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeInHierarchy) continue;
			Vector3 p = NGUIMath.ToRoot(t, panelTrans, Vector3.zero);
			p.z = 0f;
			float d = (p - centre).sqrMagnitude;
			if (d < min) { min = d; closest = t; }
		}
		if (closest != null) ReCenter(closest);
	}

	/// <summary>
	/// The game's patch: centre the panel on the given child. The panel springs there over the next
	/// frames and onFinished is called when it arrives; without a draggable panel above, it is
	/// called at once.
	/// </summary>
	public void ReCenter (Transform target)
	{
		mCenteredObject = (target != null) ? target.gameObject : null;
		if (mDrag == null) mDrag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);

		if (mDrag == null || target == null)
		{
			if (onFinished != null) onFinished();
			return;
		}
		Transform panelTrans = mDrag.transform;
		Vector4 cr = mDrag.panel.clipRange;
		Vector3 p = NGUIMath.ToRoot(target, panelTrans, Vector3.zero);
		Vector3 offset = new Vector3((p.x - cr.x) * mDrag.scale.x, (p.y - cr.y) * mDrag.scale.y, 0f);
		SpringPanel.Begin(mDrag.gameObject, panelTrans.localPosition - offset, springStrength).onFinished = onFinished;
	}
}
