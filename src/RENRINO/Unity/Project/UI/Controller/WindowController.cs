/*
 * Runs the lifecycle of one registered window type: a factory picks a nested controller by create
 * mode and copies the registration settings into it, then Open and Close drive that controller
 * through loading, group hand-off, data assignment, activation and unloading. Open goes
 * CanOpenView, LoadView, WindowGroup.HideLastView, preOpen, Data, WindowGroup.OpenCurView,
 * postOpen. Close goes CanCloseView, preClose, WindowGroup.CloseCurView, Data = null, postClose,
 * an optional ShowLastView, then UnloadView. ActiveView and UnActiveView raise the view's events
 * in a fixed order and add or remove its transform on WindowLayer, while the IsOpening and
 * IsClosing flags let the subclass checks refuse overlapping calls. Only caches one view,
 * Overwrite reuses one view while counting opens and stacking open data, and Multiple moves
 * instances between closed and open lists.
 */
using System;
using System.Collections.Generic;

using RENRINO.Core.Promise;
using RENRINO.Unity.Core.Extension;
using RENRINO.Unity.Project.Load;
using RENRINO.Unity.Project.UI.Group;
using RENRINO.Unity.Project.UI.Layer;
using RENRINO.Unity.Project.UI.Parameter;
using RENRINO.Unity.Project.UI.View;

using UnityEngine;

namespace RENRINO.Unity.Project.UI.Controller
{
    /// <summary>
    /// Subclasses supply the four abstract hooks and may override View, Data and IsShow, because
    /// each create mode keeps its views and its open data differently; the shared Open, Close,
    /// ActiveView and UnActiveView code reaches the current view only through View and Data.
    /// </summary>
    internal abstract class WindowController
    {
        /// <summary>
        /// 可以打开视图
        /// </summary>
        protected abstract bool CanOpenView();

        /// <summary>
        /// 加载视图
        /// </summary>
        protected abstract Promise LoadView();

        /// <summary>
        /// 可以关闭视图
        /// </summary>
        protected abstract bool CanCloseView();

        /// <summary>
        /// 卸载视图
        /// </summary>
        protected abstract void UnloadView();

        /// <summary>
        /// 视图
        /// </summary>
        public virtual WindowView View { get; }

        /// <summary>
        /// 视图类型
        /// </summary>
        private Type ViewType { get; set; }

        /// <summary>
        /// 视图键
        /// </summary>
        private int ViewKey { get; set; }

        /// <summary>
        /// 视图路径
        /// </summary>
        private string ViewUrl { get; set; }

        /// <summary>
        /// 视图层
        /// </summary>
        private uint ViewLayer { get; set; }

        /// <summary>
        /// 视图组
        /// </summary>
        internal EnumWindowGroup ViewGroup { get; private set; }

        /// <summary>
        /// 视图创建模式
        /// </summary>
        internal EnumWindowCreateMode ViewCreateMode { get; private set; }

        /// <summary>
        /// 视图数据
        /// </summary>
        protected virtual Parameter.WindowParam.Open Data { get; set; }

        /// <summary>
        /// 是否已经被打开，且可以显示的状态（SetActive(true)）
        /// </summary>
        public virtual bool IsShow { get; protected set; }

        /// <summary>
        /// 是否已经完全打开（且不在进行任何的打开和关闭的动画，UI.Guide，和Group的Click拦截使用）
        /// </summary>
        public bool IsActive { get; private set; }

        /// <summary>
        /// 是否正在打开
        /// </summary>
        private bool IsOpening { get; set; } = false;

        /// <summary>
        /// 是否正在关闭
        /// </summary>
        private bool IsClosing { get; set; } = false;

