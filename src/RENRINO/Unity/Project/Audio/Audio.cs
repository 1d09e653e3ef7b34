/*
 * Front end for playing and controlling sounds. Every play call fills a SoundParam, takes the next
 * id from a static counter, and hands both to the named SoundGroup, which `GetOrAddGroup` creates
 * if needed. Calls that act on an id find the owning group by scanning all groups, and return
 * whether one was found. Background wrappers keep the last id for each url, so callers can control
 * background music by url. Effect wrappers return the id for the caller to keep. Group-wide and
 * system-wide methods forward pause, resume, stop, mute and volume to SoundGroup.
 */
using System;
using System.Collections.Generic;
using RENRINO.Unity.Project.Audio.Parameter;
using UnityEngine;
using RENRINO.Unity.Project.Audio.Group;


namespace RENRINO.Unity.Project.Audio
{    
    public class Audio
    {
        /// <summary>
        /// Static, so every Audio instance draws from one counter and ids stay unique across
        /// instances. Pre-increment makes the first id 1, so 0 is not issued until the uint wraps
        /// past uint.MaxValue in the default unchecked context.
        /// </summary>
        private static uint sSoundID;

        //背景音乐
        public string BackgroundGroupName => Constant.GroupOfBackground;
        /// <summary>
        /// Loop keeps the SoundParam default of false; use the overload below for looping music.
        /// </summary>
        public uint PlayBackgroundMusic(string audioUrl, float fadeInSecond = 0)
        {
            var param = new SoundParam();
            param.AudioUrl = audioUrl;
            param.FadeInSeconds = fadeInSecond;
            return this.PlayBackgroundMusic(param);
        }
        public uint PlayBackgroundMusic(string audioUrl, bool isLoop, float fadeInSecond = 0)
        {
            var param = new SoundParam();
            param.AudioUrl = audioUrl;
            param.FadeInSeconds = fadeInSecond;
            param.Loop = isLoop;
            return this.PlayBackgroundMusic(param);
        }
        private uint PlayBackgroundMusic(SoundParam param)
        {
            // The group plays first, then the id is recorded, so a replay of the same url replaces
            // the stored id. Example: "bgm" plays as 5 and then again as 6; the url now maps to 6,
            // and sound 5 can only be reached through its own id.
            uint soundId = this.Play(BackgroundGroupName, param);
            if (this.BackgroundAudioUrlToSoundIdDic.ContainsKey(param.AudioUrl))
            {
                this.BackgroundAudioUrlToSoundIdDic[param.AudioUrl] = soundId;
            }
            else
            {
                this.BackgroundAudioUrlToSoundIdDic.Add(param.AudioUrl, soundId);
            }
            return soundId;
        }
        private Dictionary<string, uint> BackgroundAudioUrlToSoundIdDic { get; set; } = new Dictionary<string, uint>();
        public bool PauseBackgroundMusic(string audioUrl, float fadeOutSecond = 0)
        {
            uint soundId = this.GetBackgroundSoundId(audioUrl);
            return this.Pause(soundId, fadeOutSecond);
        }
        public bool ResumeBackgroundMusic(string audioUrl, float fadeInSecond = 0)
        {
            uint soundId = this.GetBackgroundSoundId(audioUrl);
            return this.Resume(soundId, fadeInSecond);
        }
        public bool StopBackgroundMusic(string audioUrl, float fadeOutSecond = 0)
        {
            uint soundId = this.GetBackgroundSoundId(audioUrl);
            return this.Stop(soundId, fadeOutSecond);
        }
        private uint GetBackgroundSoundId(string audioUrl)
        {
            uint soundId;
            // An unknown url leaves soundId at 0. No sound holds id 0, so the Pause, Resume or
            // Stop that follows finds no group and returns false.
            this.BackgroundAudioUrlToSoundIdDic.TryGetValue(audioUrl, out soundId);
            return soundId;
        }
        public void SetBackgroundIsMute(bool isMute)
        {
            this.SetIsMuteGroup(BackgroundGroupName, isMute);
        }
        public bool GetBackgroundIsMuteGroup()
        {
            return this.GetIsMuteGroup(BackgroundGroupName);
        }
        public void SetBackgroundVolume(float volume)
        {
            this.SetVolumeGroup(BackgroundGroupName, volume);
        }
        public float GetBackgroundVolume()
        {
            return this.GetVolumeGroup(BackgroundGroupName);
        }



