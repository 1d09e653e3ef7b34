/*
 * Agent pool whose settings are plain settable properties, starting with no group name, a limit of
 * 0 (unlimited) and covering off.
 */
using UnityEngine;

namespace RENRINO.Unity.Project.Audio
{
    public class SoundAgentBehavior_Auto : SoundAgentBehavior
    {
        internal override string GroupName { get; set; }

        internal override uint AudioSourceLimitCount { get; set; }

        internal override bool IsCoverPlaying { get; set; }
    }
}
