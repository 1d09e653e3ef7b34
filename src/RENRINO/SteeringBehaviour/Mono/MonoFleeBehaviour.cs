/*
 * Exposes Flee's maximum acceleration in the inspector and copies it in each frame; Target goes
 * directly to the behaviour.
 */
using System.Numerics;
using RENRINO.SteeringBehaviour.Interface;

namespace RENRINO.SteeringBehaviour.Mono
{
    public class MonoFleeBehaviour : MonoSteerBehaviour<Behaviour.Flee>
    {
        public float maxAcceleration = 100;

        public IKinematicGet Target { get => Behaviour.Target; set => Behaviour.Target = value; }

        protected override void DoUpdate()
        {
            Behaviour.MaxAcceleration = maxAcceleration;
        }
    }
}
