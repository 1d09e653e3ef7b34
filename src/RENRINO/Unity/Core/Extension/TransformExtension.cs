using System;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Extension方法
/// 提供对常用Unity类型的扩展方法，简化常见操作。
/// 根据需求可进行扩充。
/// </summary>
namespace RENRINO.Unity.Core.Extension
{
    /// <summary>
    /// <see cref="Transform"/>的扩展方法
    /// </summary>
    public static class TransformExtension
    {
        #region 查找方法
        
        /// <summary>
        /// 在指定<see cref="Transform"/>下查找子节点的<see cref="GameObject"/>
        /// </summary>
        /// <param name="transform">父节点<see cref="Transform"/></param>
        /// <param name="gameObjectName">子节点的<see cref="GameObject"/></param>
        /// <returns>找到的子节点<see cref="GameObject"/>，若未找到则返回null。</returns>
        public static GameObject FindChildGameObject(this Transform transform, string gameObjectName)
        {
            // Find accepts a direct child name or a slash-separated path; a miss gives null.
            GameObject finalGameObject = transform.Find(gameObjectName)?.gameObject;
            return finalGameObject;
        }

        /// <summary>
        /// 在指定<see cref="Transform"/>下创建子节点的<see cref="GameObject"/>
        /// </summary>
        /// <param name="transform">父节点<see cref="Transform"/></param>
        /// <param name="gameObjectName">子节点的<see cref="GameObject"/></param>
        /// <returns>创建的子节点<see cref="GameObject"/></returns>
        public static GameObject CreateChildGameObject(this Transform transform, string gameObjectName)
        {
            // Parenting happens after creation with world pose kept, so the child stays where it
            // was spawned in world space.
            GameObject finalGameObject = new GameObject(gameObjectName);
            finalGameObject.transform.SetParent(transform);
            return finalGameObject;
        }

        /// <summary>
        /// 在指定<see cref="Transform"/>下查找或创建子节点的<see cref="GameObject"/>
        /// </summary>
        /// <param name="transform">父节点<see cref="Transform"/></param>
        /// <param name="gameObjectName">子节点的<see cref="GameObject"/></param>
        /// <returns>命名为<paramref name="gameObjectName"/>的子节点<see cref="GameObject"/></returns>
        public static GameObject FindOrCreateChildGameObject(this Transform transform, string gameObjectName)
        {
            // With duplicate sibling names, the first match is returned.
            GameObject finalGameObject = transform.Find(gameObjectName)?.gameObject;
            // A destroyed object compares equal to null here, so a fresh child is created in that
            // case.
            if (null == finalGameObject)
            {
                finalGameObject = new GameObject(gameObjectName);
                finalGameObject.transform.SetParent(transform);
            }
            return finalGameObject;
        }

        /// <summary>
        /// 在指定<see cref="Transform"/>下查找子节点的<see cref="Transform"/>
        /// </summary>
        /// <param name="transform">父节点<see cref="Transform"/></param>
        /// <param name="gameObjectName">子节点的<see cref="GameObject"/></param>
        /// <returns>找到的子节点<see cref="Transform"/>，若未找到则返回null。</returns>
        public static Transform FindChildTransform(this Transform transform, string gameObjectName)
        {
            return transform.FindChildGameObject(gameObjectName)?.transform;
        }

        /// <summary>
        /// 在指定<see cref="Transform"/>下创建子节点的<see cref="Transform"/>
        /// </summary>
        /// <param name="transform">父节点<see cref="Transform"/></param>
        /// <param name="gameObjectName">子节点的<see cref="GameObject"/></param>
        /// <returns>创建的子节点<see cref="Transform"/></returns>
        public static Transform CreateChildTransform(this Transform transform, string gameObjectName)
        {
            return transform.CreateChildGameObject(gameObjectName).transform;
        }

