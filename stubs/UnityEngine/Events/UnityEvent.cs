// Stand-in for UnityEngine.Events (UnityAction, UnityEvent) (engine not available here): real listener lists.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        [NonSerialized] internal readonly List<Delegate> mListeners = new List<Delegate>();  // runtime listeners: not copied by Instantiate in the engine

        public void RemoveAllListeners() => mListeners.Clear();

        internal void Add(Delegate call) { if (call != null) mListeners.Add(call); }
        internal void Remove(Delegate call) => mListeners.RemoveAll(d => d.Equals(call));
        /// <summary>Listeners added or removed while invoking take effect from the next Invoke.</summary>
        internal Delegate[] Snapshot() => mListeners.ToArray();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke() { foreach (UnityAction a in Snapshot()) a(); }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in Snapshot()) a(arg0); }
    }
}
