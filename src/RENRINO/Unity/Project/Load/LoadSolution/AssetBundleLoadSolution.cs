using RENRINO.Core.Promise;
using UnityEngine;

namespace RENRINO.Unity.Project.Load.LoadSolution
{
    /// <summary>
    /// No asset bundle system is built in: every load rejects, so the solver logs the error and
    /// hands out null.
    /// </summary>
    internal class AssetBundleLoadSolution : ILoadSolution
    {
        public Promise<Object> Load<T>(string assetUrl) where T : Object
        {
            return new Promise<Object>((resolve, reject) => reject(new System.Exception("没有AssetBundle加载方案, 加载不到" + assetUrl)));
        }

        public void Unload(Object asset)
        {
        }
    }
}
