/*
 * Boots the framework inside Unity: a persistent GameObject forwards frame ticks and its own
 * destruction to the containers, and each loaded assembly is scanned for classes marked with
 * RegisterAttribute. Each scan is one batch: marked types are instantiated into the model or
 * control container, then models are initialised, then controls. Only one batch runs at a time;
 * assemblies arriving meanwhile are queued, and one is taken per finished batch.
 */
using RENRINO.Core.Assembly;
using RENRINO.Core.Promise;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RENRINO.Unity.MVC
{
    public partial class MVC
    {
        [AttributeUsage(AttributeTargets.Class)]
        public class RegisterAttribute : Attribute { }

        private static Behaviour sBehaviour = null;
        private static Queue<IAssemblyData> sWaitingCreatAssembly = new Queue<IAssemblyData>();
        private static bool isInit = false;

        /// <summary>
        /// A second call returns a resolved promise without rescanning. The returned promise covers
        /// only the assemblies already loaded; later loads are handled through the event.
        /// </summary>
        public static Promise Launch()
        {
            if (null != sBehaviour)
            {
                return Promise.Resolve();
            }
            isInit = false;
            // This must come before the scan, because CheckAssembly ignores data while no
            // behaviour exists.
            CreateBehaviour();
            Assembly.OnAssemblyLoadEvent += data => CheckAssembly(data);
            return CheckAssembly(Assembly.AssemblyData);
        }
        private static void CreateBehaviour()
        {
            GameObject obj = new GameObject("[MVC]");
            GameObject.DontDestroyOnLoad(obj);
            sBehaviour = obj.AddComponent<Behaviour>();
        }

        private class Behaviour : MonoBehaviour
        {
            void Update()
            {
                // Unscaled time keeps controls ticking even when Time.timeScale is zero.
                MVC.Update(Time.unscaledDeltaTime);
            }
            private void OnDestroy()
            {
                MVC.Dispose();
            }
        }

        private async static Promise CheckAssembly(IAssemblyData data)
        {
            if (null != data)
            {
                if (null != sBehaviour)
                {
                    // isInit marks a batch in flight, so overlapping scans run one after another.
                    if (isInit)
                    {
                        sWaitingCreatAssembly.Enqueue(data);
                    }
                    else
                    {
                        isInit = true;
                        try
                        {
                            var classTypes = data.GetClassTypesFromCustomAttribute<RegisterAttribute>();
                            Create(classTypes);
                            await Init();
                        }
                        finally
                        {
                            // Also when the batch fails, so later batches are not queued forever.
                            isInit = false;
                            if (sWaitingCreatAssembly.Count > 0)
                            {
                                CheckAssembly(sWaitingCreatAssembly.Dequeue());
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Routes each type by its base class; IsSubclassOf is strict, so Model or Control itself
        /// is rejected. For types A (a Model subclass), B (a Control subclass) and C (neither), A
        /// and B are added to their containers and C throws, leaving A and B pending.
        /// </summary>
        private static void Create(Type[] types)
        {
            for (int i = 0; i < types.Length; i++)
            {
                var type = types[i];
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
                    throw new NotExtendMVC(type);
                }
            }
        }

        private async static Promise Init()
        {
            // Models finish first and are moved to the running set, so a control's OnInit can
            // already fetch models through Get.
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

        private class NotLaunch : Exception
        {
            public NotLaunch() : base("没有启动MVC")
            { }
        }
        private class NotExtendMVC : Exception
        {
            public NotExtendMVC(Type type) : base($"无法处理没有继承Model或Control的类<{type}>")
            { }
        }
    }
}
