/*
 * Read-only kinematic state; vectors are System.Numerics types, and rotation is a single float.
 */
using System.Numerics;

namespace RENRINO.SteeringBehaviour.Interface
{

    public interface IKinematicGet : IKinematic
    {
        Vector3 Position { get; }
        float Rotation { get; }

        Vector3 Velocity { get; }
        float AngularVelocity { get; }
    }

}
