// Part of the Unity player stand-in: joins the game's recursive child lookup to the engine's blank layouts.
using HarmonyLib;
using UnityEngine;

namespace Player
{
	/// <summary>
	/// GameObjectUtil.FindChildGameObjectByName walks the children of an object by enumeration,
	/// where a blank placeholder layout cannot see which name is wanted. When the whole lookup
	/// finds nothing under a blank layout, the child is made there, as a lookup by path makes it.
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
			if (sDepth == 0 && __result == null && Host.IsPadded(g))
			{
				__result = Host.PadChild(g, name);
			}
		}
	}
}
