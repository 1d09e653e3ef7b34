/*
 * Inspector settings for Face, copied into the wrapped behaviour on every Update so edits apply on
 * the next frame. The angular fields map onto MaxAngularAcceleration, MaxAngularSpeed,
 * TargetRotation, SlowRotation and AngularAccelerationTime.
 */
using System.Numerics;
using RENRINO.SteeringBehaviour.Behaviour.Extend;
using RENRINO.SteeringBehaviour.Interface;
using RENRINO.SteeringBehaviour.Mono;

namespace RENRINO.SteeringBehaviour.SteeringBehaviour.Mono
{
    public class MonoFaceBehaviour : MonoSteerBehaviour<Face>
    {
        public float maxAngularAcceleration = 100;

        public float maxAngularSpeed = 100;

        public float targetAngular = 0.1f;

        public float slowAngular = 30f;

        public float angularAccelerationTime = 0.1f;

        /// <summary>
        /// Goes straight to the behaviour's Target, not through the per-frame copy.
        /// </summary>
        public IKinematicGet Target { get => Behaviour.Target; set => Behaviour.Target = value; }

        protected override void DoUpdate()
        {
            Behaviour.MaxAngularAcceleration = maxAngularAcceleration;
            Behaviour.MaxAngularSpeed = maxAngularSpeed;
            Behaviour.TargetRotation = targetAngular;
            Behaviour.SlowRotation = slowAngular;
            Behaviour.AngularAccelerationTime = angularAccelerationTime;
        }
    }
}
