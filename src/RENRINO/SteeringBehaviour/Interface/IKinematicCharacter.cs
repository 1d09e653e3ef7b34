/*
 * A steered character: kinematic state, a settable view, its current steer and a speed cap,
 * updated per time step, with behaviours added or removed through a generic type parameter.
 */
namespace RENRINO.SteeringBehaviour.Interface
{

    public interface IKinematicCharacter : IKinematicGet, IKinematic
    {
        IKinematicView View { get; set; }

        ISteer Steer { get; }
        float MaxSpeed { get; set; }

        void Update(float dt);
        void AddBehaviour<TBehaviour>(TBehaviour behaviour) where TBehaviour : IBehaviour;
        void RemoveBehaviour<TBehaviour>(TBehaviour behaviour) where TBehaviour : IBehaviour;
    }

}
