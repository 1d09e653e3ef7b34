/*
 * Serializable pair of names for CreateInstance; an empty assembly name selects the caller's
 * assembly.
 */
using System;

namespace RENRINO.Core.Assembly
{
    [Serializable]
    public class AssemblyClassLoadData
    {
        public string assemblyFullName = "";
        public string classIdFullName = "";
    }
}
