/*
 * Keeps a UI RectTransform clear of the unsafe screen edges and lets each of its anchors be
 * toggled per side. Awake records the rect's starting offsets, applies the safe-area inset once
 * and registers the component with AdapterSafeArea, which calls UpdateModelAdapter again whenever
 * a custom offset changes; OnDestroy unregisters it. The inset is always rebuilt from the recorded
 * offsets, so repeated updates replace each other rather than stack. Setting any
 * IsAdapterTop/Bottom/Left/Right property ignores the value and toggles that side's anchor,
 * shifting both the live and the recorded offsets so the rect stays where it is.
 */
using RENRINO.Unity.Component;
using UnityEngine;

namespace RENRINO.Unity.Component
{
/// <summary>
/// 样式适配
/// </summary>
    [RequireComponent(typeof(RectTransform))]
    [DefaultExecutionOrder(1)]
    [AddComponentMenu("RENRINO/UI/Component/Adapter")]
    public class Adapter : MonoBehaviour
    {
        /// <summary>
        /// Per-side flags read by GetTargetOffsetOfClick. A flagged side is inset by its safe-area
        /// gap. When only the opposite side is flagged, this side moves by that same gap, so the
        /// rect slides instead of shrinking.
        /// </summary>
        [SerializeField][Tooltip("机型适配顶部")]bool mIsAdapterModelTop = false;
        [SerializeField][Tooltip("机型适配底部")]bool mIsAdapterModelBottom = false;
        [SerializeField][Tooltip("机型适配左侧")]bool mIsAdapterModelLeft = false;
        [SerializeField][Tooltip("机型适配右侧")]bool mIsAdapterModelRight = false;

        //该物体的锚点
        private RectTransform RectTransform => (RectTransform)transform;
        //该物体的父级的锚点
        private RectTransform ParentRectTransform => (RectTransform)transform.parent;
        //锚点参数
        private enum EnumAdapterDirection
        {
            eTop,
            eBottom,
            eLeft,
            eRight,
        }
        //该物体的上偏移
        public float TopOffset { get => -RectTransform.offsetMax.y; set => RectTransform.offsetMax = new Vector2(RectTransform.offsetMax.x, -value); }
        //该物体的下偏移
        public float BottomOffset { get => RectTransform.offsetMin.y; set => RectTransform.offsetMin = new Vector2(RectTransform.offsetMin.x, value); }
        //该物体的左偏移
        public float LeftOffset { get => RectTransform.offsetMin.x; set => RectTransform.offsetMin = new Vector2(value, RectTransform.offsetMin.y); }
        //该物体的右偏移
        public float RightOffset { get => -RectTransform.offsetMax.x; set => RectTransform.offsetMax = new Vector2(-value, RectTransform.offsetMax.y); }
        //该物体是否顶部适配
        public bool IsAdapterTop { get => RectTransform.anchorMax.y > 0.5f; set => this.UpdateAnchor(EnumAdapterDirection.eTop); }
        //该物体是否底部适配
        public bool IsAdapterBottom { get => RectTransform.anchorMin.y < 0.5f; set => this.UpdateAnchor(EnumAdapterDirection.eBottom); }
        //该物体是否左侧适配
        public bool IsAdapterLeft { get => RectTransform.anchorMin.x < 0.5f; set => this.UpdateAnchor(EnumAdapterDirection.eLeft); }
        //该物体是否右侧适配
        public bool IsAdapterRight { get => RectTransform.anchorMax.x > 0.5f; set => this.UpdateAnchor(EnumAdapterDirection.eRight); }
        //该物体是否机型顶部适配
        public bool IsAdapterModelTop { get { return mIsAdapterModelTop; } set { mIsAdapterModelTop = value; } }
        //该物体是否机型底部适配
        public bool IsAdapterModelBottom { get { return mIsAdapterModelBottom; } set { mIsAdapterModelBottom = value; } }
        //该物体是否机型左侧适配
        public bool IsAdapterModelLeft { get { return mIsAdapterModelLeft; } set { mIsAdapterModelLeft = value; } }
        //该物体是否机型右侧适配
        public bool IsAdapterModelRight { get { return mIsAdapterModelRight; } set { mIsAdapterModelRight = value; } }
        //原来的最小偏移
        private Vector2 mOriginOffsetMin;
        //原来的最大偏移
        private Vector2 mOriginOffsetMax;
        //该物体的安全区域最小偏移
        private Vector2 mSafeOffsetMin;
        //该物体的安全区域最大偏移
        private Vector2 mSafeOffsetMax;
        private string msg = "";

