using System.Numerics;
using RENRINO.SteeringBehaviour.Core;
using RENRINO.SteeringBehaviour.Interface;

namespace RENRINO.SteeringBehaviour.Behaviour
{
    /// <summary>
    /// Accelerates straight at the target at full MaxAcceleration; it never slows down, so it
    /// overshoots and swings about the target.
    /// </summary>
    public class Seek : Core.Behaviour
    {
        public IKinematicGet Target { get; set; }

        public float MaxAcceleration { get; set; } = 100;

        /// <summary>
        /// Where to accelerate: from the character to the target.
        /// </summary>
        protected virtual Vector3 Direction => Target.Position - Character.Position;

        protected override void CalculateSteer(float dt, ref Steer steer)
        {
            if (Target == null)
            {
                return;
            }
            Vector3 direction = Direction;
            // Sitting on the target gives no direction, so no push.
            if (direction.LengthSquared() > 0)
            {
                steer.Acceleration = Vector3.Normalize(direction) * MaxAcceleration;
            }
        }
    }
}
