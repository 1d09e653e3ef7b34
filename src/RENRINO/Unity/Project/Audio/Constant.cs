/*
 * Holds fixed names and defaults for the audio code: the name of the persistent root GameObject,
 * the "Background" and "Effect" group names with their bracketed node names, and AudioSource-limit
 * and cover-playing defaults for agent behaviors. Each member is a getter-only expression,
 * evaluated on every read.
 */
namespace RENRINO.Unity.Project.Audio
{
    public static class Constant
    {
        public static string GroupGoOfRoot => "[Audio]";

        /// <summary>
        /// SoundGroup.GetNewSoundAgent applies this pair to every behavior it adds automatically,
        /// whatever the group.
        /// </summary>
        public static uint DefaultSoundAgentAudioSourceLimitCount => 1;      //<SoundAgentBehavior>限制生成的AudioSource的数量
        public static bool DefaultSoundAgentIsCoverPlaying => true;          //<SoundAgentBehavior>替换自己之前相同的声音


        public static string GroupOfBackground => "Background";
        /// <summary>
        /// Yields "[Background]", the same bracketed form SoundGroup.GoName builds for a group's
        /// child node.
        /// </summary>
        public static string GroupGoOfBackground => $"[{GroupOfBackground}]";

        public static uint DefaultBackgroundSoundAgentAudioSourceLimitCount => 1;      //<SoundAgentBehavior_Background>限制生成的AudioSource的数量
        public static bool DefaultBackgroundSoundAgentIsCoverPlaying => true;          //<SoundAgentBehavior_Background>替换自己之前相同的声音


        public static string GroupOfEffect => "Effect";
        public static string GroupGoOfEffect => $"[{GroupOfEffect}]";

        public static uint DefaultEffectSoundAgentAudioSourceLimitCount => 0;      //<SoundAgentBehavior_Effect>限制生成的AudioSource的数量
        public static bool DefaultEffectSoundAgentIsCoverPlaying => false;          //<SoundAgentBehavior_Effect>替换自己之前相同的声音

    }
}
