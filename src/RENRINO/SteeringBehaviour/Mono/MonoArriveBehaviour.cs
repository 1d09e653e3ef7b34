/*
 * Inspector settings for Arrive, copied into the wrapped behaviour on every Update so that changes
 * apply from the next frame onward.
 */
using System.Numerics;
using RENRINO.SteeringBehaviour.Interface;

namespace RENRINO.SteeringBehaviour.Mono
{
    public class MonoArriveBehaviour : MonoSteerBehaviour<Behaviour.Arrive>
    {
        public float maxAcceleration = 100;

        public float maxSpeed = 100;

        public float targetRadius = 1f;

        public float slowRadius = 75;

        public float accelerationTime = 0.1f;

        /// <summary>
        /// Reads and writes the behaviour's Target directly, outside the per-frame copy.
        /// </summary>
        public IKinematicGet Target { get => Behaviour.Target; set => Behaviour.Target = value; }

        protected override void DoUpdate()
        {
            Behaviour.MaxAcceleration = maxAcceleration;
            Behaviour.MaxSpeed = maxSpeed;
            Behaviour.TargetRadius = targetRadius;
            Behaviour.SlowRadius = slowRadius;
            Behaviour.AccelerationTime = accelerationTime;
        }
    }
}
