// Stand-in for UnityEngine.Input, Touch, TouchPhase and KeyCode: fed by the host (key presses, one touch on an object).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<KeyCode> sPendingKeys = new HashSet<KeyCode>();
        private static HashSet<KeyCode> sKeysDown = new HashSet<KeyCode>();
        private static readonly object sLock = new object();
        // 0 nothing, 1 a touch is asked for, 2 it began this frame (it ends next frame).
        private static int sTouchStage;
        private static bool sButtonDown, sButtonUp;
        private static Touch[] sTouches = new Touch[0];

        public static Vector3 mousePosition { get; internal set; }
        public static bool multiTouchEnabled { get; set; } = true;
        public static int touchCount { get { return sTouches.Length; } }
        public static Touch[] touches { get { return (Touch[])sTouches.Clone(); } }

        public static bool GetKeyDown(KeyCode key) { return sKeysDown.Contains(key); }
        /// <summary>
        /// Only button 0 ever reports a press or release here, while Unity also reports the right
        /// and middle mouse buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && sButtonDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && sButtonUp; }

        internal static void PressKey(KeyCode key) { lock (sLock) sPendingKeys.Add(key); }

        internal static void BeginTouch(Vector3 screenPosition)
        {
            lock (sLock)
            {
                mousePosition = screenPosition;
                sTouchStage = 1;
            }
        }

        internal static void BeginFrame()
        {
            lock (sLock)
            {
                sKeysDown = new HashSet<KeyCode>(sPendingKeys);
                sPendingKeys.Clear();
                sButtonDown = sButtonUp = false;
                Vector2 p = new Vector2(mousePosition.x, mousePosition.y);
                if (sTouchStage == 1)
                {
                    sTouchStage = 2;
                    sButtonDown = true;
                    sTouches = new[] { new Touch(p, TouchPhase.Began) };
                }
                else if (sTouchStage == 2)
                {
                    sTouchStage = 0;
                    sButtonUp = true;
                    sTouches = new[] { new Touch(p, TouchPhase.Ended) };
                }
                else
                {
                    sTouches = new Touch[0];
                }
            }
        }
    }

    public struct Touch
    {
        private readonly Vector2 mPosition;
        private readonly TouchPhase mPhase;

        internal Touch(Vector2 position, TouchPhase phase) { mPosition = position; mPhase = phase; }

        public Vector2 position { get { return mPosition; } }
        public TouchPhase phase { get { return mPhase; } }
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    /// <summary>
    /// Only a handful of Unity's key codes are defined here, and those listed keep Unity's numeric
    /// values.
    /// </summary>
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Delete = 127,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Home = 278, Menu = 319
    }
}
