using System.Numerics;
using RENRINO.SteeringBehaviour.Core;
using RENRINO.SteeringBehaviour.Interface;

namespace RENRINO.SteeringBehaviour.Behaviour
{
    /// <summary>
    /// The reverse of Seek: accelerates straight away from the target at full MaxAcceleration.
    /// </summary>
    public class Flee : Core.Behaviour
    {
        public IKinematicGet Target { get; set; }

        public float MaxAcceleration { get; set; } = 100;

        protected override void CalculateSteer(float dt, ref Steer steer)
        {
            if (Target == null)
            {
                return;
            }
            Vector3 direction = Character.Position - Target.Position;
            // Sitting on the target gives no direction, so no push.
            if (direction.LengthSquared() > 0)
            {
                steer.Acceleration = Vector3.Normalize(direction) * MaxAcceleration;
            }
        }
    }
}
