// Stand-in for Unity (UnityEngine): immediate-mode GUI (GUI, GUILayout, styles, skin, Event) recording what is drawn each frame
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public enum EventType { MouseDown = 0, MouseUp = 1, Repaint = 7, Ignore = 11, Used = 12 }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

    public class Event {
        static readonly Queue<Event> queued = new Queue<Event>();
        /// <summary>
        /// Never null here, even outside OnGUI, whereas Unity's Event.current is null outside GUI
        /// calls.
        /// </summary>
        public static Event current { get; set; } = new Event();

        public EventType type = EventType.Repaint;
        Vector2 screenMouse;
        // Relative to the current group, as in Unity; the host gives screen GUI coordinates (y down).
        public Vector2 mousePosition { get { return screenMouse - GUI.offset; } set { screenMouse = value + GUI.offset; } }

        // Host side: the event that a coming frame's OnGUI sees (one per frame, in order; Repaint when none is queued).
        public static void Queue(EventType type, Vector2 mousePosition) {
            queued.Enqueue(new Event { type = type, screenMouse = mousePosition });
        }

        /// <summary>
        /// Gives one event per frame, because Engine calls OnGUI once a frame. Unity calls OnGUI
        /// once per event, each with a Layout pass, so often several times a frame.
        /// </summary>
        internal static void Next() { current = queued.Count > 0 ? queued.Dequeue() : new Event { screenMouse = current.screenMouse }; }
        internal static void Reset() { queued.Clear(); current = new Event(); }
    }

    [Serializable]
    public class GUIStyleState {
        public Texture2D background;
        public Color textColor = Color.black;
    }

    [Serializable]
    public class GUIStyle {
        public GUIStyleState normal = new GUIStyleState();
        public int fontSize;
        public TextAnchor alignment;
        public float fixedWidth, fixedHeight;

        public GUIStyle() { }

        public GUIStyle(GUIStyle other) {
            if (other == null) return;
            fontSize = other.fontSize; alignment = other.alignment;
            fixedWidth = other.fixedWidth; fixedHeight = other.fixedHeight;
            normal = Copy(other.normal);
        }

        static GUIStyleState Copy(GUIStyleState s) { return s == null ? new GUIStyleState() : new GUIStyleState { background = s.background, textColor = s.textColor }; }

        public float CalcHeight(GUIContent content, float width) {
            if (fixedHeight > 0) return fixedHeight;
            string text = content != null && content.text != null ? content.text : "";
            // Estimates the height from the line count: each line is fontSize × 1.25 px, or 16 px
            // when fontSize is 0, plus 4. For example, two lines at size 0 give 36. Unity measures
            // the text with the style's font, padding and word wrap.
            return (text.Split('\n').Length) * (fontSize > 0 ? fontSize * 1.25f : 16f) + 4f;
        }
    }

    public class GUISkin : ScriptableObject {
        public GUIStyle box = new GUIStyle(), label = new GUIStyle(), button = new GUIStyle();
        public GUIStyle toggle = new GUIStyle(), textField = new GUIStyle(), textArea = new GUIStyle();
        public GUIStyle horizontalSlider = new GUIStyle(), verticalScrollbar = new GUIStyle();

        public GUIStyle GetStyle(string styleName) {
            foreach (var f in GetType().GetFields())
                if (f.FieldType == typeof(GUIStyle) && string.Equals(f.Name, styleName, StringComparison.OrdinalIgnoreCase)) return (GUIStyle)f.GetValue(this) ?? new GUIStyle();
            Debug.LogWarning("Unable to find style '" + styleName + "' in skin '" + name + "'");
            return new GUIStyle();
        }
    }

    public class GUIContent {
        public string text = "";
        public static GUIContent none { get { return new GUIContent(); } }
        public GUIContent() { }
        public GUIContent(string text) { this.text = text; }
    }

    public sealed class GUILayoutOption {
        internal readonly string kind;
        internal readonly float value;
        internal GUILayoutOption(string kind, float value) { this.kind = kind; this.value = value; }
    }

    public static class GUI {
        public sealed class DrawnControl {
            public string kind, text;
            public Rect rect;
            public GUIStyle style; // Box only: its look (e.g. a fade's background colour)
            public override string ToString() { return kind + " '" + text + "' " + rect; }
        }

        // Host side: what OnGUI drew this frame (screen GUI coordinates), and queued input for controls.
        public static readonly List<DrawnControl> Drawn = new List<DrawnControl>();
        static readonly List<string> clicks = new List<string>();
        static readonly List<KeyValuePair<string, object>> values = new List<KeyValuePair<string, object>>();

        // The next Button/Toggle whose text matches returns true (toggles once).
        public static void QueueClick(string text) { clicks.Add(text); }
        // The next slider/text field/text area named key (its own text, or the text of the label drawn just before it; null = any) returns value.
        public static void QueueValue(string key, object value) { values.Add(new KeyValuePair<string, object>(key, value)); }

        static GUISkin current, fallback;
        static readonly Stack<Vector2> offsets = new Stack<Vector2>();
        internal static Vector2 offset;
        static string lastLabel;

        public static Color color { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;
        public static int depth { get; set; }
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static GUISkin skin {
            get { return current != null ? current : (fallback != null ? fallback : (fallback = new GUISkin { name = "Default" })); }
            set { current = value; }
        }

        internal static void BeginFrame() {
            Drawn.Clear();
            offsets.Clear(); offset = Vector2.zero; lastLabel = null;
            color = backgroundColor = Color.white; depth = 0; matrix = Matrix4x4.identity; current = null;
            GUILayout.BeginFrame();
            Event.Next();
        }

        internal static void Reset() {
            clicks.Clear(); values.Clear();
            Event.Reset();
            BeginFrame();
        }

        /// <summary>
        /// Adds only the group and area offsets; GUI.matrix, and so RotateAroundPivot, is never
        /// applied to the recorded rect, unlike Unity, which draws through the matrix.
        /// </summary>
        internal static Rect Record(string kind, Rect local, string text) {
            var r = new Rect(local.x + offset.x, local.y + offset.y, local.width, local.height);
            Drawn.Add(new DrawnControl { kind = kind, rect = r, text = text });
            if (kind == "Label") lastLabel = text;
            return r;
        }

        internal static bool Clicked(string kind, Rect local, string text) {
            Record(kind, local, text);
            int i = clicks.IndexOf(text);
            if (i >= 0) { clicks.RemoveAt(i); return true; }
            return false;
        }

        internal static T Value<T>(string kind, Rect local, string text, T value) {
            string label = lastLabel;
            Record(kind, local, text);
            int i = values.FindIndex(v => v.Key == null || v.Key == text || v.Key == label);
            if (i < 0) return value;
            object o = values[i].Value;
            values.RemoveAt(i);
            return (T)Convert.ChangeType(o, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
        }

        internal static void PushOffset(Vector2 by) { offsets.Push(offset); offset += by; }
        internal static void PopOffset() { if (offsets.Count > 0) offset = offsets.Pop(); }

        /// <summary>
        /// Draws nothing and ignores the style; the control is only recorded for the host.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style) { Record("Label", position, text); }
        public static void Box(Rect position, GUIContent content, GUIStyle style) { Record("Box", position, content != null ? content.text : ""); Drawn[Drawn.Count - 1].style = style; }
        /// <summary>
        /// Returns true only when the host queued a click for this exact text, never from
        /// Event.current mouse input as in Unity.
        /// </summary>
        public static bool Button(Rect position, string text) { return Clicked("Button", position, text); }
        public static bool Button(Rect position, string text, GUIStyle style) { return Clicked("Button", position, text); }

        public static string TextField(Rect position, string text, int maxLength, GUIStyle style) {
            string s = Value("TextField", position, text, text) ?? "";
            return maxLength > 0 && s.Length > maxLength ? s.Substring(0, maxLength) : s;
        }

        public static void DrawTexture(Rect position, Texture image) { DrawTexture(position, image, ScaleMode.StretchToFill); }
        /// <summary>
        /// Ignores scaleMode and draws nothing, whereas Unity scales the texture into the rect
        /// according to the mode.
        /// </summary>
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { Record("Texture", position, image != null ? image.name : null); }

        /// <summary>
        /// No clipping is done here, whereas Unity clips the group's contents to its rect.
        /// </summary>
        public static void BeginGroup(Rect position) { PushOffset(position.position); }
        public static void EndGroup() { PopOffset(); }

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical) {
            Record("ScrollView", position, null);
            PushOffset(position.position - scrollPosition - viewRect.position); // as Unity: viewRect's origin shows at position's
            // Returns the scroll position unchanged and draws no scrollbars or clipping, whereas
            // Unity returns the position as moved by the user's scrolling.
            return scrollPosition;
        }

        public static void EndScrollView() { PopOffset(); }
    }

    public static class GUIUtility {
        public static void RotateAroundPivot(float angle, Vector2 pivotPoint) {
            Vector3 p = new Vector3(pivotPoint.x, pivotPoint.y, 0);
            GUI.matrix = Matrix4x4.TRS(p, Quaternion.Euler(0, 0, angle), Vector3.one) * Matrix4x4.TRS(-p, Quaternion.identity, Vector3.one) * GUI.matrix;
        }
    }

    // Plain layout: controls are stacked top to bottom (left to right inside BeginHorizontal), 4 px apart.
    public static class GUILayout {
        internal class Group { public Rect area; public float x, y, lineH; public bool horizontal; }
        static readonly Stack<Group> groups = new Stack<Group>();
        static Group cur;
        internal static Rect last = new Rect(0, 0, 1, 1);
        const float Gap = 4f;

        internal static void BeginFrame() {
            groups.Clear();
            cur = new Group { area = new Rect(0, 0, Screen.width, Screen.height) };
        }

        internal static Rect Place(float w, float h, GUILayoutOption[] options, bool expand) {
            if (cur == null) BeginFrame();
            bool fixedW = false;
            if (options != null)
                foreach (GUILayoutOption o in options) {
                    if (o.kind == "Width") { w = o.value; fixedW = true; }
                    else if (o.kind == "ExpandWidth") expand = o.value != 0;
                }
            if (expand && !fixedW && !cur.horizontal) w = Math.Max(w, cur.area.xMax - cur.x);
            var r = new Rect(cur.x, cur.y, w, h);
            if (cur.horizontal) { cur.x += w + Gap; cur.lineH = Math.Max(cur.lineH, h); } else cur.y += h + Gap;
            last = r;
            return r;
        }

        internal static float Available { get { if (cur == null) BeginFrame(); return cur.area.xMax - cur.x; } }

        /// <summary>
        /// Estimates 8 px a character plus 8, so "OK" gives 24, whereas Unity sizes controls from
        /// the style's font, padding and margins.
        /// </summary>
        static float TextWidth(string text) { return (text ?? "").Length * 8f + 8f; }

        public static GUILayoutOption Width(float width) { return new GUILayoutOption("Width", width); }
        public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption("ExpandWidth", expand ? 1 : 0); }

        public static void Label(string text, params GUILayoutOption[] options) { GUI.Record("Label", Place(TextWidth(text), 20, options, true), text); }
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Clicked("Button", Place(TextWidth(text), 20, options, true), text); }

        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) {
            return GUI.Clicked("Toggle", Place(TextWidth(text) + 16, 20, options, false), text) ? !value : value;
        }

        public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) {
            float v = GUI.Value("Slider", Place(100, 12, options, true), null, value);
            return v == value ? v : Mathf.Clamp(v, Math.Min(leftValue, rightValue), Math.Max(leftValue, rightValue));
        }

        public static string TextArea(string text, params GUILayoutOption[] options) {
            int lines = (text ?? "").Split('\n').Length;
            return GUI.Value("TextArea", Place(200, lines * 16 + 4, options, true), text, text);
        }

        public static void Space(float pixels) {
            if (cur == null) BeginFrame();
            if (cur.horizontal) cur.x += pixels; else cur.y += pixels;
        }

        static void Push(Group g) { groups.Push(cur); cur = g; }

        public static void BeginHorizontal(params GUILayoutOption[] options) {
            if (cur == null) BeginFrame();
            Push(new Group { area = new Rect(cur.x, cur.y, cur.area.xMax - cur.x, 0), x = cur.x, y = cur.y, horizontal = true });
        }

        public static void EndHorizontal() {
            Group h = cur;
            if (groups.Count > 0) cur = groups.Pop();
            float w = h.x - h.area.x;
            last = Place(w > 0 ? w - Gap : 0, h.lineH, null, false);
        }

        public static void BeginArea(Rect screenRect) {
            if (cur == null) BeginFrame();
            GUI.PushOffset(screenRect.position);
            Push(new Group { area = new Rect(0, 0, screenRect.width, screenRect.height) });
        }

        public static void EndArea() {
            if (groups.Count > 0) cur = groups.Pop();
            GUI.PopOffset();
        }
    }

    public static class GUILayoutUtility {
        public static Rect GetLastRect() { return GUILayout.last; }

        public static Rect GetRect(float minWidth, float maxWidth, float minHeight, float maxHeight) {
            return GUILayout.Place(Mathf.Clamp(GUILayout.Available, minWidth, maxWidth), minHeight, null, false);
        }
    }
}