        private void Awake()
        {
            // These are captured before any inset is applied. Every later UpdateModelAdapter adds
            // the safe offsets to these recorded values, not to the current ones.
            mOriginOffsetMin = RectTransform.offsetMin;
            mOriginOffsetMax = RectTransform.offsetMax;

            // This runs before registering, so the rect is already inset by the time
            // AdapterSafeArea can first update it.
            UpdateModelAdapter();
            AdapterSafeArea.AddAdapter(this);
        }

        private void OnDestroy()
        {
            // Removing the adapter here keeps AdapterSafeArea from calling UpdateModelAdapter on a
            // destroyed component.
            AdapterSafeArea.RemoveAdapter(this);
        }

        #region 编辑器下的函数
        /// <summary>
        /// 根据点击的方向修改锚点
        /// </summary>
        private void UpdateAnchor(EnumAdapterDirection direction)
        {
            //修改前的锚点属性
            Vector4 anchor;
            //修改后的锚点属性
            Vector4 targetAnchor;
            // Both vectors pack the anchors as (minX, minY, maxX, maxY). The old value is kept so
            // that ChangeOffset can cancel the visual move caused by the new anchors.
            GetTargetAnchorOfClick(direction, out anchor, out targetAnchor);
            ChangeAnchor(targetAnchor);
            ChangeOffset(anchor, targetAnchor);
        }


        /// <summary>
        /// 根据点击的方向获取当前要设置的锚点参数
        /// </summary>
        private void GetTargetAnchorOfClick(EnumAdapterDirection direction, out Vector4 anchor, out Vector4 targetAnchor)
        {
            // Both vectors start as a copy of the current anchors, so the axis not being toggled
            // is written back unchanged.
            anchor = targetAnchor = new Vector4
            {
                x = RectTransform.anchorMin.x,
                y = RectTransform.anchorMin.y,
                z = RectTransform.anchorMax.x,
                w = RectTransform.anchorMax.y
            };
            switch (direction)
            {
                // If the top edge is not on the upper half, maxY goes to 1 and minY goes to 0
                // (stretch) when the bottom is already anchored low, or to 1 (pin to top) when it
                // isn't. If the top edge is on the upper half, both go to 0.5 (centre), or both go
                // to 0 when the bottom is anchored. E.g. anchors (0.5,0.5,0.5,0.5) become
                // (0.5,1,0.5,1).
                case EnumAdapterDirection.eTop:
                    if (IsAdapterTop == false)
                    {
                        targetAnchor.w = 1;
                        targetAnchor.y = IsAdapterBottom == true ? 0 : 1;
                    }
                    else
                    {
                        targetAnchor.w = IsAdapterBottom == true ? 0 : 0.5f;
                        targetAnchor.y = IsAdapterBottom == true ? 0 : 0.5f;
                    }
                    break;
                // Mirrors the top case. Anchoring the bottom sets minY to 0 and maxY to 1 or 0.
                // Releasing it moves both to 1 if the top is anchored, otherwise to 0.5.
                case EnumAdapterDirection.eBottom:
                    if (IsAdapterBottom == false)
                    {
                        targetAnchor.y = 0;
                        targetAnchor.w = IsAdapterTop == true ? 1 : 0;
                    }
                    else
                    {
                        targetAnchor.y = IsAdapterTop == true ? 1 : 0.5f;
                        targetAnchor.w = IsAdapterTop == true ? 1 : 0.5f;
                    }
                    break;
                // Same pattern on the horizontal axis, with minX as the toggled side.
                case EnumAdapterDirection.eLeft:
                    if (IsAdapterLeft == false)
                    {
                        targetAnchor.x = 0;
                        targetAnchor.z = IsAdapterRight == true ? 1 : 0;
                    }
                    else
                    {
                        targetAnchor.x = IsAdapterRight == true ? 1 : 0.5f;
                        targetAnchor.z = IsAdapterRight == true ? 1 : 0.5f;
                    }
                    break;
                // Same pattern as the top case, applied to maxX.
                case EnumAdapterDirection.eRight:
                    if (IsAdapterRight == false)
                    {
                        targetAnchor.z = 1;
                        targetAnchor.x = IsAdapterLeft == true ? 0 : 1;
                    }
                    else
                    {
                        targetAnchor.z = IsAdapterLeft == true ? 0 : 0.5f;
                        targetAnchor.x = IsAdapterLeft == true ? 0 : 0.5f;
                    }
                    break;
            }
        }

        /// <summary>
        /// 根据获取到的锚点参数设置当前物体的锚点参数
        /// </summary>
        private void ChangeAnchor(Vector4 targetAnchor)
        {
            RectTransform.anchorMin = new Vector2(targetAnchor.x, targetAnchor.y);
            RectTransform.anchorMax = new Vector2(targetAnchor.z, targetAnchor.w);
        }

