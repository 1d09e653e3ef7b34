/*
 * Keeps a static registry of UI window layers built from scene components: one root canvas layer,
 * an inactive hide layer, a mask layer and normal layers keyed by LayerKey. The MonoBehaviours
 * register in Awake and unregister in OnDestroy, and callers then parent window views into a layer
 * by key through AddWindowView and RemoveWindowView. Normal layers have an earlier execution order
 * than the root, so they usually register first and the root checks their parenting when it
 * arrives. Removed views are moved under the hide layer rather than destroyed.
 */
using System;
using System.Collections.Generic;
using RENRINO.Unity.Core.Extension;
using UnityEngine;
using UnityEngine.UI;

namespace RENRINO.Unity.Project.UI.Layer
{
    internal class WindowLayer
    {
        /// <summary>
        /// Nesting depth of OpenMask calls, shared by every caller.
        /// </summary>
        private static int MaskCount { get; set; } = 0;

        internal WindowLayerBehavior Behavior { get; private set; }
        
        internal static WindowRootLayer RootLayer { get; private set; }
        internal static WindowHideLayer HideLayer { get; private set; }
        internal static WindowMaskLayer MaskLayer { get; private set; }
        
        private static Dictionary<uint, WindowShowLayer> NormalLayerDic { get; } = new Dictionary<uint, WindowShowLayer>();

        public static Canvas Canvas => (RootLayer?.Behavior as WindowLayerBehavior_Root)?.Canvas;

        /// <summary>
        /// Raised by RemoveWindowRootLayer before the layer references are cleared, so subscribers
        /// can still reach them.
        /// </summary>
        internal static System.Action OnDestroy { get; set; }

        /// <summary>
        /// A second root is refused, and so is a root when any registered normal layer is not its
        /// direct child; in both cases nothing changes. The hide and mask layers are built under
        /// the root together with it.
        /// </summary>
        internal static void AddWindowRootLayer(WindowLayerBehavior_Root rootLayerBehavior)
        {
            if (null != RootLayer)
            {
                Debug.LogError("不允许有多个窗口层根节点");
                return;
            }
            
            // Normal layers that woke before the root skipped the parent check in
            // AddWindowLayerBehavior, so it is done here.
            foreach (var showLayer in NormalLayerDic.Values)
            {
                if (showLayer.Behavior.transform.parent != rootLayerBehavior.transform)
                {
                    Debug.LogError("不允许窗口层挂载在非根节点下");
                    return;
                }
            }
            
            RootLayer = new WindowRootLayer(rootLayerBehavior);
            HideLayer = new WindowHideLayer(rootLayerBehavior);
            MaskLayer = new WindowMaskLayer(rootLayerBehavior);
        }

        internal static void RemoveWindowRootLayer()
        {
            OnDestroy?.Invoke();
            RootLayer = null;
            HideLayer = null;
            MaskLayer = null;
            // Normal layers are dropped too, so a later root starts from an empty registry.
            NormalLayerDic.Clear();
        }

        internal static void AddWindowLayerBehavior(WindowLayerBehavior_Normal normalLayerBehavior)
        {
            // With no root yet the parent cannot be checked; AddWindowRootLayer checks it later.
            if (null != RootLayer && normalLayerBehavior.transform.parent != RootLayer.Behavior.transform)
            {
                Debug.LogError("不允许窗口层挂载在非根节点下");
                return;
            }
            
            // The first layer registered with a key keeps it; later ones with the same key are
            // ignored.
            if (NormalLayerDic.ContainsKey(normalLayerBehavior.LayerKey))
            {
                Debug.LogError($"不允许添加多个相同LayerKey<{normalLayerBehavior.LayerKey}>窗口层节点");
                return;
            }

            var showLayer = new WindowShowLayer(normalLayerBehavior);
            NormalLayerDic.Add(normalLayerBehavior.LayerKey, showLayer);
        }
        
        internal static void RemoveWindowLayerBehavior(WindowLayerBehavior_Normal normalLayerBehavior)
        {
            // A refused layer with the same key leaves the registered one in place.
            if (NormalLayerDic.TryGetValue(normalLayerBehavior.LayerKey, out var showLayer) && showLayer.Behavior == normalLayerBehavior)
            {
                NormalLayerDic.Remove(normalLayerBehavior.LayerKey);
            }
        }
        
        /// <summary>
        /// 隐藏窗口层直接挂载窗口层节点下
        /// </summary>
        /// <param name="transform">挂载节点</param>
        public static void AdapterLayer(Transform transform)
        {
            // The hide layer's GameObject is inactive, so anything parented here is not shown;
            // with no root HideLayer is null and the transform is detached to the scene root.
            transform.SetParent(HideLayer?.Behavior.transform);
        }
        
