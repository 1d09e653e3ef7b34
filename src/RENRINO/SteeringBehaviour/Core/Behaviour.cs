/*
 * Base for steering behaviours. GetSteer clears one reused Steer, lets the subclass fill it
 * through CalculateSteer, and returns it. Assigning Character registers the behaviour with that
 * character, and assigning null removes it from the current one.
 */
using RENRINO.SteeringBehaviour.Interface;
using System.Numerics;

namespace RENRINO.SteeringBehaviour.Core
{
    public abstract class Behaviour : IBehaviour
    {
        private Steer Steer = Steer.Zero;

        public string Name => GetType().Name;

        private IKinematicCharacter mCharacter;
        public IKinematicCharacter Character
        {
            get => mCharacter;
            set
            {
                // Null detaches from the character held so far; a non-null value calls
                // AddBehaviour on the new one.
                if (value == null)
                {
                    mCharacter?.RemoveBehaviour(this);
                }
                else
                {
                    value.AddBehaviour(this);
                }
                mCharacter = value;
            }
        }
        public ISteer GetSteer(float dt)
        {
            // Clearing first means any value a subclass leaves unset comes out cleared instead of
            // carrying over from the previous call.
            Steer.Clear();
            CalculateSteer(dt, ref Steer);
            return Steer;
        }

        protected abstract void CalculateSteer(float dt, ref Steer steer);
    }
}
