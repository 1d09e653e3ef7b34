namespace RENRINO.Unity.Project.Load.LoadSolution
{
    internal class LoadSolution
    {
        private ILoadSolution AddressableLoadSolution { get; } = new AddressableLoadSolution();
        private ILoadSolution ResourceLoadSolution { get; } = new ResourcesLoadSolution();

        /// <summary>
        /// Prefix checks go resources, asset bundle, addressable; an url with no known prefix loads
        /// from Resources.
        /// </summary>
        public ILoadSolution GetLoadSolution(string assetUrl)
        {
            if (assetUrl.StartsWith(Constant.LoadResourceKey))
            {
                return ResourceLoadSolution;
            }

            if (assetUrl.StartsWith(Constant.LoadAssetBundleKey))
            {
                // The asset bundle route returns null here.
                return default; // AssetBundle
            }

            if (assetUrl.StartsWith(Constant.LoadAddressKey))
            {
                return AddressableLoadSolution;
            }

            return ResourceLoadSolution;
        }
    }
}
