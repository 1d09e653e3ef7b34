/*
 * Contract for loading an asset of type T by URL as a promise and releasing it afterwards.
 */
using RENRINO.Core.Promise;

namespace RENRINO.Unity.Project.Load.LoadSolution
{
    interface ILoadSolution
    {
        Promise<UnityEngine.Object> Load<T>(string assetUrl) where T : UnityEngine.Object;
        void Unload(UnityEngine.Object asset);
    }
}
