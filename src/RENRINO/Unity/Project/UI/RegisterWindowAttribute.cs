/*
 * Marks WindowView subclasses with a unique key, a resource path, a layer, a group and a create
 * mode. It also scans assembly data for classes that carry the attribute. Init clears the
 * registries, subscribes to the assembly-load event and scans the assembly data already present.
 * Dispose unsubscribes and clears. Each class that passes the checks is handed to
 * CreateWinCtlAction, which has to be set before Init; otherwise the class is still recorded in
 * the sets, but nothing builds a controller for it.
 */
using System;
using System.Collections.Generic;

namespace RENRINO.Unity.Project.UI
{
    [AttributeUsage(AttributeTargets.Class)]
    public class RegisterWindowAttribute : Attribute
    {
        /// <summary>
        /// 界面Key
        /// </summary>
        public int WindowKey { get; }
        /// <summary>
        /// 界面资源路径
        /// </summary>
        public string WindowUrl { get; }
        /// <summary>
        /// 界面层级
        /// </summary>
        public uint WindowLayer { get; }
        /// <summary>
        /// 界面UI组类型
        /// </summary>
        public EnumWindowGroup WindowGroup { get; private set; }
        /// <summary>
        /// 界面创建类型
        /// </summary>
        public EnumWindowCreateMode WindowCreateMode { get; private set; }

        /// <summary>
        /// The shorter constructors fill in eNormal as the group and eOnly as the create mode when
        /// those arguments are left out.
        /// </summary>
        public RegisterWindowAttribute(int windowKey, string windowUrl, uint windowLayer) :
            this(windowKey, windowUrl, windowLayer, EnumWindowGroup.eNormal, EnumWindowCreateMode.eOnly)
        {
        }
        public RegisterWindowAttribute(int windowKey, string windowUrl, uint windowLayer, EnumWindowCreateMode createMode) :
            this(windowKey, windowUrl, windowLayer, EnumWindowGroup.eNormal, createMode)
        {
        }
        public RegisterWindowAttribute(int windowKey, string windowUrl, uint windowLayer, EnumWindowGroup windowGroup) :
            this(windowKey, windowUrl, windowLayer, windowGroup, EnumWindowCreateMode.eOnly)
        {
        }
        public RegisterWindowAttribute(int windowKey, string windowUrl, uint windowLayer, EnumWindowGroup windowGroup, EnumWindowCreateMode createMode)
        {
            WindowKey = windowKey;
            WindowUrl = windowUrl;
            WindowLayer = windowLayer;
            WindowGroup = windowGroup;
            WindowCreateMode = createMode;
        }

        #region 界面注册模块
        /// <summary>
        /// Static, so they are shared process-wide. They record every type and key accepted since
        /// the last Init, and are used only to reject repeats.
        /// </summary>
        private static HashSet<Type> WinViewTypeSet { get; } = new HashSet<Type>();
        private static HashSet<int> WinViewKeySet { get; } = new HashSet<int>();

        /// <summary>
        /// Receives each accepted attribute with its class type. UI sets this to build and store a
        /// WindowController.
        /// </summary>
        internal static System.Action<RegisterWindowAttribute, Type> CreateWinCtlAction { get; set; }

        internal static void Init()
        {
            WinViewKeySet.Clear();
            WinViewTypeSet.Clear();
            // The event handles assemblies loaded later, and the direct call covers the assembly
            // data that is already available.
            RENRINO.Core.Assembly.Assembly.OnAssemblyLoadEvent += OnAssemblyLoad;
            CheckAssembly(RENRINO.Core.Assembly.Assembly.AssemblyData);
        }

        internal static void Dispose()
        {
            RENRINO.Core.Assembly.Assembly.OnAssemblyLoadEvent -= OnAssemblyLoad;
            WinViewKeySet.Clear();
            WinViewTypeSet.Clear();
        }

        private static void OnAssemblyLoad(RENRINO.Core.Assembly.IAssemblyData assemblyData)
        {
            CheckAssembly(assemblyData);
        }

        private static void CheckAssembly(RENRINO.Core.Assembly.IAssemblyData assemblyData)
        {
            Type[] typeArr = assemblyData.GetClassTypesFromCustomAttribute<RegisterWindowAttribute>();
            foreach (Type type in typeArr)
            {
                RegisterWindowAttribute attribute =
                    assemblyData.GetCustomAttributeFromClassType<RegisterWindowAttribute>(type);
                // The checks run in order: not a WindowView, a repeated type, then a repeated key.
                // A failing class is logged and skipped, but a type already added to
                // WinViewTypeSet stays there even if its key is then rejected.
                if (!type.IsSubclassOf(typeof(View.WindowView)))
                {
                    UnityEngine.Debug.LogError("不能将<RegisterWindowAttribute>绑定在非<WindowView>的类上");
                    continue;
                }
                if (!WinViewTypeSet.Add(type))
                {
                    UnityEngine.Debug.LogError($"具有重复的类{type}");
                    continue;
                }
                if (!WinViewKeySet.Add(attribute.WindowKey))
                {
                    UnityEngine.Debug.LogError($"具有重复的WindowViewKey{attribute.WindowKey}");
                    continue;
                }
                // With no handler set, the type and key are still recorded, so a later scan
                // rejects the same class as a duplicate.
                CreateWinCtlAction?.Invoke(attribute, type);
            }
        }
        #endregion
    }
}