        /// <summary>
        /// 创建窗口控制器
        /// </summary>
        public static WindowController CreateWindowController(Type winViewType, RegisterWindowAttribute registerWindowAttr)
        {
            // Each create mode maps to exactly one nested subclass, for example eOverwrite builds
            // an Overwrite controller.
            WindowController controller = null;
            switch (registerWindowAttr.WindowCreateMode)
            {
                case EnumWindowCreateMode.eOnly:
                    controller = new Only();
                    break;
                case EnumWindowCreateMode.eOverwrite:
                    controller = new Overwrite();
                    break;
                case EnumWindowCreateMode.eMultiple:
                    controller = new Multiple();
                    break;
            }

            // The settings are copied after construction through the private setters, which the
            // static factory can reach, so every controller carries the type, key, url, layer,
            // group and mode from its registration attribute.
            controller.ViewType = winViewType;
            controller.ViewKey = registerWindowAttr.WindowKey;
            controller.ViewUrl = registerWindowAttr.WindowUrl;
            controller.ViewLayer = registerWindowAttr.WindowLayer;
            controller.ViewGroup = registerWindowAttr.WindowGroup;
            controller.ViewCreateMode = registerWindowAttr.WindowCreateMode;

            return controller;
        }

        /// <summary>
        /// 预加载
        /// </summary>
        public Promise PreLoad()
        {
            // Calls LoadView alone, so the view is created and its asset load starts without
            // touching the group, the data or the flags; Only and Overwrite later reuse this
            // cached view, and in Multiple the preloaded instance sits at the end of the closed
            // list for the next Open.
            return LoadView();
        }

        /// <summary>
        /// 打开UI，同一层级之上的UI都会被关闭 openParam 打开UI参数 preOpen 打开UI前 postOpen 打开UI后
        /// </summary>
        public async Promise Open(Parameter.WindowParam.Open openParam, Action<int> preOpen, Action<int> postOpen)
        {
            // A refused open returns quietly, so neither preOpen nor postOpen runs.
            if (CanOpenView() == false)
            {
                return;
            }

            // The flag is raised before the first await so that any CanOpenView or CanCloseView
            // check made during the awaits sees the open in progress; Data is assigned after
            // preOpen and before OpenCurView because ActiveView reads Data while the view is
            // shown.
            IsOpening = true;

            // 生成或者取出UI
            await LoadView();
            // 隐藏上一个UI
            await WindowGroup.HideLastView(this, openParam.CanPlayLastAction);
            // 外部方法打开前
            preOpen?.Invoke(ViewKey);
            // 展示自已数据
            Data = openParam;
            // 展示自已
            await WindowGroup.OpenCurView(this, openParam.CanPlayCurAction);
            // 外部方法打开后
            postOpen?.Invoke(ViewKey);

            // The flag stays set through the whole sequence, including both group calls.
            IsOpening = false;
        }

        /// <summary>
        /// 创建窗口
        /// </summary>
        protected WindowView CreateView()
        {
            // Activator needs ViewType to have a parameterless constructor; the load promise is
            // stored on the view so that LoadView can hand the same promise to every caller.
            WindowView newView = (WindowView)Activator.CreateInstance(ViewType);
            newView.LoadViewPromise = newView.Loader.Load<GameObject>(ViewUrl).Then
                 (
                     async (go) =>
                     {
                         // Once the GameObject has loaded, it is fitted to its layer and to its
                         // parent's size, its BehaviorType component is fetched or added as
                         // Behavior, and the view's DoLoad event is awaited.
                         WindowLayer.AdapterLayer(go.transform);
                         Helper.FillParentSize(go.transform);

                         newView.Behavior = go.GetOrAddComponent(newView.BehaviorType) as MonoBehaviour;

                         await newView.Event.DoLoad.Invoke();
                     }
                 );
            // Returns before the asset has loaded; callers await LoadViewPromise before using the
            // view.
            return newView;
        }

        /// <summary>
        /// 关闭UI（如果有之前的UI在IsHide状态则关闭之前的IsHide状态）
        /// </summary>
        public async Promise Close(Parameter.WindowParam.Close closeParam, Action<int> preClose, Action<int> postClose)
        {
            // A refused close returns quietly, with no callbacks run and no flags changed.
            if (CanCloseView() == false)
            {
                return;
            }

            // Raised before any await, so a second Close or an Open during the sequence is refused
            // by the subclass checks.
            IsClosing = true;

            // 外部方法关闭前
            preClose?.Invoke(ViewKey);
            // 关闭自已
            bool playLastAction = await WindowGroup.CloseCurView(this, closeParam.CanPlayCurAction);
            // For Only this clears the auto-property; for Multiple and Overwrite the setter
            // removes the most recently pushed open parameter, which belongs to the view just
            // closed.
            Data = null;
            // 外部方法关闭后
            postClose?.Invoke(ViewKey);
            // 展示上一个UI
            if (playLastAction == true)
            {
                await WindowGroup.ShowLastView(this, closeParam.CanPlayLastAction);
            }
            // 释放自已
            UnloadView();

            // Cleared only after UnloadView, so the view cannot be reopened while it is still
            // being released.
            IsClosing = false;
        }

