/*
 * Base MonoBehaviour that keeps a pool of SoundAgents on its GameObject, each with its own added
 * AudioSource, and registers itself with SoundGroup for its lifetime. Subclasses supply the group
 * name, the pool limit and whether a busy agent may be taken over. FindSoundAgent hands out an
 * idle agent, grows the pool, or at the limit returns the oldest busy agent or null.
 */
using UnityEngine;
using RENRINO;
using RENRINO.Unity.Project.Audio.Agent;
using System.Collections.Generic;
using System;
using UDebug = UnityEngine.Debug;

namespace RENRINO.Unity.Project.Audio
{
    [DisallowMultipleComponent]
    public abstract class SoundAgentBehavior : MonoBehaviour
    {
        private void Awake()
        {
            Group.SoundGroup.AddSoundAgentBehavior(this);
        }

        private void OnDestroy()
        {
            Group.SoundGroup.RemoveSoundAgentBehavior(this);
        }

        internal abstract string GroupName { get; set; }

        private List<SoundAgent> SoundAgentList { get; } = new List<SoundAgent>();

        internal abstract uint AudioSourceLimitCount { get; set; }

        internal abstract bool IsCoverPlaying { get; set; }

        /// <summary>
        /// Prefers the first stopped agent; otherwise it tracks the one with the earliest
        /// InvokeTime. A new agent is created when none exist, or when all are busy and the limit
        /// (0 means none) is not reached. At the limit with every agent busy, the oldest is
        /// returned only if IsCoverPlaying is set; for example, with a limit of 2, both agents
        /// playing and covering off, the result is null.
        /// </summary>
        internal SoundAgent FindSoundAgent()
        {
            SoundAgent soundAgent = null;

            DateTime minInvokeTime = DateTime.MaxValue;
            foreach (var iter in this.SoundAgentList)
            {
                if (iter.State == SoundAgent.EnumSoundAgentState.eStoping)
                {
                    soundAgent = iter;
                    // MaxValue here marks that the agent found is idle, which the flag names below
                    // read as stopping.
                    minInvokeTime = DateTime.MaxValue;
                    break;
                }
                else if (minInvokeTime > iter.InvokeTime)
                {
                    soundAgent = iter;
                    minInvokeTime = iter.InvokeTime;
                }
            }

            bool bFindSoundAgent = null != soundAgent;
            bool bFindSoundAgentStoping = bFindSoundAgent && minInvokeTime == DateTime.MaxValue;
            bool bArriveAudioSourceLimit = 0 < this.AudioSourceLimitCount && this.SoundAgentList.Count == this.AudioSourceLimitCount;
            bool bCreateNewSoundAgent = !bFindSoundAgent || (!bFindSoundAgentStoping && !bArriveAudioSourceLimit);
            bool bCoverPlaying = bFindSoundAgentStoping || this.IsCoverPlaying;

            if (bCreateNewSoundAgent)
            {
                var source = this.gameObject.AddComponent<AudioSource>();
                soundAgent = new SoundAgent(this, source);
                this.SoundAgentList.Add(soundAgent);
            }
            else if (!bCoverPlaying)
            {
                soundAgent = null;
            }

            return soundAgent;
        }
    }
}
