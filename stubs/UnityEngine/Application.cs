// Stand-in for UnityEngine's Application, Screen, SystemInfo, Time, Debug, PlayerPrefs, Resources, Caching and StaticBatchingUtility.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Application
    {
        public static string dataPath { get; internal set; } = string.Empty;
        public static string streamingAssetsPath { get; internal set; } = string.Empty;
        public static string persistentDataPath { get; internal set; } = string.Empty;
        public static string absoluteURL { get { return string.Empty; } }
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = -1;

        public static void OpenURL(string url)
        {
            // Unity hands the URL to the system browser; here the URL is only logged and kept in
            // Host.LastOpenedUrl.
            Console.Error.WriteLine("OpenURL " + url);
            Host.LastOpenedUrl = url;
        }

        /// <summary>OnApplicationQuit to every active script, then Host.QuitRequested.</summary>
        public static void Quit() { Host.Quit(); }

        public static void CaptureScreenshot(string filename)
        {
            // Unity saves a PNG of the screen under that name; here no file is written and the
            // call is only logged.
            Console.Error.WriteLine("CaptureScreenshot " + filename + " (nothing is drawn here)");
        }
    }

    public static class Screen
    {
        internal static int sWidth = 960, sHeight = 640;
        public static int width { get { return sWidth; } }
        public static int height { get { return sHeight; } }
        public static int sleepTimeout { get; set; } = -2;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get; internal set; } = string.Empty;
    }

    public static class Time
    {
        internal static double sTime, sRealTime;
        internal static float sDelta;
        internal static int sFrame;

        public static float time { get { return (float)sTime; } }
        public static float deltaTime { get { return sDelta; } }
        public static float realtimeSinceStartup { get { return (float)sRealTime; } }
        public static int frameCount { get { return sFrame; } }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;

        internal static void BeginFrame()
        {
            sFrame++;
            sDelta = Host.TimeStep * timeScale;
            sTime += sDelta;
            // Real time advances by Host.TimeStep each frame, not by the wall clock as in Unity,
            // so it only moves when frames are stepped.
            sRealTime += Host.TimeStep;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Write("Log", message); }
        public static void LogWarning(object message) { Write("Warning", message); }
        public static void LogError(object message) { Write("Error", message); }
        public static void LogException(Exception exception) { Write("Error", exception.GetType().Name + ": " + exception.Message + "\n" + exception.StackTrace); }
        /// <summary>
        /// Unity pauses the editor here; this stub only logs the call.
        /// </summary>
        public static void Break() { Write("Break", "Debug.Break"); }

        private static readonly object sLock = new object();

        private static void Write(string level, object message)
        {
            lock (sLock) Console.Error.WriteLine("[" + level + "] " + (message == null ? "Null" : message.ToString()));
        }
    }

    /// <summary>
    /// Kept in PlayerPrefs.json under persistentDataPath, each value with its kind ("i:5", "f:0.5", "s:text");
    /// every Set writes the file so a killed process keeps them.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> sPrefs;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        private static Dictionary<string, string> Prefs
        {
            get
            {
                if (sPrefs == null)
                {
                    sPrefs = new Dictionary<string, string>();
                    try
                    {
                        if (File.Exists(FilePath)) sPrefs = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) ?? sPrefs;
                    }
                    catch (Exception e)
                    {
                        Debug.LogWarning("PlayerPrefs: cannot read " + FilePath + ": " + e.Message);
                    }
                }
                return sPrefs;
            }
        }

        private static void Set(string key, string kind, string value)
        {
            Prefs[key] = kind + ":" + value;
            Save();
        }

        /// <summary>The stored text of a value of that kind, or null.</summary>
        private static string Get(string key, string kind)
        {
            string v;
            return Prefs.TryGetValue(key, out v) && v.StartsWith(kind + ":") ? v.Substring(2) : null;
        }

        public static void SetInt(string key, int value) { Set(key, "i", value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, "f", value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, "s", value ?? string.Empty); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string v = Get(key, "i");
            return v != null ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            string v = Get(key, "f");
            return v != null ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key, "s") ?? defaultValue;
        }

        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }

        public static void Save()
        {
            // Nothing is written before the prefs were first read or while persistentDataPath is
            // empty, whereas Unity's Save always writes.
            if (sPrefs == null || string.IsNullOrEmpty(Application.persistentDataPath)) return;
            try
            {
                Directory.CreateDirectory(Application.persistentDataPath);
                string tmp = FilePath + ".tmp";
                File.WriteAllText(tmp, JsonSerializer.Serialize(sPrefs, new JsonSerializerOptions { WriteIndented = true }));
                File.Move(tmp, FilePath, true);
            }
            catch (Exception e)
            {
                Debug.LogWarning("PlayerPrefs: cannot write " + FilePath + ": " + e.Message);
            }
        }

        internal static void Reset() { sPrefs = null; }
    }

    /// <summary>There is no art here: every load gives a blank layout (a padded GameObject asset).</summary>
    public static class Resources
    {
        private static readonly AssetBundle sResources = new AssetBundle();

        public static Object Load(string path)
        {
            return sResources.Load(path, path.Substring(path.LastIndexOf('/') + 1));
        }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    public static class Caching
    {
        public static bool Authorize(string name, string domain, long size, int expiration, string signature) { return true; }
    }

    public static class StaticBatchingUtility
    {
        /// <summary>
        /// Empty, so no meshes are combined, unlike Unity, which merges the given objects for
        /// static batching.
        /// </summary>
        public static void Combine(GameObject[] gos, GameObject staticBatchRoot) { }
    }
}