        /// <summary>
        /// 打开视图
        /// </summary>
        internal virtual async Promise OpenView(bool withAction, EnumWindowGroupType groupType)
        {
            // IsShow must be set before ActiveView, because Only's View returns its view only
            // while IsShow is true and ActiveView dereferences View at once.
            IsShow = true;
            await ActiveView(withAction, true, true);
        }

        /// <summary>
        /// 显示视图
        /// </summary>
        internal Promise ShowView(bool withAction, EnumWindowGroupType groupType)
        {
            // Passes isOpen false, so a view that comes back from hiding gets DoPreShow and DoShow
            // but not DoOpen, and it registers its events again.
            return ActiveView(withAction, false, true);
        }

        /// <summary>
        /// 激活视图
        /// </summary>
        protected async Promise ActiveView(bool withAction, bool isOpen, bool isRegister)
        {
            // Set before any await, so Update and FixedUpdate already reach the view while
            // DoPreShow and the show action are being awaited.
            IsActive = true;

            View.ShowData = Data.Data;
            // A positive TempWindowLayer in the open data overrides the registered layer: with
            // TempWindowLayer 0 and ViewLayer 3 the view goes to layer 3, with TempWindowLayer 5
            // to layer 5. CurLayer is stored so UnActiveView removes it from that same layer.
            View.CurLayer = Data.TempWindowLayer > 0 ? Data.TempWindowLayer : ViewLayer;
            WindowLayer.AddWindowView(View.CurLayer, View.Transform);
            View.GameObject.SetActive(true);

            // DoOpen is raised only on a real open; after it DoPreShow is awaited and DoShow
            // follows.
            if (isOpen == true)
            {
                View.Event.DoOpen.Invoke();
            }

            await View.Event.DoPreShow.Invoke();

            View.Event.DoShow.Invoke();

            // With an action the show animation is awaited; without one DoFixedShowingAction is
            // invoked and not awaited.
            if (withAction == true)
            {
                await View.ActionClip.Event.DoShowAction.Invoke();
            }
            else
            {
                View.ActionClip.Event.DoFixedShowingAction.Invoke();
            }

            View.Event.DoPostShow.Invoke();

            // Events are registered last, after the view is fully shown; Overwrite's coexist
            // reopen passes false so its handlers are not registered twice.
            if (isRegister == true)
            {
                View.Event.DoRegisterEvent.Invoke();
            }
        }

        /// <summary>
        /// 关闭视图
        /// </summary>
        internal virtual async Promise CloseView(bool withAction, EnumWindowGroupType groupType)
        {
            // The reverse order of OpenView: the view is deactivated while IsShow is still true,
            // because Only's View becomes null as soon as IsShow is false.
            await UnActiveView(withAction, true, true);

            IsShow = false;
        }

        /// <summary>
        /// 隐藏视图
        /// </summary>
        internal Promise HideView(bool withAction, EnumWindowGroupType groupType)
        {
            // Passes isClose false, so DoClose is not raised and IsShow is left as it was.
            return UnActiveView(withAction, false, true);
        }

        /// <summary>
        /// 取消激活视图
        /// </summary>
        protected async Promise UnActiveView(bool withAction, bool isClose, bool isUnRegister)
        {
            // Unregistering comes first, the mirror of ActiveView registering last, so no handler
            // runs while the view hides.
            if (isUnRegister == true)
            {
                View.Event.DoUnregisterEvent.Invoke();
            }

            View.Event.DoPreHide.Invoke();

            // Unlike showing, there is no branch without an action: the hide simply goes on at
            // once.
            if (withAction == true)
            {
                await View.ActionClip.Event.DoHideAction.Invoke();
            }

            View.Event.DoHide.Invoke();

            if (isClose == true)
            {
                View.Event.DoClose.Invoke();
            }

            // The GameObject is deactivated and removed from CurLayer before CurLayer is reset to
            // 0; reversing these steps would remove the transform from layer 0 instead.
            View.GameObject.SetActive(false);
            WindowLayer.RemoveWindowView(View.CurLayer, View.Transform);
            View.ShowData = null;
            View.CurLayer = 0;
            // Cleared last, so Update and FixedUpdate keep ticking until the hide has finished.
            IsActive = false;
        }

