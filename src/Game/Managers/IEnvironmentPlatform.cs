/*
 * Flag enums for runtime environment and platform, exposed together through IEnvironmentPlatform.
 */
using System;

namespace Game.Managers
{
    [Flags]
    public enum EnumEnvironment
    {
        /// <summary>
        /// Bits start at 1 &lt;&lt; 1, so bit value 1 is unused; for example, eWeb | eMini gives 4
        /// + 8 = 12.
        /// </summary>
        eWindow = 1 << 1,
        eWeb = 1 << 2,
        eMini = 1 << 3,
        eAndroid = 1 << 4,
        eIos = 1 << 5,
    }

    [Flags]
    public enum EnumPlatform
    {
        eEditor = 1 << 1,
        eOhayoo = 1 << 2,
    }

    public interface IEnvironmentPlatform
    {
        public EnumEnvironment Environment { get; }
        public EnumPlatform Platform { get; }
    }
}
