/*
 * Fits the canvas's world camera to the canvas height, once at Awake and, in the editor outside
 * Play mode, every frame. An orthographic camera gets half the rect height as its size. A
 * perspective camera gets the vertical field of view that spans the rect at the canvas plane
 * distance.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
namespace RENRINO.Unity.Component
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(Canvas))]
    [AddComponentMenu("RENRINO/UI/Component/Canvas/FixedCanvasCameraFieldOfView")]
    public class FixedCanvasCameraFieldOfView : MonoBehaviour
    {
        #region - 私有属性 -
        private Canvas Canvas => (mCanvas == null) ? (mCanvas = GetComponent<Canvas>()) : mCanvas;
        private RectTransform RectTransform => transform as RectTransform;
        private Camera Camera => Canvas?.worldCamera;
        #endregion

        #region - 私有函数 -
        private void Awake()
        {
            ResetFieldOfView();
        }

        // Update is called once per frame
        private void Update()
        {
            if (!Application.isPlaying)
            {
                ResetFieldOfView();
            }
        }

        private void ResetFieldOfView()
        {
            if (null != Camera)
            {
                if (Camera.orthographic)
                {
                    Camera.orthographicSize = RectTransform.rect.height / 2;
                }
                else
                {
                    // Vertical FOV is 2·atan(halfHeight / planeDistance). E.g. height 1080 and
                    // plane distance 100 give atan(5.4) ≈ 79.5°, so a field of view of about 159°.
                    var height = RectTransform.rect.height / 2 / Canvas.planeDistance;
                    var angle = Math.Atan(height);
                    var fieldOfViewAngle = angle * Mathf.Rad2Deg * 2;
                    Camera.fieldOfView = (float)fieldOfViewAngle;
                }
            }
        }
        #endregion

        #region - 私有变量 -
        private Canvas mCanvas = null;
        #endregion
    }
}