        /// <summary>
        /// An unknown key falls back to the root layer, e.g. key 5 with only keys 1 and 2
        /// registered puts the view directly under the root canvas; with no root the call only
        /// logs.
        /// </summary>
        public static void AddWindowView(uint winLayerKey, Transform view)
        {
            if (!NormalLayerDic.TryGetValue(winLayerKey, out var windowLayer))
            {
                Debug.LogWarning($"没有<{winLayerKey}>窗口层，目前添加到根窗口层节点上");
                windowLayer = RootLayer;
            }

            if (null == windowLayer)
            {
                Debug.LogWarning("没有根窗口层");
                return;
            }
                
            windowLayer.DoAddWindowView(view);
        }
        
        /// <summary>
        /// Uses the same fallback to the root as AddWindowView.
        /// </summary>
        public static void RemoveWindowView(uint winLayerKey, Transform view)
        {
            if (!NormalLayerDic.TryGetValue(winLayerKey, out var windowLayer))
            {
                Debug.LogWarning($"没有<{winLayerKey}>窗口层，目前从根窗口层节点上移除");
                windowLayer = RootLayer;
            }

            if (null == windowLayer)
            {
                Debug.LogWarning("没有根窗口层");
                return;
            }
            
            windowLayer.DoRemoveWindowView(view);
        }

        /// <summary>
        /// Only the 0 to 1 step activates the mask, so two OpenMask calls and one CloseMask leave
        /// it shown with a count of 1.
        /// </summary>
        public static void OpenMask()
        {
            if (MaskCount++ == 0)
            {
                MaskLayer?.Active();
            }
        }

        /// <summary>
        /// Only the 1 to 0 step deactivates the mask, so each CloseMask has to pair with an
        /// OpenMask.
        /// </summary>
        public static void CloseMask()
        {
            if (--MaskCount == 0)
            {
                MaskLayer?.UnActive();
            }
        }

        /// <summary>
        /// Returns null for an unknown key; unlike AddWindowView there is no fallback to the root.
        /// </summary>
        public static RectTransform GetWinLayerRectTransform(uint winLayerKey)
        {
            NormalLayerDic.TryGetValue(winLayerKey, out var windowLayer);
            return windowLayer?.Behavior?.transform as RectTransform;
        }
            
        public class WindowHideLayer : WindowLayer
        {
            public WindowHideLayer(WindowLayerBehavior_Root rootLayerBehavior)
            {
                var go = rootLayerBehavior.FindOrCreateChildGameObject("[WindowHideLayer]");
                go.GetOrAddComponent<RectTransform>();
                Behavior = go.GetOrAddComponent<WindowLayerBehavior>();
                Behavior.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Overlay that stays active while its Active calls outnumber its UnActive calls.
        /// </summary>
        public class WindowMaskLayer : WindowLayer
        {
            private int mActiveCount = 0;
            
            public WindowMaskLayer(WindowLayerBehavior_Root rootLayerBehavior)
            {
                var go = rootLayerBehavior.FindOrCreateChildGameObject("[WindowMaskLayer]");
                go.GetOrAddComponent<RectTransform>();
                Behavior = go.GetOrAddComponent<WindowLayerBehavior>();
                Behavior.gameObject.SetActive(false);
                
                var image = go.GetOrAddComponent<Image>();
                // Fully transparent, so the mask is invisible while still being an Image that uGUI
                // raycasts can hit.
                image.color = new Color(0f, 0f, 0f, 0f);
            }

            public void Active()
            {
                mActiveCount++;
                UpdateGoActive();
            }

            public void UnActive()
            {
                mActiveCount--;
                UpdateGoActive();
            }

            private void UpdateGoActive()
            {
                Behavior.gameObject.SetActive(mActiveCount > 0);
            }
        }

        /// <summary>
        /// The root canvas itself acts as a show layer, so views with unknown keys can be placed
        /// directly under it.
        /// </summary>
        public class WindowRootLayer : WindowShowLayer
        {
            public WindowRootLayer(WindowLayerBehavior_Root behavior) : base(behavior)
            {
            }
        }
        
        public class WindowShowLayer : WindowLayer
        {
            public WindowShowLayer(WindowLayerBehavior behavior)
            {
                Behavior = behavior;
            }

            /// <summary>
            /// As the last sibling the view is drawn above the layer's other children in uGUI.
            /// </summary>
            internal virtual void DoAddWindowView(Transform view)
            {
                view.SetParent(Behavior.transform);
                view.SetSiblingIndex(Behavior.transform.childCount - 1);
            }

            internal virtual void DoRemoveWindowView(Transform view)
            {
                // The view is hidden under the inactive hide layer but not destroyed.
                view.SetParent(HideLayer.Behavior.transform);
            }
        }
    }
    
