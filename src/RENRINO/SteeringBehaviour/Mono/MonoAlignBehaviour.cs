/*
 * Unity component that exposes Align settings in the inspector and copies them into the wrapped
 * behaviour on every Update, so edits take effect on the next frame. targetAngular feeds
 * TargetRotation and slowAngular feeds SlowRotation.
 */
using System.Numerics;
using RENRINO.SteeringBehaviour.Interface;

namespace RENRINO.SteeringBehaviour.Mono
{
    public class MonoAlignBehaviour : MonoSteerBehaviour<Behaviour.Align>
    {
        public float maxAngularAcceleration = 100;

        public float maxAngularSpeed = 100;

        public float targetAngular = 0.1f;

        public float slowAngular = 30f;

        public float angularAccelerationTime = 0.1f;

        /// <summary>
        /// Passes straight through to the behaviour, not through the per-frame copy in DoUpdate.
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
