using System;
using System.Numerics;
using RENRINO.SteeringBehaviour.Core;
using RENRINO.SteeringBehaviour.Interface;

namespace RENRINO.SteeringBehaviour.Behaviour
{
    /// <summary>
    /// Moves to the target at full speed, slows down linearly inside SlowRadius and brakes to a
    /// stop inside TargetRadius.
    /// </summary>
    public class Arrive : Core.Behaviour
    {
        public IKinematicGet Target { get; set; }

        public float MaxAcceleration { get; set; } = 100;

        /// <summary>
        /// The character's own MaxSpeed caps this too, so by default the character's speed is used.
        /// </summary>
        public float MaxSpeed { get; set; } = float.MaxValue;

        public float TargetRadius { get; set; } = 1;

        public float SlowRadius { get; set; } = 75;

        /// <summary>
        /// Time to reach the wanted velocity; a divisor, so keep it above zero.
        /// </summary>
        public float AccelerationTime { get; set; } = 0.1f;

        protected override void CalculateSteer(float dt, ref Steer steer)
        {
            if (Target == null)
            {
                return;
            }
            Vector3 direction = Target.Position - Character.Position;
            float distance = direction.Length();
            float maxSpeed = Math.Min(MaxSpeed, Character.MaxSpeed);
            float targetSpeed;
            if (distance < TargetRadius)
            {
                // Arrived: brake, and once stopped push no more.
                if (KinematicHelper.IsStop(Character.Velocity))
                {
                    return;
                }
                targetSpeed = 0;
            }
            else if (distance > SlowRadius)
            {
                targetSpeed = maxSpeed;
            }
            else
            {
                // Example: max speed 300, slow radius 3500, 1750 away gives 150.
                targetSpeed = maxSpeed * distance / SlowRadius;
            }
            Vector3 targetVelocity = distance > 0 ? direction * (targetSpeed / distance) : Vector3.Zero;
            steer.Acceleration = KinematicHelper.FormatAcceleration((targetVelocity - Character.Velocity) / AccelerationTime, MaxAcceleration);
        }
    }
}
