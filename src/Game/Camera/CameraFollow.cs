/*
 * Moves the camera's x and y to a given position while keeping its current z, so its depth does
 * not change.
 */
using UnityEngine;

namespace Game.Camera
{
    [RequireComponent(typeof(UnityEngine.Camera))]
    public class CameraFollow:MonoBehaviour
    {
        private  Vector2 mCurPosition = Vector2.zero;
        
        public  void DoMove(Vector3 position)
        {
            transform.position = new Vector3(position.x,position.y,transform.position.z);
        }
    }
}
