/*
 * Holds one scheduled task's state: its callback, next due time in TimeSpan ticks, repeat interval
 * and remaining run count. Instances are taken from and returned to a shared object pool, and
 * Create stamps each one with a fresh id.
 */
using RENRINO.Core.ObjectPool;

namespace RENRINO.Core.TimeTask
{
    internal partial class TimeAction
    {
        /// <summary>
        /// Instances come from a shared pool; each one handed out gets a new Id, reused or not.
        /// </summary>
        public static TimeAction Create()
        {
            TimeAction timeAction = sObjectPool.Pop<TimeAction>();
            // Prefix increment makes the first id 1, so 0 never identifies a task.
            timeAction.Id = ++sId;
            return timeAction;
        }
        public static void Recycle(TimeAction timeAction) => sObjectPool.Push(timeAction);
    }

    internal partial class TimeAction
    {
        private static long sId = 0;

        private static readonly RENRINO.Core.ObjectPool.ObjectPool sObjectPool = new RENRINO.Core.ObjectPool.ObjectPool();
    }

    internal partial class TimeAction
    {
        public long Id { get; private set; }

        public long TriggerTick { get; set; }

        public System.Action TriggerAction { get; set; }

        public TimeTask TimeTask { get; set; }

        public long LoopTick { get; set; }

        /// <summary>
        /// Decremented once per run only when IsForeverLoop is false.
        /// </summary>
        public uint LoopCount { get; set; }

        public bool IsForeverLoop { get; set; }

    }
}
