/*
 * Steering output: linear and angular acceleration, which can be cleared or merged with another
 * steer.
 */
using System.Numerics;

namespace RENRINO.SteeringBehaviour.Interface
{

    public interface ISteer
    {
        Vector3 Acceleration { get; }
        float AngularAcceleration { get; }
        void Clear();
        void Combine(ISteer other);
    }

}
