// Stand-in for UnityEngine's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUISkin, GUIUtility) (engine not available here): keeps values, draws nothing.
using System;

namespace UnityEngine
{
    public sealed class GUIStyle
    {
        public float fixedWidth { get; set; }
        public int fontSize { get; set; }
        public bool wordWrap { get; set; }
    }

    public sealed class GUISkin
    {
        public GUIStyle verticalScrollbar { get; set; } = new GUIStyle();
        public GUIStyle verticalScrollbarThumb { get; set; } = new GUIStyle();
    }

    public sealed class GUILayoutOption
    {
        internal GUILayoutOption() { }
    }

    public class GUI
    {
        public static GUISkin skin { get; set; } = new GUISkin();

        public abstract class Scope : IDisposable
        {
            public void Dispose() { }
        }
    }

    public class GUILayout
    {
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(string style, params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        /// <summary>Nobody can press an undrawn button.</summary>
        public static bool Button(string text, params GUILayoutOption[] options) => false;
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
        public static GUILayoutOption Width(float width) => new GUILayoutOption();
        public static GUILayoutOption Height(float height) => new GUILayoutOption();

        public class ScrollViewScope : GUI.Scope
        {
            /// <summary>
            /// The position passed in is kept as it is, and disposing closes nothing; Unity's scope
            /// begins a scroll view, keeps the position it returns and ends the view on dispose.
            /// </summary>
            public ScrollViewScope(Vector2 scrollPosition, params GUILayoutOption[] options) { this.scrollPosition = scrollPosition; }
            public Vector2 scrollPosition { get; }
        }
    }

    public class GUIUtility
    {
        public static string systemCopyBuffer { get; set; } = "";
    }
}
