using System.Numerics;

namespace RENRINO.SteeringBehaviour.Core
{
    public static class KinematicHelper
    {
        /// <summary>
        /// Speeds below this count as standing still.
        /// </summary>
        private const float StopSpeed = 0.01f;

        /// <summary>
        /// Keeps the direction and shortens the vector to maxAcceleration when it is longer.
        /// Example: (30, 40, 0) with a cap of 10 gives (6, 8, 0).
        /// </summary>
        public static Vector3 FormatAcceleration(Vector3 acceleration, float maxAcceleration)
        {
            float length = acceleration.Length();
            if (length > maxAcceleration && length > 0)
            {
                return acceleration * (maxAcceleration / length);
            }
            return acceleration;
        }

        public static bool IsStop(Vector3 velocity)
        {
            return velocity.LengthSquared() < StopSpeed * StopSpeed;
        }
    }
}
