// Stand-in for DOTween's extension methods (ShortcutExtensions, DOTweenModuleUI, TweenExtensions, TweenSettingsExtensions) (library not available here).
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// Every tween here moves linearly, because the progress p from 0 to 1 is used unchanged.
        /// DOTween instead passes progress through an ease, OutQuad by default, unless SetEase
        /// picks another, so eased and linear motion give different in-between values for the same
        /// duration.
        /// </summary>
        static float Lerp(float a, float b, float p) => a + (b - a) * p;
        static float Snap(float v, bool snapping) => snapping ? (float)Math.Round(v) : v;

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            new Tweener(target, duration, () =>
            {
                var s = target.position;
                return p => target.position = new Vector3(Snap(Lerp(s.x, endValue.x, p), snapping), Snap(Lerp(s.y, endValue.y, p), snapping), Snap(Lerp(s.z, endValue.z, p), snapping));
            });

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            new Tweener(target, duration, () =>
            {
                float s = target.position.y;
                return p => { var v = target.position; target.position = new Vector3(v.x, Snap(Lerp(s, endValue, p), snapping), v.z); };
            });

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) =>
            new Tweener(target, duration, () =>
            {
                float s = target.localPosition.x;
                return p => { var v = target.localPosition; target.localPosition = new Vector3(Snap(Lerp(s, endValue, p), snapping), v.y, v.z); };
            });

        public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration) =>
            new Tweener(target, duration, () =>
            {
                var s = target.rotation;
                return p => target.rotation = p >= 1f ? endValue : Quaternion.Lerp(s, endValue, p);
            });

        /// <summary>Moves at constant speed along the straight segments from the current position through the waypoints.</summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null) =>
            new Tweener(target, duration, () =>
            {
                var pts = new Vector3[path.Length + 1];
                pts[0] = target.position;
                Array.Copy(path, 0, pts, 1, path.Length);
                var cum = new float[pts.Length];
                for (int i = 1; i < pts.Length; i++)
                {
                    float dx = pts[i].x - pts[i - 1].x, dy = pts[i].y - pts[i - 1].y, dz = pts[i].z - pts[i - 1].z;
                    cum[i] = cum[i - 1] + (float)Math.Sqrt(dx * dx + dy * dy + dz * dz);
                }
                float total = cum[cum.Length - 1];
                return p =>
                {
                    if (pts.Length == 1) return;
                    float d = p * total;
                    int k = 1;
                    while (k < pts.Length - 1 && cum[k] < d) k++;
                    float seg = cum[k] - cum[k - 1];
                    float f = p >= 1f ? 1f : seg > 0 ? (d - cum[k - 1]) / seg : 1f;
                    var a = pts[k - 1]; var b = pts[k];
                    target.position = new Vector3(Lerp(a.x, b.x, f), Lerp(a.y, b.y, f), Lerp(a.z, b.z, f));
                };
            });

        /// <summary>Fades the material's colour alpha.</summary>
        public static Tweener DOFade(this Material target, float endValue, float duration) =>
            new Tweener(target, duration, () =>
            {
                float s = target.color.a;
                return p => { var c = target.color; target.color = new Color(c.r, c.g, c.b, Lerp(s, endValue, p)); };
            });
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            new Tweener(target, duration, () =>
            {
                float s = target.alpha;
                return p => target.alpha = s + (endValue - s) * p;
            });

        public static Tweener DOFillAmount(this Image target, float endValue, float duration) =>
            new Tweener(target, duration, () =>
            {
                float s = target.fillAmount;
                return p => target.fillAmount = s + (endValue - s) * p;
            });
    }

    public static class TweenExtensions
    {
        /// <summary>Plays a paused tween; a completed (killed) one or one inside a Sequence is left alone.</summary>
        public static T Play<T>(this T t) where T : Tween { if (t != null) TweenRunner.Play(t); return t; }
        public static T Pause<T>(this T t) where T : Tween { if (t != null) t.mPlaying = false; return t; }
        /// <summary>Kills the tween: it stops where it is and is dropped, without its onComplete.</summary>
        public static void Kill(this Tween t) { if (t != null) { t.mKilled = true; t.mPlaying = false; } }
        /// <summary>Rewinds and plays from the start; a killed tween is left alone.</summary>
        public static void Restart(this Tween t) { if (t != null) TweenRunner.Restart(t); }
    }

    public static class TweenSettingsExtensions
    {
        public static Sequence Append(this Sequence s, Tween t) { s.Add(t, false); return s; }
        /// <summary>Starts with the item added last (runs in parallel with it).</summary>
        public static Sequence Join(this Sequence s, Tween t) { s.Add(t, true); return s; }
        public static Sequence AppendInterval(this Sequence s, float interval) { s.AddInterval(interval); return s; }
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) { s.AddCallback(callback); return s; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.mDelay = delay; return t; }
        /// <summary>Off: a completed tween is kept (paused at its end) so that it can be restarted.</summary>
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween { t.mAutoKill = autoKillOnCompletion; return t; }
    }
}
