/*
 * Keeps a time-ordered queue of callbacks and runs each one once the monotonic clock passes its
 * trigger tick. CreateAction turns millisecond delays into ticks, and AddAction inserts the task
 * into a linked list kept sorted by TriggerTick. A dictionary maps each task id to its list node,
 * so removal by id needs no search. The static constructor starts an asynchronous polling loop
 * that runs every due task from the front of the list, then either destroys it or reinserts it one
 * loop period later. All state is static and shared, and the loop begins on first use of the
 * class.
 */
using RENRINO.Core.Print;

namespace RENRINO.Core.TimeTask
{
    internal partial class TimeTaskController
    {
        /// <summary>
        /// Ticks elapsed since stopwatch timestamp zero, in TimeSpan units of 100 ns, so the value
        /// only grows and does not follow wall-clock changes.
        /// </summary>
        private static long sCurTick => System.Diagnostics.Stopwatch.GetElapsedTime(0).Ticks;
        /// <summary>
        /// An empty list yields long.MaxValue here and 0 for the maximum, so a task added to an
        /// empty list always takes the AddFirst branch.
        /// </summary>
        private static long sMinTriggerTick => sTimeActionLink.First != null ? sTimeActionLink.First.Value.TriggerTick : long.MaxValue;
        private static long sMaxTriggerTick => sTimeActionLink.Last != null ? sTimeActionLink.Last.Value.TriggerTick : 0;

        /// <summary>
        /// Sorted ascending by TriggerTick; RunAction reads only from the front and stops at the
        /// first task not yet due.
        /// </summary>
        private static readonly System.Collections.Generic.LinkedList<TimeAction> sTimeActionLink;
        /// <summary>
        /// Id to node in sTimeActionLink; entries are added and removed together with their list
        /// nodes.
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<long, System.Collections.Generic.LinkedListNode<TimeAction>> sTimeActionDic;

        private static bool sIsRunning = false;

        static TimeTaskController()
        {
            sTimeActionLink = new System.Collections.Generic.LinkedList<TimeAction>();
            sTimeActionDic = new System.Collections.Generic.Dictionary<long, System.Collections.Generic.LinkedListNode<TimeAction>>();

            // Set before RunAction so its while condition holds on the first check.
            sIsRunning = true;

            RunAction();
        }

        /// <summary>
        /// The loop exits at its next check after the current pass; a static constructor runs only
        /// once, so nothing here restarts it.
        /// </summary>
        public static void Stop()
        {
            sIsRunning = false;
        }

        /// <summary>
        /// One millisecond is 10,000 ticks, for example 250 ms gives 2,500,000 ticks; the long
        /// constant keeps the product from overflowing uint.
        /// </summary>
        private static long MillisecondsToTicks(uint milliseconds) => milliseconds * System.TimeSpan.TicksPerMillisecond;

        public static long CreateAction(uint triggerMillisecond, uint loopMillisecond, uint loopCount, System.Action triggerAction)
        {
            TimeAction newTimeAction = TimeAction.Create();
            // Absolute deadline, e.g. at tick 5,000,000 a 250 ms delay gives 7,500,000.
            newTimeAction.TriggerTick = sCurTick + MillisecondsToTicks(triggerMillisecond);
            newTimeAction.LoopTick = MillisecondsToTicks(loopMillisecond);
            newTimeAction.LoopCount = loopCount;
            // A loopCount of 0 means repeat forever; 1 means a single run, 3 means three runs.
            newTimeAction.IsForeverLoop = loopCount == 0;
            newTimeAction.TriggerAction = triggerAction;

            return AddAction(newTimeAction);
        }

        private static long AddAction(TimeAction newTimeAction)
        {
            long newTimeActionId = newTimeAction.Id; 

            System.Collections.Generic.LinkedListNode<TimeAction> newNode;

            // 直接添加至开头
            if (newTimeAction.TriggerTick <= sMinTriggerTick)
            {
                newNode = sTimeActionLink.AddFirst(newTimeAction);
            }
            // 直接添加至结尾
            else if (newTimeAction.TriggerTick >= sMaxTriggerTick)
            {
                newNode = sTimeActionLink.AddLast(newTimeAction);
            }
            // 找到合适的位置插入
            else
            {
                // Here First.TriggerTick < new < Last.TriggerTick, so the scan always meets a next
                // node that is not smaller and cannot run off the end; e.g. ticks 10, 20, 30 and
                // new 25 stop at 20 and insert between 20 and 30.
                System.Collections.Generic.LinkedListNode<TimeAction> curNode = sTimeActionLink.First;

                while (newTimeAction.TriggerTick > curNode.Next.Value.TriggerTick)
                {
                    curNode = curNode.Next;
                }

                newNode = sTimeActionLink.AddAfter(curNode, newTimeAction);
            }

            // Dictionary.Add throws if the id is already present, so a task must not be added
            // while it is still listed.
            sTimeActionDic.Add(newTimeActionId, newNode);

            return newTimeActionId;
        }

