// Stand-in for UnityEngine's Animator, Animation and their clips/states (engine not available here): nothing animates; every state reports itself finished.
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
    }

    public struct AnimatorStateInfo
    {
        /// <summary>1: the state has played to its end.</summary>
        public float normalizedTime => 1f;
    }
}
