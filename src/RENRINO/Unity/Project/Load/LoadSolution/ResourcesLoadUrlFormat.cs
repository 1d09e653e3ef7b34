/*
 * Turns a marked URL into a Resources path by removing every "res:" occurrence, e.g.
 * "res:prefab/testgo" becomes "prefab/testgo", and memoizes each result per input URL.
 */
using System.Collections.Generic;

namespace RENRINO.Unity.Project.Load.LoadSolution
{
    internal class ResourcesLoadUrlFormat
    {
        private Dictionary<string, string> RealAssetUrlDic { get; } = new Dictionary<string, string>();

        public string To(string assetUrl)
        {
            if (RealAssetUrlDic.ContainsKey(assetUrl))
            {
                return RealAssetUrlDic[assetUrl];
            }

            var realUrl = assetUrl.Replace(Constant.LoadResourceKey, "");
            RealAssetUrlDic.Add(assetUrl, realUrl);
            return realUrl;
        }
    }
}
