/*
 * Shared storage for model and control instances, keyed by exact type, with one instance per type.
 */
using RENRINO.Core.Promise;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RENRINO.Unity.MVC
{
    public partial class MVC
    {
        internal abstract class Container<T> where T : class, IBase
        {
            internal abstract Promise Init();
            internal abstract void Update(float dt);
            internal abstract void Dispose();
            internal void Create(Type type)
            {
                if (CreateDic.ContainsKey(type))
                {
                    Debug.LogError(string.Format("出现重复的类型<{0}>", type));
                }
                // A duplicate is logged first, and then Dictionary.Add throws for the same key.
                CreateDic.Add(type, Activator.CreateInstance(type) as T);
            }
            internal D Get<D>() where D : class, T, IBase
            {
                Type type = typeof(D);
                return Get(type) as D;
            }
            /// <summary>
            /// Looks only in the running set, so an instance still waiting for initialisation
            /// counts as absent.
            /// </summary>
            internal object Get(Type type)
            {
                if (!RunningDic.ContainsKey(type))
                {
                    throw new MVCNoExistException(type);
                }
                return RunningDic[type];
            }
            /// <summary>
            /// Holds instances built by Create that are waiting for their batch's Init; each
            /// subclass's Init empties it once the batch is running.
            /// </summary>
            protected Dictionary<Type, T> CreateDic { get; } = new Dictionary<Type, T>();
            protected Dictionary<Type, T> RunningDic { get; } = new Dictionary<Type, T>();
            private class MVCNoExistException : Exception
            {
                public MVCNoExistException(Type type) : base(string.Format("不存在类型<{0}>", type))
                {
                }
            }
        }
    }
}
