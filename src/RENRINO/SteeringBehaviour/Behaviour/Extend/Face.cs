using System.Numerics;
using RENRINO.SteeringBehaviour.Core;

namespace RENRINO.SteeringBehaviour.Behaviour.Extend
{
    /// <summary>
    /// Align that turns toward the target's position instead of matching its rotation.
    /// </summary>
    public class Face : Align
    {
        protected override void CalculateSteer(float dt, ref Steer steer)
        {
            if (Target == null)
            {
                return;
            }
            // Only the XY plane counts for the heading.
            Vector3 direction = Target.Position - Character.Position;
            direction.Z = 0;
            // On top of the target there is nothing to face, so the current heading is held.
            float rotation = direction.LengthSquared() > 0 ? direction.ToAngle() : Character.Rotation;
            steer.AngularAcceleration = GetAngularAcceleration(rotation);
        }
    }
}
