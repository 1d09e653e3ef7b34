/*
 * Maps an asset url to one of three load routes, each created once per LoadSolution and returned
 * shared, so one route object serves every url with its prefix.
 */
namespace RENRINO.Unity.Project.Load.LoadSolution
{
    internal class LoadSolution
    {
        private ILoadSolution AddressableLoadSolution { get; } = new AddressableLoadSolution();
        private ILoadSolution ResourceLoadSolution { get; } = new ResourcesLoadSolution();
        private ILoadSolution AssetBundleLoadSolution { get; } = new AssetBundleLoadSolution();

        /// <summary>
        /// Prefix checks go resources, asset bundle, addressable; an url with no known prefix loads
        /// from Resources.
        /// </summary>
        public ILoadSolution GetLoadSolution(string assetUrl)
        {
            // The checks run in order, so an url matching more than one prefix takes the first
            // match; a null url throws here.
            if (assetUrl.StartsWith(Constant.LoadResourceKey))
            {
                return ResourceLoadSolution;
            }

            if (assetUrl.StartsWith(Constant.LoadAssetBundleKey))
            {
                return AssetBundleLoadSolution;
            }

            if (assetUrl.StartsWith(Constant.LoadAddressKey))
            {
                return AddressableLoadSolution;
            }

            return ResourceLoadSolution;
        }
    }
}
