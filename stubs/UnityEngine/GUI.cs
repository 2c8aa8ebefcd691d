// Stand-in for UnityEngine's immediate-mode GUI (GUI, GUILayout, GUISkin, GUIStyle, Event ...): nothing is drawn; the calls give their plain defaults.
namespace UnityEngine
{
    public static class GUI
    {
        public delegate void WindowFunction(int id);

        private static GUISkin sSkin;
        public static GUISkin skin { get { return sSkin ?? (sSkin = new GUISkin()); } set { sSkin = value; } }
        public static Color color { get; set; } = Color.white;
        public static int depth { get; set; }

        public static void Label(Rect position, Texture image, GUIStyle style) { }
        public static void DrawTexture(Rect position, Texture image) { }
        public static void DragWindow() { }
    }

    public static class GUILayout
    {
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }
        public static void Box(string text, params GUILayoutOption[] options) { }
        /// <summary>
        /// Never reports a click, unlike Unity, where Button gives true on the frame it is clicked.
        /// </summary>
        public static bool Button(string text, params GUILayoutOption[] options) { return false; }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
        public static string TextField(string text, params GUILayoutOption[] options) { return text; }
        /// <summary>
        /// The window function is never called and the rect comes back as passed; Unity calls func
        /// to lay out the window's contents.
        /// </summary>
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options) { return screenRect; }
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
        public static GUILayoutOption MaxWidth(float maxWidth) { return new GUILayoutOption(); }
    }

    // The host runs one GUI pass a frame, the repaint, so the current event is always Repaint.
    public sealed class Event
    {
        public static Event current { get; } = new Event();
        public EventType type { get { return EventType.Repaint; } }
    }

    /// <summary>
    /// Only Repaint is defined; Unity's EventType has many more values.
    /// </summary>
    public enum EventType { Repaint = 7 }

    public sealed class GUILayoutOption
    {
        internal GUILayoutOption() { }
    }

    public sealed class GUISkin : Object
    {
        public GUIStyle box { get; set; } = new GUIStyle();
        public GUIStyle button { get; set; } = new GUIStyle();
        public GUIStyle label { get; set; } = new GUIStyle();
        public GUIStyle textField { get; set; } = new GUIStyle();
        public GUIStyle verticalScrollbar { get; set; } = new GUIStyle();
        public GUIStyle verticalScrollbarThumb { get; set; } = new GUIStyle();
    }

    public sealed class GUIStyle
    {
        public TextAnchor alignment { get; set; }
        public RectOffset border { get; set; } = new RectOffset();
        public float fixedWidth { get; set; }
        public int fontSize { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public sealed class GUIStyleState
    {
        public Texture2D background { get; set; }
    }

    public sealed class RectOffset
    {
        public int left { get; set; }
        public int right { get; set; }
        public int top { get; set; }
        public int bottom { get; set; }
    }
}
