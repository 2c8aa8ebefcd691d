using System.Collections;
using UnityEngine;

/// <summary>
/// Runs coroutines for code that is not a MonoBehaviour, or that must outlive the object that
/// starts them, on one hidden host object kept for the whole session.
/// </summary>
public class CoroutineManager : MonoBehaviour
{
    private static CoroutineManager mHost = null;

    private static CoroutineManager Host
    {
        get
        {
            // Made again if the host was destroyed.
            if (mHost == null)
            {
                GameObject go = new GameObject("CoroutineManager");
                go.hideFlags = HideFlags.HideAndDontSave;
                DontDestroyOnLoad(go);
                mHost = go.AddComponent<CoroutineManager>();
            }

            return mHost;
        }
    }

    /// <summary>
    /// The result can be yielded by another coroutine to wait until this one ends.
    /// </summary>
    public static Coroutine StartCoroutineEx(IEnumerator routine)
    {
        return Host.StartCoroutine(routine);
    }

    /// <summary>
    /// Stops every coroutine started here, including the one that calls this; that one ends at its
    /// next yield. RMS's bundle loads run here too, so a load cut off this way no longer holds
    /// RMS's loading flag for the loads after it.
    /// </summary>
    public static void StopAllCoroutineEx()
    {
        Host.StopAllCoroutines();
        MonoSingleton<RMS>.Inst.IsAbLoading = false;
    }
}
