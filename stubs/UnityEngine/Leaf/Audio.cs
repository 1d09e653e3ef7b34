// Stand-in for UnityEngine's AudioClip and AudioSource (engine not available here): no sound; a source "plays" for its clip's length in real time.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        internal const int Frequency = 44100;
        AudioClip() { }

        /// <summary>Seconds; a placeholder clip lasts 1 s (settable from a view/asset file).</summary>
        public float length { get; set; } = 1f;
        public int samples => (int)(length * Frequency);
    }

    public sealed class AudioSource : Behaviour
    {
        bool mPlaying, mPaused;
        float mTime;          // position when last rebased
        double mSince;        // real clock at that rebase
        float mPitch = 1f;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool mute { get; set; }
        public bool loop { get; set; }
        public float panStereo { get; set; }
        public float spatialBlend { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public float dopplerLevel { get; set; } = 1f;

        public float pitch { get => mPitch; set { Rebase(); mPitch = value; } }

        public bool isPlaying { get { Advance(); return mPlaying; } }

        /// <summary>Playback position in seconds; back to 0 when the clip ends by itself or is stopped.</summary>
        public float time { get { Advance(); return mTime; } set { Advance(); mTime = value < 0 ? 0 : value; mSince = Now; } }
        public int timeSamples { get => (int)(time * AudioClip.Frequency); set => time = (float)value / AudioClip.Frequency; }

        public void Play()
        {
            if (clip == null) return;
            Advance();
            if (mPlaying || mPaused) mTime = 0;
            mPlaying = true; mPaused = false; mSince = Now;
        }

        public void Pause() { if (!mPlaying) return; Advance(); if (!mPlaying) return; mPlaying = false; mPaused = true; }
        public void UnPause() { if (!mPaused) return; mPaused = false; mPlaying = true; mSince = Now; }
        public void Stop() { mPlaying = false; mPaused = false; mTime = 0; }

        static double Now => Time.realtimeSinceStartupAsDouble;

        void Rebase() { Advance(); mSince = Now; }

        void Advance()
        {
            if (!mPlaying) return;
            double now = Now;
            float t = mTime + (float)((now - mSince) * mPitch);
            mSince = now;
            float len = clip != null ? clip.length : 0f;
            if (t < len || (loop && len > 0)) mTime = len > 0 && t >= len ? t % len : t;
            else { mPlaying = false; mTime = 0; }
        }
    }
}
