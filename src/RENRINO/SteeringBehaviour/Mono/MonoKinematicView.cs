/*
 * Writes a character's state onto this GameObject's transform. Position converts from
 * System.Numerics to Unity's vector, and Rotation is taken as degrees about the Z axis. Velocity
 * and AngularVelocity only store values and never touch the transform.
 */
using RENRINO.SteeringBehaviour.Interface;
using System.Numerics;
using UnityEngine;
using Vector3 = System.Numerics.Vector3;

namespace RENRINO.SteeringBehaviour.Mono
{
    [DisallowMultipleComponent]
    public class MonoKinematicView : MonoBehaviour, IKinematicView
    {
        public Vector3 Position { set => transform.position = ChangeVector3(value); }

        /// <summary>
        /// A value of 90 gives a quarter turn about Vector3.forward.
        /// </summary>
        public float Rotation { set => transform.rotation = UnityEngine.Quaternion.AngleAxis(value, UnityEngine.Vector3.forward); }

        public Vector3 Velocity { get; set; }

        public float AngularVelocity { get; set; }

        private static UnityEngine.Vector3 ChangeVector3(Vector3 vector)
        {
            return new UnityEngine.Vector3(vector.X, vector.Y, vector.Z);
        }
    }
}
