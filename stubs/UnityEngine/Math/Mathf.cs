// Stand-in for UnityEngine's Mathf (engine not available here).
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float Deg2Rad = (float)(Math.PI / 180.0);
        public const float Rad2Deg = (float)(180.0 / Math.PI);

        public static float Abs(float f) => Math.Abs(f);
        public static float Min(float a, float b) => a < b ? a : b;

        /// <summary>Linear interpolation with t clamped to 0..1.</summary>
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);

        /// <summary>Shortest signed difference target - current in degrees, in (-180, 180].</summary>
        public static float DeltaAngle(float current, float target)
        {
            float d = target - current;
            d = Math.Clamp(d - (float)Math.Floor(d / 360f) * 360f, 0f, 360f);
            return d > 180f ? d - 360f : d;
        }
    }
}
