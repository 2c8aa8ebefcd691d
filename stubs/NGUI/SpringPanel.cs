// Stand-in for NGUI 2.x SpringPanel: moves a draggable panel to a target position over a few
// frames (the clipRange follows), then calls onFinished.
using UnityEngine;

/// <summary>
/// Eases localPosition toward target, shifting clipRange back by each step, then calls onFinished.
/// </summary>
[RequireComponent(typeof(UIPanel))]
[AddComponentMenu("NGUI/Internal/Spring Panel")]
public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished ();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	UIPanel mPanel;
	Transform mTrans;
	float mThreshold = 0f;
	UIDraggablePanel mDrag;

	void Start ()
	{
		mTrans = transform;
		mPanel = NGUITools.Peek<UIPanel>(gameObject);
		mDrag = NGUITools.Peek<UIDraggablePanel>(gameObject);
	}

	void Update ()
	{
		if (mTrans == null) Start();
		Vector3 before = mTrans.localPosition;
		if (mThreshold == 0f) mThreshold = (target - before).magnitude * 0.005f;

		// Uses Time.deltaTime, so time scale applies, unlike NGUI, whose spring steps by real
		// time.
		Vector3 after = Vector3.Lerp(before, target, Mathf.Clamp01(strength * Time.deltaTime));
		bool done = false;

		if (mThreshold >= (after - target).magnitude)
		{
			after = target;
			done = true;
		}
		mTrans.localPosition = after;

		Vector3 offset = after - before;
		if (mPanel != null)
		{
			Vector4 cr = mPanel.clipRange;
			cr.x -= offset.x;
			cr.y -= offset.y;
			mPanel.clipRange = cr;
		}
		if (mDrag != null) mDrag.UpdateScrollbars(false);

		if (done)
		{
			enabled = false;
			if (onFinished != null) onFinished();
		}
	}

	/// <summary>Start (or retarget) the spring on the object.</summary>
	static public SpringPanel Begin (GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = NGUITools.Peek<SpringPanel>(go);
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.mThreshold = 0f;
		sp.enabled = true;
		return sp;
	}
}
