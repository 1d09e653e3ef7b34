/*
 * Inspector settings for LookFront, copied into the wrapped behaviour on every Update so changes
 * apply on the next frame. Unlike Face it takes no Target here, and targetAngular and slowAngular
 * map onto TargetRotation and SlowRotation.
 */
using RENRINO.SteeringBehaviour.Behaviour.Extend;
using RENRINO.SteeringBehaviour.Mono;

namespace RENRINO.SteeringBehaviour.SteeringBehaviour.Mono
{
    public class MonoLookFrontBehaviour : MonoSteerBehaviour<LookFront>
    {
        public float maxAngularAcceleration = 100;

        public float maxAngularSpeed = 100;

        public float targetAngular = 0.1f;

        public float slowAngular = 30f;

        public float angularAccelerationTime = 0.1f;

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
