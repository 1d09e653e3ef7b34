namespace RENRINO.SteeringBehaviour.Interface
{

    /// <summary>
    /// Marker shared by every kinematic: readers, writers, views and characters.
    /// </summary>
    public interface IKinematic
    {
    }

}
