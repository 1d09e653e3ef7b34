/*
 * Stores named references to Unity objects in a serialized list and serves them by name. At
 * runtime ComponentDic copies the list into a dictionary on first access, and the string indexer
 * looks names up there. The hidden code-generation fields are only stored on this component, and
 * the string constants spell out the serialized field names.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RENRINO.Unity.Component
{
    /// <summary>
    /// 预制体绑定数组组件
    /// </summary>
    [DisallowMultipleComponent]
    [AddComponentMenu("RENRINO/UI/Component/PrefabBinder")]
    public class BehaviourBinder : MonoBehaviour
    {
        #region - 数据结构定义 -
        /// <summary>
        /// 组件绑定实例
        /// </summary>
        [Serializable]
        public class ComponentBinder
        {
            public string name;
            public UnityEngine.Object obj;

            public ComponentBinder(string name, UnityEngine.Object obj)
            {
                this.name = name;
                this.obj = obj;
            }
        }
        #endregion

        #region - GameObject 取得对应的组件的公用方法,用于外部代码健壮性代码 -
        /// <summary>
        /// Each constant equals the name of a serialized field in this class, so other code can
        /// refer to that field by name.
        /// </summary>
        public const string COMPONENT_BINDER_LIST_NAME = "componentBinderList";
        public const string IS_AUTO_GENERATE_CODE = "isAutoGenerateCode";
        public const string GENERATE_CODE_Dir = "generateCodeDir";
        public const string GENERATE_CODE_NAME = "generateCodeName";
        public const string IS_AUTO_MOUNT_CODE = "isAutoMountCode";
        #endregion

        #region - 私有变量 -

        /// <summary>
        /// 数据实例
        /// </summary>
        [SerializeField] private List<ComponentBinder> componentBinderList = new List<ComponentBinder>();

        #region - 自动生成代码相关 -

        /// <summary>
        /// 是否自动生成代码
        /// </summary>
        [SerializeField] [HideInInspector] private bool isAutoGenerateCode = false;

        /// <summary>
        /// 生成代码文件目录
        /// </summary>
        [SerializeField] [HideInInspector] private string generateCodeDir = "";

        /// <summary>
        /// 生成代码文件名
        /// </summary>
        [SerializeField] [HideInInspector] private string generateCodeName = "";

        /// <summary>
        /// 是否自动挂载代码
        /// </summary>
        [SerializeField] [HideInInspector] private bool isAutoMountCode = false;
        #endregion

        #endregion

        #region - 公有属性 -

        /// <summary>
        /// 组件对象哈希表
        /// </summary>
        public Dictionary<string, UnityEngine.Object> ComponentDic
        {
            get
            {
                // The dictionary is built once, on first access; entries added to
                // componentBinderList afterwards are not seen. Dictionary.Add throws
                // ArgumentException on a repeated name and ArgumentNullException on a null one, so
                // every name must be unique and set.
                if (mComponentDic == null)
                {
                    mComponentDic = new Dictionary<string, UnityEngine.Object>();

                    foreach (var item in componentBinderList)
                    {
                        mComponentDic.Add(item.name, item.obj);
                    }
                }

                return mComponentDic;
            }
        }
        #endregion

        #region - 可通过key直接调用组件对象 -
        /// <summary>
        /// An unknown key yields null rather than an exception.
        /// </summary>
        public UnityEngine.Object this[string key] => ComponentDic.ContainsKey(key) ? ComponentDic[key] : null;
        #endregion

        #region - 私有变量 -

        /// <summary>
        /// 组件对象哈希表
        /// </summary>
        private Dictionary<string, UnityEngine.Object> mComponentDic = null;
        #endregion
    }
}
