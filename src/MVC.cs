/*
 * Keeps one registry of model and control singletons, built from classes tagged with
 * RegisterAttribute in each loaded assembly. Launch creates a hidden persistent GameObject whose
 * component drives per-frame updates and teardown, then handles the current assembly and each
 * later one reported by the load event. Each assembly is a batch: its tagged types are
 * instantiated as pending objects, models are initialized before controls, and objects become
 * reachable through GetModel and GetControl only after their container's whole batch has
 * initialized. Batches never overlap; an assembly arriving mid-batch waits in a queue.
 */
using RENRINO.Core.Assembly;
using RENRINO.Core.Promise;
using RENRINO.Unity.Project.Procedure;
using System;
using System.Collections.Generic;
using UnityEngine;

public class MVC
{
    /// <summary>
    /// Non-null means Launch already ran; Launch, CheckAssembly and CheckLaunch all use it as the
    /// launched flag.
    /// </summary>
    private static Behaviour sBehaviour = null;

    /// <summary>
    /// Assemblies reported while a batch is initializing, handled one at a time in arrival order as
    /// each batch ends.
    /// </summary>
    private static Queue<IAssemblyData> sWaitingCreatAssembly = new Queue<IAssemblyData>();

    /// <summary>
    /// True from CreateMVC until Init ends, so a second CheckAssembly queues its data instead of
    /// mixing its types into the pending set.
    /// </summary>
    private static bool isInit = false;

    private static Type sModelType = typeof(Model);

    private static Type sControlType = typeof(Control);

    private static Model.Container sModelContainer = new Model.Container();

    private static Control.Container sControlContainer = new Control.Container();

    public static Promise Launch()
    {
        // A second Launch does nothing, so the load handler is subscribed only once.
        if (null != sBehaviour)
        {
            return Promise.Resolve();
        }
        isInit = false;
        CreateBehaviour();
        Assembly.OnAssemblyLoadEvent += (data) =>
        {
            CheckAssembly(data);
        };
        // Settles when the currently loaded assembly's models and controls have initialized, or at
        // once if that data is null.
        return CheckAssembly(Assembly.AssemblyData);
    }

    private static void CreateBehaviour()
    {
        var go = new GameObject("[MVC]");
        UnityEngine.Object.DontDestroyOnLoad(go);
        sBehaviour = go.AddComponent<Behaviour>();
    }

    private static async Promise CheckAssembly(IAssemblyData data)
    {
        if (null == data)
        {
            return;
        }
        if (null == sBehaviour)
        {
            return;
        }
        if (isInit)
        {
            sWaitingCreatAssembly.Enqueue(data);
            return;
        }
        isInit = true;
        CreateMVC(data.GetClassTypesFromCustomAttribute<RegisterAttribute>());
        try
        {
            await Init();
        }
        finally
        {
            // A rejected OnInit still ends this batch, so later assemblies are not queued forever.
            isInit = false;
        }
        if (sWaitingCreatAssembly.Count > 0)
        {
            // Only one is dequeued; that call dequeues the next when it finishes. It is not
            // awaited, so the caller's promise does not wait for queued batches.
            CheckAssembly(sWaitingCreatAssembly.Dequeue());
        }
    }

    private static void CreateMVC(Type[] types)
    {
        for (var i = 0; i < types.Length; i++)
        {
            var type = types[i];
            // IsSubclassOf is false for Model or Control itself, so only derived classes are
            // stored; anything else is logged and skipped.
            if (type.IsSubclassOf(sModelType))
            {
                sModelContainer.Create(type);
            }
            else if (type.IsSubclassOf(sControlType))
            {
                sControlContainer.Create(type);
            }
            else
            {
                Debug.LogWarning($"无法处理没有继承Model或Control的类<{type}>");
            }
        }
    }

    private static async Promise Init()
    {
        // Models are in the running dictionary before any control's OnInit starts, so controls can
        // fetch models of the same batch through GetModel.
        await sModelContainer.Init();
        await sControlContainer.Init();
    }

    internal static void Update(float dt)
    {
        sControlContainer.Update(dt);
    }

    internal static void Dispose()
    {
        sControlContainer.Dispose();
    }

    public static T GetModel<T>() where T : Model, new()
    {
        // Only logs; the lookup still runs and throws if the type is not running.
        CheckLaunch();
        return sModelContainer.Get<T>();
    }

