/*
 * Converts between degrees and radians, and between an angle and a unit direction in the XY plane
 * with Z left at zero.
 */
using System;
using System.Numerics;

namespace RENRINO.SteeringBehaviour.Core
{
    public static class DecimalExtension
    {
        public static Vector3 ToVector3(this float angle)
        {
            double r = angle.ToRadian();
            return new Vector3((float)Math.Cos(r), (float)Math.Sin(r), 0);
        }

        public static float ToRadian(this float angle)
        {
            return (float)((double)angle).ToRadian();
        }

        /// <summary>
        /// The remainder first brings the angle inside ±360, and the result then lies in [-π, π].
        /// For example, 270 becomes 3π/2 - 2π = -π/2, and -270 becomes π/2.
        /// </summary>
        public static double ToRadian(this double angle)
        {
            angle %= 360;
            double absAngle = Math.Abs(angle);
            double radian = angle * Math.PI / 180;
            radian = absAngle <= 180 ? radian : radian - Math.Sign(angle) * 2 * Math.PI;
            return radian;
        }

        /// <summary>
        /// Acos gives 0 to π, and a negative Y mirrors it to 2π minus that. So (0, -1, 0) yields
        /// 270, and results run from 0 up to 360 degrees. A zero vector normalizes to NaN.
        /// </summary>
        public static float ToAngle(this Vector3 direction)
        {
            direction = Vector3.Normalize(direction);
            double radian = Math.Acos(Vector3.Dot(direction, Vector3.UnitX));
            radian = direction.Y >= 0 ? radian : (2 * Math.PI - radian);
            return radian.ToAngle();
        }

        public static float ToAngle(this float radian)
        {
            return ((double)radian).ToAngle();
        }

        /// <summary>
        /// No wrapping is done here, so 3π gives 540.
        /// </summary>
        public static float ToAngle(this double radian)
        {
            return (float)(radian * 180 / Math.PI);
        }
    }
}
