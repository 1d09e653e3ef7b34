/*
 * Holds a serializable environment and platform pair, and compares it with another pair by flag
 * containment rather than by plain equality.
 */
using RENRINO.Unity.FrameWork;
using RENRINO.Unity.Project.UI;
using System;
using UnityEngine;

namespace Game.Managers
{
    [System.Serializable]
    public struct EnvironmentPlatform : IEnvironmentPlatform
    {
        public EnumEnvironment environment;
        public EnumPlatform platform;

        public EnumEnvironment Environment => environment;

        public EnumPlatform Platform => platform;

        public EnvironmentPlatform(
            EnumEnvironment environment = EnumEnvironment.eWindow,
            EnumPlatform platform = EnumPlatform.eEditor)
        {
            this.environment = environment;
            this.platform = platform;
        }

        /// <summary>
        /// This test is one-sided. It is true only when every bit set in other's environment and
        /// platform is also set in self, so self may carry extra bits. A null other gives false,
        /// which makes != give true.
        /// </summary>
        public static bool operator ==(EnvironmentPlatform self, IEnvironmentPlatform other)
        {
            if (other == null)
            {
                return false;
            }

            // If other's environment has no bits set, masking with it yields zero, so this part
            // passes for any self.
            bool hasEnvironment = (self.Environment & other.Environment) == other.Environment;
            bool hasPlatform = (self.Platform & other.Platform) == other.Platform;
            return hasEnvironment && hasPlatform;
        }

        public static bool operator !=(EnvironmentPlatform self, IEnvironmentPlatform other)
        {
            return !(self == other);
        }
    }
}
