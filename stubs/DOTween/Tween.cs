// Stand-in for DOTween's core (DG.Tweening: DOTween, Tween, Tweener, Sequence) (library not available here): a runner on the player loop with linear interpolation.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void DOSetter<in T>(T pNewValue);
    public enum PathType { Linear }
    public enum PathMode { Full3D = 1 }

    public abstract class Tween
    {
        public TweenCallback onComplete;

        internal float mDelay, mElapsed;
        internal bool mPlaying, mKilled, mInSequence, mComplete, mAutoKill = true;

        internal abstract float Duration { get; }
        /// <summary>True when an object the tween animates has been destroyed.</summary>
        internal abstract bool TargetGone { get; }
        /// <summary>Applies the state at local time t (0..Duration, after the delay).</summary>
        internal abstract void Goto(float t);
    }

    public sealed class Tweener : Tween
    {
        readonly Object mTarget;
        readonly float mDuration;
        readonly Func<Action<float>> mStart;
        Action<float> mApply;

        /// <summary>start() reads the start value when the tween first runs and returns the setter for a progress 0..1.</summary>
        internal Tweener(Object target, float duration, Func<Action<float>> start)
        {
            mTarget = target; mDuration = duration < 0 ? 0 : duration; mStart = start;
            TweenRunner.AutoPlay(this);
        }

        internal override float Duration => mDuration;
        internal override bool TargetGone => (object)mTarget != null && mTarget == null;
        internal override void Goto(float t)
        {
            mApply ??= mStart();
            mApply(mDuration <= 0 || t >= mDuration ? 1f : t / mDuration);
        }
    }

    public sealed class Sequence : Tween
    {
        sealed class Item { public float At; public Tween Tween; public TweenCallback Callback; public bool Done; }

        readonly List<Item> mItems = new List<Item>();
        float mDuration, mLastAt;

        internal Sequence() { TweenRunner.AutoPlay(this); }

        internal override float Duration => mDuration;
        internal override bool TargetGone { get { foreach (var i in mItems) if (!i.Done && i.Tween != null && i.Tween.TargetGone) return true; return false; } }

        internal void Add(Tween t, bool join)
        {
            if (t == null || t.mInSequence) return;
            TweenRunner.Adopt(t);
            float at = join ? mLastAt : mDuration;
            mItems.Add(new Item { At = at, Tween = t });
            mLastAt = at;
            mDuration = Math.Max(mDuration, at + t.mDelay + t.Duration);
        }

        /// <summary>Back to the start, for a restart: every item runs again.</summary>
        internal void Rewind() { foreach (var i in mItems) i.Done = false; }

        internal void AddInterval(float interval) { mLastAt = mDuration; mDuration += Math.Max(0, interval); }
        internal void AddCallback(TweenCallback cb) { mLastAt = mDuration; mItems.Add(new Item { At = mDuration, Callback = cb }); }

        internal override void Goto(float t)
        {
            foreach (var i in mItems)
            {
                if (mKilled) return;
                if (i.Done || t < i.At) continue;
                if (i.Callback != null)
                {
                    i.Done = true;
                    try { i.Callback(); } catch (Exception e) { Debug.LogError(e); }
                    continue;
                }
                float local = t - i.At - i.Tween.mDelay;
                if (local < 0) continue;
                i.Tween.Goto(Math.Min(local, i.Tween.Duration));
                if (local >= i.Tween.Duration) { i.Done = true; TweenRunner.Finish(i.Tween); }
            }
        }
    }

    /// <summary>Advances every playing tween by Time.deltaTime once per frame (after Update).</summary>
    internal static class TweenRunner
    {
        static readonly List<Tween> sActive = new List<Tween>();

        /// <summary>New tweens play at once (the library's default), unless a Sequence adopts them.</summary>
        internal static void AutoPlay(Tween t) { t.mPlaying = true; sActive.Add(t); Hook(); }

        internal static void Adopt(Tween t) { t.mInSequence = true; t.mPlaying = false; sActive.Remove(t); }

        internal static void Play(Tween t)
        {
            if (t.mKilled || t.mInSequence || t.mComplete) return;
            t.mPlaying = true;
            if (!sActive.Contains(t)) sActive.Add(t);
            Hook();
        }

        /// <summary>For tests: drops every tween.</summary>
        internal static void Clear() { foreach (var t in sActive) t.mKilled = true; sActive.Clear(); }

        static void Hook() { EngineLoop.FrameTick -= Tick; EngineLoop.FrameTick += Tick; }

        static void Tick()
        {
            float dt = Time.deltaTime;
            foreach (var t in sActive.ToArray())
                if (t.mPlaying && !t.mKilled) Advance(t, dt);
            sActive.RemoveAll(t => t.mKilled);
        }

        static void Advance(Tween t, float dt)
        {
            t.mElapsed += dt;
            float local = t.mElapsed - t.mDelay;
            if (local < 0) return;
            if (t.TargetGone) { t.mKilled = true; return; }
            try { t.Goto(Math.Min(local, t.Duration)); }
            catch (Exception e)
            {
                // A target destroyed meanwhile drops the tween silently; anything else is reported.
                bool gone = t.TargetGone;
                t.mKilled = true;
                if (!gone) Debug.LogError(e);
                return;
            }
            if (!t.mKilled && local >= t.Duration) Finish(t);
        }

        /// <summary>Restarts the tween from its start; a killed one is left alone.</summary>
        internal static void Restart(Tween t)
        {
            if (t.mKilled || t.mInSequence) return;
            t.mElapsed = 0; t.mComplete = false;
            (t as Sequence)?.Rewind();
            Play(t);
        }

        /// <summary>Completes the tween (it is then killed, unless autoKill was turned off) and runs its onComplete.</summary>
        internal static void Finish(Tween t)
        {
            if (t.mKilled || t.mComplete) return;
            t.mComplete = true; t.mKilled = t.mAutoKill; t.mPlaying = false;
            try { t.onComplete?.Invoke(); } catch (Exception e) { Debug.LogError(e); }
        }
    }

    public static class DOTween
    {
        public static Sequence Sequence() => new Sequence();

        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration) =>
            new Tweener(null, duration, () => p => setter(startValue + (endValue - startValue) * p));
    }
}
