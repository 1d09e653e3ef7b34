/*
 * On-screen joystick driven by pointer events. A press starts a drag and moves the Background and
 * Point to the touch unless the position is fixed. Each drag event measures the offset from the
 * start, clamps it to PowerRadius, moves Point up to MoveRadius away, and reports direction and
 * strength. Releasing or disabling re-centres Point and ends the drag. The public fields are read
 * through private properties that combine them.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class Rocker : MonoBehaviour, IPointerDownHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerUpHandler
{
    public Image Background;
    public Image Point;
    public bool isFixedPosition = false;

    public event Action<Vector2, Vector2> OnDragEvent;
    public event Action OnBeginDragEvent;
    public event Action OnEndDragEvent;

    private bool IsDraging { get; set; }
    private Vector2 StartDragPosition { get; set; }
    public bool isFullScreenValid = true;
    private bool IsFullScreenValid => isFullScreenValid;
    /// <summary>
    /// Turning off full-screen forces a fixed position, and auto-hide works only in full-screen
    /// mode.
    /// </summary>
    private bool IsFixedPosition => !isFullScreenValid || (isFullScreenValid && isFixedPosition);
    public bool isAutoHidden = true;
    private bool IsAutoHidden => isFullScreenValid && isAutoHidden;
    public float powerRadius = 100;
    private float PowerRadius => powerRadius;
    public float moveRadius = 100;
    private float MoveRadius => moveRadius;
    void Awake()
    {
        if (IsAutoHidden)
        {
            Point.gameObject.SetActive(false);
            Background.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Ends any drag in progress so the handle is reset and OnEndDragEvent fires. OnPointerUp does
    /// not read its argument, so passing null is fine.
    /// </summary>
    void OnDisable()
    {
        OnPointerUp(null);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        var touchPosition = GetTouchPosition(eventData);
        if (!IsFullScreenValid)
        {
            // Converts the touch into Background's local space. With full-screen off, only
            // touches inside Background's rect start a drag.
            var positionInBackground = (Vector3)(Background.transform.worldToLocalMatrix * new Vector4(touchPosition.x, touchPosition.y, touchPosition.z, 1));
            if (!Background.rectTransform.rect.Contains(positionInBackground))
                return;
        }
        if (!IsFixedPosition)
        {
            Point.transform.position = touchPosition;
            Background.transform.position = touchPosition;
            StartDragPosition = touchPosition;
        }
        else
        {
            // A fixed joystick measures drags from the handle's current position.
            StartDragPosition = Point.transform.position;
        }
        if (IsAutoHidden)
        {
            Point.gameObject.SetActive(true);
            Background.gameObject.SetActive(true);
        }
        OnBeginDragEvent?.Invoke();
        IsDraging = true;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {

    }

    public void OnDrag(PointerEventData eventData)
    {
        // Drag events after a rejected press or after release are ignored.
        if (!IsDraging)
            return;
        // When there is no movement, magnitude is 0 and the direction is zero.
        var deltaPosition = (Vector2)GetTouchPosition(eventData) - StartDragPosition;
        var magnitude = deltaPosition.magnitude;
        var direction = magnitude > 0 ? deltaPosition / magnitude : Vector2.zero;
        // With both radii at 100, a 50-unit drag to the right gives direction (1,0), power 0.5 and
        // Point 50 units right. A 300-unit drag clamps power to 1, which keeps Point at 100.
        // OnDragEvent receives the unit direction and the scaled vector, whose length runs from 0
        // to 1.
        var power = magnitude > PowerRadius ? 1f : magnitude / PowerRadius;
        var curPosition = power * direction;
        Point.transform.position = StartDragPosition + MoveRadius * curPosition;
        OnDragEvent?.Invoke(direction, curPosition);
    }

    public void OnEndDrag(PointerEventData eventData)
    {

    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!IsDraging)
            return;
        if (IsAutoHidden)
        {
            Point.gameObject.SetActive(false);
            Background.gameObject.SetActive(false);
        }
        // In fixed mode, this is also where the next drag starts measuring from.
        Point.transform.position = Background.transform.position;
        OnEndDragEvent?.Invoke();
        IsDraging = false;
    }

    private Vector3 GetTouchPosition(PointerEventData eventData)
    {
        // Projects the screen point onto the plane of this RectTransform, using the event's enter
        // camera.
        Vector3 touchPosition;
        RectTransformUtility.ScreenPointToWorldPointInRectangle(transform as RectTransform,
            eventData.position, eventData.enterEventCamera, out touchPosition);
        return touchPosition;
    }
}
