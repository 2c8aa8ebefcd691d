using UnityEngine;

/// <summary>
/// The "waiting for the server" lock. A request starts a wait for its reply's kind pair; Com_Socket
/// offers every received message to EndWaitServer, and only the awaited pair ends the wait. While
/// the reply is slow the loading overlay covers the screen. A new start replaces the awaited pair.
/// </summary>
public class GWaitSvrMgr : MonoSingleton<GWaitSvrMgr>
{
    /// <summary>
    /// Seconds of waiting before the overlay appears, so a quick reply does not flash it.
    /// </summary>
    private const float SHOW_LOADING_DELAY = 0.5f;

    private bool mIsWaitServer = false;
    private byte mWaitKind1 = 0;
    private byte mWaitKind2 = 0;
    /// <summary>
    /// Set by the one-argument start: any message of kind1 ends the wait.
    /// </summary>
    private bool mIsAnyKind2 = false;
    /// <summary>
    /// True while this wait holds a LoadingEff start, which the end of the wait gives back.
    /// </summary>
    private bool mIsShowLoading = false;

    private void SetWait(byte kind1, byte kind2, bool isAnyKind2)
    {
        mWaitKind1 = kind1;
        mWaitKind2 = kind2;
        mIsAnyKind2 = isAnyKind2;

        if (!mIsWaitServer)
        {
            mIsWaitServer = true;
            Invoke("ShowLoading", SHOW_LOADING_DELAY);
        }
    }

    private void ShowLoading()
    {
        if (mIsWaitServer && !mIsShowLoading)
        {
            mIsShowLoading = true;
            LoadingEff.LoadingStart(null);
        }
    }

    public void StartWaitServer(byte kind1, byte kind2)
    {
        SetWait(kind1, kind2, false);
    }

    /// <summary>
    /// Waits for any message of kind1, e.g. 3 for the stat update that answers a conversion.
    /// </summary>
    public void StartWaitServer(byte kind1)
    {
        SetWait(kind1, 0, true);
    }

    public void EndWaitServer(byte kind1, byte kind2)
    {
        if (mIsWaitServer && kind1 == mWaitKind1 && (mIsAnyKind2 || kind2 == mWaitKind2))
        {
            StopWaitServer();
        }
    }

    /// <summary>
    /// Ends any wait whatever is awaited (lost connection, restart).
    /// </summary>
    public void StopWaitServer()
    {
        mIsWaitServer = false;
        CancelInvoke("ShowLoading");

        if (mIsShowLoading)
        {
            mIsShowLoading = false;
            LoadingEff.LoadingEnd(null);
        }
    }

    public bool IsWaitServer
    {
        get { return mIsWaitServer; }
    }
}
