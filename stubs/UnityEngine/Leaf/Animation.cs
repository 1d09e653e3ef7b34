// Stand-in for UnityEngine's Animator, Animation and their clips/states (engine not available here): nothing animates; every state reports itself finished unless a test sets how far it has played.
using System.Collections;

namespace UnityEngine
{
    public class Motion : Object { }

    public sealed class AnimationClip : Motion
    {
        AnimationClip() { }
        /// <summary>Seconds; a placeholder clip is empty (settable from a view/asset file).</summary>
        public float length { get; set; }
    }

    public abstract class TrackedReference { }

    public sealed class AnimationState : TrackedReference
    {
        /// <summary>False: the state has already played out.</summary>
        public bool enabled { get; set; }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        /// <summary>Plays the default clip, which finishes at once.</summary>
        public bool Play() => true;
        IEnumerator IEnumerable.GetEnumerator() { yield break; }
    }

    public class Animator : Behaviour
    {
        public void Play(string stateName) { }

        /// <summary>Stand-in hook: how far the current state has played (1 = to its end, the default).</summary>
        public float StateNormalizedTime { get; set; } = 1f;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { m_NormalizedTime = StateNormalizedTime };
    }

    public struct AnimatorStateInfo
    {
        internal float m_NormalizedTime;
        /// <summary>1: the state has played to its end.</summary>
        public float normalizedTime => m_NormalizedTime;
    }
}
