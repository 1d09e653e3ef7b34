/*
 * Keyed event dispatcher: On and Once register callbacks, Off removes them, and Emit or
 * EmitInCurFrame invokes them with up to three arguments. Each key maps to one handler, created on
 * the first registration. The handler's concrete generic type fixes the delegate signature for
 * that key, so a later call with another signature fails in the cast inside GetDelegateHandler.
 * Action handlers keep many callbacks per key, while func handlers keep one and return its result.
 * EmitInCurFrame calls listeners at once, whereas Emit defers them through an async wait and folds
 * repeated emits of a key into one call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using static RENRINO.Unity.Project.Event.Handler.DelegateHandler;

// ReSharper disable once CheckNamespace
namespace RENRINO.Unity.Project.Event
{
    /// <summary>
    /// 使用委托来分发事件
    /// </summary>
    public partial class EventDispatcher<TKey>
    {
        /// <summary>
        /// One handler per key. It stays in the dictionary after Off(key) or Off(target) empties
        /// it, so the key keeps its signature until Off() clears the whole dictionary.
        /// </summary>
        private Dictionary<TKey, DelegateHandler<TKey>> DelegateHandlerDic { get; } = new();
        /// <summary>
        /// Keys with a pending delayed Emit, each mapped to the argument array of its latest Emit.
        /// An entry exists only between the first Emit and the end of its wait.
        /// </summary>
        private Dictionary<TKey, object[]> EmitCacheDic { get; } = new();
        /// <summary>
        /// When true, emitting a key that has no handler logs a warning. Subclasses can override it
        /// to stay silent.
        /// </summary>
        protected virtual bool IsCheckHasListener => true;

        #region 添加/移除委托

        /// <summary>
        /// Action overloads add to the key's multicast lists, so several listeners can share one
        /// key.
        /// </summary>
        public void On(TKey eventKey, Action actionDelegate)
        {
            AddActionListener<ActionDelegateHandler<TKey>, Action>(eventKey, actionDelegate);
        }

        public void On<TArg>(TKey eventKey, Action<TArg> actionDelegate)
        {
            AddActionListener<ActionDelegateHandler<TKey, TArg>, Action<TArg>>(eventKey, actionDelegate);
        }

        public void On<TArg1, TArg2>(TKey eventKey, Action<TArg1, TArg2> actionDelegate)
        {
            AddActionListener<ActionDelegateHandler<TKey, TArg1, TArg2>, Action<TArg1, TArg2>>(eventKey, actionDelegate);
        }

        public void On<TArg1, TArg2, TArg3>(TKey eventKey, Action<TArg1, TArg2, TArg3> actionDelegate)
        {
            AddActionListener<ActionDelegateHandler<TKey, TArg1, TArg2, TArg3>, Action<TArg1, TArg2, TArg3>>(eventKey, actionDelegate);
        }


        /// <summary>
        /// A func overload stores the only func of its key, replacing any earlier one. Its return
        /// value comes back through EmitInCurFrame.
        /// </summary>
        public void On<TValue>(TKey eventKey, Func<TValue> funcDelegate)
        {
            AddFuncListener<FuncDelegateHandler<TKey, TValue>, Func<TValue>, TValue>(eventKey, funcDelegate);
        }

        public void On<TArg, TValue>(TKey eventKey, Func<TArg, TValue> funcDelegate)
        {
            AddFuncListener<FuncDelegateHandler<TKey, TArg, TValue>, Func<TArg, TValue>, TValue>(eventKey, funcDelegate);
        }

        public void On<TArg1, TArg2, TValue>(TKey eventKey, Func<TArg1, TArg2, TValue> funcDelegate)
        {
            AddFuncListener<FuncDelegateHandler<TKey, TArg1, TArg2, TValue>, Func<TArg1, TArg2, TValue>, TValue>(eventKey, funcDelegate);
        }

        public void On<TArg1, TArg2, TArg3, TValue>(TKey eventKey, Func<TArg1, TArg2, TArg3, TValue> funcDelegate)
        {
            AddFuncListener<FuncDelegateHandler<TKey, TArg1, TArg2, TArg3, TValue>, Func<TArg1, TArg2, TArg3, TValue>, TValue>(eventKey, funcDelegate);
        }

        // ==== 仅一次

        public void Once(TKey eventKey, Action actionDelegate)
        {
            // Once listeners run on the next trigger of their key and are then dropped. For funcs,
            // the once flag applies to the single stored func.
            AddActionListener<ActionDelegateHandler<TKey>, Action>(eventKey, actionDelegate, true);
        }

        public void Once<TArg>(TKey eventKey, Action<TArg> actionDelegate)
        {
            AddActionListener<ActionDelegateHandler<TKey, TArg>, Action<TArg>>(eventKey, actionDelegate, true);
        }

        public void Once<TArg1, TArg2>(TKey eventKey, Action<TArg1, TArg2> actionDelegate)
        {
            AddActionListener<ActionDelegateHandler<TKey, TArg1, TArg2>, Action<TArg1, TArg2>>(eventKey, actionDelegate, true);
        }

        public void Once<TArg1, TArg2, TArg3>(TKey eventKey, Action<TArg1, TArg2, TArg3> actionDelegate)
        {
            AddActionListener<ActionDelegateHandler<TKey, TArg1, TArg2, TArg3>, Action<TArg1, TArg2, TArg3>>(eventKey, actionDelegate, true);
        }


        public void Once<TValue>(TKey eventKey, Func<TValue> funcDelegate)
        {
            AddFuncListener<FuncDelegateHandler<TKey, TValue>, Func<TValue>, TValue>(eventKey, funcDelegate, true);
        }

        public void Once<TArg, TValue>(TKey eventKey, Func<TArg, TValue> funcDelegate)
        {
            AddFuncListener<FuncDelegateHandler<TKey, TArg, TValue>, Func<TArg, TValue>, TValue>(eventKey, funcDelegate, true);
        }

        public void Once<TArg1, TArg2, TValue>(TKey eventKey, Func<TArg1, TArg2, TValue> funcDelegate)
        {
            AddFuncListener<FuncDelegateHandler<TKey, TArg1, TArg2, TValue>, Func<TArg1, TArg2, TValue>, TValue>(eventKey, funcDelegate, true);
        }

        public void Once<TArg1, TArg2, TArg3, TValue>(TKey eventKey, Func<TArg1, TArg2, TArg3, TValue> funcDelegate)
        {
            AddFuncListener<FuncDelegateHandler<TKey, TArg1, TArg2, TArg3, TValue>, Func<TArg1, TArg2, TArg3, TValue>, TValue>(eventKey,
                funcDelegate, true);
        }

        // ====

        public void Off(TKey eventKey, Action actionDelegate)
        {
            // Only Action listeners can be removed one by one; a func listener is dropped by
            // Off(eventKey), Off(target) or Off(). A key with no handler makes this do nothing,
            // but a key registered with another signature throws from the cast.
            RemoveActionListener<ActionDelegateHandler<TKey>, Action>(eventKey, actionDelegate);
        }

        public void Off<TArg>(TKey eventKey, Action<TArg> actionDelegate)
        {
            RemoveActionListener<ActionDelegateHandler<TKey, TArg>, Action<TArg>>(eventKey, actionDelegate);
        }

        public void Off<TArg1, TArg2>(TKey eventKey, Action<TArg1, TArg2> actionDelegate)
        {
            RemoveActionListener<ActionDelegateHandler<TKey, TArg1, TArg2>, Action<TArg1, TArg2>>(eventKey, actionDelegate);
        }

        public void Off<TArg1, TArg2, TArg3>(TKey eventKey, Action<TArg1, TArg2, TArg3> actionDelegate)
        {
            RemoveActionListener<ActionDelegateHandler<TKey, TArg1, TArg2, TArg3>, Action<TArg1, TArg2, TArg3>>(eventKey, actionDelegate);
        }

        /// <summary>
        /// 移除该事件所有回调
        /// </summary>
        public void Off(TKey eventKey)
        {
            // A missing key leaves handler null, and the call does nothing.
            DelegateHandlerDic.TryGetValue(eventKey, out var handler);
            handler?.Clear();
        }

        /// <summary>
        /// 移除该target添加的所有回调
        /// </summary>
        public void Off(object target)
        {
            // Without this return, a null target would map to flag 0, which is the flag of static
            // delegates, and would clear them.
            if (target == null) return;
            // Every handler is visited, action and func alike, so one call drops the target's
            // callbacks from all keys.
            foreach (var handler in DelegateHandlerDic.Values)
            {
                handler.Clear(target);
            }
        }

        /// <summary>
        /// 移除所有事件
        /// </summary>
        public void Off()
        {
            foreach (var handler in DelegateHandlerDic.Values)
            {
                handler.Clear();
            }

            // Removing the handlers as well lets a key be registered again with a different
            // signature.
            DelegateHandlerDic.Clear();
        }

        #endregion

        #region 触发事件

        /// <summary>
        /// There are no Func overloads of Emit; func results come only from EmitInCurFrame.
        /// </summary>
        public void Emit(TKey eventKey)
        {
            DelayTriggerActionListener<ActionDelegateHandler<TKey>, Action>(eventKey);
        }

        public void Emit<TArg>(TKey eventKey, TArg arg1)
        {
            DelayTriggerActionListener<ActionDelegateHandler<TKey, TArg>, Action<TArg>>(eventKey, arg1);
        }

        public void Emit<TArg1, TArg2>(TKey eventKey, TArg1 arg1, TArg2 arg2)
        {
            DelayTriggerActionListener<ActionDelegateHandler<TKey, TArg1, TArg2>, Action<TArg1, TArg2>>(eventKey, arg1, arg2);
        }

        public void Emit<TArg1, TArg2, TArg3>(TKey eventKey, TArg1 arg1, TArg2 arg2, TArg3 arg3)
        {
            DelayTriggerActionListener<ActionDelegateHandler<TKey, TArg1, TArg2, TArg3>, Action<TArg1, TArg2, TArg3>>(eventKey, arg1, arg2, arg3);
        }


        /// <summary>
        /// Runs the listeners synchronously before returning, with no coalescing, so two calls run
        /// them twice.
        /// </summary>
        public void EmitInCurFrame(TKey eventKey)
        {
            TriggerActionListener<ActionDelegateHandler<TKey>, Action>(eventKey);
        }

        public void EmitInCurFrame<TArg>(TKey eventKey, TArg arg1)
        {
            TriggerActionListener<ActionDelegateHandler<TKey, TArg>, Action<TArg>>(eventKey, arg1);
        }

        public void EmitInCurFrame<TArg1, TArg2>(TKey eventKey, TArg1 arg1, TArg2 arg2)
        {
            TriggerActionListener<ActionDelegateHandler<TKey, TArg1, TArg2>, Action<TArg1, TArg2>>(eventKey, arg1, arg2);
        }

        public void EmitInCurFrame<TArg1, TArg2, TArg3>(TKey eventKey, TArg1 arg1, TArg2 arg2, TArg3 arg3)
        {
            TriggerActionListener<ActionDelegateHandler<TKey, TArg1, TArg2, TArg3>, Action<TArg1, TArg2, TArg3>>(eventKey, arg1, arg2,
                arg3);
        }

        /// <summary>
        /// Returns the key's func result, or default(TValue) when the key has no handler or its
        /// func was cleared.
        /// </summary>
        public TValue EmitInCurFrame<TValue>(TKey eventKey)
        {
            return TriggerFuncListener<FuncDelegateHandler<TKey, TValue>, Func<TValue>, TValue>(eventKey);
        }

        public TValue EmitInCurFrame<TArg, TValue>(TKey eventKey, TArg arg1)
        {
            return TriggerFuncListener<FuncDelegateHandler<TKey, TArg, TValue>, Func<TArg, TValue>, TValue>(eventKey, arg1);
        }

        public TValue EmitInCurFrame<TArg1, TArg2, TValue>(TKey eventKey, TArg1 arg1, TArg2 arg2)
        {
            return TriggerFuncListener<FuncDelegateHandler<TKey, TArg1, TArg2, TValue>, Func<TArg1, TArg2, TValue>, TValue>(eventKey, arg1,
                arg2);
        }

        public TValue EmitInCurFrame<TArg1, TArg2, TArg3, TValue>(TKey eventKey, TArg1 arg1, TArg2 arg2, TArg3 arg3)
        {
            return TriggerFuncListener<FuncDelegateHandler<TKey, TArg1, TArg2, TArg3, TValue>, Func<TArg1, TArg2, TArg3, TValue>, TValue>(
                eventKey, arg1, arg2, arg3);
        }

        #endregion

        #region 内部方法

        /// <summary>
        /// 延迟触发，等待期间重复触发时只触发一次
        /// 参数使用的是等待期间最后一次传入的参数
        /// </summary>
        // ReSharper disable once AsyncVoidMethod
        private async void DelayTriggerActionListener<TActionHandler, TActionDelegate>(TKey eventKey, params object[] args)
            where TActionHandler : ActionHandler<TKey, TActionDelegate> where TActionDelegate : Delegate
        {
            // TryAdd succeeds only for the first Emit of a key since the last flush, and that call
            // owns the wait.
            if (!EmitCacheDic.TryAdd(eventKey, args))
            {
                // A later Emit during the wait only replaces the arguments. For example, Emit(k,
                // 1) then Emit(k, 2) within the window makes the listeners run once, with 2.
                EmitCacheDic[eventKey] = args;
                return;
            }

            // Emit returns to its caller at this await, so the listeners run, and may throw, after
            // Emit has returned.
            await Task.Delay(1);
            // Removing the entry before triggering reopens the key, so an Emit made by a listener
            // starts a new wait instead of being swallowed. The out parameter receives the latest
            // cached array.
            EmitCacheDic.Remove(eventKey, out args);
            TriggerActionListener<TActionHandler, TActionDelegate>(eventKey, args);
        }

        /// <summary>
        /// Shared by both emit paths. The cast in GetDelegateHandler throws when the key was
        /// registered with another signature.
        /// </summary>
        private void TriggerActionListener<TActionHandler, TActionDelegate>(TKey eventKey, params object[] args)
            where TActionHandler : ActionHandler<TKey, TActionDelegate> where TActionDelegate : Delegate
        {
            // A null result means the key was never registered or was removed by Off().
            if (GetDelegateHandler<TActionHandler>(eventKey) is not { } handler)
            {
                if (IsCheckHasListener)
                {
                    Debug.LogWarning($"没有<{eventKey}>的委托");
                }
            }
            else handler.TriggerListener(args);
        }

        /// <summary>
        /// Works like TriggerActionListener, but returns the single func's value and falls back to
        /// default.
        /// </summary>
        private TValue TriggerFuncListener<TFuncHandler, TFuncDelegate, TValue>(TKey eventKey, params object[] args)
            where TFuncHandler : FuncHandler<TKey, TValue, TFuncDelegate> where TFuncDelegate : Delegate
        {
            if (GetDelegateHandler<TFuncHandler>(eventKey) is not { } handler)
            {
                if (IsCheckHasListener)
                {
                    Debug.LogWarning($"没有<{eventKey}>的委托, 返回类型默认值");
                }

                return default;
            }

            return handler.TriggerListener(args);
        }

        /// <summary>
        /// Returns null only for an unknown key. A known key held by another handler type throws
        /// instead, so callers' null checks cover only the missing-key case.
        /// </summary>
        private T GetDelegateHandler<T>(TKey eventKey) where T : DelegateHandler<TKey>
        {
            if (DelegateHandlerDic.TryGetValue(eventKey, out var handler))
            {
                try
                {
                    return (T)handler;
                }
                catch (InvalidCastException)
                {
                    // Index 0 of each handler's generic arguments is TKey, so it is skipped to
                    // list only the delegate types. For example, a key held by
                    // ActionDelegateHandler<string, int> but requested as
                    // ActionDelegateHandler<string, float> gives System.Int32 and System.Single.
                    var curArgs = string.Join(",", handler.GetType().GetGenericArguments().Where((_, i) => i > 0));
                    var targetArgs = string.Join(",", typeof(T).GetGenericArguments().Where((_, i) => i > 0));

                    // The message names the registered argument types first and the requested ones
                    // second.
                    throw new Exception($"对于事件<{eventKey}>的委托方法正确参数为<{curArgs}>, 当前的委托方法错误参数为<{targetArgs}>");
                }
            }

            return null;
        }

        private void AddActionListener<TActionHandler, TActionDelegate>(TKey eventKey, TActionDelegate actionDelegate, bool isOnce = false)
            where TActionHandler : ActionHandler<TKey, TActionDelegate>, new() where TActionDelegate : Delegate
        {
            // The once flag is passed on to the handler, which decides how to store it.
            GetOrAddDelegateHandler<TActionHandler>(eventKey).AddListener(actionDelegate, isOnce);
        }

        private void AddFuncListener<TFuncHandler, TFuncDelegate, TValue>(TKey eventKey, TFuncDelegate funcDelegate, bool isOnce = false)
            where TFuncHandler : FuncHandler<TKey, TValue, TFuncDelegate>, new() where TFuncDelegate : Delegate
        {
            GetOrAddDelegateHandler<TFuncHandler>(eventKey).AddListener(funcDelegate, isOnce);
        }

        private void RemoveActionListener<TActionHandler, TActionDelegate>(TKey eventKey, TActionDelegate actionDelegate)
            where TActionHandler : ActionHandler<TKey, TActionDelegate> where TActionDelegate : Delegate
        {
            GetDelegateHandler<TActionHandler>(eventKey)?.RemoveListener(actionDelegate);
        }

        /// <summary>
        /// Looking the key up first means a signature mismatch throws before anything is added. A
        /// new handler gets its key set before it enters the dictionary.
        /// </summary>
        private T GetOrAddDelegateHandler<T>(TKey eventKey) where T : DelegateHandler<TKey>, new()
        {
            var handler = GetDelegateHandler<T>(eventKey);
            if (handler == null)
            {
                handler = new T { EventKey = eventKey };
                // Add cannot collide here, because GetDelegateHandler returns null only for a
                // missing key.
                DelegateHandlerDic.Add(eventKey, handler);
            }

            return handler;
        }

        #endregion
    }
}
