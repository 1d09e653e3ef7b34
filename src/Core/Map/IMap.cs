/*
 * Converts a grid id into world position and rotation, or local position.
 */
using UnityEngine;

namespace Core.Map
{
    interface IMap
    {
        public Vector3 GetGridWorldPosition(int id);
        public Quaternion GetGridWorldRotation(int id);
        public Vector3 GetGridLocalPosition(int id);
    }
}
