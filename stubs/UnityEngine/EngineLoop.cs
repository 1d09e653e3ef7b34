// Stand-in for UnityEngine's player loop and Time (engine not available here): EngineLoop drives the frames.
//
// View (prefab) files, read by Resources.Load<GameObject>(path) from Resources/<path>.<ext> (segments matched
// without regard to case), are JSON trees:
//   { "name": "WinTop", "active": true,
//     "components": [ { "type": "RectTransform", "fields": { "sizeDelta": { "x": 100, "y": 50 } } },
//                     { "type": "WinTopBehaviour", "fields": { "someField": "Path/To/Child", "count": 3 } } ],
//     "children": [ { "name": "Path", ... } ] }
// - "active" defaults to true; "components"/"children"/"fields" may be left out. Every object gets a Transform;
//   listing "RectTransform" makes it a RectTransform (its "fields" then fill the transform).
// - "type": full type name, else simple class name (nested types as "Outer+Inner"), searched in all loaded assemblies.
// - "fields": public fields/properties and [SerializeField] non-public fields (inherited too), by name:
//   * GameObject-typed: a path from the view's root ("" or "." = root, "A/B" = child path);
//   * Component-typed: a path, giving that object's component of the field's type; "A/B:TypeName" picks a given type;
//   * UnityEngine.Object-typed (e.g. BehaviourBinder.ComponentBinder.obj): "A/B:TypeName" = that component,
//     "A/B" = that GameObject;
//   * arrays / List<T> of those: a JSON array of such strings;
//   * asset-typed (Sprite, AudioClip, Material, TextAsset, ScriptableObject...): a Resources path (Resources.Load);
//   * [Serializable] plain classes/structs and arrays/lists of them: JSON objects filled with these same rules;
//   * anything else: converted from the JSON token by Newtonsoft.
// The loaded view is an inactive template kept by Resources (no messages); Instantiate makes the live copy.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    /// <summary>The player loop. A host calls Step() (or RunFor/RunUntil) on its main thread.</summary>
    public static class EngineLoop
    {
        /// <summary>Raised once per frame after Update and the coroutines (DOTween hooks here).</summary>
        public static event Action FrameTick;

        static bool sRuntimeInitRan, sQuitting, sInStep, sInEndOfFrame;
        internal static readonly LoopSyncContext sContext = new LoopSyncContext();
        static readonly List<Behaviour> sBehaviours = new List<Behaviour>();
        static readonly List<Coroutine> sCoroutines = new List<Coroutine>();
        static readonly List<Object> sPendingDestroy = new List<Object>();
        static readonly List<(int frame, Action action)> sNextFrame = new List<(int, Action)>();
        static readonly Dictionary<(Type, string), MethodInfo> sMessages = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<Type, int> sOrders = new Dictionary<Type, int>();

        public static bool IsQuitting => sQuitting;

        /// <summary>Runs exactly one frame.</summary>
        public static void Step()
        {
            if (sInStep) throw new InvalidOperationException("EngineLoop.Step is not reentrant");
            sInStep = true;
            double frameStart = Time.sClock.Elapsed.TotalSeconds;
            try
            {
                sContext.Install();
                Time.BeginFrame(frameStart);
                if (!sRuntimeInitRan)
                {
                    // Both load types run together at the first Step, and this comes after Awake
                    // has already run on any object built before that Step. Unity calls
                    // BeforeSceneLoad methods before the first scene's Awake. Methods marked with
                    // any other load type are never invoked here.
                    sRuntimeInitRan = true;
                    RunRuntimeInitializers(RuntimeInitializeLoadType.BeforeSceneLoad);
                    RunRuntimeInitializers(RuntimeInitializeLoadType.AfterSceneLoad);
                }
                RunNextFrameActions();
                Pass("Start", b => !b.m_Started, b => b.m_Started = true);
                while (Time.sFixedTime + Time.sFixedDeltaTime <= Time.sTime)
                {
                    Time.sFixedTime += Time.sFixedDeltaTime;
                    Time.sInFixed = true;
                    try { Pass("FixedUpdate", b => b.m_Started, null); } finally { Time.sInFixed = false; }
                }
                Pass("Update", b => b.m_Started, null);
                RunCoroutines(false);
                sContext.Drain();
                RaiseFrameTick();
                Pass("LateUpdate", b => b.m_Started, null);
                sInEndOfFrame = true;
                RunCoroutines(true);
                sInEndOfFrame = false;
                ProcessDestroys();
            }
            finally { sInStep = false; sInEndOfFrame = false; }
            int fps = Application.targetFrameRate;
            if (fps > 0)
            {
                double left = frameStart + 1.0 / fps - Time.sClock.Elapsed.TotalSeconds;
                if (left > 0) Thread.Sleep(TimeSpan.FromSeconds(left));
            }
        }

        /// <summary>Steps until that much real time has passed (at least one frame).</summary>
        public static void RunFor(float seconds)
        {
            double end = Time.sClock.Elapsed.TotalSeconds + seconds;
            do Step(); while (Time.sClock.Elapsed.TotalSeconds < end);
        }

        /// <summary>Steps until done() or the timeout; returns done().</summary>
        public static bool RunUntil(Func<bool> done, float timeoutSeconds)
        {
            double end = Time.sClock.Elapsed.TotalSeconds + timeoutSeconds;
            while (!done())
            {
                if (Time.sClock.Elapsed.TotalSeconds >= end) return done();
                Step();
            }
            return true;
        }

        /// <summary>Sends OnApplicationPause(paused) to every behaviour (test/driver hook).</summary>
        public static void Pause(bool paused) => Broadcast("OnApplicationPause", paused);

        /// <summary>For tests: destroys every object (OnDisable/OnDestroy run), clears DontDestroyOnLoad, pending work and the quit flag.</summary>
        public static void Reset()
        {
            foreach (var go in GameObject.sLive.Where(g => g.m_Transform.m_Parent == null).ToArray()) DestroyNow(go);
            foreach (var go in GameObject.sLive.ToArray()) DestroyNow(go);
            GameObject.sLive.Clear();
            sPendingDestroy.Clear();
            foreach (var co in sCoroutines) co.m_Done = true;
            sCoroutines.Clear();
            sBehaviours.Clear();
            sNextFrame.Clear();
            sContext.Clear();
            SceneManagement.SceneManager.ResetScenes();
            Resources.ClearCache();
            sQuitting = false;
        }

        internal static void Quit()
        {
            if (sQuitting) return;
            sQuitting = true;
            Broadcast("OnApplicationQuit");
        }

        static void Broadcast(string message, params object[] args)
        {
            foreach (var b in sBehaviours.ToArray())
                if (!b.m_Destroyed && b.m_Awoken && b.m_GameObject.activeInHierarchy) SendMessage(b, message, args);
        }

        static void RaiseFrameTick()
        {
            var tick = FrameTick;
            if (tick == null) return;
            foreach (Action a in tick.GetInvocationList())
            {
                try { a(); } catch (Exception e) { LogException(e); }
            }
        }

        /// <summary>Runs the action at the start of the next frame (on the loop's thread).</summary>
        internal static void NextFrame(Action action) => sNextFrame.Add((Time.sFrameCount + 1, action));

        /// <summary>Queues work onto the loop's thread from any thread (run when the frame drains its context).</summary>
        internal static void Post(Action action) => sContext.Post(_ => action(), null);

        static void RunNextFrameActions()
        {
            var due = sNextFrame.Where(x => x.frame <= Time.sFrameCount).ToList();
            sNextFrame.RemoveAll(x => x.frame <= Time.sFrameCount);
            foreach (var x in due)
            {
                try { x.action(); } catch (Exception e) { LogException(e); }
            }
        }

        internal static void LogException(Exception e)
        {
            if (e is TargetInvocationException tie && tie.InnerException != null) e = tie.InnerException;
            Debug.LogError(e);
        }

        // ---------------------------------------------------------------- messages

        static MethodInfo FindMessage(Type type, string name, int argCount)
        {
            lock (sMessages)
            {
                if (sMessages.TryGetValue((type, name), out var mi)) return mi;
                for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
                {
                    mi = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                          .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount && !m.IsGenericMethodDefinition);
                    if (mi != null) break;
                }
                sMessages[(type, name)] = mi;
                return mi;
            }
        }

        /// <summary>Calls the engine message by name if the object's class declares it; exceptions are logged.</summary>
        internal static void SendMessage(Object target, string name, params object[] args)
        {
            var mi = FindMessage(target.GetType(), name, args.Length);
            if (mi == null) return;
            try
            {
                var r = mi.Invoke(target, args.Length == 0 ? null : args);
                if (r is IEnumerator routine && target is MonoBehaviour mb) StartCoroutine(mb, routine);
            }
            catch (Exception e) { LogException(e); }
        }

        static int OrderOf(Type t)
        {
            if (!sOrders.TryGetValue(t, out var o))
                sOrders[t] = o = (t.GetCustomAttribute<DefaultExecutionOrder>(false)?.order) ?? 0;
            return o;
        }

        static void Register(Behaviour b)
        {
            int ob = OrderOf(b.GetType());
            int i = sBehaviours.Count;
            while (i > 0)
            {
                var p = sBehaviours[i - 1];
                int op = OrderOf(p.GetType());
                if (op < ob || (op == ob && p.m_Seq < b.m_Seq)) break;
                i--;
            }
            sBehaviours.Insert(i, b);
        }

        static void Pass(string message, Func<Behaviour, bool> when, Action<Behaviour> before)
        {
            foreach (var b in sBehaviours.ToArray())
            {
                if (b.m_Destroyed || !b.m_LiveEnabled || !when(b)) continue;
                before?.Invoke(b);
                SendMessage(b, message);
            }
        }

        // ---------------------------------------------------------------- activation

        /// <summary>Brings a behaviour's Awake/OnEnable/OnDisable up to date with its object's state.</summary>
        internal static void SyncBehaviour(Behaviour b)
        {
            var go = b.m_GameObject;
            if (b.m_Destroyed || go == null || go.m_IsPrefab || go.m_Destroyed) return;
            bool active = go.activeInHierarchy;
            if (active && !b.m_Awoken)
            {
                b.m_Awoken = true;
                Register(b);
                SendMessage(b, "Awake");
                if (b.m_Destroyed) return;
                active = go.activeInHierarchy;
            }
            bool want = active && b.m_Enabled && b.m_Awoken;
            if (want == b.m_LiveEnabled) return;
            b.m_LiveEnabled = want;
            SendMessage(b, want ? "OnEnable" : "OnDisable");
        }

        /// <summary>After SetActive/SetParent/Instantiate: announces the subtree's change of activeInHierarchy.</summary>
        internal static void RefreshActive(GameObject go)
        {
            if (go.m_IsPrefab || go.m_Destroyed) return;
            bool now = go.activeInHierarchy;
            if (now == go.m_LastActive) return;
            go.m_LastActive = now;
            foreach (var c in go.m_Components.ToArray())
            {
                if (!(c is Behaviour b)) continue;
                if (!now) StopCoroutines(b, _ => true);
                SyncBehaviour(b);
            }
            foreach (var ch in go.m_Transform.m_Children.ToArray()) RefreshActive(ch.m_GameObject);
        }

        // ---------------------------------------------------------------- destruction

        internal static void DestroyLater(Object obj)
        {
            if (!Object.Alive(obj) || obj.m_DestroyPending) return;
            obj.m_DestroyPending = true;
            sPendingDestroy.Add(obj);
        }

        static void ProcessDestroys()
        {
            while (sPendingDestroy.Count > 0)
            {
                var list = sPendingDestroy.ToArray();
                sPendingDestroy.Clear();
                foreach (var o in list) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj)) return;
            switch (obj)
            {
                case GameObject go:
                {
                    var nodes = new List<GameObject>();
                    void Collect(GameObject g) { nodes.Add(g); foreach (var ch in g.m_Transform.m_Children) Collect(ch.m_GameObject); }
                    Collect(go);
                    foreach (var g in nodes)
                        foreach (var b in g.m_Components.OfType<Behaviour>().ToArray())
                            if (b.m_LiveEnabled && !b.m_Destroyed) { b.m_LiveEnabled = false; SendMessage(b, "OnDisable"); }
                    foreach (var g in nodes)
                        foreach (var b in g.m_Components.OfType<Behaviour>().ToArray())
                        {
                            StopCoroutines(b, _ => true);
                            if (b.m_Awoken && !b.m_Destroyed) SendMessage(b, "OnDestroy");
                        }
                    go.m_Transform.m_Parent?.m_Children.Remove(go.m_Transform);
                    go.m_Transform.m_Parent = null;
                    foreach (var g in nodes)
                    {
                        foreach (var c in g.m_Components)
                        {
                            c.m_Destroyed = true;
                            if (c is Behaviour b) sBehaviours.Remove(b);
                        }
                        g.m_Destroyed = true;
                        GameObject.sLive.Remove(g);
                    }
                    break;
                }
                case Transform _:
                    Debug.LogError("Destroying the Transform component is not permitted; destroy the GameObject instead.");
                    obj.m_DestroyPending = false;
                    break;
                case Component c:
                {
                    if (c is Behaviour b)
                    {
                        if (b.m_LiveEnabled) { b.m_LiveEnabled = false; SendMessage(b, "OnDisable"); }
                        StopCoroutines(b, _ => true);
                        if (b.m_Awoken) SendMessage(b, "OnDestroy");
                        sBehaviours.Remove(b);
                    }
                    c.m_Destroyed = true;
                    c.m_GameObject?.m_Components.Remove(c);
                    break;
                }
                default:
                    obj.m_Destroyed = true;
                    break;
            }
        }

        // ---------------------------------------------------------------- coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new ArgumentNullException(nameof(routine));
            if (!Object.Alive(owner) || owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{(Object.Alive(owner) ? owner.name : "null")}' is inactive!");
                return null;
            }
            var co = new Coroutine { m_Owner = owner, m_Root = routine };
            co.m_Stack.Push(routine);
            sCoroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(Behaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var co in sCoroutines)
                if (!co.m_Done && ReferenceEquals(co.m_Owner, owner) && which(co)) co.m_Done = true;
        }

        static void Advance(Coroutine co)
        {
            while (!co.m_Done)
            {
                var top = co.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { co.m_Done = true; LogException(e); return; }
                if (co.m_Done) return;
                if (!moved)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0) { co.m_Done = true; return; }
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested) { co.m_Stack.Push(nested); continue; }
                co.m_Wait = y;
                // The wait is counted in real time from the clock, so neither the maximumDeltaTime
                // cap nor a stalled frame stretches it. Unity's WaitForSeconds counts scaled game
                // time instead.
                if (y is WaitForSeconds ws) co.m_ReadyTime = Time.realtimeSinceStartupAsDouble + ws.m_Seconds;
                else if (y is WaitForEndOfFrame) co.m_ReadyFrame = sInStep && !sInEndOfFrame ? Time.sFrameCount : Time.sFrameCount + 1;
                else co.m_ReadyFrame = Time.sFrameCount + 1;
                return;
            }
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            switch (co.m_Wait)
            {
                case WaitForEndOfFrame _: return endOfFrame && Time.sFrameCount >= co.m_ReadyFrame;
                case WaitForSeconds _: return !endOfFrame && Time.realtimeSinceStartupAsDouble >= co.m_ReadyTime;
                case AsyncOperation op: return !endOfFrame && op.m_IsDone;
                case Coroutine other: return !endOfFrame && other.m_Done;
                default: return !endOfFrame && Time.sFrameCount >= co.m_ReadyFrame;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in sCoroutines.ToArray())
            {
                if (co.m_Done || !Ready(co, endOfFrame)) continue;
                if (!Object.Alive(co.m_Owner) || !co.m_Owner.m_GameObject.activeInHierarchy) { co.m_Done = true; continue; }
                co.m_Wait = null;
                Advance(co);
            }
            sCoroutines.RemoveAll(c => c.m_Done);
        }

        // ---------------------------------------------------------------- [RuntimeInitializeOnLoadMethod]

        static void RunRuntimeInitializers(RuntimeInitializeLoadType when)
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (asm.IsDynamic) continue;
                var an = asm.GetName().Name ?? "";
                if (an.StartsWith("System") || an.StartsWith("Microsoft") || an == "mscorlib" || an == "netstandard" || an.StartsWith("Newtonsoft") || an.StartsWith("xunit")) continue;
                Type[] types;
                try { types = asm.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (var t in types)
                    foreach (var m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var a = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>(false);
                        if (a == null || a.loadType != when || m.GetParameters().Length != 0 || m.ContainsGenericParameters) continue;
                        try { m.Invoke(null, null); } catch (Exception e) { LogException(e); }
                    }
            }
        }
    }

    /// <summary>Single-threaded context of the loop: continuations posted from anywhere run on the loop's thread, once per frame.</summary>
    internal sealed class LoopSyncContext : SynchronizationContext
    {
        readonly ConcurrentQueue<(SendOrPostCallback cb, object state)> mQueue = new ConcurrentQueue<(SendOrPostCallback, object)>();
        int mThreadId = -1;

        internal void Install()
        {
            mThreadId = Environment.CurrentManagedThreadId;
            if (Current != this) SetSynchronizationContext(this);
        }

        /// <summary>A thread that puts up objects before the first frame gets the loop's context too (unless it has one).</summary>
        internal void InstallIfNone()
        {
            if (Current == null) { mThreadId = Environment.CurrentManagedThreadId; SetSynchronizationContext(this); }
        }

        public override void Post(SendOrPostCallback d, object state) => mQueue.Enqueue((d, state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Environment.CurrentManagedThreadId == mThreadId) { d(state); return; }
            using (var done = new ManualResetEventSlim())
            {
                Exception error = null;
                Post(s => { try { d(s); } catch (Exception e) { error = e; } finally { done.Set(); } }, state);
                done.Wait();
                if (error != null) throw new TargetInvocationException(error);
            }
        }

        public override SynchronizationContext CreateCopy() => this;

        internal void Drain()
        {
            int n = mQueue.Count;
            while (n-- > 0 && mQueue.TryDequeue(out var w))
            {
                try { w.cb(w.state); } catch (Exception e) { EngineLoop.LogException(e); }
            }
        }

        internal void Clear() { while (mQueue.TryDequeue(out _)) { } }
    }

    /// <summary>Frame time from the real clock.</summary>
    public static class Time
    {
        internal static readonly Stopwatch sClock = Stopwatch.StartNew();
        internal static double sLastFrame = -1, sTime, sUnscaledTime, sFixedTime;
        internal static float sDeltaTime, sUnscaledDeltaTime, sFixedDeltaTime = 0.02f, sMaximumDeltaTime = 1f / 3f;
        internal static int sFrameCount;
        internal static bool sInFixed;

        internal static void BeginFrame(double now)
        {
            double dt = sLastFrame < 0 ? sFixedDeltaTime : now - sLastFrame;
            sLastFrame = now;
            sUnscaledDeltaTime = (float)dt;
            // No timeScale exists here, so deltaTime is the real gap between frames, capped at
            // maximumDeltaTime. For example, a 0.5 s stall gives 0.3333 and a 0.016 s frame gives
            // 0.016. Unity also multiplies deltaTime by Time.timeScale.
            sDeltaTime = (float)Math.Min(dt, sMaximumDeltaTime);
            sTime += sDeltaTime;
            sUnscaledTime += dt;
            sFrameCount++;
        }

        public static float deltaTime => sInFixed ? sFixedDeltaTime : sDeltaTime;
        public static float unscaledDeltaTime => sInFixed ? sFixedDeltaTime : sUnscaledDeltaTime;
        public static float fixedUnscaledDeltaTime => sFixedDeltaTime;
        public static double realtimeSinceStartupAsDouble => sClock.Elapsed.TotalSeconds;
    }
}
