// Stand-in for UnityEngine's GameObject, Component, Behaviour and MonoBehaviour (engine not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates the engine's object model: each GameObject keeps its components in attach order,
    /// scene objects are listed in sLive in creation order, and Resources templates are kept out of
    /// that list and never report active. Activation changes, enabled changes and newly added
    /// Behaviours are passed to EngineLoop. AddComponent sets Component.sPendingOwner around
    /// construction, so the new component's constructor already sees its GameObject, and then
    /// attaches the component with a fresh sequence number.
    /// </summary>
    public sealed class GameObject : Object
    {
        /// <summary>Every live (scene) GameObject, in creation order.</summary>
        internal static readonly List<GameObject> sLive = new List<GameObject>();

        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_LastActive;      // activeInHierarchy as last announced to its behaviours
        internal bool m_IsPrefab;        // part of a Resources template: never live, never messaged
        internal int m_SceneHandle;      // meaningful on roots; children follow their root

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool prefab)
        {
            SetName(name);
            m_IsPrefab = prefab;
            m_Transform = new Transform();
            Attach(m_Transform);
            if (!prefab)
            {
                EngineLoop.sContext.InstallIfNone();
                m_SceneHandle = SceneManagement.SceneManager.CreationSceneHandle;
                sLive.Add(this);
                m_LastActive = true;
            }
        }

        internal void Attach(Component c)
        {
            c.m_GameObject = this;
            c.m_Seq = ++Component.sSeq;
            m_Components.Add(c);
        }

        public GameObject gameObject { get { ThrowIfDestroyed(); return this; } }
        public Transform transform { get { ThrowIfDestroyed(); return m_Transform; } }
        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy
        {
            get
            {
                if (m_IsPrefab || m_Destroyed) return false;
                for (var t = m_Transform; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                return true;
            }
        }

        internal GameObject Root { get { var t = m_Transform; while (t.m_Parent != null) t = t.m_Parent; return t.m_GameObject; } }

        public void SetActive(bool value)
        {
            ThrowIfDestroyed();
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            EngineLoop.RefreshActive(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            ThrowIfDestroyed();
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
                throw new ArgumentException($"AddComponent: '{componentType}' is not a non-abstract Component type");
            if (componentType == typeof(Transform)) return m_Transform;
            if (componentType == typeof(RectTransform)) return ReplaceTransformWithRect();
            // [DisallowMultipleComponent]: a second component of the declaring class (or a subclass) is refused.
            for (var t = componentType; t != null && t != typeof(Component); t = t.BaseType)
                if (t.IsDefined(typeof(DisallowMultipleComponent), false) && m_Components.Any(c => !c.m_Destroyed && t.IsInstanceOfType(c)))
                {
                    Debug.LogWarning($"Can't add component '{componentType.Name}' to {name} because it disallows multiple components of that type.");
                    return null;
                }
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (req.m_Type0 != null && GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            Component comp;
            var prev = Component.sPendingOwner;
            Component.sPendingOwner = this;
            try { comp = (Component)Activator.CreateInstance(componentType, true); }
            finally { Component.sPendingOwner = prev; }
            Attach(comp);
            if (comp is Behaviour b && !m_IsPrefab) EngineLoop.SyncBehaviour(b);
            return comp;
        }

        RectTransform ReplaceTransformWithRect()
        {
            if (m_Transform is RectTransform rt) return rt;
            var old = m_Transform;
            rt = new RectTransform();
            rt.m_LocalRotation = old.m_LocalRotation; rt.m_LocalScale = old.m_LocalScale;
            rt.m_Parent = old.m_Parent;
            rt.m_Children.AddRange(old.m_Children);
            foreach (var ch in rt.m_Children) ch.m_Parent = rt;
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
            rt.m_GameObject = this; rt.m_Seq = old.m_Seq;
            m_Components[m_Components.IndexOf(old)] = rt;
            m_Transform = rt;
            rt.LocalPos = old.m_LocalPosition;
            old.m_Destroyed = true;
            return rt;
        }

        public T GetComponent<T>()
        {
            ThrowIfDestroyed();
            foreach (var c in m_Components)
                if (c is T t && !c.m_Destroyed) return t;
            return default;
        }

        public Component GetComponent(Type type)
        {
            ThrowIfDestroyed();
            foreach (var c in m_Components)
                if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
            return null;
        }

        /// <summary>Finds an active object by name, or by path ("A/B", "/A/B" from a root).</summary>
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (name.Contains('/'))
            {
                var path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string first = slash < 0 ? path : path.Substring(0, slash);
                foreach (var go in sLive)
                {
                    if (go.m_Destroyed || go.m_Transform.m_Parent != null || go.GetName() != first) continue;
                    var t = slash < 0 ? go.m_Transform : go.m_Transform.Find(path.Substring(slash + 1));
                    if (t != null && t.m_GameObject.activeInHierarchy) return t.m_GameObject;
                }
                return null;
            }
            foreach (var go in sLive)
                if (!go.m_Destroyed && go.GetName() == name && go.activeInHierarchy) return go;
            return null;
        }
    }

    public class Component : Object
    {
        [ThreadStatic] internal static GameObject sPendingOwner;
        internal static int sSeq;
        internal GameObject m_GameObject;
        internal int m_Seq;

        public Component() { m_GameObject = sPendingOwner; }

        public GameObject gameObject { get { ThrowIfDestroyed(); return m_GameObject; } }
        public Transform transform { get { ThrowIfDestroyed(); return m_GameObject.m_Transform; } }
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal override string GetName() { ThrowIfDestroyed(); return m_GameObject != null ? m_GameObject.GetName() : ""; }
        internal override void SetName(string value) { ThrowIfDestroyed(); m_GameObject?.SetName(value); }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        internal bool m_Awoken, m_LiveEnabled, m_Started;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (m_GameObject != null && !m_GameObject.m_IsPrefab && !m_Destroyed) EngineLoop.SyncBehaviour(this);
            }
        }

        public bool isActiveAndEnabled => m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => EngineLoop.StartCoroutine(this, routine);
        public void StopCoroutine(IEnumerator routine) => EngineLoop.StopCoroutines(this, c => c.m_Root == routine);
        public void StopCoroutine(Coroutine routine) => EngineLoop.StopCoroutines(this, c => c == routine);
        public void StopAllCoroutines() => EngineLoop.StopCoroutines(this, c => true);
    }
}
