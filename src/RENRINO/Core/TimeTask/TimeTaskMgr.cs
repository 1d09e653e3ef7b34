/*
 * Public scheduling entry points: every overload narrows to the four-argument MoreInvoke, which
 * hands delay, repeat interval and run count to the controller and returns the task id.
 * DelayInvoke fixes a count of 1 and LoopInvoke a count of 0, meaning forever. Generic overloads
 * wrap the callback and its arguments in a parameterless closure. Every cancel method forwards to
 * CancelMoreInvoke, and Stop ends the controller's polling loop.
 */
using RENRINO.Core.Promise;

namespace RENRINO.Core.TimeTask
{
    public partial class TimeTask
    {
        /// <summary>
        /// If the controller has not been used yet, this call first runs its static constructor,
        /// which starts the loop that is then flagged to end.
        /// </summary>
        public static void Stop()
        {
            TimeTaskController.Stop();
        }
    }

    public partial class TimeTask
    {
        /// <summary>
        /// Every DelayInvoke runs exactly once, as MoreInvoke with a loop count of 1 and no repeat
        /// interval.
        /// </summary>
        public static long DelayInvoke(System.Action triggerAction) => MoreInvoke(0, 0, 1, triggerAction);
        /// <summary>
        /// Zero delay makes the task due at the moment of scheduling, so it fires on a later
        /// polling pass, never synchronously inside this call.
        /// </summary>
        public static long DelayInvoke<T>(System.Action<T> triggerAction, T triggerArg) => MoreInvoke(0, 0, 1, triggerAction, triggerArg);
        public static long DelayInvoke<T1, T2>(System.Action<T1, T2> triggerAction, T1 triggerArg1, T2 triggerArg2) => MoreInvoke(0, 0, 1, triggerAction, triggerArg1, triggerArg2);
        public static long DelayInvoke<T1, T2, T3>(System.Action<T1, T2, T3> triggerAction, T1 triggerArg1, T2 triggerArg2, T3 triggerArg3) => MoreInvoke(0, 0, 1, triggerAction, triggerArg1, triggerArg2, triggerArg3);

        /// <summary>
        /// The delay is converted to ticks and added to the current time, so 250 gives a due time
        /// 2,500,000 ticks from now. The repeat interval of 0 is never used because the count of 1
        /// reaches zero after the first run.
        /// </summary>
        public static long DelayInvoke(uint delayMillisecond, System.Action triggerAction) => MoreInvoke(delayMillisecond, 0, 1, triggerAction);
        public static long DelayInvoke<T>(uint delayMillisecond, System.Action<T> triggerAction, T triggerArg) => MoreInvoke(delayMillisecond, 0, 1, triggerAction, triggerArg);
        public static long DelayInvoke<T1, T2>(uint delayMillisecond, System.Action<T1, T2> triggerAction, T1 triggerArg1, T2 triggerArg2) => MoreInvoke(delayMillisecond, 0, 1, triggerAction, triggerArg1, triggerArg2);
        public static long DelayInvoke<T1, T2, T3>(uint delayMillisecond, System.Action<T1, T2, T3> triggerAction, T1 triggerArg1, T2 triggerArg2, T3 triggerArg3) => MoreInvoke(delayMillisecond, 0, 1, triggerAction, triggerArg1, triggerArg2, triggerArg3);

        /// <summary>
        /// Once a DelayInvoke has fired, its task is removed and recycled, and its id is no longer
        /// found by the controller.
        /// </summary>
        public static void CancelDelayInvoke(long delayInvokeId) => CancelMoreInvoke(delayInvokeId);
    }

    public partial class TimeTask
    {
        /// <summary>
        /// A loop count of 0 makes these run forever until cancelled; without a delay the first run
        /// is on the next pass.
        /// </summary>
        public static long LoopInvoke(uint loopMillisecond, System.Action triggerAction) => MoreInvoke(0, loopMillisecond, 0, triggerAction);
        /// <summary>
        /// The first run is due immediately. An interval of 0 leaves the due time unchanged, so the
        /// task is due again on every pass.
        /// </summary>
        public static long LoopInvoke<T>(uint loopMillisecond, System.Action<T> triggerAction, T triggerArg) => MoreInvoke(0, loopMillisecond, 0, triggerAction, triggerArg);
        public static long LoopInvoke<T1, T2>(uint loopMillisecond, System.Action<T1, T2> triggerAction, T1 triggerArg1, T2 triggerArg2) => MoreInvoke(0, loopMillisecond, 0, triggerAction, triggerArg1, triggerArg2);
        public static long LoopInvoke<T1, T2, T3>(uint loopMillisecond, System.Action<T1, T2, T3> triggerAction, T1 triggerArg1, T2 triggerArg2, T3 triggerArg3) => MoreInvoke(0, loopMillisecond, 0, triggerAction, triggerArg1, triggerArg2, triggerArg3);

