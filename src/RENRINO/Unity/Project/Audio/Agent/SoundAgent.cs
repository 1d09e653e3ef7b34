/*
 * Drives one Unity AudioSource for a series of sounds. A request sets SoundId, AudioUrl, Event and
 * CanRelease, then Play, Pause, Resume or Stop records the wanted state in flags. Play starts an
 * asynchronous clip load through a per-agent Loader; while that load runs, the other calls only
 * change flags, and the load applies them once the clip arrives. Volume changes run as one fade
 * coroutine at a time on the owning SoundAgentBehavior. A second coroutine, Running, polls State
 * and the current sound id every frame and turns their changes into play, pause, resume, stop and
 * progress callbacks on the sound's event, releasing clips through the Loader.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UDebug = UnityEngine.Debug;

namespace RENRINO.Unity.Project.Audio.Agent
{
    public class SoundAgent
    {
        /// <summary>
        /// Holds the sound that was current before the last applied load; Running uses it to send
        /// the stop event for the replaced sound and to release that sound's clip.
        /// </summary>
        private RunningSound LastRunningSound { get; set; }
        private RunningSound CurRunningSound { get; set; }

        /// <summary>
        /// Maps each URL being loaded to the sound ids waiting on it. Only the load that empties a
        /// URL's set goes on to apply its clip, so overlapping loads of one URL act once.
        /// </summary>
        private Dictionary<string, HashSet<uint>> mAudioLoadDic = new Dictionary<string, HashSet<uint>>();

        private RENRINO.Unity.Project.Load.Loader Loader { get; }

        private AudioSource AudioSource { get; }
        public SoundAgentBehavior Behavior { get; }

        internal Event.SoundEvent Event { get; set; }
        public uint SoundId { get; set; }
        public string AudioUrl { get; set; }
        /// <summary>
        /// Copied into the running-sound record when the clip is applied. When true, the clip goes
        /// to Loader.Unload when that sound stops, or at once if its load is superseded.
        /// </summary>
        public bool CanRelease { get; set; }

        private AudioClip AudioClip
        {
            get => this.AudioSource.clip;
            set => this.AudioSource.clip = value;
        }

        /// <summary>
        /// Both read 0 while no clip is assigned.
        /// </summary>
        public float Length => this.AudioSource?.clip?.length ?? 0;
        public int Samples => this.AudioSource?.clip?.samples ?? 0;

        public float Time
        {
            get => this.AudioSource.time;
            set => this.AudioSource.time = value;
        }

        public int TimeSamples
        {
            get => this.AudioSource.timeSamples;
            set => this.AudioSource.timeSamples = value;
        }

        public bool Loop
        {
            get => this.AudioSource.loop;
            set => this.AudioSource.loop = value;
        }

        public float Pitch
        {
            get => this.AudioSource.pitch;
            set => this.AudioSource.pitch = value;
        }

        public float PanStereo
        {
            get => this.AudioSource.panStereo;
            set => this.AudioSource.panStereo = value;
        }

        public float SpatialBlend
        {
            get => this.AudioSource.spatialBlend;
            set => this.AudioSource.spatialBlend = value;
        }

        public float MinDistance
        {
            get => this.AudioSource.minDistance;
            set => this.AudioSource.minDistance = value;
        }

        public float MaxDistance
        {
            get => this.AudioSource.maxDistance;
            set => this.AudioSource.maxDistance = value;
        }

        public float DopplerLevel
        {
            get => this.AudioSource.dopplerLevel;
            set => this.AudioSource.dopplerLevel = value;
        }

        /// <summary>
        /// Group and per-sound settings are kept apart and combined on every write: the source is
        /// muted if either flag is set, and its volume is their product.
        /// </summary>
        private bool mMuteInGroup = false;
        private float mVolumeInGroup = 1;

        private bool mMuteInSound = false;
        private float mVolumeInSound = 1;

        public bool MuteInSound
        {
            get => this.mMuteInSound;
            set
            {
                this.mMuteInSound = value;
                this.AudioSource.mute = this.CalculateMute();
            }
        }

        public bool MuteInSoundGroup
        {
            get => this.mMuteInGroup;
            set
            {
                this.mMuteInGroup = value;
                this.AudioSource.mute = this.CalculateMute();
            }
        }

        public float VolumeInSound
        {
            get => this.mVolumeInSound;
            set
            {
                this.mVolumeInSound = value;
                this.AudioSource.volume = this.CalculateVolume();
            }
        }

        public float VolumeInSoundGroup
        {
            get => this.mVolumeInGroup;
            set
            {
                this.mVolumeInGroup = value;
                this.AudioSource.volume = this.CalculateVolume();
            }
        }

        /// <summary>
        /// Stays at MinValue until Reset. FindSoundAgent treats the smallest value as the oldest,
        /// so an agent that was never reset is taken first for covering.
        /// </summary>
        private System.DateTime mInvokeTime = System.DateTime.MinValue;
        internal System.DateTime InvokeTime => this.mInvokeTime;

        private bool mIsLoading = false;
        private bool mIsPlaying = false;
        private bool mIsPausing = false;
        /// <summary>
        /// Fade-in length stored by Play, so Load can start the fade when the clip arrives after
        /// Play has returned.
        /// </summary>
        private float mFadeSeconds = 0;
        /// <summary>
        /// The one running fade. StartCoroutineFade stops it before starting another, and each fade
        /// clears it when done.
        /// </summary>
        private UnityEngine.Coroutine mFadeVolumeCoroutine = null;

        /// <summary>
        /// Derives the reported state from the requested flags and the AudioSource. Loading takes
        /// precedence over everything else. The state is stopped when no play is requested and
        /// nothing sounds, or when play is requested, no pause is requested, the source is silent
        /// and its time is 0. It is paused when a pause is requested and the source is silent.
        /// Anything else counts as playing, including a stop or pause still fading out, so State
        /// changes only once the fade ends and the source halts.
        /// </summary>
        public EnumSoundAgentState State
        {
            get
            {
                if (mIsLoading)
                    return EnumSoundAgentState.eLoading;

                var isNoNeedPlay = this.mIsPlaying == false && this.AudioSource.isPlaying == false;
                var isStopFinished = this.mIsPlaying == true && this.mIsPausing == false && this.AudioSource.isPlaying == false && 0 == this.AudioSource.time;
                var isPauseFinished = this.mIsPlaying == true && this.mIsPausing == true && this.AudioSource.isPlaying == false;

                if (isNoNeedPlay || isStopFinished)
                    return EnumSoundAgentState.eStoping;
                else if (isPauseFinished)
                    return EnumSoundAgentState.ePausing;
                else
                    return EnumSoundAgentState.ePlaying;
            }
        }

        public enum EnumSoundAgentState
        {
            eLoading,
            ePlaying,
            ePausing,
            eStoping
        }

        public SoundAgent(SoundAgentBehavior behavior, AudioSource audioSource)
        {
            this.Loader = new Load.Loader();
            this.Behavior = behavior;
            this.AudioSource = audioSource;

            this.LastRunningSound = new RunningSound();
            this.CurRunningSound = new RunningSound();
            // Both records unload through this agent's Loader, which is also the one that loaded
            // the clip.
            this.LastRunningSound.ReleaseHandler = this.Loader.Unload<AudioClip>;
            this.CurRunningSound.ReleaseHandler = this.Loader.Unload<AudioClip>;

            // Running is started once per agent, and no code in this class stops it.
            this.Behavior.StartCoroutine(this.Running());
        }

        /// <summary>
        /// Prepares the agent for a new request. It stamps InvokeTime for FindSoundAgent's
        /// oldest-first choice and marks the agent as loading, so State reports eLoading and
        /// flag-only calls wait until Load clears the flag.
        /// </summary>
        public void Reset()
        {
            this.mInvokeTime = System.DateTime.Now;
            this.mIsLoading = true;
            this.mIsPlaying = false;
            this.mIsPausing = false;
            this.mFadeSeconds = 0f;
        }

        /// <summary>
        /// async void, so callers cannot await it: it runs up to the await, and the rest runs when
        /// the clip arrives. The request fields are copied first because a new request may
        /// overwrite them before then.
        /// </summary>
        private async void Load()
        {
            this.mIsLoading = true;
            var recordSoundId = this.SoundId;
            var recordAudioUrl = this.AudioUrl;
            var recordEvent = this.Event;
            var recordCanRelease = this.CanRelease;
            if (this.mAudioLoadDic.ContainsKey(this.AudioUrl))
            {
                this.mAudioLoadDic[this.AudioUrl].Add(recordSoundId);
            }
            else
            {
                this.mAudioLoadDic.Add(this.AudioUrl, new HashSet<uint>() { recordSoundId });
            }
            var clip = await Loader.Load<AudioClip>(this.AudioUrl);

            // Another load of this URL is still pending, so this result is dropped and the later
            // load applies its clip.
            this.mAudioLoadDic[recordAudioUrl].Remove(recordSoundId);
            if (this.mAudioLoadDic[recordAudioUrl].Count > 0)
                return;

            this.mAudioLoadDic.Remove(recordAudioUrl);
            // The agent was given a different URL in the meantime, so this clip is not applied. It
            // is unloaded if its request allowed release.
            if (recordAudioUrl != this.AudioUrl)
            {
                if (recordCanRelease)
                {
                    this.Loader.Unload<AudioClip>(clip);
                }
                return;
            }

            // The current record moves to Last before it is overwritten, so Running sees the id
            // change and can stop and release the replaced sound.
            this.LastRunningSound.SoundId = this.CurRunningSound.SoundId;
            this.LastRunningSound.SoundEvent = this.CurRunningSound.SoundEvent;
            this.LastRunningSound.SoundClip = this.CurRunningSound.SoundClip;
            this.LastRunningSound.CanRelease = this.CurRunningSound.CanRelease;

            this.CurRunningSound.SoundId = recordSoundId;
            this.CurRunningSound.SoundEvent = recordEvent;
            this.CurRunningSound.SoundClip = clip;
            this.CurRunningSound.CanRelease = recordCanRelease;

            this.AudioClip = clip;
            // Applies whatever Play, Pause, Resume or Stop asked for during the load. The source
            // stops if no play is wanted. For a pause, it calls Play then Pause to leave the clip
            // paused and ready for UnPause. Otherwise it fades in over the stored fade length.
            if (!this.mIsPlaying)
                this.AudioSource.Stop();
            else if (this.mIsPausing)
            {
                this.AudioSource.Play();
                this.AudioSource.Pause();
            }                       
            else
                this.StartCoroutineFade(this.PlayFadeIn(this.mFadeSeconds));
            // Cleared last, so State reports eLoading until both the clip and its playback state
            // are set.
            this.mIsLoading = false;
        }

        /// <summary>
        /// Starts a load of AudioUrl on every call, then records the play request. While the clip
        /// loads, State is eLoading and this returns early; Load then starts the fade-in with the
        /// stored length.
        /// </summary>
        public void Play(float fadeInSeconds = 0)
        {
            this.Load();
            this.mIsPlaying = true;
            this.mFadeSeconds = fadeInSeconds;
            if (this.State == EnumSoundAgentState.eLoading)
                return;

            this.StartCoroutineFade(this.PlayFadeIn(fadeInSeconds));
        }
        
        /// <summary>
        /// The flag is set first, so a pause requested during loading is applied by Load; otherwise
        /// the sound fades to silence and the source pauses.
        /// </summary>
        public void Pause(float fadeOutSeconds = 0)
        {
            this.mIsPausing = true;
            if (this.State == EnumSoundAgentState.eLoading)
                return;

            this.StartCoroutineFade(this.PauseFadeOut(fadeOutSeconds));
        }

        /// <summary>
        /// Clears the pause flag. While loading, Load acts on the flag; otherwise the source is
        /// unpaused and faded back up to the combined volume.
        /// </summary>
        public void Resume(float fadeInSeconds = 0)
        {
            this.mIsPausing = false;
            if (this.State == EnumSoundAgentState.eLoading)
                return;

            this.StartCoroutineFade(this.ResumeFadeIn(fadeInSeconds));
        }

        /// <summary>
        /// Clears the play flag. State stays ePlaying until StopFadeOut halts the source, so
        /// Running reports the stop only then.
        /// </summary>
        public void Stop(float fadeOutSeconds = 0)
        {
            this.mIsPlaying= false;
            if (this.State == EnumSoundAgentState.eLoading)
                return;

            this.StartCoroutineFade(this.StopFadeOut(fadeOutSeconds));
        }

        private bool CalculateMute()
        {
            return this.mMuteInSound || this.mMuteInGroup;
        }

        private float CalculateVolume()
        {
            // For example, a sound volume of 0.5 in a group at 0.8 plays at 0.4.
            return this.mVolumeInSound * this.mVolumeInGroup;
        }

        /// <summary>
        /// Only one fade runs at a time. A new fade stops the old one partway, and pause and stop
        /// fades start from the source's current volume; for example, a pause during a fade-in
        /// fades down from wherever the fade-in stopped.
        /// </summary>
        private void StartCoroutineFade(IEnumerator fadeFunc)
        {
            if (null != this.mFadeVolumeCoroutine)
            {
                this.Behavior.StopCoroutine(mFadeVolumeCoroutine);
            }
            this.mFadeVolumeCoroutine = this.Behavior.StartCoroutine(fadeFunc);
        }

        /// <summary>
        /// Always starts from silence. The target is passed as a function, so volume changes made
        /// during the fade are followed.
        /// </summary>
        private IEnumerator PlayFadeIn(float fadeSeconds)
        {
            this.AudioSource.Play();
            yield return this.FadeTo(0f, this.CalculateVolume, fadeSeconds);
            this.mFadeVolumeCoroutine = null;
        }

        private IEnumerator PauseFadeOut(float fadeSeconds)
        {
            // The source is left at volume 0 after pausing, and ResumeFadeIn starts from that
            // value.
            yield return this.FadeTo(this.AudioSource.volume, () => 0, fadeSeconds);
            this.AudioSource.Pause();
            this.mFadeVolumeCoroutine = null;
        }

        private IEnumerator ResumeFadeIn(float fadeSeconds)
        {
            // Unpauses before fading, so the sound ramps up from the volume the pause left behind.
            this.AudioSource.UnPause();
            yield return this.FadeTo(this.AudioSource.volume, this.CalculateVolume, fadeSeconds);
            this.mFadeVolumeCoroutine = null;
        }

        private IEnumerator StopFadeOut(float fadeSeconds)
        {
            yield return this.FadeTo(this.AudioSource.volume, () => 0, fadeSeconds);
            this.AudioSource.Stop();
            this.mFadeVolumeCoroutine = null;
        }

        /// <summary>
        /// Moves the source volume from originVolume toward the target over duration seconds of
        /// frame time, one step per frame. It then sets the target exactly, so the final value does
        /// not depend on the last step.
        /// </summary>
        private IEnumerator FadeTo(float originVolume, Func<float> targetVolume, float duration)
        {
            var ratio = 0f;
            while (ratio < 1)
            {
                // For non-looping clips, the ratio never falls behind the fraction of the clip
                // already played, so the fade ends by the clip's end. For example, a 2 s fade
                // begun at 9 s of a 10 s clip jumps to 0.9 at once. With a duration of 0 and a
                // positive deltaTime, the step is infinite and the loop ends after one frame.
                ratio = this.Loop ? ratio + UnityEngine.Time.deltaTime / duration : Math.Max(ratio + UnityEngine.Time.deltaTime / duration, this.Time / this.Length);
                this.AudioSource.volume = UnityEngine.Mathf.Lerp(originVolume, targetVolume(), ratio);
				yield return new UnityEngine.WaitForEndOfFrame();
            }
            this.AudioSource.volume = targetVolume();
        }

        /// <summary>
        /// Compares State and the current sound id with the previous frame's values once per frame
        /// and fires the matching callbacks. Events therefore come only from here, up to a frame
        /// after the change.
        /// </summary>
        private IEnumerator Running()
        {
            var lastFrameState = EnumSoundAgentState.eLoading;
            var curFrameState = EnumSoundAgentState.eLoading;

            // Because the previous state starts as eLoading, a sound already running in the first
            // frame is reported as a fresh play or pause.
            var lastFrameSoundId = this.CurRunningSound.SoundId;
            var curFrameSoundId = this.CurRunningSound.SoundId;

            while (true)
            {
                curFrameState = this.State;
                curFrameSoundId = this.CurRunningSound.SoundId;

                var isLastFrameRunning = EnumSoundAgentState.eStoping != lastFrameState && EnumSoundAgentState.eLoading != lastFrameState;
                var isLastPausing = isLastFrameRunning && EnumSoundAgentState.ePausing == lastFrameState;

                var isCurFrameRunning = EnumSoundAgentState.eStoping != curFrameState && EnumSoundAgentState.eLoading != curFrameState;
                var isCurPausing = isCurFrameRunning && EnumSoundAgentState.ePausing == curFrameState;

                // A new sound was applied by Load. The replaced sound is stopped if it was
                // running, then the new one is reported as started; if it is already stopped or
                // paused, that event follows at once.
                if (lastFrameSoundId != curFrameSoundId)
                {
                    if (isLastFrameRunning)
                        this.LastRunningSound.DoStop();

                    this.CurRunningSound.DoPlay();
                    if (!isCurFrameRunning)
                        this.CurRunningSound.DoStop();
                    else if (isCurPausing)
                        this.CurRunningSound.DoPause();
                    
                }
                else
                {
                    // Same sound, previously idle: report a pause or a play depending on the state
                    // it came up in.
                    if (!isLastFrameRunning)
                    {
                        if (isCurPausing)
                            this.CurRunningSound.DoPause();
                        else if (isCurFrameRunning)
                            this.CurRunningSound.DoPlay();
                    }
                    else
                    {
                        // Same sound, previously running: a stop ends it and releases its clip if
                        // allowed. Otherwise it reports pause and resume edges, or the played
                        // fraction (Time / Length) every frame while it keeps playing.
                        if (!isCurFrameRunning)
                            this.CurRunningSound.DoStop();
                        else
                        {
                            if (!isLastPausing && isCurPausing)
                                this.CurRunningSound.DoPause();
                            else if (isLastPausing && !isCurPausing)
                                this.CurRunningSound.DoResume();
                            else if (!isLastPausing && !isCurPausing)
                                this.CurRunningSound.DoProgress(this.Time / this.Length);
                        }
                    }
                }

                // Stores this frame's values for the next comparison.
                lastFrameState = curFrameState;
                lastFrameSoundId = curFrameSoundId;

				yield return new UnityEngine.WaitForEndOfFrame();
            }
        }

        /// <summary>
        /// Snapshot of one applied sound (id, event, clip and release flag), so callbacks and clip
        /// release keep referring to that sound after the agent's public fields move on.
        /// </summary>
        private class RunningSound
        {
            public uint SoundId { get; set; }
            public Event.SoundEvent SoundEvent { get; set; }
            public AudioClip SoundClip { get; set; }
            public bool CanRelease { get; set; }

            public System.Action<AudioClip> ReleaseHandler { get; set; }

            public void DoPlay()
            {
                this.SoundEvent.DoPlay?.Invoke(this.SoundId);
            }

            public void DoPause()
            {
                this.SoundEvent.DoPause?.Invoke(this.SoundId);
            }

            public void DoResume()
            {
                this.SoundEvent.DoResume?.Invoke(this.SoundId);
            }

            /// <summary>
            /// Fires the stop callback and, when CanRelease is true, hands the clip to
            /// ReleaseHandler.
            /// </summary>
            public void DoStop()
            {
                this.SoundEvent.DoStop?.Invoke(this.SoundId);
                if (this.CanRelease)
                {
                    this.ReleaseHandler(this.SoundClip);
                }
            }

            /// <summary>
            /// Reports nothing while no clip is recorded.
            /// </summary>
            public void DoProgress(float progress)
            {
                if (null == this.SoundClip)
                    return;
                this.SoundEvent?.DoProgress?.Invoke(this.SoundId, progress);
            }
        }
    }
}