        //音效
        public string EffectGroupName => Constant.GroupOfEffect;
        /// <summary>
        /// The effect id is not stored anywhere here, so the caller must keep it to pause, resume
        /// or stop the effect.
        /// </summary>
        public uint PlayEffect(string audioUrl)
        {
            var param = new SoundParam();
            param.AudioUrl = audioUrl;
            return this.Play(EffectGroupName, param);
        }
        public bool PauseEffect(uint effectId)
        {
            return this.Pause(effectId);
        }
        public bool ResumeEffect(uint effectId)
        {
            return this.Resume(effectId);
        }
        public bool StopEffect(uint effectId)
        {
            return this.Stop(effectId);
        }
        public void SetEffectIsMute(bool isMute)
        {
            this.SetIsMuteGroup(EffectGroupName, isMute);
        }
        public bool GetEffectIsMuteGroup()
        {
            return this.GetIsMuteGroup(EffectGroupName);
        }
        public void SetEffectVolume(float volume)
        {
            this.SetVolumeGroup(EffectGroupName, volume);
        }
        public float GetEffectVolume()
        {
            return this.GetVolumeGroup(EffectGroupName);
        }

        //播放
        public uint Play(string audioUrl, string groupName)
        {
            // These overloads set only the listed fields; everything else keeps the SoundParam
            // defaults (volume 1, pitch 1, no loop, no fade).
            var param = new SoundParam();
            param.AudioUrl = audioUrl;
            return this.Play(groupName, param);
        }
        public uint Play(string audioUrl, string groupName, GameObject target)
        {
            var param = new SoundParam();
            param.AudioUrl = audioUrl;
            param.Target = target;
            return this.Play(groupName, param);
        }
        public uint Play(string audioUrl, string groupName, float volume)
        {
            var param = new SoundParam();
            param.AudioUrl = audioUrl;
            param.Volume = volume;
            return this.Play(groupName, param);
        }
        public uint Play(string audioUrl, string groupName, GameObject target, float volume)
        {
            var param = new SoundParam();
            param.AudioUrl = audioUrl;
            param.Volume = volume;
            param.Target = target;
            return this.Play(groupName, param);
        }
        public uint Play(string groupName, SoundParam param)
        {
            // The id is consumed before the group is asked to play.
            uint soundId = ++sSoundID;
            SoundGroup soundGroup = SoundGroup.GetOrAddGroup(groupName);
            // If the group cannot obtain an agent, it returns without playing, yet this id is
            // still returned; later calls with it find no group and return false.
            soundGroup.Play(soundId, param);
            return soundId;
        }

        //生成控制
        public bool Pause(uint soundId, float fadeOutSecond = 0)
        {
            // True means only that some group holds an agent with this id. It does not report what
            // the agent did. GetGroup(uint) walks every agent in every group.
            SoundGroup group = SoundGroup.GetGroup(soundId);
            group?.Pause(soundId, fadeOutSecond);
            return group != null;
        }
        public bool Resume(uint soundId, float fadeInSecond = 0)
        {
            SoundGroup group = SoundGroup.GetGroup(soundId);
            group?.Resume(soundId, fadeInSecond);
            return group != null;
        }
        public bool Stop(uint soundId, float fadeOutSecond = 0)
        {
            SoundGroup group = SoundGroup.GetGroup(soundId);
            group?.Stop(soundId, fadeOutSecond);
            return group != null;
        }
        public float GetLength(uint soundId)
        {
            // An unknown id yields 0, the same as a real zero length or time; the getters below
            // behave the same way.
            SoundGroup group = SoundGroup.GetGroup(soundId);
            return group?.GetLength(soundId) ?? 0;
        }
        public float GetTime(uint soundId)
        {
            SoundGroup group = SoundGroup.GetGroup(soundId);
            return group?.GetTime(soundId) ?? 0;
        }
        public int GetSample(uint soundId)
        {
            SoundGroup group = SoundGroup.GetGroup(soundId);
            return group?.GetSample(soundId) ?? 0;
        }
        public int GetTimeSample(uint soundId)
        {
            SoundGroup group = SoundGroup.GetGroup(soundId);
            return group?.GetTimeSample(soundId) ?? 0;
        }
        public float GetPitch(uint soundId)
        {
            SoundGroup group = SoundGroup.GetGroup(soundId);
            return group?.GetPitch(soundId) ?? 0;
        }
        public bool SetPitch(uint soundId, float pitch)
        {
            SoundGroup group = SoundGroup.GetGroup(soundId);
            group?.SetPitch(soundId, pitch);
            return group != null;
        }