        /// <summary>
        /// Resets the state flags without raising any events; each subclass calls this first and
        /// then destroys its own views.
        /// </summary>
        internal virtual void ClearView()
        {
            IsShow = false;
            IsActive = false;

            IsOpening = false;
            IsClosing = false;
        }

        /// <summary>
        /// 更新
        /// </summary>
        public void Update(float dt)
        {
            // Ticks reach the view only while IsActive is true, that is from the start of
            // ActiveView to the end of UnActiveView.
            if (IsActive == true)
            {
                UpdateView(dt);
            }
        }

        /// <summary>
        /// 固定更新
        /// </summary>
        public void FixedUpdate(float dt)
        {
            if (IsActive == true)
            {
                FixedUpdateView(dt);
            }
        }

        /// <summary>
        /// 更新视图
        /// </summary>
        protected virtual void UpdateView(float dt)
        {
            // The base class ticks only the single current view; Multiple overrides this to tick
            // every open instance.
            View.Event.DoUpdate.Invoke(dt);
        }

        /// <summary>
        /// 固定更新视图
        /// </summary>
        protected virtual void FixedUpdateView(float dt)
        {
            View.Event.DoFixedUpdate.Invoke(dt);
        }

        /// <summary>
        /// 销毁/ 释放视图
        /// </summary>
        private void DestroyView(WindowView view)
        {
            // DoDestroy is raised before the loader unloads its asset; the view's Behavior and
            // load promise are then dropped.
            view.Event.DoDestroy.Invoke();
            view.Loader.Unload();

            view.Behavior = null;
            view.LoadViewPromise = null;
        }

        /// <summary>
        /// 一个视图
        /// </summary>
        private class Only : WindowController
        {
            /// <summary>
            /// 视图
            /// </summary>
            public override WindowView View => IsShow == true ? mView : null;

            /// <summary>
            /// 可以打开视图
            /// </summary>
            protected override bool CanOpenView()
            {
                // A first open, with no view created yet, is always allowed; an existing view is
                // refused while opening or closing, and also while it is shown, so calling Open on
                // a shown Only window only logs an error.
                if (mView != null)
                {
                    if (IsOpening == true)
                    {
                        Debug.LogError($"不能对正在打开中的<{this.ViewType}>进行打开");
                        return false;
                    }

                    if (IsClosing == true)
                    {
                        Debug.LogError($"不能对正在关闭中的<{this.ViewType}>进行打开");
                        return false;
                    }

                    if (IsShow == true)
                    {
                        Debug.LogError($"不能对打开过的并设置<{this.ViewCreateMode.ToString()}>的<{this.ViewType}>重复打开");
                        return false;
                    }
                }

                return true;
            }

            /// <summary>
            /// 可以关闭视图
            /// </summary>
            protected override bool CanCloseView()
            {
                // A close needs a created view that is shown and not in the middle of opening or
                // closing.
                if (mView != null)
                {
                    if (IsOpening == true)
                    {
                        Debug.LogError($"不能对正在打开中的<{this.ViewType}>进行关闭");
                        return false;
                    }

                    if (IsClosing == true)
                    {
                        Debug.LogError($"不能对正在关闭中的<{this.ViewType}>进行关闭");
                        return false;
                    }

                    if (IsShow == false)
                    {
                        Debug.LogError($"不能对关闭的<{this.ViewType}>再次关闭");
                        return false;
                    }
                }
                else
                {
                    Debug.LogError($"不能对没有生成的<{this.ViewType}>进行关闭");
                    return false;
                }

                return true;
            }

