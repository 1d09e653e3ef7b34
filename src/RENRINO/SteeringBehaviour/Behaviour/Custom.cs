using System.Numerics;
using RENRINO.SteeringBehaviour.Core;

namespace RENRINO.SteeringBehaviour.Behaviour
{
    /// <summary>
    /// Steers along a direction given from outside, such as a joystick, at up to the character's
    /// MaxSpeed; a zero direction brakes to a stop.
    /// </summary>
    public class Custom : Core.Behaviour
    {
        /// <summary>
        /// A length below 1 (the joystick's power) scales MaxSpeed down; a longer one counts as 1.
        /// A zero or NaN vector means no input.
        /// </summary>
        public Vector3 Direction { get; set; }

        internal float MaxAcceleration { get; set; } = 100;

        internal float TimeToTarget { get; set; } = 0.2f;

        protected override void CalculateSteer(float dt, ref Steer steer)
        {
            float length = Direction.Length();
            // Written so that NaN also takes the braking branch.
            if (length > 0)
            {
                Vector3 targetVelocity = Character.MaxSpeed / System.Math.Max(length, 1) * Direction;
                steer.Acceleration = KinematicHelper.FormatAcceleration((targetVelocity - Character.Velocity) / TimeToTarget, MaxAcceleration);
            }
            else if (!KinematicHelper.IsStop(Character.Velocity))
            {
                // As in Control, braking is not capped by MaxAcceleration.
                steer.Acceleration = -Character.Velocity / TimeToTarget;
            }
        }
    }
}
