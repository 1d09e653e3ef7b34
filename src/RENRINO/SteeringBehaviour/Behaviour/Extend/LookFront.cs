using System.Numerics;
using RENRINO.SteeringBehaviour.Core;

namespace RENRINO.SteeringBehaviour.Behaviour.Extend
{
    /// <summary>
    /// Align that turns the character to face where it is moving; Target is not used.
    /// </summary>
    public class LookFront : Align
    {
        protected override void CalculateSteer(float dt, ref Steer steer)
        {
            // Only the XY plane counts for the heading.
            Vector3 velocity = Character.Velocity;
            velocity.Z = 0;
            // Standing still gives no front, so the current heading is held.
            float rotation = KinematicHelper.IsStop(velocity) ? Character.Rotation : velocity.ToAngle();
            steer.AngularAcceleration = GetAngularAcceleration(rotation);
        }
    }
}
