/*
 * Holds position, rotation, velocity and angular velocity behind the read and write interfaces;
 * CopyFrom takes those four values from another source.
 */
using System.Numerics;
using RENRINO.SteeringBehaviour.Interface;

namespace RENRINO.SteeringBehaviour.Core
{
    public class Kinematic : IKinematicGet, IKinematicSet
    {
        public virtual Vector3 Position { get; set; }

        public virtual float Rotation { get; set; }

        public virtual Vector3 Velocity { get; set; }

        public virtual float AngularVelocity { get; set; }

        /// <summary>
        /// Writable only inside this assembly.
        /// </summary>
        public Vector3 deltaVelocity { get; internal set; }

        public float deltaAngularVelocity { get; internal set; }

        /// <summary>
        /// The two delta values are not copied and keep whatever they held before.
        /// </summary>
        internal void CopyFrom(IKinematicGet kinematic)
        {
            Position = kinematic.Position;
            Rotation = kinematic.Rotation;
            Velocity = kinematic.Velocity;
            AngularVelocity = kinematic.AngularVelocity;
        }
    }
}
