using RENRINO.Core.ObjectPool;

namespace RENRINO.Core.TimeTask
{
    internal partial class TimeAction
    {
        /// <summary>
        /// Instances come from a shared pool, so Id is assigned only when the pool constructs a new
        /// object, and a reused instance keeps its earlier Id.
        /// </summary>
        public static TimeAction Create() => sObjectPool.Pop<TimeAction>();
        public static void Recycle(TimeAction timeAction) => sObjectPool.Push(timeAction);
    }

    internal partial class TimeAction
    {
        private static long sId = 0;

        private static readonly ObjectPool sObjectPool = new ObjectPool();
    }

    internal partial class TimeAction
    {
        public long Id { get; private set; }

        public long TriggerTick { get; set; }

        public System.Action TriggerAction { get; set; }

        public TimeTask TimeTask { get; set; }

        public long LoopTick { get; set; }

        public uint LoopCount { get; set; }

        public bool IsForeverLoop { get; set; }

        public TimeAction()
        {
            // Ids start at 1 and rise by one per constructed instance; the counter is not
            // thread-safe.
            Id = ++sId;
        }
    }
}
