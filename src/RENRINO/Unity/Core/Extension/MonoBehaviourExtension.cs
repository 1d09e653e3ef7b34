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
    /// <see cref="MonoBehaviour"/>的扩展方法
    /// </summary>
    public static class MonoBehaviourExtension
    {
        #region 查找方法
        
        /// <summary>
        /// 在指定<see cref="MonoBehaviour"/>下查找子节点的<see cref="GameObject"/>
        /// </summary>
        /// <param name="behaviour">指定<see cref="MonoBehaviour"/></param>
        /// <param name="gameObjectName">子节点的<see cref="GameObject"/></param>
        /// <returns>找到的子节点<see cref="GameObject"/>，若未找到则返回null。</returns>
        public static GameObject FindChildGameObject(this MonoBehaviour behaviour, string gameObjectName)
        {
            // Searches under this behaviour's transform, which is the same transform its
            // GameObject owns.
            GameObject finalGameObject = behaviour.transform.Find(gameObjectName)?.gameObject;
            return finalGameObject;
        }

        /// <summary>
        /// 在指定<see cref="MonoBehaviour"/>下创建子节点的<see cref="GameObject"/>
        /// </summary>
        /// <param name="behaviour">指定<see cref="MonoBehaviour"/></param>
        /// <param name="gameObjectName">子节点的<see cref="GameObject"/></param>
        /// <returns>创建的子节点<see cref="GameObject"/></returns>
        public static GameObject CreateChildGameObject(this MonoBehaviour behaviour, string gameObjectName)
        {
            // The object is created at the root and then parented with world pose kept, so the
            // local values compensate for the parent's transform.
            GameObject finalGameObject = new GameObject(gameObjectName);
            finalGameObject.transform.SetParent(behaviour.transform);
            return finalGameObject;
        }

        /// <summary>
        /// 在指定<see cref="MonoBehaviour"/>下查找或创建子节点的<see cref="GameObject"/>
        /// </summary>
        /// <param name="behaviour">指定<see cref="MonoBehaviour"/></param>
        /// <param name="gameObjectName">子节点的<see cref="GameObject"/></param>
        /// <returns>命名为<paramref name="gameObjectName"/>的子节点<see cref="GameObject"/></returns>
        public static GameObject FindOrCreateChildGameObject(this MonoBehaviour behaviour, string gameObjectName)
        {
            // The first child whose name matches wins; a path such as "a/b" is also accepted by
            // Find.
            GameObject finalGameObject = behaviour.transform.Find(gameObjectName)?.gameObject;
            // Unity's overloaded null check also treats a destroyed object as missing.
            if (null == finalGameObject)
            {
                finalGameObject = new GameObject(gameObjectName);
                finalGameObject.transform.SetParent(behaviour.transform);
            }
            return finalGameObject;
        }

        /// <summary>
        /// 在指定<see cref="MonoBehaviour"/>下查找子节点的<see cref="Transform"/>
        /// </summary>
        /// <param name="behaviour">指定<see cref="MonoBehaviour"/></param>
        /// <param name="gameObjectName">子节点的<see cref="GameObject"/></param>
        /// <returns>找到的子节点<see cref="Transform"/>，若未找到则返回null。</returns>
        public static Transform FindChildTransform(this MonoBehaviour behaviour, string gameObjectName)
        {
            return behaviour.FindChildGameObject(gameObjectName)?.transform;
        }

        /// <summary>
        /// 在指定<see cref="MonoBehaviour"/>下创建子节点的<see cref="Transform"/>
        /// </summary>
        /// <param name="behaviour">指定<see cref="MonoBehaviour"/></param>
        /// <param name="gameObjectName">子节点的<see cref="GameObject"/></param>
        /// <returns>创建的子节点<see cref="Transform"/></returns>
        public static Transform CreateChildTransform(this MonoBehaviour behaviour, string gameObjectName)
        {
            return behaviour.CreateChildGameObject(gameObjectName).transform;
        }

        /// <summary>
        /// 在指定<see cref="MonoBehaviour"/>下查找或创建子节点的<see cref="Transform"/>
        /// </summary>
        /// <param name="behaviour">指定<see cref="MonoBehaviour"/></param>
        /// <param name="gameObjectName">子节点的<see cref="GameObject"/></param>
        /// <returns>命名为<paramref name="gameObjectName"/>的子节点<see cref="Transform"/></returns>
        public static Transform FindOrCreateChildTransform(this MonoBehaviour behaviour, string gameObjectName)
        {
            return behaviour.FindOrCreateChildGameObject(gameObjectName).transform;
        }

        /// <summary>
        /// 在指定<see cref="MonoBehaviour"/>下查找特定组件
        /// </summary>
        /// <param name="behaviour">指定<see cref="MonoBehaviour"/></param>
        /// <param name="gameObjectName">子节点的<see cref="GameObject"/></param>
        /// <typeparam name="T">要查找的组件类型</typeparam>
        /// <returns>找到的组件，若未找到返回null。</returns>
        public static T FindChildComponent<T>(this MonoBehaviour behaviour, string gameObjectName) where T : MonoBehaviour
        {
            // T must be a MonoBehaviour, so engine components cannot be found this way.
            GameObject tempChildGameObject = behaviour.FindChildGameObject(gameObjectName);
            return tempChildGameObject?.GetComponent<T>();
        }

        /// <summary>
        /// 在指定<see cref="MonoBehaviour"/>下创建子节点的组件
        /// </summary>
        /// <param name="behaviour">指定<see cref="MonoBehaviour"/></param>
        /// <param name="gameObjectName">子节点的<see cref="GameObject"/></param>
        /// <typeparam name="T">要创建的组件类型</typeparam>
        /// <returns>创建子节点的组件</returns>
        public static T CreateChildComponent<T>(this MonoBehaviour behaviour, string gameObjectName)
            where T : MonoBehaviour
        {
            // An existing child is reused, and AddComponent runs regardless, so calling this twice
            // leaves two T components on the child.
            GameObject tempChildGameObject = behaviour.FindOrCreateChildGameObject(gameObjectName);
            return tempChildGameObject.AddComponent<T>();
        }

        /// <summary>
        /// 在指定<see cref="MonoBehaviour"/>下查找或创建特定组件
        /// </summary>
        /// <param name="behaviour">指定<see cref="MonoBehaviour"/></param>
        /// <param name="gameObjectName">子节点的<see cref="GameObject"/></param>
        /// <typeparam name="T">要查找或创建的组件类型</typeparam>
        /// <returns>找到或创建的组件</returns>
        public static T FindOrCreateChildComponent<T>(this MonoBehaviour behaviour, string gameObjectName)
            where T : MonoBehaviour
        {
            // Returns the existing T when present; otherwise adds exactly one.
            GameObject tempChildGameObject = behaviour.FindOrCreateChildGameObject(gameObjectName);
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
        /// <param name="behaviour">目标游戏对象</param>
        /// <returns>目标组件实例</returns>
        public static T GetOrAddComponent<T>(this MonoBehaviour behaviour) where T : UnityEngine.Component
        {
            // Works on the behaviour's own GameObject, not on a child.
            T component = behaviour.gameObject.GetComponent<T>();
            if (component == null)
            {
                component = behaviour.gameObject.AddComponent<T>();
            }

            return component;
        }

        /// <summary>
        /// 获取或添加一个组件
        /// </summary>
        /// <param name="behaviour">目标游戏对象</param>
        ///  <param name="type">目标组件类型</param>
        /// <returns>目标组件实例</returns>
        public static UnityEngine.Component GetOrAddComponent(this MonoBehaviour behaviour, Type type)
        {
            // AddComponent throws for a type that is not a Component.
            UnityEngine.Component component = behaviour.gameObject.GetComponent(type);
            if (component == null)
            {
                component = behaviour.gameObject.AddComponent(type);
            }

            return component;
        }
        #endregion
    }
}
