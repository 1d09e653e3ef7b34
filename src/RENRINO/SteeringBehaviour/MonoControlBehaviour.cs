/*
 * Wraps the mouse-driven Control. At Awake it hands over this transform so Control can find the
 * parent RectTransform. It refreshes MaxAcceleration each frame and clears the transform on
 * destroy.
 */
using RENRINO.SteeringBehaviour.Mono;

namespace RENRINO.SteeringBehaviour
{
    [UnityEngine.DisallowMultipleComponent]
    public class MonoControlBehaviour : MonoSteerBehaviour<Control>
    {
        public float maxAcceleration = 1;

        protected override void DoAwake()
        {
            Behaviour.Transform = transform;
        }

        protected override void DoDestroy()
        {
            Behaviour.Transform = null;
        }

        protected override void DoUpdate()
        {
            Behaviour.MaxAcceleration = maxAcceleration;
        }
    }
}
