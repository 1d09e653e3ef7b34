/*
 * Implements an on-screen joystick from two child images made in Awake: a background and a movable
 * point. Pointer-down picks the drag origin, either at the touch or at the point's current spot,
 * shows the images if they auto-hide, and raises OnBeginDragEvent. Each drag moves the point
 * toward the touch, capped at MoveRadius, and raises OnDragEvent. Pointer-up, which OnDisable also
 * forces, recentres the point, hides the images and raises OnEndDragEvent. IsDraging gates the
 * drag and release steps so they only follow an accepted press.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
namespace RENRINO.Unity.Component
{
    /// <summary>
    /// 游戏设置摇杆
    /// </summary>
    public class Rocker : MonoBehaviour, IPointerDownHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerUpHandler
    {
        #region - 外部接口和函数 -
        public event Action OnBeginDragEvent;
        /// <summary>
        /// The first argument is the unit direction, which is zero when the touch sits on the
        /// origin. The second is that direction times a strength between 0 and 1.
        /// </summary>
        public event Action<Vector2, Vector2> OnDragEvent;
        public event Action OnEndDragEvent;
        #endregion

        #region - 公有变量 -

        [SerializeField] private Sprite backgroundSprite = null;
        [SerializeField] private Sprite pointSprite = null;

        /// <summary>
        /// When false, presses outside the background rect are ignored, and through IsFixedPosition
        /// and IsAutoHidden the stick is treated as fixed and is never auto-hidden.
        /// </summary>
        [SerializeField] private bool isCurNodeValid = true;
        [SerializeField] private bool isFixedPosition = false;
        [SerializeField] private bool isAutoHidden = true;

        /// <summary>
        /// Both radii are in the world units that GetTouchPosition returns. powerRadius sets the
        /// pull distance for full strength; moveRadius sets how far the point can travel.
        /// </summary>
        [SerializeField] private float powerRadius = 100f;
        [SerializeField] private float moveRadius = 100f;
        #endregion

        #region - 私有属性(需要初始化) -

        private bool IsDraging { get; set; }
        private Vector3 StartDragPosition { get; set; }

        /// <summary>
        /// 向生成节点挂载脚本，节点故意形成无效，仅为了获取点击位置
        /// </summary>
        private bool IsCurNodeValid => isCurNodeValid;

        /// <summary>
        /// Always true when the node is invalid; otherwise it follows isFixedPosition.
        /// </summary>
        private bool IsFixedPosition => (!isCurNodeValid || (isCurNodeValid && isFixedPosition));

        private bool IsAutoHidden => (isCurNodeValid && isAutoHidden);

        /// <summary>
        /// 最大摇杆控制范围,以距离初始位置的距离衡量
        /// </summary>
        private float PowerRadius => powerRadius;

        /// <summary>
        /// 最大摇杆移动范围,以距离初始位置的距离衡量
        /// </summary>
        private float MoveRadius => moveRadius;


        private Image background = null;
        private Image point = null;

        #endregion

        #region - 私有函数 -

        private void Awake()
        {
            background = new GameObject("[background]").AddComponent<Image>();
            background.transform.SetParent(transform);
            // Setting localPosition to zero after parenting centres each image on this object. The
            // point is added second, so it draws above the background.
            background.transform.localPosition = Vector3.zero;

            background.sprite = backgroundSprite;
            background.SetNativeSize();

            point = new GameObject("[point]").AddComponent<Image>();
            point.transform.SetParent(transform);
            point.transform.localPosition = Vector3.zero;

            point.sprite = pointSprite;
            point.SetNativeSize();
        }

        // Start is called before the first frame update
        private void Start()
        {
            if (IsAutoHidden)
            {
                point.gameObject.SetActive(false);
                background.gameObject.SetActive(false);
            }
        }

        private void OnDisable()
        {
            // Ends any drag in progress, so listeners get OnEndDragEvent and the point recentres.
            // OnPointerUp does not read eventData, so null is passed.
            OnPointerUp(null);
        }

        /// <summary>
        /// 获取触摸位置
        /// </summary>
        /// <param name="eventData"></param>
        /// <returns></returns>
        private Vector3 GetTouchPosition(PointerEventData eventData)
        {
            //获取手指触摸点与画布的相对位置关系
            Vector3 touchPoint;
            // Uses the camera from the pointer's enter event. The result is a world position on
            // this object's plane.
            RectTransformUtility.ScreenPointToWorldPointInRectangle(transform as RectTransform, eventData.position, eventData.enterEventCamera, out touchPoint);
            return touchPoint;
        }
        #endregion

        #region - 实现摇杆接口 -

        #region  接口函数
        public void OnPointerDown(PointerEventData eventData)
        {
            var touchPoint = GetTouchPosition(eventData);
            if (!IsCurNodeValid)
            {
                // Converts the touch into this object's local space for the hit test against the
                // background's rect.
                var localTouchPoint = (Vector3)(transform.worldToLocalMatrix * new Vector4(touchPoint.x, touchPoint.y, touchPoint.z, 1.0f));
                if (!background.rectTransform.rect.Contains(localTouchPoint))
                {
                    return;
                }
            }
            if (!IsFixedPosition)
            {
                point.transform.position = touchPoint;
                background.transform.position = touchPoint;
                StartDragPosition = touchPoint;
            }
            else
            {
                // In fixed mode the origin is wherever the point sits, which after a completed
                // drag is the background's position.
                StartDragPosition = point.transform.position;
            }

            if (IsAutoHidden)
            {
                point.gameObject.SetActive(true);
                background.gameObject.SetActive(true);
            }
            OnBeginDragEvent?.Invoke();
            // Set last, so OnDrag and OnPointerUp ignore any press rejected above.
            IsDraging = true;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (!IsDraging)
            {
                return;
            }
            var touchPoint = GetTouchPosition(eventData);
            var deltaPosition = (Vector2)(touchPoint - StartDragPosition);
            var distance = deltaPosition.magnitude;
            var direction = distance > 0 ? deltaPosition / distance : Vector2.zero;
            // Strength clamps at 1. E.g. with PowerRadius 100, a 50-unit pull gives 0.5 and a
            // 150-unit pull gives 1.
            var powerPercent = (distance > PowerRadius) ? 1.0f : distance / PowerRadius;

            var powerDir = powerPercent * direction;

            // With MoveRadius 100 and strength 0.5, the point sits 50 units from the origin along
            // the drag direction.
            point.transform.position = StartDragPosition + (Vector3)(MoveRadius * powerDir);

            OnDragEvent?.Invoke(direction, powerDir);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (!IsDraging)
            {
                return;
            }

            if (IsAutoHidden)
            {
                point.gameObject.SetActive(false);
                background.gameObject.SetActive(false);
            }
            // Recentres the point on the background, which in the non-fixed mode was moved to the
            // press position.
            point.transform.position = background.transform.position;
            OnEndDragEvent?.Invoke();
            IsDraging = false;
        }
        #endregion
        #endregion
    }
}
