// Stand-in for the Unity engine's immediate-mode GUI (GUI, GUILayout, GUISkin, GUIStyle) and Gizmos:
// nothing is drawn; the text of each call is recorded for the frame, for the host to print.
namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

    [System.Serializable]
    public class GUIStyle
    {
        public int fontSize;
        public TextAnchor alignment;
        public GUIStyle() { }
        public GUIStyle(GUIStyle other) { if (other != null) { fontSize = other.fontSize; alignment = other.alignment; } }
    }

    public class GUISkin : Object
    {
        public GUIStyle box = new GUIStyle();
        /// <summary>
        /// Any name gives a new default style in this stub, unlike Unity, which looks the style up
        /// by name in the skin.
        /// </summary>
        public GUIStyle GetStyle(string styleName) { return new GUIStyle(); }
    }

    public sealed class GUILayoutOption { }

    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static GUISkin skin { get; set; } = new GUISkin();
        public static int depth { get; set; }

        internal static void Record(string text)
        {
            // Text drawn in a fully faded colour does not show.
            if (!string.IsNullOrEmpty(text) && color.a >= 0.01f) Engine.GuiText.Add(text);
        }
        public static void Label(Rect position, string text, GUIStyle style) { Record(text); }
        public static void Box(Rect position, string text) { Record(text); }
        public static void DrawTexture(Rect position, Texture image) { }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
    }

    public static class GUILayout
    {
        /// <summary>
        /// Options carry no size here and the width or height passed is ignored, unlike Unity,
        /// whose option keeps the value for layout.
        /// </summary>
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void Box(string text, params GUILayoutOption[] options) { GUI.Record(text); }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
