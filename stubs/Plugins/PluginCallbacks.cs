// Stand-in for the native side of the Prime31 plugins calling back into Unity: the real plugins
// answer later, through messages that arrive from the frame loop, so every answer of the stand-ins
// is delivered on the next frame, never inside the call that asked for it.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A hidden object that survives scene loads and runs the plugins' answers one frame after they
/// were asked for.
/// </summary>
internal sealed class PluginCallbacks : MonoBehaviour
{
	private static PluginCallbacks sInst;

	/// <summary>Runs the call on the next frame.</summary>
	internal static void NextFrame(Action call)
	{
		if (sInst == null)
		{
			GameObject go = new GameObject("PluginCallbacks");
			go.hideFlags = HideFlags.HideAndDontSave;
			UnityEngine.Object.DontDestroyOnLoad(go);
			sInst = go.AddComponent<PluginCallbacks>();
		}
		sInst.StartCoroutine(Deliver(call));
	}

	private static IEnumerator Deliver(Action call)
	{
		yield return null;
		call();
	}
}
