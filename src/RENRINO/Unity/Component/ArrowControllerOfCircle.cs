using System;
using UnityEngine;
namespace RENRINO.Unity.Component
{
    /// <summary>
    /// 指向 椭圆形 控件 的箭头组件
    /// </summary>
    public class ArrowControllerOfCircle : ArrowController
    {
        #region - 私有属性(需要初始化) -

        private float ContainerLength { get; set; }
        #endregion

        #region - 私有函数 -

        private void Start()
        {
            // Half the shorter side of the rect is used as the radius, read once in Start. Later
            // size changes are not picked up.
            ContainerLength = Math.Min(RectTransform.rect.size.x, RectTransform.rect.size.y) / 2.0f;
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
            // The arrow is placed at the angle offset by ContainerLength from the pivot. Example:
            // cos 0.6, sin 0.8 and a length of 200 give (120, 160).
            arrowGo.transform.localPosition = new Vector3(cos, sin, 0) * ContainerLength;
        }
        #endregion
    }
}
