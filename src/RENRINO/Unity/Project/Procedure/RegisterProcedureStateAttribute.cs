/*
 * Marks ProcedureState subclasses with a key and next keys, then finds them in assembly data and
 * hands each valid one to CreateProcedureAction. Init scans the data already loaded and subscribes
 * to later assembly loads. Dispose clears the sets and unsubscribes.
 */
using System;
using System.Collections.Generic;
using RENRINO.Core.Assembly;
using UnityEngine;

namespace RENRINO.Unity.Project.Procedure
{
    [AttributeUsage(AttributeTargets.Class)]
    public partial class RegisterProcedureStateAttribute : Attribute
    {
	    public string Key { get; }
	    public string[] NextProcedureKeys { get; }


	    /// <summary>
	    /// With params, omitting next keys gives an empty array rather than null.
	    /// </summary>
	    public RegisterProcedureStateAttribute(string key, params string[] nextProcedureKeys)
	    {
		    Key = key;
		    NextProcedureKeys = nextProcedureKeys;
	    }
    }


    public partial class RegisterProcedureStateAttribute
    {
	    /// <summary>
	    /// 创造过程 的回调事件
	    /// </summary>
	    internal static Action<RegisterProcedureStateAttribute, Type> CreateProcedureAction { get; set; }


	    /// <summary>
	    /// Both sets are static, so they are shared by every Procedure built in the process.
	    /// </summary>
	    private static HashSet<Type> ProcedureStateTypeSet { get; } = new HashSet<Type>();
	    private static HashSet<string> ProcedureStateKeySet { get; } = new HashSet<string>();


	    /// <summary>
	    /// 初始化 注册程序集加载回调 并检查当前程序集数据中所有的 CustomAttribute
	    /// 然后回调检查是否符合要求 也就是注册 每个Type和Key不能重复
	    /// </summary>
	    internal static void Init()
        {
            // Clearing first lets a new Init register the same types again after an earlier run.
            ProcedureStateTypeSet.Clear();
            ProcedureStateKeySet.Clear();
            // Subscribing as well as scanning means assemblies loaded later also add their states.
            Assembly.OnAssemblyLoadEvent += OnAssemblyLoad;
            CheckAssembly(Assembly.AssemblyData);
        }


	    /// <summary>
	    /// 清空列表 并且注销注册回调
	    /// </summary>
	    internal static void Dispose()
	    {
		    ProcedureStateTypeSet.Clear();
		    ProcedureStateKeySet.Clear();
		    Assembly.OnAssemblyLoadEvent -= OnAssemblyLoad;
	    }


	    private static void OnAssemblyLoad(IAssemblyData assemblyData)
	    {
		    CheckAssembly(assemblyData);
	    }


	    private static void CheckAssembly(IAssemblyData assemblyData)
	    {
		    Type[] classTypes = assemblyData.GetClassTypesFromCustomAttribute<RegisterProcedureStateAttribute>();
		    foreach (Type classType in classTypes)
		    {
			    RegisterProcedureStateAttribute att = assemblyData.GetCustomAttributeFromClassType<RegisterProcedureStateAttribute>(classType);
			    if (!classType.IsSubclassOf(typeof(ProcedureState)))
			    {
				    Debug.LogError($"不能将<{nameof(RegisterProcedureStateAttribute)}>绑定在非<{nameof(ProcedureState)}>的类上");
				    continue;
			    }

			    // The type is added before the key check, so a class rejected for a duplicate key
			    // still counts as seen.
			    if (!ProcedureStateTypeSet.Add(classType))
			    {
				    Debug.LogError($"具有重复的类{classType}");
				    continue;
			    }

			    if (!ProcedureStateKeySet.Add(att.Key))
			    {
				    Debug.LogError($"类<{classType}>具有重复的ProcedureStateKey{att.Key}");
				    continue;
			    }

			    // Reached only when the class is a ProcedureState subclass and both its type and
			    // key are new.
			    CreateProcedureAction?.Invoke(att, classType);
		    }
	    }
	}
}
