// Stand-in for UnityEngine's Object, ScriptableObject, TextAsset and MissingReferenceException (engine not available here).
using System;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int sNextId;
        internal int m_InstanceId = ++sNextId;
        internal static int NextId() => ++sNextId;
        internal bool m_Destroyed;
        internal bool m_DestroyPending;
        string m_Name = "";

        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() { ThrowIfDestroyed(); return m_Name; }
        internal virtual void SetName(string value) { ThrowIfDestroyed(); m_Name = value; }

        /// <summary>Not null and not destroyed.</summary>
        internal static bool Alive(Object o) => (object)o != null && !o.m_Destroyed;

        internal void ThrowIfDestroyed()
        {
            if (m_Destroyed)
                throw new MissingReferenceException($"The object of type '{GetType().Name}' has been destroyed but you are still trying to access it.");
        }

        public static bool operator ==(Object x, Object y)
        {
            bool ax = Alive(x), ay = Alive(y);
            if (!ax || !ay) return ax == ay;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object exists) => Alive(exists);
        public override bool Equals(object other) => other is Object ? ReferenceEquals(this, other) : other == null && !Alive(this);
        public override int GetHashCode() => m_InstanceId;
        public override string ToString() => (m_Destroyed ? "null" : GetName()) + " (" + GetType().FullName + ")";

        /// <summary>Takes effect at the end of the current frame (EngineLoop.Step).</summary>
        public static void Destroy(Object obj) => EngineLoop.DestroyLater(obj);

        public static void DontDestroyOnLoad(Object target) => SceneManagement.SceneManager.MoveToDontDestroyOnLoad(target);

        /// <summary>Clones a GameObject tree (or the tree of a Component, returning the matching component); references inside the tree point at the copies.</summary>
        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original);

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var go in GameObject.sLive.ToArray())
            {
                if (go.m_Destroyed || !go.activeInHierarchy) continue;
                if (go is T t) return t;
                foreach (var c in go.m_Components)
                    if (c is T tc && !c.m_Destroyed) return tc;
            }
            return null;
        }
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException() { }
        public MissingReferenceException(string message) : base(message) { }
    }

    public class ScriptableObject : Object
    {
        /// <summary>Creates the asset object and sends it Awake and OnEnable, as the engine does for a new ScriptableObject.</summary>
        internal static ScriptableObject Create(Type type, Action<ScriptableObject> fill)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = type.Name;
            fill?.Invoke(so);
            EngineLoop.SendMessage(so, "Awake");
            EngineLoop.SendMessage(so, "OnEnable");
            return so;
        }
    }

    public sealed class TextAsset : Object
    {
        internal TextAsset(string text) { this.text = text; }
        public string text { get; }
    }
}
