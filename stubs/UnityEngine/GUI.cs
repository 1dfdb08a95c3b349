// Stand-in for the Unity engine (UnityEngine): immediate-mode GUI and GUILayout as used by the tester
// windows. Each OnGUI pass rebuilds GUI.drawn; the host presses buttons and types into text fields
// (GUI.Press, GUI.Type), taking effect in the next pass.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUIStyle
    {
        public int fontSize;
    }

    public class GUISkin
    {
        public GUIStyle label = new GUIStyle();
        public GUIStyle button = new GUIStyle();
    }

    public sealed class GUILayoutOption { }

    public static class GUI
    {
        public static GUISkin skin = new GUISkin();

        /// What the last OnGUI pass drew: `label: T`, `button: T`, `field: NAME = VALUE`.
        public static List<string> drawn = new List<string>();

        static List<string> s_Presses = new List<string>();
        static Dictionary<string, string> s_Typed = new Dictionary<string, string>();

        public static void Press(string buttonText) { s_Presses.Add(buttonText); }
        public static void Type(string fieldName, string value) { s_Typed[fieldName] = value; }

        public static void Box(Rect position, string text) { }

        internal static bool TakePress(string text) { return s_Presses.Remove(text); }
        internal static bool TakeTyped(string name, out string value) { return s_Typed.Remove(name, out value); }

        internal static void BeginPass() { drawn = new List<string>(); }

        internal static void EndPass()
        {
            s_Presses.Clear();
            s_Typed.Clear();
        }

        internal static void Reset()
        {
            skin = new GUISkin();
            drawn = new List<string>();
            EndPass();
        }
    }

    public static class GUILayout
    {
        static string s_Outer, s_Inner;
        static int s_Horizontal;

        /// Each behaviour's OnGUI starts with fresh field naming.
        internal static void BeginWindow()
        {
            s_Outer = s_Inner = null;
            s_Horizontal = 0;
        }

        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }

        public static void BeginHorizontal(params GUILayoutOption[] options)
        {
            s_Horizontal++;
            s_Inner = null;
        }

        public static void EndHorizontal() { s_Horizontal--; }

        public static void Label(string text, params GUILayoutOption[] options)
        {
            if (s_Horizontal > 0) s_Inner = text; else s_Outer = text;
            GUI.drawn.Add("label: " + text);
        }

        public static bool Button(string text, params GUILayoutOption[] options)
        {
            GUI.drawn.Add("button: " + text);
            return GUI.TakePress(text);
        }

        /// Named by the last label in its horizontal group, prefixed by the last label outside one and
        /// a `/`, e.g. `Hook:Basic/Toys capacity:`.
        public static string TextField(string text, int maxLength, params GUILayoutOption[] options)
        {
            string name = s_Horizontal > 0 ? s_Inner : null;
            if (s_Outer != null) name = name == null ? s_Outer : s_Outer + "/" + name;
            if (name != null && GUI.TakeTyped(name, out string typed))
                text = typed.Length > maxLength ? typed.Substring(0, maxLength) : typed;
            GUI.drawn.Add("field: " + name + " = " + text);
            return text;
        }
    }
}
