using System.Collections.Generic;
using System.Numerics;
using RENRINO.SteeringBehaviour.Interface;

namespace RENRINO.SteeringBehaviour.Core
{
    /// <summary>
    /// Kinematic moved by the summed steers of its behaviours; each Update integrates one step and
    /// pushes the result to the View.
    /// </summary>
    public class KinematicCharacter : Kinematic, IKinematicCharacter
    {
        private readonly List<IBehaviour> mBehaviourList = new List<IBehaviour>();

        private Steer mSteer;

        public IKinematicView View { get; set; }

        /// <summary>
        /// The steer combined in the last Update, as a copy.
        /// </summary>
        public ISteer Steer => mSteer;

        /// <summary>
        /// Cap on the length of Velocity; 0 until set, which keeps the character in place.
        /// </summary>
        public float MaxSpeed { get; set; }

        public void Update(float dt)
        {
            mSteer.Clear();
            for (int i = 0; i < mBehaviourList.Count; i++)
            {
                mSteer.Combine(mBehaviourList[i].GetSteer(dt));
            }

            // Velocity changes first and then moves the position (semi-implicit Euler).
            Vector3 velocity = Velocity + mSteer.Acceleration * dt;
            float speed = velocity.Length();
            if (speed > MaxSpeed)
            {
                velocity = speed > 0 ? velocity * (MaxSpeed / speed) : Vector3.Zero;
            }
            // With nothing pushing it, a crawl below the stop speed settles to rest.
            if (mSteer.Acceleration == Vector3.Zero && KinematicHelper.IsStop(velocity))
            {
                velocity = Vector3.Zero;
            }
            Velocity = velocity;
            AngularVelocity += mSteer.AngularAcceleration * dt;

            // The delta fields hold this step's displacement and turn, e.g. for scrolling a
            // background against the motion.
            deltaVelocity = Velocity * dt;
            deltaAngularVelocity = AngularVelocity * dt;
            Position += deltaVelocity;
            // Degrees, kept in [0, 360).
            float rotation = (Rotation + deltaAngularVelocity) % 360;
            Rotation = rotation < 0 ? rotation + 360 : rotation;

            if (View != null)
            {
                View.Position = Position;
                View.Rotation = Rotation;
                View.Velocity = Velocity;
                View.AngularVelocity = AngularVelocity;
            }
        }

        /// <summary>
        /// Adding a behaviour that is already attached does nothing.
        /// </summary>
        public void AddBehaviour<TBehaviour>(TBehaviour behaviour) where TBehaviour : IBehaviour
        {
            if (behaviour != null && !mBehaviourList.Contains(behaviour))
            {
                mBehaviourList.Add(behaviour);
            }
        }

        public void RemoveBehaviour<TBehaviour>(TBehaviour behaviour) where TBehaviour : IBehaviour
        {
            if (behaviour != null)
            {
                mBehaviourList.Remove(behaviour);
            }
        }
    }
}
