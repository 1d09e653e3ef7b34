/*
 * While the left mouse button is held, this steers the character toward the cursor at its maximum
 * speed. Once the button is released, it brakes the character to a stop. The base Behaviour clears
 * the Steer before each CalculateSteer, so a branch that writes nothing leaves the acceleration
 * cleared.
 */
using RENRINO.SteeringBehaviour.Core;
using UnityEngine;
using Vector2 = UnityEngine.Vector2;

namespace RENRINO.SteeringBehaviour
{
    public class Control : Core.Behaviour
    {
        internal Transform Transform { get; set; }

        internal float MaxAcceleration { get; set; } = 100;

        internal float TimeToTarget { get; set; } = 0.2f;

        protected override void CalculateSteer(float dt, ref Steer steer)
        {
            if (Input.GetMouseButton(0))
            {
                // The cast throws if Transform's parent is not a RectTransform. The null camera
                // maps the mouse position as on a Screen Space Overlay canvas.
                RectTransformUtility.ScreenPointToWorldPointInRectangle((RectTransform)Transform.parent,Input.mousePosition, null, out var targetWorldPoint);
                Vector3 current = Transform.position;
                Vector3 dir =  (targetWorldPoint-current).normalized;
                System.Numerics.Vector3 targetVelocity = Character.MaxSpeed * new System.Numerics.Vector3(dir.x, dir.y, dir.z);
                // This is the acceleration that reaches the target velocity within TimeToTarget.
                // From rest, with MaxSpeed 100 along X and TimeToTarget 0.2, it is 500 along X
                // before FormatAcceleration applies MaxAcceleration.
                steer.Acceleration = KinematicHelper.FormatAcceleration((targetVelocity - Character.Velocity) / TimeToTarget, MaxAcceleration);
            }
            else
            {
                if (!KinematicHelper.IsStop(Character.Velocity))
                {
                    // Brakes over TimeToTarget. Unlike the mouse branch, this value does not go
                    // through FormatAcceleration.
                    steer.Acceleration = -Character.Velocity / TimeToTarget;
                }
            }
        }
    }
}