            /// <summary>
            /// 加载视图
            /// </summary>
            protected override Promise LoadView()
            {
                // The view is created once, and every later call returns the same LoadViewPromise,
                // so a preloaded view is not loaded twice.
                if (mView == null)
                {
                    mView = CreateView();
                }

                return mView.LoadViewPromise;
            }

            /// <summary>
            /// 卸载视图
            /// </summary>
            protected override void UnloadView()
            {
                // The view stays cached for the next Open unless it is marked IsDestroyWhenClose.
                if (mView.IsDestroyWhenClose == true)
                {
                    DestroyView(mView);
                    mView = null;
                }
            }

            internal override void ClearView()
            {
                // Destroys the cached view whatever its IsDestroyWhenClose setting is.
                base.ClearView();

                DestroyView(mView);
                mView = null;
            }

            /// <summary>
            /// 唯一显示
            /// </summary>
            private WindowView mView = null;
        }

        /// <summary>
        /// 多个视图
        /// </summary>
        private class Multiple : WindowController
        {
            /// <summary>
            /// 是否已经被打开，且可以显示的状态（SetActive(true)）
            /// </summary>
            public override bool IsShow
            {
                // Stays true while any instance is in the open list; for example, with two
                // instances open, closing one leaves a count of 1, so IsShow remains true even
                // though base.CloseView sets mIsShowing to false.
                get => mIsShowing || mOpenViewList.Count > 0;
                protected set => mIsShowing = value;
            }

            /// <summary>
            /// 视图
            /// </summary>
            public override WindowView View => IsShow == true ? mView : null;

            /// <summary>
            /// 视图
            /// </summary>
            private WindowView mView => mOpenViewList.Last?.Value;

            /// <summary>
            /// 视图数据
            /// </summary>
            protected override Parameter.WindowParam.Open Data
            {
                // Open data acts as a stack that matches mOpenViewList: opening A and then B gives
                // [A, B], so Data returns B, and Close's null assignment removes B.
                get => mDataList.Last?.Value;
                set
                {
                    if (value != null)
                    {
                        mDataList.AddLast(value);
                    }
                    else
                    {
                        mDataList.RemoveLast();
                    }
                }
            }

            /// <summary>
            /// 可以打开视图
            /// </summary>
            protected override bool CanOpenView()
            {
                // Always allowed, because each Open takes another instance from the closed list or
                // creates a new one.
                return true;
            }

            /// <summary>
            /// 可以关闭视图
            /// </summary>
            protected override bool CanCloseView()
            {
                // this.View is null when no instance is open, which makes the close fail with the
                // not-created error.
                if (this.View != null)
                {
                    if (IsOpening == true)
                    {
                        Debug.LogError($"不能对正在打开中的<{this.ViewType}>进行关闭");
                        return false;
                    }

                    if (IsClosing == true)
                    {
                        Debug.LogError($"不能对正在关闭中的<{this.ViewType}>进行关闭");
                        return false;
                    }

                    if (IsShow == false)
                    {
                        Debug.LogError($"不能对关闭的<{this.ViewType}>再次关闭");
                        return false;
                    }
                }
                else
                {
                    Debug.LogError($"不能对没有生成的<{this.ViewType}>进行关闭");
                    return false;
                }

                return true;
            }

            /// <summary>
            /// 加载视图
            /// </summary>
            protected override async Promise LoadView()
            {
                // Reuses the last closed instance when one exists and otherwise creates and loads
                // a new one, so the view to be opened is always last in mCloseViewList when
                // OpenView runs.
                if (mCloseViewList.Count == 0)
                {
                    WindowView newView = CreateView();
                    await newView.LoadViewPromise;
                    mCloseViewList.AddLast(newView);
                }
                else
                {
                    await mCloseViewList.Last.Value.LoadViewPromise;
                }
            }

            /// <summary>
            /// 卸载视图
            /// </summary>
            protected override void UnloadView()
            {
                // Looks at the last closed instance, which is the one CloseView has just moved
                // there.
                if (mCloseViewList.Last.Value.IsDestroyWhenClose == true)
                {
                    DestroyView(mCloseViewList.Last.Value);
                    mCloseViewList.RemoveLast();
                }
            }

