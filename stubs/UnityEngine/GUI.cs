// Stand-in for the Unity engine: immediate-mode GUI (GUI, GUILayout, GUILayoutOption, GUISkin, GUIStyle,
// GUIStyleState) and Gizmos. Nothing is drawn. The host clicks a button by its text (GUI.ClickText) and types into
// the next text field (GUI.TypedText); GUI.DrawnButtons lists the button texts drawn in the last OnGUI pass.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        static GUISkin currentSkin;

        // Set by the host: the next Button drawn with this text returns true, once.
        public static string ClickText;

        // Set by the host: the next TextField/TextArea drawn returns this text, once.
        public static string TypedText;

        public static readonly List<string> DrawnButtons = new List<string>();

        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        public static Color contentColor { get; set; } = Color.white;

        public static GUISkin skin
        {
            get { return currentSkin ?? (currentSkin = new GUISkin()); }
        }

        // Called by the engine loop before each frame's OnGUI pass.
        public static void BeginFrame()
        {
            DrawnButtons.Clear();
        }

        internal static bool Press(string text)
        {
            DrawnButtons.Add(text);
            if (ClickText != null && text == ClickText)
            {
                ClickText = null;
                return true;
            }
            return false;
        }

        internal static string Type(string text, int maxLength)
        {
            if (TypedText == null)
            {
                return text;
            }
            string typed = TypedText;
            TypedText = null;
            return maxLength > 0 && typed.Length > maxLength ? typed.Substring(0, maxLength) : typed;
        }

        public static bool Button(Rect position, string text)
        {
            return Press(text);
        }

        public static bool Button(Rect position, string text, GUIStyle style)
        {
            return Press(text);
        }

        // A picture button goes by its texture's name.
        public static bool Button(Rect position, Texture image, GUIStyle style)
        {
            return Press(ReferenceEquals(image, null) ? "" : image.name);
        }

        public static void Label(Rect position, string text)
        {
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
        }

        public static void Box(Rect position, string text)
        {
        }

        public static void Box(Rect position, string text, GUIStyle style)
        {
        }

        public static string TextField(Rect position, string text, int maxLength)
        {
            return Type(text, maxLength);
        }

        public static string TextField(Rect position, string text, GUIStyle style)
        {
            return Type(text, -1);
        }

        public static string TextArea(Rect position, string text)
        {
            return Type(text, -1);
        }

        public static string TextArea(Rect position, string text, int maxLength)
        {
            return Type(text, maxLength);
        }

        public static void BeginGroup(Rect position)
        {
        }

        public static void EndGroup()
        {
        }
    }

    public sealed class GUILayoutOption
    {
        internal GUILayoutOption()
        {
        }
    }

    public static class GUILayout
    {
        public static bool Button(string text, params GUILayoutOption[] options)
        {
            return GUI.Press(text);
        }

        public static void Label(string text, params GUILayoutOption[] options)
        {
        }

        /// <summary>
        /// Returns the value passed in and ignores the range, so the slider never moves, while in
        /// Unity the returned value follows the user's drag between leftValue and rightValue.
        /// </summary>
        public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options)
        {
            return value;
        }

        public static void BeginVertical(params GUILayoutOption[] options)
        {
        }

        public static void EndVertical()
        {
        }

        public static void Space(float pixels)
        {
        }

        /// <summary>
        /// The option carries no width, so Width has no effect on layout here, unlike Unity.
        /// </summary>
        public static GUILayoutOption Width(float width)
        {
            return new GUILayoutOption();
        }
    }

    public class GUIStyleState
    {
        public Color textColor = Color.black;
    }

    public class GUIStyle
    {
        public TextAnchor alignment = TextAnchor.UpperLeft;
        public Font font;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
        public GUIStyleState hover = new GUIStyleState();

        public GUIStyle()
        {
        }

        public GUIStyle(GUIStyle other)
        {
            alignment = other.alignment;
            font = other.font;
            fontSize = other.fontSize;
            normal.textColor = other.normal.textColor;
            hover.textColor = other.hover.textColor;
        }
    }

    public class GUISkin
    {
        public GUIStyle button = new GUIStyle();
        public GUIStyle textField = new GUIStyle();
    }

    // Editor-only drawing: nothing is kept.
    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }
}
