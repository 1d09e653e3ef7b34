/*
 * Write-only counterpart of the kinematic getters, using the same System.Numerics vector type.
 */
using System.Numerics;

namespace RENRINO.SteeringBehaviour.Interface
{

    public interface IKinematicSet : IKinematic
    {
        Vector3 Position { set; }
        float Rotation { set; }

        Vector3 Velocity { set; }
        float AngularVelocity { set; }
    }

}