        /// <summary>
        /// With a delay of 1000 and an interval of 500, runs fall 1000, 1500 and 2000 ms after
        /// scheduling, and so on, counted from each due time, until cancelled.
        /// </summary>
        public static long LoopInvoke(uint delayMillisecond, uint loopMillisecond, System.Action triggerAction) => MoreInvoke(delayMillisecond, loopMillisecond, 0, triggerAction);
        public static long LoopInvoke<T>(uint delayMillisecond, uint loopMillisecond, System.Action<T> triggerAction, T triggerArg) => MoreInvoke(delayMillisecond, loopMillisecond, 0, triggerAction, triggerArg);
        public static long LoopInvoke<T1, T2>(uint delayMillisecond, uint loopMillisecond, System.Action<T1, T2> triggerAction, T1 triggerArg1, T2 triggerArg2) => MoreInvoke(delayMillisecond, loopMillisecond, 0, triggerAction, triggerArg1, triggerArg2);
        public static long LoopInvoke<T1, T2, T3>(uint delayMillisecond, uint loopMillisecond, System.Action<T1, T2, T3> triggerAction, T1 triggerArg1, T2 triggerArg2, T3 triggerArg3) => MoreInvoke(delayMillisecond, loopMillisecond, 0, triggerAction, triggerArg1, triggerArg2, triggerArg3);

        /// <summary>
        /// All cancel methods share one id space and remove the task the same way, so any returned
        /// id works with any of them.
        /// </summary>
        public static void CancelLoopInvoke(long loopInvokeId) => CancelMoreInvoke(loopInvokeId);
    }

    public partial class TimeTask
    {
        /// <summary>
        /// Without a delay the first run happens on the next pass, and loopCount of 0 repeats
        /// forever.
        /// </summary>
        public static long MoreInvoke(uint loopMillisecond, uint loopCount, System.Action triggerAction) => MoreInvoke(0, loopMillisecond, loopCount, triggerAction);
        /// <summary>
        /// loopCount counts total runs including the first: 3 gives runs at 0, loopMillisecond and
        /// twice loopMillisecond, and then the task is destroyed.
        /// </summary>
        public static long MoreInvoke<T>(uint loopMillisecond, uint loopCount, System.Action<T> triggerAction, T triggerArg) => MoreInvoke(0, loopMillisecond, loopCount, triggerAction, triggerArg);
        public static long MoreInvoke<T1, T2>(uint loopMillisecond, uint loopCount, System.Action<T1, T2> triggerAction, T1 triggerArg1, T2 triggerArg2) => MoreInvoke(0, loopMillisecond, loopCount, triggerAction, triggerArg1, triggerArg2);
        public static long MoreInvoke<T1, T2, T3>(uint loopMillisecond, uint loopCount, System.Action<T1, T2, T3> triggerAction, T1 triggerArg1, T2 triggerArg2, T3 triggerArg3) => MoreInvoke(0, loopMillisecond, loopCount, triggerAction, triggerArg1, triggerArg2, triggerArg3);

        /// <summary>
        /// Only this overload reaches the controller; the returned id is unique per scheduling even
        /// when a pooled instance is reused.
        /// </summary>
        public static long MoreInvoke(uint delayMillisecond, uint loopMillisecond, uint loopCount, System.Action triggerAction) => TimeTaskController.CreateAction(delayMillisecond, loopMillisecond, loopCount, triggerAction);
        /// <summary>
        /// The arguments are captured once at scheduling time and reused on every repeat; a null
        /// callback is skipped rather than thrown.
        /// </summary>
        public static long MoreInvoke<T>(uint delayMillisecond, uint loopMillisecond, uint loopCount, System.Action<T> triggerAction, T triggerArg) => MoreInvoke(delayMillisecond, loopMillisecond, loopCount, () => { triggerAction?.Invoke(triggerArg); });
        /// <summary>
        /// Reference-type arguments share their object, so changes made to it after scheduling are
        /// seen by later runs.
        /// </summary>
        public static long MoreInvoke<T1, T2>(uint delayMillisecond, uint loopMillisecond, uint loopCount, System.Action<T1, T2> triggerAction, T1 triggerArg1, T2 triggerArg2) => MoreInvoke(delayMillisecond, loopMillisecond, loopCount, () => { triggerAction?.Invoke(triggerArg1, triggerArg2); });
        /// <summary>
        /// Value-type arguments are copied into the closure, so later changes to the caller's
        /// variables have no effect.
        /// </summary>
        public static long MoreInvoke<T1, T2, T3>(uint delayMillisecond, uint loopMillisecond, uint loopCount, System.Action<T1, T2, T3> triggerAction, T1 triggerArg1, T2 triggerArg2, T3 triggerArg3) => MoreInvoke(delayMillisecond, loopMillisecond, loopCount, () => { triggerAction?.Invoke(triggerArg1, triggerArg2, triggerArg3); });

        /// <summary>
        /// Cancelling removes the task from the schedule immediately, also from inside its own
        /// callback.
        /// </summary>
        public static void CancelMoreInvoke(long moreInvokeId) => TimeTaskController.DestroyAction(moreInvokeId);
    }
}
