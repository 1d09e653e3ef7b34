/*
 * Base for a window's view logic, kept separate from the MonoBehaviour that carries its scene
 * objects. Assigning Behavior attaches a full-size mask image as the first child, with raycast
 * blocking and alpha taken from the subclass. The Event property lazily builds a WindowViewEvent
 * whose callbacks route to the virtual On* hooks, passing ShowData to the pre-show and show hooks.
 * The generic subclass supplies default settings, typed access to the behavior and coroutine
 * helpers that run on it.
 */
using RENRINO.Core.Promise;
using RENRINO.Unity.Core.Extension;
using RENRINO.Unity.Project.Load;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace RENRINO.Unity.Project.UI.View
{
    /// <summary>
    /// 界面视图类
    /// </summary>
    public abstract class WindowView
    {
        private const string MASK_NODE_NAME = "[Mask]";
        /// <summary>
        /// 是否阻塞射线
        /// </summary>
        protected abstract bool IsBlockInput { get; }
        /// <summary>
        /// 蒙版透明度
        /// </summary>
        protected abstract float MaskAlpha { get; }
        /// <summary>
        /// 是否自动销毁界面
        /// </summary>
        protected abstract bool IsAutoDestroy { get; }
        /// <summary>
        /// 界面动作类型
        /// </summary>
        internal abstract System.Type BehaviorType { get; }

        protected internal Loader Loader { get; } = new Loader();
        protected internal Action.WindowActionClip ActionClip
        {
            get
            {
                // Built on first access from the behavior's GameObject and linked back to this
                // view, so Behavior has to be assigned before this is used.
                if (null == mActionClip)
                {
                    mActionClip = GameObject.GetOrAddComponent<Action.WindowActionClip>();
                    mActionClip.View = this;
                }
                return mActionClip;
            }
        }

        /// <summary>
        /// Both are null until Behavior is assigned.
        /// </summary>
        public Transform Transform => Behavior?.transform;
        public GameObject GameObject => Behavior?.gameObject;
        public object ShowData { get; internal set; }
        public uint CurLayer { get; internal set; }
        /// <summary>
        /// WindowView&lt;T&gt; returns false here unless a subclass overrides IsAutoDestroy.
        /// </summary>
        internal bool IsDestroyWhenClose => IsAutoDestroy;

        private MonoBehaviour mBehavior = null;
        public MonoBehaviour Behavior
        {
            get => mBehavior;
            set
            {
                mBehavior = value;
                // Assigning null only clears the reference and leaves any existing mask in place.
                if (null != value)
                {
                    Image image = mBehavior.FindOrCreateChildComponent<Image>(MASK_NODE_NAME);
                    Helper.FillParentSize(image.transform);
                    // Sibling index 0 draws the mask first, behind the window's other children.
                    image.transform.SetSiblingIndex(0);
                    // When IsBlockInput is true, the full-size image absorbs pointer input so it
                    // does not reach UI under the window.
                    image.raycastTarget = IsBlockInput;
                    // Black with the subclass's alpha. The generic default reads Helper.MaskAlpha
                    // (0.7 unless changed) only at assignment, so later setting changes do not
                    // recolour existing masks.
                    image.color = new Color(0, 0, 0, MaskAlpha);
                }
            }
        }
        internal Promise LoadViewPromise { get; set; }
        internal Event.WindowViewEvent Event
        {
            get
            {
                // Built only once. The show hooks are wrapped in lambdas so they read ShowData
                // when invoked, not when the event is built.
                if (mEvent == null)
                {
                    mEvent = new Event.WindowViewEvent();
                    mEvent.DoLoad = OnLoad;
                    mEvent.DoOpen = OnOpen;
                    mEvent.DoPreShow = () => OnPreShow(ShowData);
                    mEvent.DoShow = () => OnShow(ShowData);
                    mEvent.DoPostShow = OnPostShow;
                    mEvent.DoRegisterEvent = OnRegisterEvent;
                    mEvent.DoUpdate = OnUpdate;
                    mEvent.DoFixedUpdate = OnFixedUpdate;
                    mEvent.DoUnregisterEvent = OnUnregisterEvent;
                    mEvent.DoPreHide = OnPreHide;
                    mEvent.DoHide = () => OnHide();
                    mEvent.DoClose = OnClose;
                    mEvent.DoDestroy = OnDestroy;
                }
                return mEvent;
            }
        }
        private Action.WindowActionClip mActionClip = null;
        private Event.WindowViewEvent mEvent = null;

        /// <summary>
        /// The default hooks complete at once or do nothing, so a subclass overrides only the
        /// stages it uses.
        /// </summary>
        protected virtual Promise OnLoad()
        {
            return Promise.Resolve();
        }
        protected virtual void OnOpen()
        {
        }
        protected virtual Promise OnPreShow(object data)
        {
            return Promise.Resolve();
        }
        protected virtual void OnShow(object data)
        {
        }
        protected virtual void OnPostShow()
        {
        }
        protected virtual void OnRegisterEvent()
        {

        }
        protected virtual void OnUpdate(float dt)
        {

        }
        protected virtual void OnFixedUpdate(float dt)
        {

        }
        protected virtual void OnUnregisterEvent()
        {

        }
        protected virtual void OnPreHide()
        {
        }
        protected virtual void OnHide()
        {
        }
        protected virtual void OnClose()
        {
        }
        protected virtual void OnDestroy()
        {
        }
    }
    public abstract class WindowView<TBehavior> : WindowView where TBehavior : MonoBehaviour
    {
        /// <summary>
        /// Reports TBehavior through the non-generic base, where the generic argument is not
        /// visible.
        /// </summary>
        internal override System.Type BehaviorType => typeof(TBehavior);

        /// <summary>
        /// Hides the base property with a typed getter. The cast gives null if the assigned
        /// behavior is not a TBehavior, and assignment still goes through the base setter.
        /// </summary>
        protected new TBehavior Behavior => base.Behavior as TBehavior;
        protected override bool IsBlockInput => true;
        protected override bool IsAutoDestroy => false;
        protected override float MaskAlpha => Helper.MaskAlpha;

        /// <summary>
        /// Coroutines run on the behavior's MonoBehaviour, so they need Behavior to be assigned,
        /// and Unity stops them when that object is deactivated or destroyed.
        /// </summary>
        protected UnityEngine.Coroutine StartCoroutine(IEnumerator routine)
        {
            return Behavior.StartCoroutine(routine);
        }
        protected void StopCoroutine(IEnumerator routine)
        {
            Behavior.StopCoroutine(routine);
        }
        protected void StopCoroutine(UnityEngine.Coroutine routine)
        {
            Behavior.StopCoroutine(routine);
        }
        protected void StopAllCoroutines()
        {
            Behavior.StopAllCoroutines();
        }
    }
}
