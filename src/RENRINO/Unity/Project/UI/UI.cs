/*
 * Manages windows by integer key. On construction it plugs into the attribute scan, so each
 * registered WindowView class gets a WindowController stored under its key. Open and Close look up
 * the controller, open the layer mask around the transition and pass the pre and post event
 * delegates to the controller. Open first closes higher groups when that setting is on. The
 * ByQueue variants run opens and closes one at a time through a single queue drained by one async
 * loop. Update and FixedUpdate forward ticks to every controller, and the remaining methods query
 * views, layers and visibility or forward tip requests.
 */
using RENRINO.Core.Assembly;
using RENRINO.Core.Promise;
using RENRINO.Core.Promise.Core;
using RENRINO.Unity.Project.UI.Controller;
using RENRINO.Unity.Project.UI.Group;
using RENRINO.Unity.Project.UI.Layer;
using RENRINO.Unity.Project.UI.Parameter;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RENRINO.Unity.Project.UI
{
    /// <summary>
    /// 界面类
    /// <para><see cref="WindowViewKey"/>界面的Key，唯一</para>
    /// </summary>
    public class UI : IDisposable
    {
        #region 界面操作事件
        /// <summary>
        /// 界面开始操作 事件委托<para>参数int界面key</para>
        /// </summary>
        public event System.Action<int> PreOpenDelegate;
        /// <summary>
        /// 界面开始显示 事件委托<para>参数int界面key</para>
        /// </summary>
        public event System.Action<int> PostOpenDelegate;
        /// <summary>
        /// 界面开始隐藏 事件委托<para>参数int界面key</para>
        /// </summary>
        public event System.Action<int> PreCloseDelegate;
        /// <summary>
        /// 界面关闭 事件委托<para>参数int界面key</para>
        /// </summary>
        public event System.Action<int> PostCloseDelegate;
        #endregion

        public Canvas Canvas => WindowLayer.Canvas;
        /// <summary>
        /// Write-only pass-throughs to Helper's static settings, so a change affects every view and
        /// every UI instance, not just this one.
        /// </summary>
        public float MaskAlpha { set => Helper.MaskAlpha = value; }
        public bool IsAutoCloseHigherGroup { set => Helper.IsAutoCloseHigherGroup = value; }

        /// <summary>
        /// 界面Key与界面控制类关联字典
        /// </summary>
        private Dictionary<int, WindowController> WinKeyToWindowCtlDic { get; } = new Dictionary<int, WindowController>();

        /// <summary>
        /// True while one RunOperationQueue call is draining OperationQueue. Calls made meanwhile
        /// only enqueue, and that loop picks up their operations.
        /// </summary>
        private bool IsRunOperationQueue { get; set; } = false;
        private Queue<Operation> OperationQueue { get; set; } = new Queue<Operation>();

        private Tip.Tip Tip { get; } = new Tip.Tip();

        public UI()
        {
            // Must be assigned before Init, because Init scans the present assembly data at once
            // and hands each class to this callback.
            RegisterWindowAttribute.CreateWinCtlAction = CreateWindowController;
            RegisterWindowAttribute.Init();

            WindowLayer.OnDestroy += WindowGroup.Clear;
        }

        public void Dispose()
        {
            // Clears the static key and type sets, so a new UI can register the same classes again
            // without them being rejected as duplicates.
            RegisterWindowAttribute.Dispose();
            RegisterWindowAttribute.CreateWinCtlAction = null;
        }

        #region 界面创建接口
        /// <summary>
        /// 根属性创建界面管理类
        /// </summary>
        /// <param name="registerWindowAttr">注册类型属性</param>
        /// <param name="winViewType">界面类型属性</param>
        private void CreateWindowController(RegisterWindowAttribute registerWindowAttr, Type winViewType)
        {
            int winKey = registerWindowAttr.WindowKey;
            WindowController windowController = WindowController.CreateWindowController(winViewType, registerWindowAttr);
            // Dictionary.Add throws on a repeated key; the scan's key set filters out repeats
            // before this point.
            WinKeyToWindowCtlDic.Add(winKey, windowController);
        }
        #endregion

        #region 界面管理接口
        /// <summary>
        /// 预加载界面
        /// </summary>
        public Promise PreLoad(int winKey)
        {
            WindowController windowController = GetWinCtl(winKey);
            // An unknown key throws here, as it does in Open, whereas Close only logs a warning
            // and returns.
            if (null == windowController)
            {
                throw new Exception($"不存在WinKey<{winKey}>的界面");
            }
            return windowController.PreLoad();
        }
        /// <summary>
        /// 打开界面
        /// </summary>
        public Promise Open(int winKey, object data = null)
        {
            // data may be null. It is wrapped with ePlayCurViewAndLastViewAction, the same play
            // type used by every other default in this class.
            return Open(winKey, new WindowParam.Open(data, EnumPlayActionType.ePlayCurViewAndLastViewAction));
        }
        /// <summary>
        /// 打开界面
        /// </summary>
        public async Promise Open(int winKey, WindowParam.Open openParam)
        {
            // Open(key, null) binds here; it means the default open.
            openParam ??= new WindowParam.Open(null, EnumPlayActionType.ePlayCurViewAndLastViewAction);
            // After the null default is filled in, the order is: close higher groups, open the
            // layer mask, await the controller's Open, then close the mask.
            var windowController = GetWinCtl(winKey);
            if (null == windowController)
            {
                throw new Exception($"不存在WinKey<{winKey}>的界面");
            }
            // 检查界面
            CheckCloseHigherGroup(windowController.ViewGroup);
            // 打开蒙版
            WindowLayer.OpenMask();
            // 打开界面
            await windowController.Open(openParam, PreOpenDelegate, PostOpenDelegate);
            // 关闭蒙版
            WindowLayer.CloseMask();
        }
        /// <summary>
        /// 通过队列打开界面
        /// </summary>
        public Promise OpenByQueue(int winKey, object data = null)
        {
            return OpenByQueue(winKey, new WindowParam.Open(data, EnumPlayActionType.ePlayCurViewAndLastViewAction));
        }
        /// <summary>
        /// 通过队列打开界面
        /// </summary>
        public Promise OpenByQueue(int winKey, WindowParam.Open openParam)
        {
            // The promise resolves, or rejects, only after this operation has run in turn, not
            // when it is enqueued.
            return new Promise((System.Action resolve, System.Action<Exception> reject) =>
            {
                // Every field of the local struct must be assigned before it is copied into the
                // queue, which is why all five are set.
                Operation operation;
                operation.isOpen = true;
                operation.winKey = winKey;
                operation.winParam = openParam;
                operation.cb = resolve;
                operation.errorCb = reject;
                // The promise returned by RunOperationQueue is not kept; the result reaches this
                // caller only through resolve and reject.
                RunOperationQueue(operation);
            });
        }
        /// <summary>
        /// 关闭界面
        /// </summary>
        public Promise Close(int winKey)
        {
            return Close(winKey, new WindowParam.Close(EnumPlayActionType.ePlayCurViewAndLastViewAction));
        }
        /// <summary>
        /// 关闭界面
        /// </summary>
        public async Promise Close(int winKey, WindowParam.Close closeParam)
        {
            // An unknown key only logs a warning and completes normally, so a queued close of that
            // key still calls its resolve callback.
            var windowController = GetWinCtl(winKey);
            if (null == windowController)
            {
                Debug.LogWarning($"不存在WinKey<{winKey}>的界面");
                return;
            }
            WindowLayer.OpenMask();
            await windowController.Close(closeParam, PreCloseDelegate, PostCloseDelegate);
            WindowLayer.CloseMask();
        }
        /// <summary>
        /// 通过队列关闭界面
        /// </summary>
        public Promise CloseByQueue(int winKey)
        {
            return CloseByQueue(winKey, new WindowParam.Close(EnumPlayActionType.ePlayCurViewAndLastViewAction));
        }
        /// <summary>
        /// 通过队列关闭界面
        /// </summary>
        public Promise CloseByQueue(int winKey, WindowParam.Close closeParam)
        {
            return new Promise((System.Action resolve, System.Action<Exception> reject) =>
            {
                Operation operation;
                operation.isOpen = false;
                operation.winKey = winKey;
                operation.winParam = closeParam;
                operation.cb = resolve;
                operation.errorCb = reject;
                RunOperationQueue(operation);
            });
        }

        private async Promise RunOperationQueue(Operation operation)
        {
            // Every call enqueues first, and only a call that finds no loop running drains the
            // queue, so operations run one at a time in the order they were enqueued. Example:
            // OpenByQueue(A) starts the loop and awaits A's open. CloseByQueue(B) meanwhile only
            // enqueues, and the running loop closes B after A finishes.
            OperationQueue.Enqueue(operation);
            if (!IsRunOperationQueue)
            {
                IsRunOperationQueue = true;
                try
                {
                    while (OperationQueue.Count > 0)
                    {
                        // Reuses the parameter variable. On the first pass it takes back the
                        // operation that this call just enqueued.
                        operation = OperationQueue.Dequeue();
                        try
                        {
                            if (operation.isOpen)
                            {
                                // A null openParam given to OpenByQueue arrives here as null, and
                                // Open then replaces it with the default. isOpen is set together
                                // with the parameter type, so each cast matches its branch.
                                await Open(operation.winKey, operation.winParam as WindowParam.Open);
                            }
                            else
                            {
                                await Close(operation.winKey, operation.winParam as WindowParam.Close);
                            }
                            // Reached only if the awaited step did not throw. An exception thrown
                            // by cb itself is caught below and passed to errorCb.
                            operation.cb();
                        }
                        catch (Exception e)
                        {
                            // If Open throws (unknown key), the error goes to that operation's
                            // caller and the queue goes on with the operations after it.
                            operation.errorCb(e);
                        }
                    }
                }
                finally
                {
                    // Resets the flag even if errorCb throws out of the loop. Operations still in
                    // the queue then wait for the next enqueue to start a new loop.
                    IsRunOperationQueue = false;
                }
            }
        }

        /// <summary>
        /// Closes every group ordered above the one being opened, using the enum's ordering.
        /// Example: opening an eLevel1 window closes eLevel3 and eLevel2 but not eLevel1, while a
        /// group ordered below eLevel1 closes all three.
        /// </summary>
        private void CheckCloseHigherGroup(EnumWindowGroup windowGroup)
        {
            if (!Helper.IsAutoCloseHigherGroup) return;
            if (windowGroup < EnumWindowGroup.eLevel3)
            {
                WindowGroup.CloseAllView(EnumWindowGroup.eLevel3);
            }
            if (windowGroup < EnumWindowGroup.eLevel2)
            {
                WindowGroup.CloseAllView(EnumWindowGroup.eLevel2);
            }
            if (windowGroup < EnumWindowGroup.eLevel1)
            {
                WindowGroup.CloseAllView(EnumWindowGroup.eLevel1);
            }
        }
        #endregion

        public void Update(float dt)
        {
            // Calls Update on every registered controller in dictionary order, whether or not its
            // window is showing.
            foreach (WindowController ctl in WinKeyToWindowCtlDic.Values)
            {
                ctl.Update(dt);
            }
        }

        public void FixedUpdate(float dt)
        {
            foreach (WindowController ctl in WinKeyToWindowCtlDic.Values)
            {
                ctl.FixedUpdate(dt);
            }
        }

        private WindowController GetWinCtl(int winKey)
        {
            // Returns null for an unknown key. Each caller decides whether that throws, warns, or
            // yields null or false.
            WinKeyToWindowCtlDic.TryGetValue(winKey, out WindowController ctl);
            return ctl;
        }

        /// <summary>
        /// 获取界面的<see cref="View.WindowView<TViewBehavior>"/>
        /// </summary>
        /// <typeparam name="TViewBehavior"></typeparam>
        /// <param name="winKey">界面Key</param>
        public View.WindowView<TViewBehavior> GetWindowView<TViewBehavior>(int winKey) where TViewBehavior : MonoBehaviour
        {
            // Null if the key is unknown, no view exists, or the view is not a
            // WindowView<TViewBehavior>.
            return GetWinCtl(winKey)?.View as View.WindowView<TViewBehavior>;
        }

        /// <summary>
        /// 获取界面的<see cref="TViewBehavior"/>
        /// </summary>
        /// <typeparam name="TViewBehavior"></typeparam>
        /// <param name="winKey">界面Key</param>
        public TViewBehavior GetWindowViewBehavior<TViewBehavior>(int winKey) where TViewBehavior : MonoBehaviour
        {
            // Null when the key, the view or the behavior is missing, or when the behavior is not
            // a TViewBehavior.
            return GetWinCtl(winKey)?.View?.Behavior as TViewBehavior;
        }

        /// <summary>
        /// 获取界面的<see cref="RectTransform"/>
        /// </summary>
        /// <param name="winKey">界面Key</param>
        public RectTransform GetWindowViewRectTransform(int winKey)
        {
            return GetWinCtl(winKey)?.View?.Transform as RectTransform;
        }

        /// <summary>
        /// 获取层级的<see cref="RectTransform"/>
        /// </summary>
        /// <param name="winLayerKey">界面中层级的Key</param>
        public RectTransform GetWindowLayerRectTransform(uint winLayerKey)
        {
            return WindowLayer.GetWinLayerRectTransform(winLayerKey);
        }

        /// <summary>
        /// 界面Key对应的界面是否显示中
        /// </summary>
        public bool IsShowing(int winKey)
        {
            // The ?. covers a null controller stored under the key. A missing key also gives
            // false.
            if (WinKeyToWindowCtlDic.TryGetValue(winKey, out WindowController windowController))
            {
                return windowController?.IsShow ?? false;
            }
            return false;
        }
        /// <summary>
        /// 界面是否激活
        /// </summary>
        public bool IsActive(int winKey)
        {
            if (WinKeyToWindowCtlDic.TryGetValue(winKey, out WindowController windowController))
            {
                return windowController?.IsActive ?? false;
            }
            return false;
        }

        /// <summary>
        /// 获得当前显示的界面的Key数组
        /// </summary>
        public int[] FindShowingWindowViewKeyArray()
        {
            List<int> windowKeyList = new List<int>();
            foreach (KeyValuePair<int, WindowController> pair in WinKeyToWindowCtlDic)
            {
                if (pair.Value.IsShow)
                {
                    windowKeyList.Add(pair.Key);
                }
            }
            return windowKeyList.ToArray();
        }

        /// <summary>
        /// 获得当前显示激活的界面的Key数组
        /// </summary>
        public int[] FindActiveWindowViewKeyArray()
        {
            List<int> windowKeyList = new List<int>();
            foreach (KeyValuePair<int, WindowController> pair in WinKeyToWindowCtlDic)
            {
                if (pair.Value.IsActive)
                {
                    windowKeyList.Add(pair.Key);
                }
            }
            return windowKeyList.ToArray();
        }
        /// <summary>
        /// 获得当前显示激活按层级和显示的先后顺序排序的界面的Key数组
        /// </summary>
        public int[] FindActiveWindowViewKeyArrayByOrder()
        {
            SortedList<long, int> windowKeyByOrderList = new SortedList<long, int>();
            foreach (KeyValuePair<int, WindowController> pair in WinKeyToWindowCtlDic)
            {
                if (!pair.Value.IsActive)
                {
                    continue;
                }
                // SortedList keeps keys ascending, so windows come out by layer and then by
                // sibling index. Example: layer 2 with sibling 5 gives 205, which sorts after
                // layer 1 with sibling 30 at 130. A sibling index of 100 or more reaches into the
                // next layer's range, and two equal keys make Add throw ArgumentException.
                long winShowOrderKey = pair.Value.View.CurLayer * 100 + pair.Value.View.Behavior.transform.GetSiblingIndex();
                windowKeyByOrderList.Add(winShowOrderKey, pair.Key);
            }
            return windowKeyByOrderList.Values.ToArray();
        }

        /// <summary>
        /// 在画布中心显示提示
        /// </summary>
        /// <param name="content">提示内容</param>
        public void ShowTipInCenter<TTip, TMsg>(TMsg content) where TTip : Tip.ITip
        {
            // Centred tips are placed on the window layer's canvas.
            Tip.ShowInCenter<TTip, TMsg>(content, Canvas);
        }
        /// <summary>
        /// 以<see cref="Tip.TipWindowView<TMsg>"/>生成对应的唯一界面
        /// </summary>
        /// <param name="content">提示文字</param>
        /// <param name="position">位置</param>
        /// <param name="parent">父物体</param>
        public void ShowTipInPos<TTip, TMsg>(TMsg content, Vector3 position, Transform parent) where TTip : Tip.ITip
        {
            Tip.ShowInPos<TTip, TMsg>(content, position, parent);
        }
        /// <summary>
        /// 以<see cref="Tip.TipWindowView<TMsg>"/>生成对应的唯一界面
        /// </summary>
        /// <param name="content">提示文字</param>
        /// <param name="position">位置</param>
        /// <param name="parent">父物体</param>
        public Promise ShowTipInCustom<TTip, TMsg>(TMsg content, Vector3 position, Transform parent) where TTip : Tip.ITip
        {
            // Unlike the other two tip methods, this returns the tip's promise to the caller.
            return Tip.ShowInCustom<TTip, TMsg>(content, position, parent);
        }

        /// <summary>
        /// One queued request. winParam holds the WindowParam.Open or WindowParam.Close that
        /// matches isOpen, and cb or errorCb settles the promise returned by the ByQueue call.
        /// </summary>
        private struct Operation
        {
            public bool isOpen;
            public int winKey;
            public WindowParam winParam;
            public System.Action cb;
            public System.Action<Exception> errorCb;
        }
    }
}
