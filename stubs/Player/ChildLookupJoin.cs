// Part of the Unity player stand-in: joins the game's recursive child lookup to the engine's blank layouts.
using System.Collections.Generic;
using HarmonyLib;
using UnityEngine;

namespace Player
{
	/// <summary>
	/// GameObjectUtil.FindChildGameObjectByName walks the children of an object by enumeration,
	/// where a blank placeholder layout cannot see which name is wanted. When the whole lookup
	/// finds nothing, the child is made at the top of the blank layout searched (the object asked,
	/// or the nearest blank layout below it, e.g. a screen's layout under its screen object), as a
	/// lookup by path makes it.
	/// </summary>
	public static class ChildLookupJoin
	{
		[System.ThreadStatic]
		private static int sDepth;

		public static void Apply()
		{
			Harmony harmony = new Harmony("player.childlookup");
			harmony.Patch(typeof(GameObjectUtil).GetMethod("FindChildGameObjectByName"),
				prefix: new HarmonyMethod(typeof(ChildLookupJoin).GetMethod("Enter")),
				finalizer: new HarmonyMethod(typeof(ChildLookupJoin).GetMethod("Leave")));
		}

		public static void Enter()
		{
			sDepth++;
		}

		/// <summary>Only the outermost call of the recursion pads, so the child lands under the object asked.</summary>
		public static void Leave(GameObject g, string name, ref GameObject __result)
		{
			sDepth--;
			if (sDepth == 0 && __result == null && g != null)
			{
				GameObject layout = NearestBlankLayout(g);
				if (layout != null)
				{
					__result = Host.PadChild(layout, name);
				}
			}
		}

		/// <summary>The object itself if blank, else the first blank object below it, breadth first.</summary>
		private static GameObject NearestBlankLayout(GameObject g)
		{
			Queue<Transform> queue = new Queue<Transform>();
			queue.Enqueue(g.transform);
			while (queue.Count > 0)
			{
				Transform t = queue.Dequeue();
				if (Host.IsPadded(t.gameObject))
				{
					return t.gameObject;
				}
				foreach (Transform child in t)
				{
					queue.Enqueue(child);
				}
			}
			return null;
		}
	}
}
