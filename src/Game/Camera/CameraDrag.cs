/*
 * Moves the camera in response to drag deltas while keeping it inside a rectangle around a
 * reference position. Awake sets the rectangle's half-extent; ResetLimitDragSize sets its centre
 * and orientation; DoDrag converts the drag into the rotated frame, clamps each axis and converts
 * back.
 */
using UnityEngine;

namespace Game.Camera
{
    [RequireComponent(typeof(UnityEngine.Camera))]
    public class CameraDrag:MonoBehaviour
    {
        private Vector2 mMinLimitDragCameraOffsetPos = Vector2.zero;
        private Vector2 mMaxLimitDragCameraOffsetPos = Vector2.zero;
        private Vector2 mCurPosition = Vector2.zero;
        private Quaternion mCurRotation = Quaternion.identity;

        private UnityEngine.Camera mCamera;

        /// <summary>
        /// Fetches the required Camera component on first access and caches it.
        /// </summary>
        public UnityEngine.Camera Camera => mCamera ?? (mCamera = transform.GetComponent<UnityEngine.Camera>());

        private void Awake()
        {
            // Example: a half map size of (1000, 600) on a 1920x1080 screen gives an offset of
            // (40, 60), so the camera may move ±40 on x and ±60 on y.
            var offsetPos = GameDefine.HalfMapSize-new Vector2(Screen.width, Screen.height)/2.0f;
            mMinLimitDragCameraOffsetPos = -offsetPos;
            mMaxLimitDragCameraOffsetPos = offsetPos;
        }

        public void ResetLimitDragSize(Vector2 curPosition,Quaternion curRotation)
        {
            mCurPosition = curPosition;
            mCurRotation = curRotation;
        }
        public void DoDrag(Vector2 deltaVector)
        {
            // Subtracting the rotated delta moves the camera opposite to the drag; subtracting the
            // reference position gives the offset from the centre.
            var offset = (transform.position - mCurRotation *(Vector3)deltaVector) - (Vector3)mCurPosition;

            // Undoing the rotation puts the offset in the frame where the limits are axis-aligned,
            // so x and y can be clamped independently.
            var dragV3 = Quaternion.Inverse(mCurRotation)*offset;

            dragV3.x = dragV3.x <= mMinLimitDragCameraOffsetPos.x ? mMinLimitDragCameraOffsetPos.x : dragV3.x;

            dragV3.x = dragV3.x >= mMaxLimitDragCameraOffsetPos.x ? mMaxLimitDragCameraOffsetPos.x : dragV3.x;

            dragV3.y = dragV3.y <= mMinLimitDragCameraOffsetPos.y ? mMinLimitDragCameraOffsetPos.y : dragV3.y;
            
            dragV3.y = dragV3.y >= mMaxLimitDragCameraOffsetPos.y ? mMaxLimitDragCameraOffsetPos.y : dragV3.y;

            offset = mCurRotation*dragV3;
            transform.position = offset + (Vector3)mCurPosition;
        }
    }
}
