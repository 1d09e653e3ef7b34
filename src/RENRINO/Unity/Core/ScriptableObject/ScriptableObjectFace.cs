/*
 * Loads a ScriptableObject of the given type through Unity's Resources API from an asset path
 * given at construction. The constructor stores the path, derives a Resources-relative load path
 * from it and loads the asset once. Asset then exposes the result, or null if loading failed. Both
 * derived paths are computed lazily and cached, where null means not yet computed and an empty
 * string means no usable path.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;
using UnityEngine;

namespace RENRINO.Unity.Core.ScriptableObject
{
    public class ScriptableObjectFace<TScriptableObject> where TScriptableObject : UnityEngine.ScriptableObject
    {
        //资源在编辑器下的完整路径
        private string mEditorAssetPath = null;
        //资源在运行环境下的加载路径
        private string mRuntimeAssetPath = null;
        //获取正则规则的无后缀文件
        private Regex mAssetReegex = new Regex(@".asset$");

        private TScriptableObject mAsset = default;

        private string AssetFilePath
        {
            get;
        }

        public TScriptableObject Asset => mAsset;

        //获取资源在Unity编辑器中的路径
        private string EditorAssetFilePath
        {
            get
            {
                // On first access with a non-empty path, this makes sure the parent directory
                // exists before caching the path.
                if (mEditorAssetPath != null)
                    return mEditorAssetPath;
                if (!string.IsNullOrEmpty(AssetFilePath))
                {
                    CreateDirectory(Path.GetDirectoryName(AssetFilePath));
                    mEditorAssetPath = AssetFilePath;
                }                
                else
                {
                    mEditorAssetPath = "";
                }
                    
                return mEditorAssetPath;
            }
        }

        //获取资源在运行环境中的加载路径
        private string RuntimeAssetFilePath
        {
            get
            {
                if (mRuntimeAssetPath != null)
                    return mRuntimeAssetPath;
                if (!string.IsNullOrEmpty(AssetFilePath))
                {
                    //获取需要的路径信息
                    var paths = AssetFilePath.Split("/");
                    var resourcesOperationPaths = new List<string>();
                    bool catchPath = false;
                    // Only the segments after the last "Resources" segment are kept, because a
                    // later "Resources" clears what was collected so far. For example,
                    // "Assets/Game/Resources/Configs/Player.asset" collects Configs and Player.
                    foreach (var p in paths)
                    {
                        if (catchPath)
                            resourcesOperationPaths.Add(p);
                        if (p == "Resources")
                        {
                            resourcesOperationPaths.Clear();
                            catchPath = true;
                        }
                    }

                    //拼接成Url格式的路径
                    mRuntimeAssetPath = string.Join("/", resourcesOperationPaths);
                    // This gives "Configs/Player" for that example. With no Resources segment the
                    // result is empty.
                    mRuntimeAssetPath = mAssetReegex.Replace(mRuntimeAssetPath, "");
                }
                else
                {
                    mRuntimeAssetPath = "";
                }
                    
                return mRuntimeAssetPath;
            }
        }

        /// 构造函数
        public ScriptableObjectFace(string assetFilePath = "Assets")
        {
            AssetFilePath = assetFilePath;

            // The default "Assets" has no Resources segment, so it ends up here and Asset stays
            // null.
            if (string.IsNullOrEmpty(RuntimeAssetFilePath))
            {
                UnityEngine.Debug.LogError("不能在运行中加载非Resources目录下的配置");
                return;
            }

            // Resources.Load returns null when no asset of this type exists at the path, which is
            // handled below.
            mAsset = Resources.Load<TScriptableObject>(RuntimeAssetFilePath);
            if (null == mAsset)
            {
                UnityEngine.Debug.LogError($"请在编辑器上生成<{typeof(TScriptableObject)}>配置并设置");
            }
        }        

        private void CreateDirectory(string dirPath)
        {
            // Directory.CreateDirectory also creates any missing parent directories.
            if (!Directory.Exists(dirPath))
            {
                Directory.CreateDirectory(dirPath);
            }
        }
    }
}
