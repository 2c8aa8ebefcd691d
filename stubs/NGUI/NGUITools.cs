// Stand-in for NGUI 2.x NGUITools: the helpers the game and the other NGUI stand-ins call.
using UnityEngine;

static public class NGUITools
{
	/// <summary>Activate or deactivate the object (and so its children).</summary>
	static public void SetActive (GameObject go, bool state)
	{
		if (go != null) go.SetActive(state);
	}

	/// <summary>Whether the object is active in the hierarchy.</summary>
	static public bool GetActive (GameObject go)
	{
		return go != null && go.activeInHierarchy;
	}

	/// <summary>The component T on the object or on the nearest parent that has one.</summary>
	static public T FindInParents<T> (GameObject go) where T : Component
	{
		if (go == null) return null;
		Transform t = go.transform;
		while (t != null)
		{
			T comp = Peek<T>(t.gameObject);
			if (comp != null) return comp;
			t = t.parent;
		}
		return null;
	}

	/// <summary>
	/// The first component T on the object, or null. Looks without adding: the engine stand-in's
	/// GetComponent fills in a missing component on a blank layout, and a search must not do that.
	/// </summary>
	static internal T Peek<T> (GameObject go) where T : Component
	{
		if (go == null) return null;
		T[] comps = go.GetComponents<T>();
		return comps.Length > 0 ? comps[0] : null;
	}
}