            /// <summary>
            /// 打开视图
            /// </summary>
            internal override Promise OpenView(bool withAction, EnumWindowGroupType groupType)
            {
                // The instance is moved to the open list before base.OpenView, so View and mView
                // resolve to it when ActiveView runs.
                WindowView openView = mCloseViewList.Last.Value;
                mCloseViewList.RemoveLast();
                mOpenViewList.AddLast(openView);

                return base.OpenView(withAction, groupType);
            }

            /// <summary>
            /// 关闭视图
            /// </summary>
            internal override async Promise CloseView(bool withAction, EnumWindowGroupType groupType)
            {
                // The base close runs while the instance is still last in the open list, and only
                // then is it moved back to the closed list for UnloadView to inspect.
                await base.CloseView(withAction, groupType);

                WindowView openView = mOpenViewList.Last.Value;
                mOpenViewList.RemoveLast();
                mCloseViewList.AddLast(openView);
            }

            /// <summary>
            /// 更新视图
            /// </summary>
            protected override void UpdateView(float dt)
            {
                // Every open instance whose GameObject is active in the hierarchy is ticked, so
                // instances hidden with SetActive(false) are skipped.
                foreach (WindowView view in mOpenViewList)
                {
                    if (view.GameObject.activeInHierarchy == true)
                    {
                        view.Event.DoUpdate.Invoke(dt);
                    }
                }
            }

            /// <summary>
            /// 固定更新视图
            /// </summary>
            protected override void FixedUpdateView(float dt)
            {
                foreach (WindowView view in mOpenViewList)
                {
                    if (view.GameObject.activeInHierarchy == true)
                    {
                        view.Event.DoFixedUpdate.Invoke(dt);
                    }
                }
            }

            internal override void ClearView()
            {
                base.ClearView();

                // Resets the explicit show flag, then destroys every cached instance, closed and
                // open.
                mIsShowing = false;

                while (mCloseViewList.Count > 0)
                {
                    DestroyView(mCloseViewList.Last.Value);
                    mCloseViewList.RemoveLast();
                }

                while (mOpenViewList.Count > 0)
                {
                    DestroyView(mOpenViewList.Last.Value);
                    mOpenViewList.RemoveLast();
                }
            }

            /// <summary>
            /// Holds whatever is written through the IsShow setter; the getter also treats any open
            /// instance as shown.
            /// </summary>
            private bool mIsShowing = false;

            /// <summary>
            /// 关闭窗口缓存
            /// </summary>
            private readonly LinkedList<WindowView> mCloseViewList = new LinkedList<WindowView>();
            /// <summary>
            /// 打开窗口缓存
            /// </summary>
            private readonly LinkedList<WindowView> mOpenViewList = new LinkedList<WindowView>();
            /// <summary>
            /// 窗口缓存数据
            /// </summary>
            private readonly LinkedList<Parameter.WindowParam.Open> mDataList = new LinkedList<Parameter.WindowParam.Open>();
        }

        /// <summary>
        /// 覆盖视图
        /// </summary>
        private class Overwrite : WindowController
        {
            /// <summary>
            /// 是否已经被打开，且可以显示的状态（SetActive(true)）
            /// </summary>
            public override bool IsShow
            {
                // Stays true while mOpenCount is above zero, so base.CloseView setting the flag to
                // false does not hide a view that is still counted as open.
                get => mIsShowing || mOpenCount > 0;
                protected set => mIsShowing = value;
            }

            /// <summary>
            /// 视图
            /// </summary>
            public override WindowView View => IsShow == true ? mView : null;

            /// <summary>
            /// 视图数据
            /// </summary>
            protected override Parameter.WindowParam.Open Data
            {
                // The same stack as in Multiple: each Open pushes its parameter, Close pops the
                // newest, and the one shared view always shows the newest data.
                get => mDataList.Last?.Value;
                set
                {
                    if (value != null)
                    {
                        mDataList.AddLast(value);
                    }
                    else
                    {
                        mDataList.RemoveLast();
                    }
                }
            }

            /// <summary>
            /// 可以打开视图
            /// </summary>
            protected override bool CanOpenView()
            {
                // Unlike Only there is no IsShow check, so opening an already shown window is
                // allowed and replaces its data.
                if (mView != null)
                {
                    if (IsOpening == true)
                    {
                        Debug.LogError($"不能对正在打开中的<{this.ViewType}>进行打开");
                        return false;
                    }

                    if (IsClosing == true)
                    {
                        Debug.LogError($"不能对正在关闭中的<{this.ViewType}>进行打开");
                        return false;
                    }
                }

                return true;
            }

