using UnityEngine;

/// <summary>
/// Bridge to the game's Android plugin: an in-app web page and local notifications. Each call goes
/// to a static method of the plugin's Java class, with the current activity first.
/// </summary>
public static class GAndroidKit
{
    private const string PLUGIN_CLASS_NAME = "com.plugin.androidkit.AndroidKit";

    private static AndroidJavaObject GetCurrentActivity()
    {
        using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            return unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        }
    }

    /// <summary>
    /// Opens url in a web view over the game; title may be empty.
    /// </summary>
    public static void ShowWebPage(string title, string url)
    {
        using (AndroidJavaClass kit = new AndroidJavaClass(PLUGIN_CLASS_NAME))
        {
            kit.CallStatic("ShowWebPage", GetCurrentActivity(), title, url);
        }
    }

    /// <summary>
    /// Schedules a local notification delaySec seconds from now.
    /// </summary>
    /// <returns>The notification id, for CancelNotification.</returns>
    public static int ScheduleNotification(uint delaySec, string title, string message, string ticker, string sound)
    {
        using (AndroidJavaClass kit = new AndroidJavaClass(PLUGIN_CLASS_NAME))
        {
            return kit.CallStatic<int>("ScheduleNotification", GetCurrentActivity(), (long)delaySec, title, message, ticker, sound);
        }
    }

    public static void CancelNotification(int notifyId)
    {
        using (AndroidJavaClass kit = new AndroidJavaClass(PLUGIN_CLASS_NAME))
        {
            kit.CallStatic("CancelNotification", GetCurrentActivity(), notifyId);
        }
    }
}