    public static T GetControl<T>() where T : Control, new()
    {
        CheckLaunch();
        return sControlContainer.Get<T>();
    }

    private static void CheckLaunch()
    {
        if (null == sBehaviour)
        {
            Debug.LogError("没有启动MVC");
        }
    }

    private class Behaviour : MonoBehaviour
    {
        // Update is called once per frame
        private void Update()
        {
            // Unscaled time keeps controls updating while Time.timeScale is zero.
            MVC.Update(Time.unscaledDeltaTime);
        }

        private void OnDestroy()
        {
            MVC.Dispose();
        }
    }

    /// <summary>
    /// Create fills CreateDic with pending instances, the subclass Init moves them into RunningDic,
    /// and Get reads only RunningDic.
    /// </summary>
    internal abstract class Container<T> where T : class
    {
        protected Dictionary<Type, T> CreateDic { get; } = new Dictionary<Type, T>();

        protected Dictionary<Type, T> RunningDic { get; } = new Dictionary<Type, T>();

        internal abstract Promise Init();

        internal abstract void Update(float dt);

        internal abstract void Dispose();

        internal void Create(Type type)
        {
            // A duplicate is logged, and then Dictionary.Add throws ArgumentException for the same
            // key.
            if (CreateDic.ContainsKey(type))
            {
                Debug.LogError($"出现重复的类型<{type}>");
            }
            // Activator.CreateInstance(Type) needs a public parameterless constructor on the
            // subclass, since the base constructors are protected.
            CreateDic.Add(type, Activator.CreateInstance(type) as T);
        }

        internal D Get<D>() where D : class, T
        {
            Type type = typeof(D);
            // Lookup is by the exact type D, so asking for a base type of a registered class
            // fails, as does asking before its batch finishes Init.
            if (!RunningDic.ContainsKey(type))
            {
                throw new MVCNoExistException(type);
            }
            return RunningDic[type] as D;
        }

        private class MVCNoExistException : Exception
        {
            public MVCNoExistException(Type type) : base($"不存在类型<{type}>") { }
        }
    }

    public class Control
    {
        protected Control()
        {
        }

        protected virtual Promise OnInit()
        {
            return Promise.Resolve();
        }

        protected virtual void OnInitFinish()
        {
        }

        protected virtual void OnUpdate(float dt)
        {
        }

        protected virtual void OnDispose()
        {
        }

        internal class Container : MVC.Container<MVC.Control>
        {
            /// <summary>
            /// Every OnInit runs concurrently; OnInitFinish and registration happen only after all
            /// of them resolve.
            /// </summary>
            internal override async Promise Init()
            {
                List<Promise> promises = new List<Promise>();
                foreach (var kv in CreateDic)
                {
                    promises.Add(kv.Value.OnInit());
                }
                await Promise.All(promises.ToArray());
                foreach (var kv in CreateDic)
                {
                    kv.Value.OnInitFinish();
                    RunningDic.Add(kv.Key, kv.Value);
                }
                // Leaves the pending set empty for the next batch.
                CreateDic.Clear();
            }


            internal override void Update(float dt)
            {
                foreach (var kv in RunningDic)
                {
                    kv.Value.OnUpdate(dt);
                }
            }

            internal override void Dispose()
            {
                // Only running controls get OnDispose; pending ones are just dropped by the Clear.
                foreach (var kv in RunningDic)
                {
                    kv.Value.OnDispose();
                }
                CreateDic.Clear();
                RunningDic.Clear();
            }
        }
    }

    public class Model
    {
        protected Model()
        {
        }

        protected virtual Promise OnInit()
        {
            return Promise.Resolve();
        }

        protected virtual void OnInitFinish()
        {
        }

        protected virtual void OnDispose()
        {
        }

        internal class Container : MVC.Container<MVC.Model>
        {
            internal override async Promise Init()
            {
                List<Promise> promises = new List<Promise>();
                foreach (var kv in CreateDic)
                {
                    promises.Add(kv.Value.OnInit());
                }
                await Promise.All(promises.ToArray());
                foreach (var kv in CreateDic)
                {
                    kv.Value.OnInitFinish();
                    RunningDic.Add(kv.Key, kv.Value);
                }
                CreateDic.Clear();
            }


            internal override void Update(float dt)
            {
            }

            internal override void Dispose()
            {
                foreach (var kv in RunningDic)
                {
                    kv.Value.OnDispose();
                }
                RunningDic.Clear();
            }
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RegisterAttribute : Attribute { }
}
