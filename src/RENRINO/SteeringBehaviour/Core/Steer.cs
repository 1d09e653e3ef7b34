using System.Numerics;
using RENRINO.SteeringBehaviour.Interface;

namespace RENRINO.SteeringBehaviour.Core
{
    /// <summary>
    /// Value type, so each behaviour keeps its own buffer and hands it on by ref; a boxed copy is
    /// what GetSteer returns.
    /// </summary>
    public struct Steer : ISteer
    {
        public static Steer Zero => new Steer();

        public Vector3 Acceleration { get; set; }

        public float AngularAcceleration { get; set; }

        public void Clear()
        {
            Acceleration = Vector3.Zero;
            AngularAcceleration = 0;
        }

        /// <summary>
        /// Steers are blended by adding them; a null steer adds nothing.
        /// </summary>
        public void Combine(ISteer other)
        {
            if (other == null)
            {
                return;
            }
            Acceleration += other.Acceleration;
            AngularAcceleration += other.AngularAcceleration;
        }
    }
}
