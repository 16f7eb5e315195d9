/*
 * Stand-in for the Unity engine's immediate-mode GUI: GUILayout calls record the labels and
 * buttons drawn in OnGUI; a button returns true once when the Player presses its label.
 */
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GUILayoutOption { }

    public class GUIStyle { }

    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;
        public static bool Button(Rect position, string text) { return GUILayout.Button(text); }
        public static void Label(Rect position, string text) { GUILayout.Label(text); }
    }

    public static class GUILayout
    {
        /// <summary>The labels and buttons drawn in the last GUI pass.</summary>
        public static readonly List<string> Drawn = new List<string>();
        /// <summary>The button label to press in the next GUI pass.</summary>
        public static string PendingPress;
        internal static string s_Pressing;

        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
        public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption(); }
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }
        public static void Space(float pixels) { }
        public static void Label(string text, params GUILayoutOption[] options) { Drawn.Add(text); }

        public static bool Button(string text, params GUILayoutOption[] options)
        {
            Drawn.Add("[" + text + "]");
            if (s_Pressing == null || s_Pressing != text) return false;
            s_Pressing = null;
            EngineHost.Print("gui", "pressed " + text);
            return true;
        }

        /// <summary>Runs OnGUI on every enabled behaviour that has it.</summary>
        internal static void Pass(IEnumerable<MonoBehaviour> behaviours)
        {
            Drawn.Clear();
            s_Pressing = PendingPress;
            PendingPress = null;
            foreach (MonoBehaviour b in behaviours) Messages.Call(b, "OnGUI", null, false);
            s_Pressing = null;
        }
    }
}
