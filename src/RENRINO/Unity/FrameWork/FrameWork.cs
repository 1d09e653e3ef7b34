/*
 * Creates a set of static manager singletons and drives them from one hidden Unity object. Launch
 * runs the constructor, which applies frame-rate, background and sleep settings. CheckMgr then
 * builds an instance for each static property tagged with MgrAttribute and files it into the
 * lifecycle lists matching the interfaces it implements. CreateBehavior spawns a persistent
 * GameObject whose MonoBehaviour forwards Awake, Update, FixedUpdate and OnDestroy to those lists,
 * and pause and quit events to ApplicationEventMgr.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using RENRINO.Unity.FrameWork.LeftCycle;
using UnityEngine;
using RENRINO.Core.TimeTask;

namespace RENRINO.Unity.FrameWork {
    public class FrameWork {
        /// <summary>
        /// These lists are static and shared. A manager that implements several lifecycle
        /// interfaces sits in several lists; for example, UIMgr is in both the update and
        /// fixed-update lists.
        /// </summary>
        private static List<IInit> InitMgrList { get; } = new();
        private static List<IUpdate> UpdateMgrList { get; } = new();
        private static List<IFixedUpdate> FixedUpdateMgrList { get; } = new();
        private static List<IDispose> DisposeMgrList { get; } = new();

        /// <summary>
        /// Tags a static property for CheckMgr to fill. The property type needs a parameterless
        /// constructor, because Activator.CreateInstance builds it.
        /// </summary>
        [AttributeUsage(AttributeTargets.Property)]
        protected internal class MgrAttribute : Attribute { }
        
        /// <summary>
        /// The first constructor call sets this, so later Launch calls or subclass constructions
        /// return at once and create no second set of managers or behaviour object.
        /// </summary>
        private static bool IsLaunch { get; set; }

        /// <summary>
        /// 协程管理器
        /// </summary>
        [Mgr]
        public static Manager.CoroutineMgr CoroutineMgr { get; private set; }

        /// <summary>
        /// 时间戳管理器
        /// </summary>
        [Mgr]
        public static Manager.TimeStampMgr TimeStampMgr { get; private set; }

        /// <summary>
        /// 音频管理器
        /// </summary>
        [Mgr]
        public static Manager.AudioMgr AudioMgr { get; private set; }

        /// <summary>
        /// 事件管理器
        /// </summary>
        [Mgr]
        public static Manager.EventMgr EventMgr { get; private set; }
        
        /// <summary>
        /// 资源加载管理器
        /// </summary>
        [Mgr]
        public static Manager.LoadMgr LoadMgr { get; private set; }

        /// <summary>
        /// 本地存储管理器
        /// </summary>
        [Mgr]
        public static Manager.LocalStorageMgr LocalStorageMgr { get; private set; }
        
        /// <summary>
        /// 游戏流程
        /// </summary>
        [Mgr]
        public static Manager.ProcedureMgr ProcedureMgr { get; private set; }

        /// <summary>
        /// UI 管理器
        /// </summary>
        [Mgr]
        public static Manager.UIMgr UIMgr { get; private set; }
        
        [Mgr]
        public static Manager.ApplicationEventMgr ApplicationEventMgr { get; private set; }

        #region 游戏设置

        /// <summary>
        /// 游戏帧率
        /// </summary>
        public static int GameFrameRate {
            get => Application.targetFrameRate;
            set => Application.targetFrameRate = value;
        }

        /// <summary>
        /// 后台是否运行
        /// </summary>
        public static bool IsRunInBackground {
            get => Application.runInBackground;
            set => Application.runInBackground = value;
        }

        /// <summary>
        /// 屏幕休眠超时
        /// </summary>
        public static int ScreenSleepTimeout {
            get => Screen.sleepTimeout;
            set => Screen.sleepTimeout = value;
        }

        #endregion
        
        /// <summary>
        /// 框架启动
        /// </summary>
        public static void Launch() {
            new FrameWork();
        }
        
        /// <summary>
        /// Loop 主循环 管理器 绑定器
        /// </summary>
        [DefaultExecutionOrder(-1000)]
        private class FrameWorkBehavior : MonoBehaviour {
            /// <summary>
            /// Unity calls Awake during AddComponent in CreateBehavior, so Init runs right after
            /// CheckMgr has filled the lists.
            /// </summary>
            private void Awake() {
                Init();
            }

            /// <summary>
            /// The -1000 execution order runs this before scripts at the default order, so managers
            /// tick first each frame. Unscaled time keeps them ticking when Time.timeScale is 0.
            /// </summary>
            private void Update() {
                FrameWork.Update();
            }

            private void FixedUpdate() {
                FrameWork.FixedUpdate();
            }

            /// <summary>
            /// The object survives scene loads, so this fires at shutdown or when the object is
            /// destroyed explicitly.
            /// </summary>
            private void OnDestroy() {
                Dispose();
            }

            /// <summary>
            /// Unity passes true when the app pauses.
            /// </summary>
            private void OnApplicationPause(bool isPause) {
                ApplicationEventMgr?.ApplicationPause(isPause);
            }

            private void OnApplicationQuit() {
                TimeTask.Stop();
                ApplicationEventMgr?.ApplicationQuit();
            }
        }
        
        protected FrameWork() {
            if (IsLaunch) {
                return;
            }
            IsLaunch = true;
            GameFrameRate = 60;
            IsRunInBackground = true;
            // -1 is Unity's SleepTimeout.NeverSleep, which keeps the screen awake.
            ScreenSleepTimeout = -1;
            // Managers must exist before CreateBehavior, because adding the component triggers
            // Awake, and so Init, at once.
            CheckMgr();
            CreateBehavior();
        }

        private void CreateBehavior() {
            GameObject mgrBehavior = new("[FrameWorkBehavior]");
            mgrBehavior.AddComponent<FrameWorkBehavior>();
            UnityEngine.Object.DontDestroyOnLoad(mgrBehavior);
        }

        private void CheckMgr() {
            // GetType gives the runtime type, so a subclass can declare its own [Mgr] static
            // properties. The loop gathers the public properties of that type and of each base
            // type up to object.
            Type type = GetType();
            List<PropertyInfo> propertyInfos = new();
            while (type != typeof(object)) {
                propertyInfos.AddRange(type.GetProperties());
                type = type.BaseType;
            }

            foreach (var property in propertyInfos) {
                var customAttribute = property.GetCustomAttribute(typeof(MgrAttribute));
                if (customAttribute == null) {
                    continue;
                }
                // This throws if the type is abstract or lacks a public parameterless constructor.
                // Properties are handled in the order reflection returns them, and that order sets
                // the order of the lifecycle lists.
                var mgrInstance = Activator.CreateInstance(property.PropertyType);
                // The target is null because the properties are static.
                property.SetValue(null, mgrInstance);
                if (mgrInstance is IInit instanceInit) {
                    InitMgrList.Add(instanceInit);
                }
                if (mgrInstance is IUpdate instanceUpdate) {
                    UpdateMgrList.Add(instanceUpdate);
                }
                if (mgrInstance is IFixedUpdate instanceFixedUpdate) {
                    FixedUpdateMgrList.Add(instanceFixedUpdate);
                }
                if (mgrInstance is IDispose instanceDispose) {
                    DisposeMgrList.Add(instanceDispose);
                }
            }
        }
        
        #region 生命周期

        private static void Init() {
            InitMgrList.ForEach(_init => _init.Init());
        }

        private static void Update() {
            UpdateMgrList.ForEach(_update => _update.Update(Time.unscaledDeltaTime));
        }

        private static void FixedUpdate() {
            // The step passed here ignores time scale; with Unity's default fixed timestep it is
            // 0.02.
            FixedUpdateMgrList.ForEach(_fixedUpdate => _fixedUpdate.FixedUpdate(Time.fixedUnscaledDeltaTime));
        }

        private static void Dispose() {
            DisposeMgrList.ForEach(_dispose => _dispose.Dispose());
        }
        
        #endregion
    }
}