        /// <summary>
        /// 锚点修改后重置偏移量
        /// </summary>
        private void ChangeOffset(Vector4 anchor, Vector4 targetAnchor)
        {
            // Moving an anchor by d (a fraction of the parent) moves the edge it governs by d
            // times the parent size, so adding old minus new cancels that move. E.g. parent height
            // 1000 and maxY going from 0.5 to 1: offsetMax.y gains -500 and the top edge stays
            // where it was.
            RectTransform.offsetMin += new Vector2(anchor.x - targetAnchor.x, anchor.y - targetAnchor.y) * ParentRectTransform.rect.size;
            RectTransform.offsetMax += new Vector2(anchor.z - targetAnchor.z, anchor.w - targetAnchor.w) * ParentRectTransform.rect.size;
            // The captured offsets follow the anchors, so re-adapting keeps the rect in place.
            mOriginOffsetMin += new Vector2(anchor.x - targetAnchor.x, anchor.y - targetAnchor.y) * ParentRectTransform.rect.size;
            mOriginOffsetMax += new Vector2(anchor.z - targetAnchor.z, anchor.w - targetAnchor.w) * ParentRectTransform.rect.size;
        }

        #endregion

        #region 接口调用的函数
        /// <summary>
        /// 机型适配
        /// </summary>
        internal void UpdateModelAdapter()
        {
            // Recomputes the inset from the current safe area and custom offsets and writes it
            // over the recorded original offsets. AdapterSafeArea calls this on every registered
            // adapter when a custom offset changes.
            Vector4 safeOffset;
            GetTargetOffsetOfClick(out safeOffset);
            ChangeOffset(safeOffset);
        }

        /// <summary>
        /// 根据获取到的偏移值设置当前物体的偏移值
        /// </summary>
        private void ChangeOffset(Vector4 safeOffset)
        {
            // Left and bottom push offsetMin inward, and right and top pull offsetMax inward,
            // matching the sign convention of the TopOffset and RightOffset properties. A negative
            // entry, which is set for an unflagged side opposite a flagged one, moves that edge by
            // the same amount in the same direction.
            RectTransform.offsetMin = mOriginOffsetMin + new Vector2(safeOffset.x, safeOffset.y);
            RectTransform.offsetMax = mOriginOffsetMax - new Vector2(safeOffset.z, safeOffset.w);
        }

        /// <summary>
        /// 根据机型设置
        /// </summary>
        private void GetTargetOffsetOfClick(out Vector4 safeOffset)
        {
            //获取安全区域
            Rect safeArea = AdapterSafeArea.GetSafeArea();
            //获取顶部偏移量
            float toTopOffset = Screen.height - safeArea.yMax + AdapterSafeArea.CustomOffsetHeight;
            //获取底部偏移量
            float toBottomOffset = safeArea.yMin + AdapterSafeArea.CustomOffsetHeight;
            //获取左侧安全区偏移量
            float toLeftOffset = safeArea.xMin + AdapterSafeArea.CustomOffsetWidth;
            //获取右侧安全区偏移量
            float toRightOffset = Screen.width - safeArea.xMax + AdapterSafeArea.CustomOffsetWidth;

            //顶部进行机型适配
            float top = mIsAdapterModelTop ? toTopOffset : mIsAdapterModelBottom ? -toBottomOffset : 0;

            //底部进行机型适配
            float bottom = mIsAdapterModelBottom ? toBottomOffset : mIsAdapterModelTop ? -toTopOffset : 0;

            //左部进行机型适配
            float left = mIsAdapterModelLeft ? toLeftOffset : mIsAdapterModelRight ? -toRightOffset : 0;

            //右部进行机型适配
            float right = mIsAdapterModelRight ? toRightOffset : mIsAdapterModelLeft ? -toLeftOffset : 0;

            //已经适配好的偏移量
            safeOffset = Vector4.zero;
            // Each gap runs in screen pixels from a screen edge to the safe rect, plus the custom
            // offset. E.g. screen height 2400, safe yMax 2300 and custom height 5 give a top gap
            // of 105. With only the bottom flagged and a gap of 60, bottom is 60 and top is -60,
            // so offsetMin.y and offsetMax.y both rise by 60 and the height is kept. With no
            // flags, all four values are zero and the original offsets come back.
            safeOffset.x = left;
            safeOffset.y = bottom;
            safeOffset.z = right;
            safeOffset.w = top;
        }

        #endregion
    }
}
