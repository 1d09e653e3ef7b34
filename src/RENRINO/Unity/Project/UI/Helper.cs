/*
 * Holds static UI settings and one layout helper. WindowView<T> reads MaskAlpha as its default
 * mask alpha, and UI reads IsAutoCloseHigherGroup before opening a window. FillParentSize
 * stretches a UI rect to cover its parent.
 */
using UnityEngine;

namespace RENRINO.Unity.Project.UI
{
    internal class Helper
    {
        /// <summary>
        /// 蒙版透明度
        /// </summary>
        public static float MaskAlpha { get; set; } = 0.7f;
        /// <summary>
        /// 自动关闭更高Level的UI
        /// </summary>
        public static bool IsAutoCloseHigherGroup { get; set; } = true;

        /// <summary>
        /// 在不破坏自身锚点的情况下，使其填充其父类
        /// </summary>
        public static void FillParentSize(Transform transform)
        {
            RectTransform rectTransform = transform as RectTransform;
            // Anchors at (0,0) and (1,1) with zero offsets make the rect's edges match its
            // parent's edges. Scale is reset to one so the filled rect is not shrunk or enlarged.
            rectTransform.anchorMin = Vector2.zero;
            rectTransform.anchorMax = Vector2.one;
            rectTransform.offsetMax = Vector2.zero;
            rectTransform.offsetMin = Vector2.zero;
            rectTransform.localScale = Vector3.one;
        }
    }
}
