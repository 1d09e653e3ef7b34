/*
 * Owns a KinematicCharacter. Awake attaches it to the MonoKinematicView on the same object and
 * seeds its position from the transform. Each frame pushes maxSpeed in and advances the character
 * by the frame's delta time.
 */
using RENRINO.SteeringBehaviour.Core;
using RENRINO.SteeringBehaviour.Mono;
using UnityEngine;

namespace RENRINO.SteeringBehaviour.SteeringBehaviour.Mono
{
    [RequireComponent(typeof(MonoKinematicView))]
    public class MonoKinematic : MonoBehaviour
    {
        public float maxSpeed = 1;

        /// <summary>
        /// Created together with the component, before any Awake runs, so MonoSteerBehaviour can
        /// read it during its own Awake.
        /// </summary>
        public KinematicCharacter Character { get; } = new KinematicCharacter();

        public void Awake()
        {
            Character.View = GetComponent<MonoKinematicView>();
            Character.Position = new System.Numerics.Vector3(transform.position.x, transform.position.y, transform.position.z);
        }

        public void Update()
        {
            // Set before advancing, so an inspector change applies in the same frame.
            Character.MaxSpeed = maxSpeed;
            Character.Update(Time.deltaTime);
        }

        public void OnDestroy()
        {
            Character.View = null;
        }
    }
}
