/*
 * Describes a single play request: the clip url, an optional target object, an auto-release flag,
 * fade-in, per-sound mix and 3D settings, and optional callbacks. SoundGroup.Play copies every
 * field onto a SoundAgent, so these defaults become the agent's values.
 */
using System;
using UnityEngine;

namespace RENRINO.Unity.Project.Audio.Parameter
{
    public class SoundParam
    {
        public string AudioUrl { get; set; }
        /// <summary>
        /// Copied to SoundAgent.CanRelease.
        /// </summary>
        public bool isAutoRelease { get; set; }
        /// <summary>
        /// When null, the group's own node plays the sound.
        /// </summary>
        public GameObject Target { get; set; }


        public float FadeInSeconds { get; set; } = 0;
        public bool Mute { get; set; } = false;
        public float Volume { get; set; } = 1;
        public bool Loop { get; set; } = false;
        public float Pitch { get; set; } = 1;
        public float PanStereo { get; set; } = 0;
        public float SpatialBlend { get; set; } = 1;
        public float MinDistance { get; set; } = float.MaxValue;
        public float MaxDistance { get; set; } = float.MaxValue;
        public float DopplerLevel { get; set; } = 1;

        public Action<uint> OnPlay = null;
        public Action<uint> OnPause = null;
        public Action<uint> OnResume = null;
        public Action<uint> OnStop = null;
        public Action<uint, float> OnProgress = null;
    }
}
