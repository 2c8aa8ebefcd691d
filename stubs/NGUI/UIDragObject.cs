// Stand-in for NGUI 2.x UIDragObject: a drag on this object moves the target transform.
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Drag Object")]
public class UIDragObject : MonoBehaviour
{
	public Transform target;
	public Vector3 scale = Vector3.one;

	void OnDrag (Vector2 delta)
	{
		if (enabled && target != null)
			target.localPosition += new Vector3(delta.x * scale.x, delta.y * scale.y, 0f);
	}
}
