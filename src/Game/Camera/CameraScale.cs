/*
 * Tweens the camera between views with DOTween: both methods force z to the battle camera depth
 * from GameController, then move and rotate together over GameDefine.SwitchModelTime.
 * DoAmplificationCamera turns to the given rotation, while DoNarrowCamera returns to zero
 * rotation.
 */
using DG.Tweening;
using UnityEngine;

namespace Game.Camera
{
    [RequireComponent(typeof(UnityEngine.Camera))]
    public class CameraScale:MonoBehaviour
    {
        public  void DoAmplificationCamera(Vector3 position,Quaternion rotation)
        {
            position.z = GameController.Instance.BattleCameraPositionZ;
            var sequence = DOTween.Sequence();
            sequence.Append(transform.DOMove(position,GameDefine.SwitchModelTime));
            // Join runs the rotation alongside the move rather than after it.
            sequence.Join(transform.DORotateQuaternion(rotation,GameDefine.SwitchModelTime));
            sequence.Play();
        }
        public  void DoNarrowCamera(Vector3 position)
        {
            position.z = GameController.Instance.BattleCameraPositionZ;
            var rotation = Quaternion.Euler(Vector3.zero);
            var sequence = DOTween.Sequence();
            sequence.Append(transform.DOMove(position,GameDefine.SwitchModelTime));
            sequence.Join(transform.DORotateQuaternion(rotation,GameDefine.SwitchModelTime));
            sequence.Play();
        }
    }
}
