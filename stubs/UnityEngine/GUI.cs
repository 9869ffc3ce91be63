// Stand-in of the Unity engine: the immediate-mode GUI. It draws nothing; it numbers each control drawn
// in a frame and answers with the input typed to the player loop (see Player).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class GUI
    {
        public delegate void WindowFunction(int id);

        static GUISkin _skin;
        public static GUISkin skin { get { return _skin ?? (_skin = ScriptableObject.CreateInstance<GUISkin>()); } set { _skin = value; } }
        public static Color color = Color.white;
        public static bool enabled = true;
        public static int depth;
        public static Matrix4x4 matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1, 1, 1));
        internal static Stack<Vector2> offsets = new Stack<Vector2>();
        static string nextName, focused = string.Empty;

        public static void SetNextControlName(string name) { nextName = name; }
        public static void FocusControl(string name) { focused = name ?? string.Empty; }
        public static string GetNameOfFocusedControl() { return focused; }

        // Numbers the control and keeps where it lies on the screen.
        static Player.Control Add(string kind, Rect r, string text)
        {
            Vector2 o = offsets.Count > 0 ? offsets.Peek() : Vector2.zero;
            Vector3 a = matrix.MultiplyPoint3x4(new Vector3(r.x + o.x, r.y + o.y)), b = matrix.MultiplyPoint3x4(new Vector3(r.x + o.x + r.width, r.y + o.y + r.height));
            Player.Control c = new Player.Control { number = Player.controls.Count, kind = kind, name = nextName ?? string.Empty, text = text, screen = new Rect(a.x, a.y, b.x - a.x, b.y - a.y) };
            nextName = null;
            Player.controls.Add(c);
            return c;
        }
        static bool Pressed(Player.Control c) { return Given(c, "click") != null; }
        static Player.Typed Given(Player.Control c, string command) { return enabled ? Player.inputs.FirstOrDefault(t => t.number == c.number && t.command == command) : null; }

        public static void Label(Rect position, string text) { Add("Label", position, text); }
        public static void Label(Rect position, string text, GUIStyle style) { Add("Label", position, text); }
        public static void Label(Rect position, GUIContent content) { Add("Label", position, content.text); }
        public static void Label(Rect position, GUIContent content, GUIStyle style) { Add("Label", position, content.text); }
        public static void Box(Rect position, string text) { Add("Box", position, text); }
        public static void Box(Rect position, string text, GUIStyle style) { Add("Box", position, text); }
        public static void Box(Rect position, GUIContent content, GUIStyle style) { Add("Box", position, content.text); }
        public static bool Button(Rect position, string text) { return Pressed(Add("Button", position, text)); }
        public static bool Button(Rect position, string text, GUIStyle style) { return Pressed(Add("Button", position, text)); }
        public static bool Button(Rect position, GUIContent content) { return Pressed(Add("Button", position, content.text)); }
        public static bool Button(Rect position, GUIContent content, GUIStyle style) { return Pressed(Add("Button", position, content.text)); }
        public static bool Toggle(Rect position, bool value, string text) { return Pressed(Add("Toggle", position, (value ? "[x] " : "[ ] ") + text)) ? !value : value; }
        public static bool Toggle(Rect position, bool value, string text, GUIStyle style) { return Toggle(position, value, text); }
        public static bool Toggle(Rect position, bool value, GUIContent content, GUIStyle style) { return Toggle(position, value, content.text); }

        public static string TextField(Rect position, string text) { return TextField(position, text, skin.textField); }
        public static string TextField(Rect position, string text, GUIStyle style)
        {
            Player.Control c = Add("TextField", position, text);
            Player.Typed t = Given(c, "type");
            if (t == null) return text;
            focused = c.name;
            return t.text;
        }

        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
        {
            Player.Control c = Add("HorizontalSlider", position, value.ToString());
            Player.Typed t = Given(c, "slide");
            // leftValue and rightValue are ignored here, so a slid value outside them comes back
            // unchanged, whereas Unity keeps a slider's result inside its range.
            return t != null ? t.value : value;
        }
        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb) { return HorizontalSlider(position, value, leftValue, rightValue); }
        public static float VerticalScrollbar(Rect position, float value, float size, float topValue, float bottomValue, GUIStyle style)
        {
            Player.Control c = Add("VerticalScrollbar", position, value.ToString());
            Player.Typed t = Given(c, "slide");
            return t != null ? t.value : value;
        }

        public static void DrawTexture(Rect position, Texture image) { Add("Texture", position, image == null ? string.Empty : image.name); }
        public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) { DrawTexture(position, image); }

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
        {
            Vector2 o = offsets.Count > 0 ? offsets.Peek() : Vector2.zero;
            offsets.Push(new Vector2(o.x + position.x - scrollPosition.x, o.y + position.y - scrollPosition.y));
            // The scroll position always comes back unchanged here, whereas Unity returns it moved
            // by the user's scrolling.
            return scrollPosition;
        }
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar) { return BeginScrollView(position, scrollPosition, viewRect); }
        public static void EndScrollView() { offsets.Pop(); }

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            Add("Window", clientRect, text);
            Vector2 o = offsets.Count > 0 ? offsets.Peek() : Vector2.zero;
            offsets.Push(new Vector2(o.x + clientRect.x, o.y + clientRect.y));
            func(id);
            offsets.Pop();
            return clientRect;
        }
        /// <summary>
        /// Here ModalWindow is plain Window, so controls outside it still take input. In Unity, a
        /// modal window blocks the other controls while it is shown.
        /// </summary>
        public static Rect ModalWindow(int id, Rect clientRect, WindowFunction func, string text) { return Window(id, clientRect, func, text); }
    }

    public class GUIContent
    {
        public string text = string.Empty;
        public Texture image;
        public GUIContent() { }
        public GUIContent(string text) { this.text = text; }
        public GUIContent(string text, Texture image) { this.text = text; this.image = image; }
        public GUIContent(GUIContent src) { text = src.text; image = src.image; }
    }

    public class RectOffset
    {
        public int left, right, top, bottom;
        public int horizontal { get { return left + right; } }
        public int vertical { get { return top + bottom; } }
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class GUIStyleState
    {
        public Texture2D background;
        public Color textColor;
    }

    public class GUIStyle
    {
        public static GUIStyle none { get { return new GUIStyle(); } }
        public string name = string.Empty;
        public GUIStyleState normal = new GUIStyleState();
        public RectOffset padding = new RectOffset(), margin = new RectOffset(), border = new RectOffset(), overflow = new RectOffset();
        public TextAnchor alignment;
        public int fontSize;
        public float fixedWidth, fixedHeight;

        public GUIStyle() { }
        public GUIStyle(GUIStyle other)
        {
            name = other.name;
            normal = new GUIStyleState { background = other.normal.background, textColor = other.normal.textColor };
            padding = Copy(other.padding);
            margin = Copy(other.margin);
            border = Copy(other.border);
            overflow = Copy(other.overflow);
            alignment = other.alignment;
            fontSize = other.fontSize;
            fixedWidth = other.fixedWidth;
            fixedHeight = other.fixedHeight;
        }
        static RectOffset Copy(RectOffset o) { return new RectOffset { left = o.left, right = o.right, top = o.top, bottom = o.bottom }; }

        // Text is measured as if each character were 0.6 of the font size wide, lines 1.5 high.
        public Vector2 CalcSize(GUIContent content)
        {
            float size = fontSize > 0 ? fontSize : 12;
            float width = content.text.Length * size * 0.6f + padding.horizontal, height = size * 1.5f;
            if (content.image != null)
            {
                width += content.image.width;
                height = Mathf.Ceil(height > content.image.height ? height : content.image.height);
            }
            return new Vector2(fixedWidth > 0 ? fixedWidth : Mathf.Ceil(width), fixedHeight > 0 ? fixedHeight : height + padding.vertical);
        }
        public float CalcHeight(GUIContent content, float width) { return CalcSize(content).y; }

        public static implicit operator GUIStyle(string name) { return GUI.skin.GetStyle(name); }
    }

    public class GUISkin : ScriptableObject
    {
        public GUIStyle label = new GUIStyle { name = "label" }, button = new GUIStyle { name = "button" }, box = new GUIStyle { name = "box" },
            toggle = new GUIStyle { name = "toggle" }, textField = new GUIStyle { name = "textfield" }, window = new GUIStyle { name = "window" },
            verticalScrollbar = new GUIStyle { name = "verticalscrollbar" };
        public GUIStyle[] customStyles = new GUIStyle[0];

        // Looks the name up among the skin's styles, ignoring case; an unknown name gives an empty style.
        public GUIStyle GetStyle(string styleName)
        {
            return new[] { label, button, box, toggle, textField, window, verticalScrollbar }.Concat(customStyles)
                .FirstOrDefault(s => string.Equals(s.name, styleName, System.StringComparison.OrdinalIgnoreCase)) ?? GUIStyle.none;
        }
    }

    public enum EventType { Repaint, KeyDown, Used }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, Delete, UpArrow, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        LeftShift, RightShift, LeftControl, RightControl, LeftAlt, RightAlt, Mouse0, Mouse1, Mouse2
    }

    public class Event
    {
        public static Event current;
        public EventType type;
        public KeyCode keyCode;
        public Vector2 mousePosition;
        public void Use() { type = EventType.Used; }
    }

    public static class Input
    {
        public static Vector3 mousePosition;
        internal static bool mouseDown, mouseUp;
        // A click presses and releases the left button within the frame (see Player).
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        /// <summary>
        /// Here only button 0 ever reports, while Unity also reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
    }

    public static class Time
    {
        /// <summary>
        /// This is fixed at 0.05 here, whereas Unity gives the time the last frame took.
        /// </summary>
        public static float deltaTime { get { return 0.05f; } }
        public static int frameCount { get; internal set; }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// These are plain fields fixed at 1200 by 700 here. In Unity, pixelWidth and pixelHeight
        /// are read-only and follow the screen.
        /// </summary>
        public int pixelWidth = 1200, pixelHeight = 700;
        /// <summary>
        /// This takes the first enabled camera of any tag, while Unity's Camera.main is the first
        /// enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main { get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled); } }
    }
}
