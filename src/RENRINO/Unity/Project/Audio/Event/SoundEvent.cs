/*
 * Bundles the optional callbacks that SoundGroup.Play copies from a SoundParam onto the playing
 * agent.
 */
using System;

namespace RENRINO.Unity.Project.Audio.Event
{
    internal class SoundEvent
    {
        public Action<uint> DoPlay;
        public Action<uint> DoPause;
        public Action<uint> DoResume;
        public Action<uint> DoStop;
        public Action<uint, float> DoProgress;
    }
}
