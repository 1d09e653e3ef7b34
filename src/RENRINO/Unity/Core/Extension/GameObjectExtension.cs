using System;
using UnityEngine;
using Object = UnityEngine.Object;
using System.Collections.Generic;

/// <summary>
/// Extension方法
/// 提供对常用Unity类型的扩展方法，简化常见操作。
/// 根据需求可进行扩充。
/// </summary>
namespace RENRINO.Unity.Core.Extension
{
    /// <summary>
    /// <see cref="GameObject"/>的扩展方法
    /// </summary>
    public static class GameObjectExtension
    {
        #region 查找方法
        
        /// <summary>
        /// 在指定<see cref="GameObject"/>下查找子节点的<see cref="GameObject"/>
        /// </summary>
        /// <param name="gameObject">父节点<see cref="GameObject"/></param>
        /// <param name="gameObjectName">子节点的<see cref="GameObject"/></param>
        /// <returns>找到的子节点<see cref="GameObject"/>，若未找到则返回null。</returns>
        public static GameObject FindChildGameObject(this GameObject gameObject, string gameObjectName)
        {
            // Transform.Find matches a direct child by name, or a slash-separated path such as
            // "a/b"; the null-conditional turns a miss into a null result.
            GameObject finalGameObject = gameObject.transform.Find(gameObjectName)?.gameObject;
            return finalGameObject;
        }

        /// <summary>
        /// 在指定<see cref="GameObject"/>下创建子节点的<see cref="GameObject"/>
        /// </summary>
        /// <param name="gameObject">父节点<see cref="GameObject"/></param>
        /// <param name="gameObjectName">子节点的<see cref="GameObject"/></param>
        /// <returns>创建的子节点<see cref="GameObject"/></returns>
        public static GameObject CreateChildGameObject(this GameObject gameObject, string gameObjectName)
        {
            // The new object is created at the scene root first and only then parented, so it
            // keeps its world position rather than taking the parent's.
            GameObject finalGameObject = new GameObject(gameObjectName);
            // SetParent with the default worldPositionStays keeps world pose, so local position,
            // rotation and scale are adjusted to compensate for the parent.
            finalGameObject.transform.SetParent(gameObject.transform);
            return finalGameObject;
        }

        /// <summary>
        /// 在指定<see cref="GameObject"/>下查找或创建子节点的<see cref="GameObject"/>
        /// </summary>
        /// <param name="gameObject">父节点<see cref="GameObject"/></param>
        /// <param name="gameObjectName">子节点的<see cref="GameObject"/></param>
        /// <returns>命名为<paramref name="gameObjectName"/>的子节点<see cref="GameObject"/></returns>
        public static GameObject FindOrCreateChildGameObject(this GameObject gameObject, string gameObjectName)
        {
            // When several children share a name, Find returns the first match, so the result
            // depends on sibling order.
            GameObject finalGameObject = gameObject.transform.Find(gameObjectName)?.gameObject;
            // Unity overloads null comparison, so a destroyed child that Find still returns also
            // counts as missing here.
            if (null == finalGameObject)
            {
                finalGameObject = new GameObject(gameObjectName);
                finalGameObject.transform.SetParent(gameObject.transform);
            }
            return finalGameObject;
        }

        /// <summary>
        /// 在指定<see cref="GameObject"/>下查找子节点的<see cref="Transform"/>
        /// </summary>
        /// <param name="gameObject">父节点<see cref="GameObject"/></param>
        /// <param name="gameObjectName">子节点的<see cref="GameObject"/></param>
        /// <returns>找到的子节点<see cref="Transform"/>，若未找到则返回null。</returns>
        public static Transform FindChildTransform(this GameObject gameObject, string gameObjectName)
        {
            return gameObject.FindChildGameObject(gameObjectName)?.transform;
        }

        /// <summary>
        /// 在指定<see cref="GameObject"/>下创建子节点的<see cref="Transform"/>
        /// </summary>
        /// <param name="gameObject">父节点<see cref="GameObject"/></param>
        /// <param name="gameObjectName">子节点的<see cref="GameObject"/></param>
        /// <returns>创建的子节点<see cref="Transform"/></returns>
        public static Transform CreateChildTransform(this GameObject gameObject, string gameObjectName)
        {
            return gameObject.CreateChildGameObject(gameObjectName).transform;
        }

        /// <summary>
        /// 在指定<see cref="GameObject"/>下查找或创建子节点的<see cref="Transform"/>
        /// </summary>
        /// <param name="gameObject">父节点<see cref="GameObject"/></param>
        /// <param name="gameObjectName">子节点的<see cref="GameObject"/></param>
        /// <returns>命名为<paramref name="gameObjectName"/>的子节点<see cref="Transform"/></returns>
        public static Transform FindOrCreateChildTransform(this GameObject gameObject, string gameObjectName)
        {
            return gameObject.FindOrCreateChildGameObject(gameObjectName).transform;
        }

