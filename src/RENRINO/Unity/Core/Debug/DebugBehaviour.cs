/*
 * Collects Unity log messages into one growing rich-text buffer and draws it as an in-game IMGUI
 * overlay. Awake builds the style and colours and subscribes the handler, and each message is
 * appended, colour-tagged by its severity. OnGUI draws a Debug toggle button. When the toggle is
 * open, it also draws Close, Clear and Copy buttons and a full-screen scroll view of the buffer.
 * Close hides this overlay for good and stops its collection.
 */
using System.Text;
using UnityEngine;

namespace RENRINO.Unity.Core.Debug
{
    /*
        调试工具类
    */
    class DebugBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Once true, OnGUI returns at once and nothing can set it back, so the overlay cannot be
        /// reopened.
        /// </summary>
        private bool mIsCloseDebug = false;
        private bool mIsDebugClick = false;
        private Vector2 mScrollPosition = Vector2.zero;
        /// <summary>
        /// Grows without bound until Clear is pressed, and its whole contents are turned into a
        /// string on every OnGUI pass.
        /// </summary>
        private StringBuilder mStringBuilder;
        private GUIStyle mLabelStyle;
        private Color mRed = new Color();
        private Color mYellow = new Color();
        private Color mWhite = new Color();
        private Color mDarkRed = new Color();

        private void Awake()
        {
            mStringBuilder = new StringBuilder();
            mLabelStyle = new GUIStyle()
            {
                fontSize = 30,
                wordWrap = true,
            };
            // Each parsed colour is written straight into its field, replacing the default value,
            // for later use by FormatColorStr.
            ColorUtility.TryParseHtmlString("#FF4343", out this.mRed);
            ColorUtility.TryParseHtmlString("#FFA100", out this.mYellow);
            ColorUtility.TryParseHtmlString("#FFFFFF", out this.mWhite);
            ColorUtility.TryParseHtmlString("#AB5C5C", out this.mDarkRed);

            // Subscribes on the main-thread log event, so messages from other threads are not
            // collected here. The handler is removed when the overlay is closed.
            Application.logMessageReceived += this.OnLogMessageReceived;
        }

        private void OnLogMessageReceived(string condition, string stacktrace, LogType type)
        {
            // For example, a Warning "x" becomes "<color=#FFA100>[Warning]:x</color>".
            mStringBuilder.Append(
                this.FormatColorStr(string.Format("[{0}]:{1}", type, condition), type));
            // Only Error and Exception entries keep their stack trace, in dark red on the next
            // line. A blank line then separates entries.
            mStringBuilder.Append(
                type == LogType.Error || type == LogType.Exception ? this.FormatColorStr("\n" + stacktrace, this.mDarkRed) : "");
            mStringBuilder.Append("\n\n");
        }

        private void OnLogMessageReceivedThreaded(string condition, string stacktrace, LogType type)
        {
            mStringBuilder.Append(string.Format("[{0}]:{1}", type, condition));
            mStringBuilder.Append(stacktrace);
            mStringBuilder.Append("\n");
        }

        /// <summary>
        /// Assert and Log both fall to the default case and get white.
        /// </summary>
        private string FormatColorStr(string msg, LogType type)
        {
            switch (type)
            {
                case LogType.Warning:
                    return FormatColorStr(msg, mYellow);
                case LogType.Error:
                    return FormatColorStr(msg, mRed);
                case LogType.Exception:
                    return FormatColorStr(msg, mRed);
                default:
                    return FormatColorStr(msg, mWhite);
            }
        }

        private string FormatColorStr(string msg, Color color)
        {
            return "<color=#" + ColorUtility.ToHtmlStringRGB(color) + ">" + msg + "</color>";
        }

        private void OnGUI()
        {
            if (mIsCloseDebug)
                return;

            // All the buttons share one horizontal row.
            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Debug", GUILayout.Width(200), GUILayout.Height(60)))
            {
                mIsDebugClick = !mIsDebugClick;
            }

            if (mIsDebugClick)
            {
                if (GUILayout.Button("Close", GUILayout.Width(200), GUILayout.Height(60)))
                {
                    mIsCloseDebug = true;
                    // Removing the handler stops the buffer growing while the object itself stays
                    // alive.
                    Application.logMessageReceived -= this.OnLogMessageReceived;
                }

                if (GUILayout.Button("Clear", GUILayout.Width(200), GUILayout.Height(60)))
                {
                    mStringBuilder.Clear();
                    // Scrolls back to the top, so the view is not left beyond the shortened
                    // content.
                    mScrollPosition = Vector2.zero;
                }

                if (GUILayout.Button("Copy", GUILayout.Width(200), GUILayout.Height(60)))
                {
                    GUIUtility.systemCopyBuffer = mStringBuilder.ToString();
                }
            }

            GUILayout.EndHorizontal();
            if (mIsDebugClick)
            {
                GUILayout.BeginVertical("box");
                // GUI.skin styles are shared, so the widened 60-pixel scrollbar widths are saved
                // here and restored after the scroll view.
                var verticalScrollbar = GUI.skin.verticalScrollbar;
                var verticalScrollbarThumb = GUI.skin.verticalScrollbarThumb;
                var verticalScrollbar_fixedWidth = verticalScrollbar.fixedWidth;
                var verticalScrollbarThumb_fixedWidth = verticalScrollbarThumb.fixedWidth;
                verticalScrollbar.fixedWidth = 60;
                verticalScrollbarThumb.fixedWidth = 60;
                using (GUILayout.ScrollViewScope scrollViewScope = new GUILayout.ScrollViewScope(mScrollPosition, GUILayout.Width(Screen.width), GUILayout.Height(Screen.height)))
                {
                    // IMGUI keeps no state of its own, so the scroll position must be stored back
                    // on every pass.
                    mScrollPosition = scrollViewScope.scrollPosition;
                    // The label width subtracts the thumb width: on a 1080-wide screen it becomes
                    // 1020, so text wraps before reaching the scrollbar.
                    GUILayout.Label(mStringBuilder.ToString(), mLabelStyle, GUILayout.Width(Screen.width - verticalScrollbarThumb.fixedWidth));
                }

                verticalScrollbar.fixedWidth = verticalScrollbar_fixedWidth;
                verticalScrollbarThumb.fixedWidth = verticalScrollbarThumb_fixedWidth;
                GUILayout.EndVertical();
            }
        }
    }
}