    [DisallowMultipleComponent]
    public class WindowLayerBehavior : MonoBehaviour
    {
        private void Awake()
        {
            ResetTransform();
        }

        protected void ResetTransform()
        {
            Helper.FillParentSize(transform);
        }
    }

    /// <summary>
    /// Pointer events that reach this object are handled by its empty methods, so the EventSystem
    /// does not pass them up to handlers on its parents.
    /// </summary>
    public class WindowLayerBehavior_BlockInput : WindowLayerBehavior, 
        UnityEngine.EventSystems.IPointerEnterHandler, // 鼠标进入时
        UnityEngine.EventSystems.IPointerExitHandler,  // 鼠标离开时
        UnityEngine.EventSystems.IPointerUpHandler,    // 抬起鼠标时
        UnityEngine.EventSystems.IPointerDownHandler,  // 按下鼠标时
        UnityEngine.EventSystems.IPointerMoveHandler,  // 鼠标移动时
        UnityEngine.EventSystems.IPointerClickHandler  // 鼠标点击开始和结束都在当前区域时，单击时
    {
        void Awake()
        {
            ResetTransform();
        }

        #region 鼠标事件接口

        public void OnPointerEnter(UnityEngine.EventSystems.PointerEventData eventData)
        {
        }

        public void OnPointerExit(UnityEngine.EventSystems.PointerEventData eventData)
        {
        }

        public void OnPointerUp(UnityEngine.EventSystems.PointerEventData eventData)
        {
        }

        public void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
        {
        }

        public void OnPointerMove(UnityEngine.EventSystems.PointerEventData eventData)
        {
        }

        public void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
        {
        }
        
        #endregion
    }
    
    [AddComponentMenu("RENRINO/UI/Layer/Normal")]
    [ExecuteInEditMode]
    [DefaultExecutionOrder(-999998)]
    public class WindowLayerBehavior_Normal : WindowLayerBehavior
    {
        /// <summary>
        /// AddWindowView finds this layer by this key, which must be unique among registered normal
        /// layers.
        /// </summary>
        public uint LayerKey = 0;

        /// <summary>
        /// ExecuteInEditMode runs Awake in the editor too; the isPlaying check keeps edit-mode
        /// instances out of the static registry.
        /// </summary>
        private void Awake()
        {
            ResetTransform();

            if (Application.isPlaying)
            {
                WindowLayer.AddWindowLayerBehavior(this);
            }
        }

        private void OnDestroy()
        {
            if (Application.isPlaying)
            {
                WindowLayer.RemoveWindowLayerBehavior(this);
            }
        }
    }
    
    /// <summary>
    /// Its execution order (-999997) is later than the normal layers' (-999998), so its Awake runs
    /// after theirs when they load together.
    /// </summary>
    [AddComponentMenu("RENRINO/UI/Layer/Root")]
    [RequireComponent(typeof(Canvas))]
    [DefaultExecutionOrder(-999997)]
    public class WindowLayerBehavior_Root : WindowLayerBehavior
    {
        private Canvas mCanvas = null;
        internal Canvas Canvas => mCanvas ?? (mCanvas = GetComponent<Canvas>());

        private void Awake()
        {
            FindOrCreateNeedComponent();
            // Passing the component keeps its whole GameObject, with the child layers, across
            // scene loads.
            DontDestroyOnLoad(this);
            
            WindowLayer.AddWindowRootLayer(this);
        }

        void OnDestroy()
        {
            // Only the registered root clears the layers; a refused second root leaves them.
            if (WindowLayer.RootLayer?.Behavior == this)
            {
                WindowLayer.RemoveWindowRootLayer();
            }
        }

        void FindOrCreateNeedComponent()
        {
            if (Application.isPlaying)
            {
                // Each of the EventSystem and the input module is added only when none is found,
                // so uGUI gets input without duplicates.
                if (null == FindObjectOfType<UnityEngine.EventSystems.EventSystem>())
                {
                    gameObject.AddComponent<UnityEngine.EventSystems.EventSystem>();
                }
            
                if (null == FindObjectOfType<UnityEngine.EventSystems.StandaloneInputModule>())
                {
                    gameObject.AddComponent<UnityEngine.EventSystems.StandaloneInputModule>();
                }
            }
        }
    }
}
