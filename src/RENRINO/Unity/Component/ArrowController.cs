using System;
using UnityEngine;
namespace RENRINO.Unity.Component
{
    /// <summary>
    /// 指向 控件 的箭头组件
    /// </summary>
    public abstract class ArrowController : MonoBehaviour
    {
        #region - 公有变量 -

        [SerializeField] public Vector2 arrowOriginVector = Vector2.zero;
        [SerializeField] public GameObject arrowGo = null;
        #endregion

        #region - 私有属性 -

        protected RectTransform RectTransform => transform as RectTransform;
        private bool IsActive { get; set; }

        private float Cos { get; set; }

        private float Sin { get; set; }

        private float Angle { get; set; }

        private Vector2 CurOrigin { get; set; }

        private Vector2 CurTarget { get; set; }

        private Vector2 RunOrigin { get; set; }

        private Vector2 RunTarget { get; set; }
        #endregion

        #region - 私有函数 -

        private void Update()
        {
            // Nothing runs until an arrow object is assigned and SetArrowActive(true) has been
            // called.
            if (null == arrowGo || !IsActive)
            {
                return;
            }
            // The trigonometry and arrow placement are recomputed only when the origin or target
            // has changed since the last frame.
            if (RunOrigin != CurOrigin || RunTarget != CurTarget)
            {
                CurOrigin = RunOrigin;
                CurTarget = RunTarget;

                CalculateTrigonometric(CurOrigin, CurTarget);
                UpdateArrowToward(Angle, Cos, Sin);
            }
        }

        #endregion

        #region - 外部接口函数 -

        public void UpdateOriginPos(Vector2 position)
        {
            RunOrigin = position;
        }
        public void UpdateTargetPos(Vector2 position)
        {
            RunTarget = position;
        }
        public void SetArrowActive(bool isActive)
        {
            // This assigns IsActive and uses the same value for the arrow's active state. arrowGo
            // must already be set.
            arrowGo.gameObject.SetActive(IsActive = isActive);
        }

        /// <summary>
        /// 计算 三角函数值
        /// </summary>
        /// <param name="origin">起始点</param>
        /// <param name="target">终止点</param>
        private void CalculateTrigonometric(Vector2 origin, Vector2 target)
        {
            // If target equals origin, the direction is the zero vector.
            Vector2 originToTarget = (target - origin).normalized;

            Angle = Vector2.SignedAngle(arrowOriginVector, originToTarget);
            // Cos and Sin both come from the signed angle, so Sin carries the rotation direction
            // and a zero direction gives angle 0 (cos 1, sin 0) rather than two zeros.
            Cos = (float)Math.Cos(Angle * Mathf.Deg2Rad);
            Sin = (float)Math.Sin(Angle * Mathf.Deg2Rad);
        }
        #endregion

        #region - 抽象函数 -

        /// <summary>
        /// 箭头朝向 指向的位置
        /// </summary>
        /// <param name="angle">角度</param>
        /// <param name="cos">Cos值</param>
        /// <param name="sin">Sin值</param>
        protected abstract void UpdateArrowToward(float angle, float cos, float sin);
        #endregion
    }
}
