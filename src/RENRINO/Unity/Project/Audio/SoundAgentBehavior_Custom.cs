/*
 * Agent pool configured in the inspector. Its three serialized fields back the group name, the
 * AudioSource limit (0 means unlimited, as FindSoundAgent reads it) and whether a busy source may
 * be taken over. It can be added from the component menu.
 */
using UnityEngine;
using RENRINO.Unity.Project.Audio.Group;

namespace RENRINO.Unity.Project.Audio
{
    [AddComponentMenu("RENRINO/Audio/SoundAgent")]
    public sealed class SoundAgentBehavior_Custom : SoundAgentBehavior
    {
        [InspectorName("Group名字")]
        [SerializeField]
        private string groupName;

        [InspectorName("自动创建AudioSource的限制数量")]
        [SerializeField]
        [Tooltip("0：无限制，具体数值：限制数量")]
        private uint audioSourceLimitCount;

        [SerializeField]
        [InspectorName("是否覆盖正在播放的AudioSource")]
        [Tooltip("当到达限制数量，并且没有空虚的AudioSource，判断进行覆盖最早播放的AudioSource")]
        private bool isCoverPlaying;

        internal override string GroupName { get => this.groupName; set => this.groupName = value; }
        internal override uint AudioSourceLimitCount { get => this.audioSourceLimitCount; set => this.audioSourceLimitCount = value; }
        internal override bool IsCoverPlaying { get => this.isCoverPlaying; set => this.isCoverPlaying = value; }

        /// <summary>
        /// Registers this component with SoundGroup, the same call the base Awake makes.
        /// </summary>
        void Awake()
        {
            RENRINO.Unity.Project.Audio.Group.SoundGroup.AddSoundAgentBehavior(this);
        }
    }
}
