/*
 * Keeps a static registry of named sound groups under one persistent root GameObject. Each group
 * owns the SoundAgents it handed out and a map from GameObject to SoundAgentBehavior. To play, a
 * group uses the target object, or its own node when there is none. It adds a default behavior if
 * none is registered, asks that behavior for an agent, then loads the agent with the id, group
 * settings and request settings. Mute and volume set on a group are pushed to every agent already
 * in its set, and Play copies them onto each new agent. Lookups by id scan agents linearly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using RENRINO.Unity.Project.Audio.Parameter;
using RENRINO.Unity.Core.Extension;

using RENRINO.Unity.Project.Audio.Agent;
using RENRINO.Unity.Project.Audio.Event;

namespace RENRINO.Unity.Project.Audio.Group
{
    public class SoundGroup
    {
        /// <summary>
        /// Returns the live set itself, so callers see later additions.
        /// </summary>
        public HashSet<SoundAgent> SoundAgentSet => mSoundAgentSet;

        public string Name { get; private set; }
        private string GoName => $"[{Name}]";
        private GameObject mGo = null;       //当前组对应node节点
        public GameObject Go
        {
            get
            {
                // Uses Unity's null test, so a node destroyed by Unity is rebuilt. An existing
                // child named "[Name]" under the root is reused before a new one is made; for
                // example, group "Effect" uses "[Effect]". The SoundGroupBehavior back-link is
                // then ensured.
                if (null == mGo)
                {
                    mGo = GroupRootGo.transform.Find(GoName)?.gameObject;
                    if (null == mGo)
                    {
                        mGo = new GameObject(GoName);
                        mGo.transform.SetParent(GroupRootGo.transform);
                    }
                    //添加SoundGroupBehavior
                    this.CreateSoundGroupBehavior(mGo);
                }
                return mGo;
            }
        }

        private bool mIsMute = false;
        public bool IsMute
        {
            get => mIsMute;
            // Setting the value pushes it to every agent already in the set. Agents added later
            // receive it in Play.
            set
            {
                this.mIsMute = value;
                foreach (var item in this.mSoundAgentSet)
                {
                    item.MuteInSoundGroup = this.mIsMute;
                }
            }
        }

        private float mVolume = 1f;
        public float Volume
        {
            get => mVolume;
            // Same push-to-all rule as IsMute. For example, setting 0.5 makes every existing
            // agent's VolumeInSoundGroup 0.5.
            set
            {
                this.mVolume = value;
                foreach (var item in this.mSoundAgentSet)
                {
                    item.VolumeInSoundGroup = this.mVolume;
                }
            }
        }

        /// <summary>
        /// Filled both by the static AddSoundAgentBehavior and by GetNewSoundAgent when it adds a
        /// component on demand.
        /// </summary>
        private Dictionary<GameObject, SoundAgentBehavior> mGoToSoundAgentBehaviorDic = new Dictionary<GameObject, SoundAgentBehavior>();     //根据对象对象寻找SoundAgentBehavior
        private HashSet<SoundAgent> mSoundAgentSet = new HashSet<SoundAgent>();

        public SoundGroup(string groupName)
        {
            this.Name = groupName;
        }

        //添加SoundAgentBehavior组件时, 先将SoundAgentBehavior存下来
        private void AddSoundAgent(SoundAgentBehavior soundAgentBehavior)
        {
            // TryAdd keeps the first behavior registered for a GameObject and ignores later ones
            // for the same object.
            this.mGoToSoundAgentBehaviorDic.TryAdd(soundAgentBehavior.gameObject, soundAgentBehavior);
        }

        
        private void RemoveSoundAgent(SoundAgentBehavior soundAgentBehavior)
        {
            this.mGoToSoundAgentBehaviorDic.Remove(soundAgentBehavior.gameObject);
        }

        public void Play(uint soundId, SoundParam playParam)
        {
            // A null Target falls back to this group's own node inside GetNewSoundAgent.
            SoundAgent soundAgent = GetNewSoundAgent(playParam.Target);
            if (soundAgent == null)
            {
                // Nothing is recorded, so Audio's returned id matches no agent.
                return;
            }
            mSoundAgentSet.Add(soundAgent);

            // Reset runs before any field is assigned, so nothing it clears can overwrite the
            // values set below.
            soundAgent.Reset();
            SoundEvent soundEvent = new SoundEvent
            {
                DoPlay = playParam.OnPlay,
                DoPause = playParam.OnPause,
                DoResume = playParam.OnResume,
                DoStop = playParam.OnStop,
                DoProgress = playParam.OnProgress
            };

            soundAgent.SoundId = soundId;
            soundAgent.Event = soundEvent;
            soundAgent.AudioUrl = playParam.AudioUrl;

            soundAgent.CanRelease = playParam.isAutoRelease;    //播放结束后是否自动删除SoundAgent

            // Group values are set first, then per-sound values. The agent keeps the two
            // separately, so a later group change leaves the per-sound mute and volume untouched.
            soundAgent.MuteInSoundGroup = this.IsMute;
            soundAgent.VolumeInSoundGroup = this.Volume;

            soundAgent.MuteInSound = playParam.Mute;
            soundAgent.VolumeInSound = playParam.Volume;
            soundAgent.Loop = playParam.Loop;
            soundAgent.Pitch = playParam.Pitch;
            soundAgent.PanStereo = playParam.PanStereo;
            soundAgent.SpatialBlend = playParam.SpatialBlend;
            soundAgent.MaxDistance = playParam.MaxDistance;
            soundAgent.MinDistance = playParam.MinDistance;
            soundAgent.DopplerLevel = playParam.DopplerLevel;

            // Play comes last so the agent starts with every setting already applied and with the
            // requested fade-in.
            soundAgent.Play(playParam.FadeInSeconds);
        }
        public void Pause(uint soundId, float fadeOutSeconds)
        {
            // An id that belongs to no agent here is ignored silently; Resume and Stop behave the
            // same way.
            SoundAgent soundAgent = GetOldSoundAgent(soundId);
            soundAgent?.Pause(fadeOutSeconds);
        }
        public void Resume(uint soundId, float fadeInSeconds)
        {
            SoundAgent soundAgent = GetOldSoundAgent(soundId);
            soundAgent?.Resume(fadeInSeconds);
        }
        public void Stop(uint soundId, float fadeOutSeconds)
        {
            SoundAgent soundAgent = GetOldSoundAgent(soundId);
            soundAgent?.Stop(fadeOutSeconds);
        }
        public float GetLength(uint soundId)
        {
            // An unknown id yields 0; the other getters do the same.
            SoundAgent soundAgent = GetOldSoundAgent(soundId);
            return soundAgent?.Length ?? 0;
        }
        public float GetTime(uint soundId)
        {
            SoundAgent soundAgent = GetOldSoundAgent(soundId);
            return soundAgent?.Time ?? 0;
        }
        public int GetSample(uint soundId)
        {
            SoundAgent soundAgent = GetOldSoundAgent(soundId);
            return soundAgent?.Samples ?? 0;
        }
        public int GetTimeSample(uint soundId)
        {
            SoundAgent soundAgent = GetOldSoundAgent(soundId);
            return soundAgent?.TimeSamples ?? 0;
        }
        public float GetPitch(uint soundId)
        {
            SoundAgent soundAgent = GetOldSoundAgent(soundId);
            return soundAgent?.Pitch ?? 0;
        }
        public void SetPitch(uint soundId, float pitch)
        {
            SoundAgent soundAgent = GetOldSoundAgent(soundId);
            if (soundAgent == null) { return; }
            soundAgent.Pitch = pitch;
        }

        //控制在播放belong所属的声音
        public void PauseAll()
        {
            // Calls each agent's parameterless Pause, with no fade time passed; ResumeAll and
            // StopAll follow the same pattern.
            foreach (var item in mSoundAgentSet)
            {
                item.Pause();
            }
        }
        public void ResumeAll()
        {
            foreach (var item in mSoundAgentSet)
            {
                item.Resume();
            }
        }
        public void StopAll()
        {
            foreach (var item in mSoundAgentSet)
            {
                item.Stop();
            }
        }



        //得到属于自己的SoundAgent
        private SoundAgent GetNewSoundAgent(GameObject go)
        {
            //这个位置是强制尽量使用自己GroupName代表的组的方式
            //先从对应的go组件中寻找, 没有找到则会默认创建, 并且自动附加class属性的Name组
            if (null == go)
            {
                // Without a target, the group's node is used, created under the root if needed.
                go = this.Go;
            }
            // Only behaviors registered in this group's map are found; an unregistered component
            // on the object is not looked up here.
            mGoToSoundAgentBehaviorDic.TryGetValue(go, out SoundAgentBehavior soundAgentBehavior);
            if (null == soundAgentBehavior)
            {
                Debug.LogWarning($"播放音频时, 目标节点<{go.name}>没有存在<SoundAgentBehavior>组件, 自动添加一个默认配置的<SoundAgentBehavior>");
                Type newCreateSoundAgentBehaviorType = this.GetSoundAgentBehaviorType();
                // The component type depends on the group name; see GetSoundAgentBehaviorType.
                soundAgentBehavior = (SoundAgentBehavior)go.GetOrAddComponent(newCreateSoundAgentBehaviorType);
                // The new behavior takes this group's name and the generic defaults from Constant,
                // then is registered so the next Play on this object finds it.
                soundAgentBehavior.GroupName = Name;    //强制设置新对象的组名
                soundAgentBehavior.AudioSourceLimitCount = Constant.DefaultSoundAgentAudioSourceLimitCount;
                soundAgentBehavior.IsCoverPlaying = Constant.DefaultSoundAgentIsCoverPlaying;
                this.AddSoundAgent(soundAgentBehavior);
            }
            // A null agent from the behavior is logged, and Play then returns without playing.
            SoundAgent newSoundAgent = soundAgentBehavior.FindSoundAgent();
            if (newSoundAgent == null)
            {
                Debug.LogWarning($"播放音频时, 目标节点<{go.name}>的<SoundAgentBehavior>组件无法产生<soundAgent>");
                return null;
            }
            return newSoundAgent;
        }

        /// <summary>
        /// 根据id, 从已经创建的音频中查找特定id的音频
        /// </summary>
        /// <param name="soundId"></param>
        /// <returns></returns>
        private SoundAgent GetOldSoundAgent(uint soundId)
        {
            // With ids unique from Audio.Play, at most one agent matches; the first match is
            // returned.
            foreach (var item in mSoundAgentSet)
            {
                if (item.SoundId == soundId)
                {
                    return item;
                }
            }
            return null;
        }

        private Type GetSoundAgentBehaviorType()
        {
            // Exact name match: "Background" gives SoundAgentBehavior_DefaultBackground, "Effect"
            // gives SoundAgentBehavior_DefaultEffect, and any other name gives
            // SoundAgentBehavior_Auto.
            if (Name == Constant.GroupOfBackground)
            {
                return typeof(SoundAgentBehavior_DefaultBackground);
            }
            else if (Name == Constant.GroupOfEffect)
            {
                return typeof(SoundAgentBehavior_DefaultEffect);
            }
            else
            {
                return typeof(SoundAgentBehavior_Auto);
            }
        }

        #region 静态管理



        //对应string groupName--SoundGroup
        static private Dictionary<string, SoundGroup> sSoundGroupDic = new Dictionary<string, SoundGroup>();
        
        /// <summary>
        /// Resolved once and cached in sGroupRootGo; it is looked up again only after Unity reports
        /// it destroyed.
        /// </summary>
        static public GameObject GroupRootGo 
        {
            get
            {
                if (null == sGroupRootGo)
                {
                    // GameObject.Find searches active objects by name, so an inactive "[Audio]"
                    // object is not found, and a new one is created.
                    sGroupRootGo = GameObject.Find(Constant.GroupGoOfRoot);
                    sGroupRootGo = sGroupRootGo ?? new GameObject(Constant.GroupGoOfRoot);
                    // Kept across scene loads, so group nodes and their agents survive scene
                    // changes.
                    GameObject.DontDestroyOnLoad(sGroupRootGo);
                }
                return sGroupRootGo;
            }
        }
        private static GameObject sGroupRootGo = null;

        /// <summary>
        /// 专门为SoundAgentBehavior组件创造的函数
        /// </summary>
        /// <param name="soundAgentBehavior"></param>
        static public void AddSoundAgentBehavior(SoundAgentBehavior soundAgentBehavior)
        {
            // A behavior without a GroupName joins no group; otherwise its group is created on
            // demand.
            if(soundAgentBehavior.GroupName == null)
            {
                return;
            }
            SoundGroup newSoundGroup = SoundGroup.GetOrAddGroup(soundAgentBehavior.GroupName);
            newSoundGroup.AddSoundAgent(soundAgentBehavior);
        }
        static public void RemoveSoundAgentBehavior(SoundAgentBehavior soundAgentBehavior)
        {
            if (soundAgentBehavior.GroupName == null)
            {
                return;
            }
            // GetGroup is used so that removal never creates a group.
            SoundGroup oldSoundGroup = SoundGroup.GetGroup(soundAgentBehavior.GroupName);
            oldSoundGroup?.RemoveSoundAgent(soundAgentBehavior);
        }

        /// <summary>
        /// 添加一个组, 并返回这个组, 如果已经存在就直接返回这个组
        /// </summary>
        /// <param name="groupName"></param>
        /// <returns></returns>
        static public SoundGroup GetOrAddGroup(string groupName)
        {
            // A null name makes the dictionary lookup throw ArgumentNullException.
            SoundGroup soundGroup = GetGroup(groupName);        //存在这个组, 直接返回
            if (soundGroup == null)
            {
                soundGroup = new SoundGroup(groupName);
                sSoundGroupDic.Add(groupName, soundGroup);
            }
            return soundGroup;
        }
        static public SoundGroup GetGroup(string groupName)
        {
            sSoundGroupDic.TryGetValue(groupName, out var soundGroup);
            return soundGroup;
        }


        static public SoundGroup GetGroup(uint soundId)
        {
            // Cost grows with the total number of agents across all groups; the first group
            // holding a matching agent is returned.
            foreach (var item in sSoundGroupDic.Values)
            {
                foreach (var soundAgent in item.mSoundAgentSet)
                {
                    if (soundAgent.SoundId == soundId)
                    {
                        return item;
                    }
                }
            }
            return null;
        }

        static public void SelectGroupsDoSomething(Action<SoundGroup> selectAndDoSomethingFunc)
        {
            // The callback must not create groups. Adding to the dictionary during this foreach
            // makes the enumeration throw InvalidOperationException.
            foreach (var kv in sSoundGroupDic)
            {
                selectAndDoSomethingFunc.Invoke(kv.Value);
            }
        }
        #endregion

        private void CreateSoundGroupBehavior(GameObject go)
        {
            // Gives the node a back-reference to its group, so the group can be reached from the
            // scene object.
            SoundGroupBehavior sgp = go.GetOrAddComponent<SoundGroupBehavior>();
            sgp.SoundGroup = this;
        }
    }

    /// <summary>
    /// Component on a group node that holds its SoundGroup; the Go getter assigns it.
    /// </summary>
    public class SoundGroupBehavior : MonoBehaviour
    {
        public SoundGroup SoundGroup { get; set; }
    }
}
