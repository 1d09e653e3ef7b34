/*
 * Places a direction arrow on the border of its rectangular RectTransform and rotates it to the
 * given angle. Start caches the rect's size and the cosine of the corner direction. MoveArrow uses
 * that cosine to decide whether the ray from the centre leaves through a side or through the top
 * or bottom edge, then solves for the crossing point.
 */
using System;
using UnityEngine;
namespace RENRINO.Unity.Component
{
    /// <summary>
    /// 指向 矩形 控件 的箭头组件
    /// </summary>
    public class ArrowControllerOfRect : ArrowController
    {
        #region - 私有属性(需要初始化) -

        private float ContainerWidth { get; set; }

        private float ContainerHeight { get; set; }

        private float ContainerHalfWidth { get; set; }

        private float ContainerHalfHeight { get; set; }

        private float ContainerMaxCos { get; set; }

        private float ContainerMinCos { get; set; }
        #endregion

        #region - 私有函数 -

        private void Start()
        {
            ContainerWidth = RectTransform.rect.size.x;
            ContainerHeight = RectTransform.rect.size.y;
            ContainerHalfWidth = ContainerWidth / 2.0f;
            ContainerHalfHeight = ContainerHeight / 2.0f;
            var containerDiagonal = (float)Math.Sqrt((ContainerWidth * ContainerWidth) + (ContainerHeight * ContainerHeight));
            // Height over diagonal is the cosine, measured from the up axis, of the ray to a
            // corner. E.g. for 200×100 the diagonal is about 223.6, giving 0.447.
            ContainerMaxCos = ContainerHeight / containerDiagonal;
            ContainerMinCos = -ContainerMaxCos;
        }

        protected override void UpdateArrowToward(float angle, float cos, float sin)
        {
            RotateArrow(angle);
            MoveArrow(cos, sin);
        }

        /// <summary>
        /// 旋转箭头
        /// </summary>
        /// <param name="angle"></param>
        private void RotateArrow(float angle)
        {
            arrowGo.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        }

        /// <summary>
        /// 移动箭头到指定上的坐标
        /// </summary>
        /// <param name="cos"></param>
        /// <param name="sin"></param>
        private void MoveArrow(float cos, float sin)
        {
            float moveXoffest = 0.0f;
            float moveYoffest = 0.0f;

            // A cos strictly inside ±ContainerMaxCos means the ray leaves through a side, and the
            // position is (-sin, cos) scaled to reach that edge. E.g. 200×100 at 90° (cos 0, sin
            // 1) gives x = -100, y = 0. At 0° the else branch gives (0, 50). A cos exactly at the
            // bound takes the top/bottom branch.
            if (cos < ContainerMaxCos && cos > ContainerMinCos)
            {
                float cotangent = cos / sin;
                moveXoffest = (sin >= 0 ? -1 : 1) * ContainerHalfWidth;
                moveYoffest = -(cotangent * moveXoffest);
            }
            else
            {
                float tangent = sin / cos;
                moveYoffest = (cos >= 0 ? 1 : -1) * ContainerHalfHeight;
                moveXoffest = -(tangent * moveYoffest);
            }
            arrowGo.transform.localPosition = new Vector3(moveXoffest, moveYoffest, 0);
        }
        #endregion
    }
}