            /// <summary>
            /// 可以关闭视图
            /// </summary>
            protected override bool CanCloseView()
            {
                // A close needs a created view that is shown and not in the middle of opening or
                // closing.
                if (mView != null)
                {
                    if (IsOpening == true)
                    {
                        Debug.LogError($"不能对正在打开中的<{this.ViewType}>进行关闭");
                        return false;
                    }

                    if (IsClosing == true)
                    {
                        Debug.LogError($"不能对正在关闭中的<{this.ViewType}>进行关闭");
                        return false;
                    }

                    if (IsShow == false)
                    {
                        Debug.LogError($"不能对关闭的<{this.ViewType}>再次关闭");
                        return false;
                    }
                }
                else
                {
                    Debug.LogError($"不能对没有生成的<{this.ViewType}>进行关闭");
                    return false;
                }

                return true;
            }

            /// <summary>
            /// 加载视图
            /// </summary>
            protected override Promise LoadView()
            {
                // A single view is created once and shared by every open.
                if (mView == null)
                {
                    mView = CreateView();
                }
                return mView.LoadViewPromise;
            }

            /// <summary>
            /// 卸载视图
            /// </summary>
            protected override void UnloadView()
            {
                // The data is cleared and the view possibly destroyed only once no open is left;
                // for example, after two mutex opens the first close leaves mOpenCount at 1 and
                // the view stays.
                if (IsShow == false)
                {
                    mDataList.Clear();

                    if (mView.IsDestroyWhenClose == true)
                    {
                        DestroyView(mView);
                        mView = null;
                    }
                }
            }

            /// <summary>
            /// 打开视图
            /// </summary>
            internal override Promise OpenView(bool withAction, EnumWindowGroupType groupType)
            {
                // In a coexist group, reopening an open view only re-runs ActiveView with no
                // DoOpen and no event registration, and the count stays at 1; in a mutex group
                // each open adds one to the count.
                switch (groupType)
                {
                    case EnumWindowGroupType.eCoexist:
                        if (mOpenCount > 0)
                        {
                            return ActiveView(withAction, false, false);
                        }
                        mOpenCount = 1;
                        break;

                    case EnumWindowGroupType.eMutex:
                        mOpenCount += 1;
                        break;
                }

                return base.OpenView(withAction, groupType);
            }

            /// <summary>
            /// 关闭视图
            /// </summary>
            internal override async Promise CloseView(bool withAction, EnumWindowGroupType groupType)
            {
                // The count is changed only after the base close, because IsShow, and with it
                // View, must stay true during UnActiveView; a mutex view opened three times drops
                // to 2, while a coexist view goes straight to 0.
                await base.CloseView(withAction, groupType);

                switch (groupType)
                {
                    case EnumWindowGroupType.eCoexist:
                        mOpenCount = 0;
                        break;

                    case EnumWindowGroupType.eMutex:
                        mOpenCount -= 1;
                        break;
                }
            }

            internal override void ClearView()
            {
                base.ClearView();

                // Resets the open count and the show flag together, so IsShow reads false once the
                // view is cleared.
                mOpenCount = 0;
                mIsShowing = false;

                // A mutex group lists a window once per open, so a second entry finds the view
                // already destroyed.
                if (null != mView)
                {
                    DestroyView(mView);
                }
                mView = null;
            }

            /// <summary>
            /// Holds whatever is written through the IsShow setter; the getter also counts opens
            /// through mOpenCount.
            /// </summary>
            private bool mIsShowing = false;

            /// <summary>
            /// 重复打开的次数
            /// </summary>
            private ushort mOpenCount = 0;

            /// <summary>
            /// 唯一显示
            /// </summary>
            private WindowView mView = null;

            /// <summary>
            /// 窗口缓存数据
            /// </summary>
            private readonly LinkedList<Parameter.WindowParam.Open> mDataList = new LinkedList<Parameter.WindowParam.Open>();
        }
    }
}
