namespace RENRINO.SteeringBehaviour.Interface
{

    /// <summary>
    /// Display side of a character: it receives the pose the character pushes after each update.
    /// </summary>
    public interface IKinematicView : IKinematicSet
    {
    }

}
