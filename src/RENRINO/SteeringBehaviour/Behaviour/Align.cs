using System;
using RENRINO.SteeringBehaviour.Core;
using RENRINO.SteeringBehaviour.Interface;

namespace RENRINO.SteeringBehaviour.Behaviour
{
    /// <summary>
    /// Turns the character to the target's rotation by the shorter way, slowing inside
    /// SlowRotation and stopping inside TargetRotation. Angles are degrees.
    /// </summary>
    public class Align : Core.Behaviour
    {
        public IKinematicGet Target { get; set; }

        public float MaxAngularAcceleration { get; set; } = 100;

        public float MaxAngularSpeed { get; set; } = 100;

        /// <summary>
        /// Angle within which the character counts as aligned and stops turning.
        /// </summary>
        public float TargetRotation { get; set; } = 0.1f;

        /// <summary>
        /// Angle within which the turn slows down.
        /// </summary>
        public float SlowRotation { get; set; } = 30;

        /// <summary>
        /// Time to reach the wanted angular speed; a divisor, so keep it above zero.
        /// </summary>
        public float AngularAccelerationTime { get; set; } = 0.1f;

        protected override void CalculateSteer(float dt, ref Steer steer)
        {
            if (Target == null)
            {
                return;
            }
            steer.AngularAcceleration = GetAngularAcceleration(Target.Rotation);
        }

        /// <summary>
        /// Angular acceleration that turns the character toward rotation (degrees).
        /// </summary>
        protected float GetAngularAcceleration(float rotation)
        {
            // Signed shortest turn in (-180, 180]. Example: from 350 to 10 gives +20.
            float turn = (rotation - Character.Rotation) % 360;
            if (turn > 180)
            {
                turn -= 360;
            }
            else if (turn <= -180)
            {
                turn += 360;
            }
            float turnSize = Math.Abs(turn);
            float targetAngularSpeed;
            if (turnSize < TargetRotation)
            {
                targetAngularSpeed = 0;
            }
            else if (turnSize > SlowRotation)
            {
                targetAngularSpeed = MaxAngularSpeed;
            }
            else
            {
                targetAngularSpeed = MaxAngularSpeed * turnSize / SlowRotation;
            }
            targetAngularSpeed *= Math.Sign(turn);
            float angularAcceleration = (targetAngularSpeed - Character.AngularVelocity) / AngularAccelerationTime;
            return Math.Clamp(angularAcceleration, -MaxAngularAcceleration, MaxAngularAcceleration);
        }
    }
}