        /// <summary>
        /// 检查该链表是否呈现递增
        /// </summary>
        private static void CheckIsIncreasing()
        {
            long previousTick = 0;

            foreach (TimeAction timeAction in sTimeActionLink)
            {
                // Reports only the first decrease found, then stops.
                if (timeAction.TriggerTick < previousTick)
                {
                    Print.Print.Error("出现非递增的计时任务");
                    break;
                }

                previousTick = timeAction.TriggerTick;
            }

            return;
        }

        private async static void RunAction()
        {
            while (sIsRunning)
            {
                long curTick = sCurTick;
                System.Collections.Generic.LinkedListNode<TimeAction> curTimeActionNode = sTimeActionLink.First;
                // Taken before the callback runs, because removing the current node clears its
                // Next.
                System.Collections.Generic.LinkedListNode<TimeAction> nextTimeActionNode = curTimeActionNode?.Next;

                // The pass stops at the first task not yet due, which relies on the list being
                // sorted by TriggerTick, or at a task that a callback cancelled during the pass.
                while (curTimeActionNode?.List != null && TriggerAction(curTimeActionNode.Value, curTick))
                {
                    curTimeActionNode = nextTimeActionNode;
                    nextTimeActionNode = curTimeActionNode?.Next;
                }

                // Yields between passes so the loop does not spin; the real wait depends on the
                // system timer.
                await System.Threading.Tasks.Task.Delay(1);
            }
        }

        private static bool TriggerAction(TimeAction timeAction, long curTick)
        {
            if (timeAction == null)
            {
                return false;
            }
            else if (timeAction.TriggerTick > curTick)
            {
                return false;
            }
            else
            {
                // The callback runs before the task is removed; an exception here is logged and the
                // run counts, so the polling loop goes on.
                long timeActionId = timeAction.Id;
                try
                {
                    timeAction.TriggerAction();
                }
                catch (System.Exception e)
                {
                    Print.Print.Error(e.ToString());
                }

                // Cancelled from inside its own callback: already removed and recycled.
                if (RemoveAction(timeActionId) == null)
                {
                    return true;
                }

                // 没循环的 以及 没有剩余循环次数的 都销毁
                if (!timeAction.IsForeverLoop && (--timeAction.LoopCount) == 0)
                {
                    DestroyAction(timeAction);
                }
                // 还有剩余次数  循环
                else
                {
                    // Advances from the old deadline, not from now, so repeats do not drift; e.g.
                    // 1,000 plus a LoopTick of 500 gives 1,500, and a pass running late may find
                    // it due again straight away.
                    timeAction.TriggerTick += timeAction.LoopTick;
                    AddAction(timeAction);
                }

                return true;
            }
        }

        private static TimeAction RemoveAction(long timeActionId)
        {
            if (sTimeActionDic.TryGetValue(timeActionId, out System.Collections.Generic.LinkedListNode<TimeAction> timeActionNode))
            {
                sTimeActionDic.Remove(timeActionId);
                sTimeActionLink.Remove(timeActionNode);

                return timeActionNode.Value;
            }
            else
            {
                return null;
            }
        }

        public static void DestroyAction(long timeActionId)
        {
            // For an unknown id RemoveAction returns null, and that null is what gets passed on.
            TimeAction timeAction = RemoveAction(timeActionId);

            DestroyAction(timeAction);
        }

        /// <summary>
        /// Only recycles; it does not unlink the task, so a task still in the list should be
        /// destroyed through the id overload.
        /// </summary>
        public static void DestroyAction(TimeAction timeAction)
        {
            TimeAction.Recycle(timeAction);
        }
    }
}
