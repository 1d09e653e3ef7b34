using UnityEngine;

namespace Bullet
{
    public class BulletView : MonoBehaviour
    {
        /// <summary>
        /// Sets the world position.
        /// </summary>
        public void DoMove(Vector3 position)
        {
            transform.position = position;
        }

        public void DoRotation(Quaternion rotation)
        {
            transform.rotation = rotation;
        }
    }
}
