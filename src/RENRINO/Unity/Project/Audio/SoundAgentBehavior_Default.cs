/*
 * Two fixed agent pools for the background and effect groups. Each takes its group name, limit and
 * cover setting from Constant, and the empty setters discard any assignment, so these values
 * cannot be changed at runtime.
 */
using UnityEngine;

namespace RENRINO.Unity.Project.Audio
{
    public sealed class SoundAgentBehavior_DefaultBackground : SoundAgentBehavior_Auto
    {
        internal override string GroupName { get => Constant.GroupOfBackground; set { } }
        internal override uint AudioSourceLimitCount { get => Constant.DefaultBackgroundSoundAgentAudioSourceLimitCount; set { } }
        internal override bool IsCoverPlaying { get => Constant.DefaultBackgroundSoundAgentIsCoverPlaying; set { } }
    }

    public sealed class SoundAgentBehavior_DefaultEffect : SoundAgentBehavior_Auto
    {
        internal override string GroupName { get => Constant.GroupOfEffect; set { } }
        internal override uint AudioSourceLimitCount { get => Constant.DefaultEffectSoundAgentAudioSourceLimitCount; set { } }
        internal override bool IsCoverPlaying { get => Constant.DefaultEffectSoundAgentIsCoverPlaying; set { } }
    }
}
