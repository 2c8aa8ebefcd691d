using System;
using System.Collections;

/// <summary>
/// The loading overlay, shown by its screen UI001_Loading. Starts and ends nest: the overlay shows
/// with the first start and hides when every start has been ended; an end with nothing started
/// does nothing.
/// </summary>
public static class LoadingEff
{
    private static int mLoadingCount = 0;

    /// <summary>
    /// Waits until the overlay's layout is loaded, so a callback runs with the screen covered.
    /// </summary>
    private static IEnumerator WaitShown(Action onDone)
    {
        while (UI001_Loading.IsExist && !UI001_Loading.Inst.IsLoaded)
        {
            yield return null;
        }

        onDone();
    }

    /// <summary>
    /// Shows the overlay while unused resources are released, then hides it and calls onDone.
    /// </summary>
    private static IEnumerator DoClear(Action onDone)
    {
        LoadingStart(null);

        while (UI001_Loading.IsExist && !UI001_Loading.Inst.IsLoaded)
        {
            yield return null;
        }

        yield return MonoSingleton<RMS>.Inst.ClearUnusedObj();

        LoadingEnd(null);

        if (onDone != null)
        {
            onDone();
        }
    }

    /// <param name="onDone">Called once the overlay covers the screen.</param>
    public static void LoadingStart(Action onDone = null)
    {
        // The count belongs to the overlay screen. Once the screen has been destroyed (the restart
        // clears all UI) no start is showing any more, so counting begins again.
        if (!UI001_Loading.IsExist)
        {
            mLoadingCount = 0;
        }

        mLoadingCount++;
        UI001_Loading.Inst.Show(true);

        if (onDone != null)
        {
            CoroutineManager.StartCoroutineEx(WaitShown(onDone));
        }
    }

    /// <param name="onDone">Called after this end has been counted.</param>
    public static void LoadingEnd(Action onDone = null)
    {
        if (mLoadingCount > 0)
        {
            mLoadingCount--;
        }

        if (mLoadingCount == 0 && UI001_Loading.IsExist)
        {
            UI001_Loading.Inst.Show(false);
        }

        if (onDone != null)
        {
            onDone();
        }
    }

    /// <summary>
    /// A screen change: the overlay covers the screen while resources no longer used are unloaded,
    /// then onDone runs (typically showing the next screen).
    /// </summary>
    public static void LoadingClear(Action onDone = null)
    {
        CoroutineManager.StartCoroutineEx(DoClear(onDone));
    }

    public static bool NowIsLoading
    {
        get { return mLoadingCount > 0; }
    }
}
