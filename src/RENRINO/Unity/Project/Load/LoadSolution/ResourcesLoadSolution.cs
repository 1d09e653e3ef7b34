/*
 * Loads assets through Unity's Resources API. Load strips the URL marker through a cached
 * formatter, starts Resources.LoadAsync, and wraps the request in a Promise. The Promise resolves
 * with the asset when the request completes, or rejects when the request yields no asset. Unload
 * passes the asset to Resources.UnloadAsset.
 */
using RENRINO.Core.Promise;
using UnityEngine;

namespace RENRINO.Unity.Project.Load.LoadSolution
{
    internal class ResourcesLoadSolution : ILoadSolution
    {
        private ResourcesLoadUrlFormat UrlFormat { get; } = new ResourcesLoadUrlFormat();

        public Promise<Object> Load<T>(string assetUrl) where T : Object
        {
            var realAssetUrl = UrlFormat.To(assetUrl);
            var resourceRequest = Resources.LoadAsync<T>(realAssetUrl);

            return new Promise<Object>((resolve, reject) =>
            {
                resourceRequest.completed += operation =>
                {
                    if (null == resourceRequest.asset)
                    {
                        reject(new System.Exception("从" + assetUrl + "加载不到资源"));
                        return;
                    }

                    resolve(resourceRequest.asset);
                };
            });
        }

        public void Unload(Object asset)
        {
            Resources.UnloadAsset(asset);
        }
    }
}