        /// <summary>
        /// 在指定<see cref="GameObject"/>下查找特定组件
        /// </summary>
        /// <param name="gameObject">指定<see cref="GameObject"/></param>
        /// <param name="gameObjectName">子节点的<see cref="GameObject"/></param>
        /// <typeparam name="T">要查找的组件类型</typeparam>
        /// <returns>找到的组件，若未找到返回null。</returns>
        public static T FindChildComponent<T>(this GameObject gameObject, string gameObjectName) where T : MonoBehaviour
        {
            // The constraint limits T to MonoBehaviour, so built-in components such as Collider
            // cannot be looked up through this method.
            GameObject tempChildGameObject = gameObject.FindChildGameObject(gameObjectName);
            return tempChildGameObject?.GetComponent<T>();
        }

        /// <summary>
        /// 在指定<see cref="GameObject"/>下创建子节点的组件
        /// </summary>
        /// <param name="gameObject">指定<see cref="GameObject"/></param>
        /// <param name="gameObjectName">子节点的<see cref="GameObject"/></param>
        /// <typeparam name="T">要创建的组件类型</typeparam>
        /// <returns>创建子节点的组件</returns>
        public static T CreateChildComponent<T>(this GameObject gameObject, string gameObjectName)
            where T : MonoBehaviour
        {
            // Despite the name, an existing child with this name is reused, and a second component
            // of type T is added even if one is already there.
            GameObject tempChildGameObject = gameObject.FindOrCreateChildGameObject(gameObjectName);
            return tempChildGameObject.AddComponent<T>();
        }

        /// <summary>
        /// 在指定<see cref="GameObject"/>下查找或创建特定组件
        /// </summary>
        /// <param name="gameObject">指定<see cref="GameObject"/></param>
        /// <param name="gameObjectName">子节点的<see cref="GameObject"/></param>
        /// <typeparam name="T">要查找或创建的组件类型</typeparam>
        /// <returns>找到或创建的组件</returns>
        public static T FindOrCreateChildComponent<T>(this GameObject gameObject, string gameObjectName)
            where T : MonoBehaviour
        {
            // Only the first T on the child is returned, and a new one is added only when none
            // exists.
            GameObject tempChildGameObject = gameObject.FindOrCreateChildGameObject(gameObjectName);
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
        /// <param name="gameObject">目标游戏对象</param>
        /// <returns>目标组件实例</returns>
        public static T GetOrAddComponent<T>(this GameObject gameObject) where T : UnityEngine.Component
        {
            // Unity's overloaded equality treats a destroyed component as null, so it is replaced
            // instead of being returned.
            T component = gameObject.GetComponent<T>();
            if (component == null)
            {
                component = gameObject.AddComponent<T>();
            }

            return component;
        }

        /// <summary>
        /// 获取或添加一个组件
        /// </summary>
        /// <param name="gameObject">目标游戏对象</param>
        /// <param name="type">目标组件类型</param>
        /// <returns>目标组件实例</returns>
        public static UnityEngine.Component GetOrAddComponent(this GameObject gameObject, Type type)
        {
            // AddComponent throws when the type does not derive from Component.
            UnityEngine.Component component = gameObject.GetComponent(type);
            if (component == null)
            {
                component = gameObject.AddComponent(type);
            }

            return component;
        }
        #endregion
        
        /// <summary>
        /// 查找所有子节点对象
        /// </summary>
        public static GameObject[] FindChildren(this GameObject gameObject)
        {
            // Enumerating a Transform gives only its direct children, in sibling order, including
            // inactive ones.
            List<GameObject> objects = new List<GameObject>();
            foreach (Transform tr in gameObject.transform)
            {
                objects.Add(tr.gameObject);
            }

            return objects.ToArray();
        }

        /// <summary>
        /// 查找所有后代对象
        /// </summary>
        public static GameObject[] FindDescendant(this GameObject gameObject)
        {
            // Depth-first pre-order: each child is listed before its own descendants, and the root
            // object itself is never included.
            List<GameObject> objects = new List<GameObject>();
            GameObject[] children = gameObject.FindChildren();
            foreach (GameObject obj in children)
            {
                objects.Add(obj);
                // The childCount check only skips a call that would return an empty array anyway;
                // very deep hierarchies grow the call stack by one frame per level.
                if (obj.transform.childCount > 0)
                {
                    objects.AddRange(obj.FindDescendant());
                }
            }

            return objects.ToArray();
        }
    }
}
