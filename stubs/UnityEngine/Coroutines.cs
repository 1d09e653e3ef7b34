// Stand-in for UnityEngine's YieldInstruction, Coroutine, WaitForSeconds, WaitForEndOfFrame, AsyncOperation and ResourceRequest (engine not available here).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    /// <summary>A running routine on a MonoBehaviour; the player loop advances it.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Root;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;          // what the top routine yielded
        internal int m_ReadyFrame;        // for yield null / other objects
        internal double m_ReadyTime;      // for WaitForSeconds (real time)
        internal bool m_Done;
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_IsDone;
        Action<AsyncOperation> m_Completed;

        public bool isDone => m_IsDone;

        /// <summary>Raised on the loop's thread when the operation finishes (at once if already done).</summary>
        public event Action<AsyncOperation> completed
        {
            add { if (m_IsDone) value?.Invoke(this); else m_Completed += value; }
            remove { m_Completed -= value; }
        }

        internal void Complete()
        {
            if (m_IsDone) return;
            m_IsDone = true;
            var cb = m_Completed; m_Completed = null;
            if (cb == null) return;
            foreach (Action<AsyncOperation> h in cb.GetInvocationList())
            {
                try { h(this); } catch (Exception e) { EngineLoop.LogException(e); }
            }
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;
        internal ResourceRequest() { }
        public Object asset => m_Asset;
    }
}