        //音频组控制
        public bool PauseGroup(string groupName)
        {
            // Uses GetGroup, not GetOrAddGroup, so an unknown name returns false and creates no
            // group; the same holds for ResumeGroup and StopGroup.
            SoundGroup group = SoundGroup.GetGroup(groupName);
            group?.PauseAll();
            return group != null;
        }
        public bool ResumeGroup(string groupName)
        {
            SoundGroup group = SoundGroup.GetGroup(groupName);
            group?.ResumeAll();
            return group != null;
        }
        public bool StopGroup(string groupName)
        {
            SoundGroup group = SoundGroup.GetGroup(groupName);
            group?.StopAll();
            return group != null;
        }
        /// <summary>
        /// Creates a group not yet made, so mute set before the group's first Play is kept; the
        /// same holds for volume.
        /// </summary>
        public void SetIsMuteGroup(string groupName, bool isMute)
        {
            SoundGroup group = SoundGroup.GetOrAddGroup(groupName);
            if (group != null)
            {
                group.IsMute = isMute;
            }
        }
        public bool GetIsMuteGroup(string groupName)
        {
            // An unknown group reports false, its default unmuted state.
            SoundGroup group = SoundGroup.GetGroup(groupName);
            return group?.IsMute ?? false;
        }
        public void SetVolumeGroup(string groupName, float volume)
        {
            SoundGroup group = SoundGroup.GetOrAddGroup(groupName);
            if (group != null)
            {
                group.Volume = volume;
            }
        }
        public float GetVolumeGroup(string groupName)
        {
            // An unknown group reports 0, although a group once created starts at volume 1.
            SoundGroup group = SoundGroup.GetGroup(groupName);
            return group?.Volume ?? 0;
        }

        //全部控制
        public void PauseAll(string[] exceptLogicGroupList = null)
        {
            // Acts only on groups that already exist in the registry. A null or empty exception
            // list means every group.
            SoundGroup.SelectGroupsDoSomething(
                (group) =>
                {
                    // Otherwise a group is skipped when its Name appears in the list exactly
                    // (ordinal string equality). Example: {"Background"} pauses "Effect" and any
                    // custom groups, and leaves "Background" playing.
                    if (exceptLogicGroupList == null || exceptLogicGroupList.Length == 0 || Array.IndexOf(exceptLogicGroupList, group.Name) < 0)
                    {
                        group.PauseAll();
                    }
                }
                );
        }
        public void ResumeAll(string[] exceptLogicGroupList = null)
        {
            SoundGroup.SelectGroupsDoSomething(
                (group) =>
                {
                    if (exceptLogicGroupList == null || exceptLogicGroupList.Length == 0 || Array.IndexOf(exceptLogicGroupList, group.Name) < 0)
                    {
                        group.ResumeAll();
                    }
                }
                );
        }
        public void StopAll(string[] exceptLogicGroupList = null)
        {
            SoundGroup.SelectGroupsDoSomething(
                (group) =>
                {
                    if (exceptLogicGroupList == null || exceptLogicGroupList.Length == 0 || Array.IndexOf(exceptLogicGroupList, group.Name) < 0)
                    {
                        group.StopAll();
                    }
                }
                );
        }
        public void SetIsMuteAll(bool isMute, string[] exceptLogicGroupList = null)
        {
            // Groups created later start unmuted at volume 1. SetIsMuteGroup and SetVolumeGroup,
            // by contrast, create the group so that their value persists.
            SoundGroup.SelectGroupsDoSomething(
                (group) =>
                {
                    if (exceptLogicGroupList == null || exceptLogicGroupList.Length == 0 || Array.IndexOf(exceptLogicGroupList, group.Name) < 0)
                    {
                        group.IsMute = isMute;
                    }
                }
                );
        }       
        public void SetVolumeAll(float volume, string[] exceptLogicGroupList = null)
        {
            // Every selected group gets the same volume, replacing whatever each had. Its agents
            // receive it through the SoundGroup.Volume setter.
            SoundGroup.SelectGroupsDoSomething(
                (group) =>
                {
                    if (exceptLogicGroupList == null || exceptLogicGroupList.Length == 0 || Array.IndexOf(exceptLogicGroupList, group.Name) < 0)
                    {
                        group.Volume = volume;
                    }
                }
                );
        }
    }
}
