/*
 * Holds the listeners of one event key. Action handlers keep, per target hash flag, a two-slot
 * array of multicast delegates, one persistent and one once, and invoke each slot through
 * DynamicInvoke with the dispatcher's object array. Func handlers keep a single func together with
 * its target flag and once flag, and return its result cast to the value type. The small generic
 * subclasses only bind a handler to an Action or Func shape, so the dispatcher can tell signatures
 * apart by type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RENRINO.Unity.Project.Event.Handler
{
    internal partial class DelegateHandler
    {
        /// <summary>
        /// 回调列表，分为长持续回调 和 一次性回调
        /// </summary>
        internal abstract partial class ActionHandler<TKey, TActionDelegate> : Event.DelegateHandler<TKey> where TActionDelegate : Delegate
        {
            /// <summary>
            /// 目标对象标识符 - 回调列表
            /// </summary>
            private Dictionary<int, TActionDelegate[]> TargetCallBackDic { get; } = new();

            // ReSharper disable once InconsistentNaming
            private readonly byte PersistentIndex = 0;

            // ReSharper disable once InconsistentNaming
            private readonly byte OnceIndex = 1;

            /// <summary>
            /// Listeners are grouped by their delegate's target, so Clear(target) can drop one
            /// owner's listeners from both slots.
            /// </summary>
            public void AddListener(TActionDelegate eventDelegate, bool isOnce = false)
            {
                AddCallback(eventDelegate, isOnce ? OnceIndex : PersistentIndex);
            }

            public void RemoveListener(TActionDelegate eventDelegate)
            {
                // Both slots are tried, so Off removes a listener whether it was added with On or
                // Once. Delegate.Remove drops only the last occurrence, so a delegate added twice
                // needs two Off calls.
                RemoveCallback(eventDelegate, OnceIndex);
                RemoveCallback(eventDelegate, PersistentIndex);
            }

            /// <summary>
            /// Combines the delegate into its target's slot; the target is the delegate's owner.
            /// </summary>
            private void AddCallback(TActionDelegate eventDelegate, byte index)
            {
                // Static methods have a null Target, so they share flag 0.
                var targetFlag = GetTargetFlag(eventDelegate.Target);
                if (!TargetCallBackDic.TryGetValue(targetFlag, out var callbacks))
                {
                    // Slot 0 holds the persistent callbacks and slot 1 the once callbacks.
                    callbacks = new TActionDelegate[2];
                    TargetCallBackDic.Add(targetFlag, callbacks);
                }
                // Delegate.Combine with a null slot yields the new delegate. Combining the same
                // delegate again makes it run twice per trigger.
                callbacks[index] = (TActionDelegate)Delegate.Combine(callbacks[index], eventDelegate);
            }

            private void RemoveCallback(TActionDelegate eventDelegate, byte index)
            {
                if (TargetCallBackDic.TryGetValue(GetTargetFlag(eventDelegate.Target), out var callbacks))
                {
                    // When the last delegate leaves a slot, the slot becomes null, while the
                    // target's entry stays in the dictionary.
                    callbacks[index] = (TActionDelegate)Delegate.Remove(callbacks[index], eventDelegate);
                }
            }

            /// <summary>
            /// Each target's callback array holds the persistent slot and the once slot; both run,
            /// then the once slot is emptied. A snapshot is walked, so callbacks may call On or Off.
            /// </summary>
            public void TriggerListener(params object[] args)
            {
                // Targets run in dictionary order, and within a target the persistent slot runs
                // before the once slot.
                foreach (var targetCallBack in TargetCallBackDic.ToArray())
                {
                    foreach (var callback in targetCallBack.Value)
                    {
                        // DynamicInvoke wraps a listener's exception in TargetInvocationException.
                        // The exception stops the remaining callbacks and leaves this target's
                        // once slot uncleared.
                        callback?.DynamicInvoke(args);
                    }

                    targetCallBack.Value[OnceIndex] = null;
                }
            }

            public override void Clear(object target)
            {
                var targetFlag = GetTargetFlag(target);
                // Removing the flag entry drops both slots of that target; targets with equal hash
                // codes share one entry.
                TargetCallBackDic.Remove(targetFlag);
            }

            public override void Clear()
            {
                TargetCallBackDic.Clear();
            }
        }

        internal class ActionDelegateHandler<TKey> : ActionHandler<TKey, Action>
        {
        }

        internal class ActionDelegateHandler<TKey, T> : ActionHandler<TKey, Action<T>>
        {
        }

        internal class ActionDelegateHandler<TKey, T1, T2> : ActionHandler<TKey, Action<T1, T2>>
        {
        }

        internal class ActionDelegateHandler<TKey, T1, T2, T3> : ActionHandler<TKey, Action<T1, T2, T3>>
        {
        }

        internal class FuncHandler<TKey, TValue, TFuncDelegate> : Event.DelegateHandler<TKey> where TFuncDelegate : Delegate
        {
            /// <summary>
            /// Flag of the stored func's target, compared by Clear(target).
            /// </summary>
            private int TargetFlag { get; set; }
            private bool IsOnce { get; set; }
            private TFuncDelegate PersistentCallBack { get; set; }

            /// <summary>
            /// A key holds one func; a later listener replaces the earlier one.
            /// </summary>
            public void AddListener(TFuncDelegate funcDelegate, bool isOnce = false)
            {
                PersistentCallBack = funcDelegate;
                TargetFlag = GetTargetFlag(funcDelegate.Target);
                IsOnce = isOnce;
            }

            public TValue TriggerListener(params object[] args)
            {
                // The func is read before Clear, so a once func still runs and returns its value
                // on this trigger.
                var callback = PersistentCallBack;
                if (IsOnce)
                {
                    Clear();
                }
                // With no func stored the result is default(TValue); otherwise the object from
                // DynamicInvoke is cast back to TValue.
                return callback == null ? default : (TValue)callback.DynamicInvoke(args);
            }

            public void RemoveListener()
            {
                Clear();
            }

            public override void Clear(object target)
            {
                // The func is cleared only when its owner's flag matches. A static func has flag
                // 0, as does a cleared handler.
                if (TargetFlag == GetTargetFlag(target))
                {
                    Clear();
                }
            }

            public override void Clear()
            {
                // Resetting all three fields leaves the handler as if newly created, so a later
                // trigger returns default.
                PersistentCallBack = default;
                TargetFlag = 0;
                IsOnce = false;
            }
        }

        /// <summary>
        /// These subclasses add no members; their type arguments name the func's argument and
        /// return types.
        /// </summary>
        internal class FuncDelegateHandler<TKey, TValue> : FuncHandler<TKey, TValue, Func<TValue>>
        {
        }

        internal class FuncDelegateHandler<TKey, TArg, TValue> : FuncHandler<TKey, TValue, Func<TArg, TValue>>
        {
        }

        internal class FuncDelegateHandler<TKey, TArg1, TArg2, TValue> : FuncHandler<TKey, TValue, Func<TArg1, TArg2, TValue>>
        {
        }

        internal class FuncDelegateHandler<TKey, TArg1, TArg2, TArg3, TValue> : FuncHandler<TKey, TValue, Func<TArg1, TArg2, TArg3, TValue>>
        {
        }
    }
}