        /// <summary>
        /// 在指定<see cref="Transform"/>下查找或创建子节点的<see cref="Transform"/>
        /// </summary>
        /// <param name="transform">父节点<see cref="Transform"/></param>
        /// <param name="gameObjectName">子节点的<see cref="GameObject"/></param>
        /// <returns>命名为<paramref name="gameObjectName"/>的子节点<see cref="Transform"/></returns>
        public static Transform FindOrCreateChildTransform(this Transform transform, string gameObjectName)
        {
            return transform.FindOrCreateChildGameObject(gameObjectName).transform;
        }

        /// <summary>
        /// 在指定<see cref="Transform"/>下查找特定组件
        /// </summary>
        /// <param name="transform">指定<see cref="Transform"/></param>
        /// <param name="gameObjectName">子节点的<see cref="GameObject"/></param>
        /// <typeparam name="T">要查找的组件类型</typeparam>
        /// <returns>找到的组件，若未找到返回null。</returns>
        public static T FindChildComponent<T>(this Transform transform, string gameObjectName) where T : MonoBehaviour
        {
            // T is limited to MonoBehaviour types.
            GameObject tempChildGameObject = transform.FindChildGameObject(gameObjectName);
            return tempChildGameObject?.GetComponent<T>();
        }

        /// <summary>
        /// 在指定<see cref="Transform"/>下创建子节点的组件
        /// </summary>
        /// <param name="transform">指定<see cref="Transform"/></param>
        /// <param name="gameObjectName">子节点的<see cref="GameObject"/></param>
        /// <typeparam name="T">要创建的组件类型</typeparam>
        /// <returns>创建子节点的组件</returns>
        public static T CreateChildComponent<T>(this Transform transform, string gameObjectName)
            where T : MonoBehaviour
        {
            // Reuses an existing child of this name, but always adds a new T component, even when
            // one is already there.
            GameObject tempChildGameObject = transform.FindOrCreateChildGameObject(gameObjectName);
            return tempChildGameObject.AddComponent<T>();
        }

        /// <summary>
        /// 在指定<see cref="Transform"/>下查找或创建特定组件
        /// </summary>
        /// <param name="transform">指定<see cref="Transform"/></param>
        /// <param name="gameObjectName">子节点的<see cref="GameObject"/></param>
        /// <typeparam name="T">要查找或创建的组件类型</typeparam>
        /// <returns>找到或创建的组件</returns>
        public static T FindOrCreateChildComponent<T>(this Transform transform, string gameObjectName)
            where T : MonoBehaviour
        {
            // Adds a T only when the child has none, so repeated calls return the same component.
            GameObject tempChildGameObject = transform.FindOrCreateChildGameObject(gameObjectName);
            T comp = tempChildGameObject.GetComponent<T>();
            if (comp == null)
            {
                comp = tempChildGameObject.AddComponent<T>();
            }
            return comp;
        }

        /// <summary>
        /// 获取或添加一个组件。
        /// </summary>
        /// <typeparam name="T">目标组件类型</typeparam>
        /// <param name="transform">目标游戏对象</param>
        /// <returns>目标组件实例</returns>
        public static T GetOrAddComponent<T>(this Transform transform) where T : UnityEngine.Component
        {
            // Acts on this transform's own GameObject, not on a child.
            T component = transform.gameObject.GetComponent<T>();
            if (component == null)
            {
                component = transform.gameObject.AddComponent<T>();
            }

            return component;
        }

        /// <summary>
        /// 获取或添加一个组件
        /// </summary>
        /// <param name="transform">目标游戏对象</param>
        /// <param name="type">目标组件类型</param>
        /// <returns>目标组件实例</returns>
        public static UnityEngine.Component GetOrAddComponent(this Transform transform, Type type)
        {
            // AddComponent throws when the type is not a Component.
            UnityEngine.Component component = transform.gameObject.GetComponent(type);
            if (component == null)
            {
                component = transform.gameObject.AddComponent(type);
            }

            return component;
        }
        #endregion
    }
}
