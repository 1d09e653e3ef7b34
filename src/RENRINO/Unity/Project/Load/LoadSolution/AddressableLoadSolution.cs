/*
 * Implements the load-solution contract with a Load that resolves to null for any URL and an
 * Unload that does nothing.
 */
using RENRINO.Core.Promise;
using UnityEngine;

namespace RENRINO.Unity.Project.Load.LoadSolution
{
    internal class AddressableLoadSolution : ILoadSolution
    {
        public async Promise<Object> Load<T>(string assetUrl) where T : Object
        {
            return null;
        }

        public void Unload(Object asset)
        {
        }
    }
}
