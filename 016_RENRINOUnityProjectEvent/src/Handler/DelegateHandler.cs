using System;
using System.Collections.Generic;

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

            public void AddListener(TActionDelegate eventDelegate, bool isOnce = false)
            {
                AddCallback(eventDelegate, isOnce ? OnceIndex : PersistentIndex);
            }

            /// <summary>
            /// The delegate is removed from both slots, so Off works whether it was added with On
            /// or Once.
            /// </summary>
            public void RemoveListener(TActionDelegate eventDelegate)
            {
                RemoveCallback(eventDelegate, OnceIndex);
                RemoveCallback(eventDelegate, PersistentIndex);
            }

            /// <summary>
            /// Each target's callback array holds the persistent slot and the once slot; both run,
            /// then the once slot is emptied.
            /// </summary>
            public void TriggerListener(params object[] args)
            {
                foreach (var targetCallBack in TargetCallBackDic)
                {
                    foreach (var callback in targetCallBack.Value)
                    {
                        // DynamicInvoke passes the boxed arguments, so their count and types must
                        // match the delegate or the call throws.
                        callback?.DynamicInvoke(args);
                    }

                    // Clearing the once slot after invoking makes a Once callback fire a single
                    // time even if it resubscribes during the loop.
                    targetCallBack.Value[OnceIndex] = null;
                }
            }

            /// <summary>
            /// Targets are matched by hash code, so two objects with equal hashes share one entry
            /// and are cleared together.
            /// </summary>
            public override void Clear(object target)
            {
                var targetFlag = GetTargetFlag(target);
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

        /// <summary>
        /// Holds a single return-value callback for its key, with the owning target's flag and a
        /// once marker.
        /// </summary>
        internal class FuncHandler<TKey, TValue, TFuncDelegate> : Event.DelegateHandler<TKey> where TFuncDelegate : Delegate
        {
            private int TargetFlag { get; set; }
            private bool IsOnce { get; set; }
            private TFuncDelegate PersistentCallBack { get; set; }

            public void RemoveListener()
            {
                Clear();
            }

            public override void Clear(object target)
            {
                if (TargetFlag == GetTargetFlag(target))
                {
                    Clear();
                }
            }

            public override void Clear()
            {
                // Resetting the flag to zero marks the slot empty, since null targets also map to
                // zero.
                PersistentCallBack = default;
                TargetFlag = 0;
                IsOnce = false;
            }
        }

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
