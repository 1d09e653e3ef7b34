using System.Numerics;

namespace RENRINO.SteeringBehaviour.Behaviour
{
    /// <summary>
    /// The reverse of Seek: accelerates straight away from the target at full MaxAcceleration.
    /// </summary>
    public class Flee : Seek
    {
        protected override Vector3 Direction => Character.Position - Target.Position;
    }
}
