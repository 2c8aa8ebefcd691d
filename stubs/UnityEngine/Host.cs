// Stand-in for the Unity player loop's outside: the API the host program (stubs/Player) and tests use to set up and drive the engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>Game seconds per frame (Time.deltaTime at timeScale 1).</summary>
        public static float TimeStep = 1f / 60f;

        /// <summary>The object under the pointer: Physics.Raycast hits its collider.</summary>
        public static GameObject PointerTarget;

        /// <summary>Set by Application.Quit and Host.Quit.</summary>
        public static volatile bool QuitRequested;

        /// <summary>The last url given to Application.OpenURL.</summary>
        public static string LastOpenedUrl;

        /// <summary>The last Android Java calls, "class.method(args)", oldest first (at most 200 kept).</summary>
        public static readonly List<string> AndroidCalls = new List<string>();

        public static void Init(string dataPath, string streamingAssetsPath, string persistentDataPath, string deviceId)
        {
            Application.dataPath = dataPath ?? string.Empty;
            Application.streamingAssetsPath = streamingAssetsPath ?? string.Empty;
            Application.persistentDataPath = persistentDataPath ?? string.Empty;
            SystemInfo.deviceUniqueIdentifier = deviceId ?? string.Empty;
            PlayerPrefs.Reset();
        }

        /// <summary>
        /// One frame: time advances, input edges, Start of new scripts, FixedUpdate, Update, Invoke timers,
        /// coroutine steps, LateUpdate, then the destroys due.
        /// </summary>
        public static void Frame() { Engine.Frame(); }

        /// <summary>OnApplicationPause(paused) to every active script.</summary>
        public static void Pause(bool paused) { Engine.SendAll("OnApplicationPause", paused); }

        /// <summary>Input.GetKeyDown(key) is true during the next frame only.</summary>
        public static void PressKey(KeyCode key) { Input.PressKey(key); }

        /// <summary>
        /// A touch on the object: it becomes the pointer target (Physics.Raycast hits its collider); the next
        /// frame sees GetMouseButtonDown(0) and one Touch in phase Began, the frame after phase Ended and
        /// GetMouseButtonUp(0).
        /// </summary>
        public static void Touch(GameObject target)
        {
            PointerTarget = target;
            Camera cam = Camera.main;
            Vector3 p = !Object.IsNull(target) && cam != null ? cam.WorldToScreenPoint(target.transform.position) : new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
            Input.BeginTouch(new Vector3(p.x, p.y, 0f));
        }

        /// <summary>The direct child of that name; under a blank layout a missing one is made; else null.</summary>
        public static GameObject PadChild(GameObject parent, string name)
        {
            if (Object.IsNull(parent)) return null;
            foreach (Transform c in parent.mTransform.mChildren)
            {
                if (c.mGameObject.name == name) return c.mGameObject;
            }
            return parent.mPadded ? Engine.MakePaddedChild(parent, name) : null;
        }

        /// <summary>True for an object of a blank placeholder layout.</summary>
        public static bool IsPadded(GameObject go) { return !Object.IsNull(go) && go.mPadded; }

        /// <summary>The scene's root objects, in creation order.</summary>
        public static IEnumerable<GameObject> Roots { get { return Engine.sRoots.ToArray(); } }

        /// <summary>OnApplicationQuit to every active script, then QuitRequested.</summary>
        public static void Quit()
        {
            if (!sQuitSent)
            {
                sQuitSent = true;
                Engine.SendAll("OnApplicationQuit");
            }
            QuitRequested = true;
        }

        private static bool sQuitSent;

        internal static void LogAndroid(string className, string member, object[] args)
        {
            string call = className + "." + member;
            if (args != null)
            {
                string[] parts = new string[args.Length];
                for (int i = 0; i < args.Length; i++) parts[i] = args[i] == null ? "null" : args[i] is AndroidJavaObject ? ((AndroidJavaObject)args[i]).mClassName : args[i].ToString();
                call += "(" + string.Join(", ", parts) + ")";
            }
            Console.Error.WriteLine("Android: " + call);
            lock (AndroidCalls)
            {
                AndroidCalls.Add(call);
                if (AndroidCalls.Count > 200) AndroidCalls.RemoveAt(0);
            }
        }
    }
}
