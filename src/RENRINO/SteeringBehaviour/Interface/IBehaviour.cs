/*
 * A steering behaviour has a name and a bound character, and yields a steer for each time step.
 */
namespace RENRINO.SteeringBehaviour.Interface
{

    public interface IBehaviour
    {
        string Name { get; }
        IKinematicCharacter Character { get; set; }

        ISteer GetSteer(float dt);
    }

}
