/*
 * Forwards the EventSystem's begin-drag, drag and end-drag callbacks to three settable delegates,
 * so other code can react to dragging without writing its own handler.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class Drag : MonoBehaviour, IBeginDragHandler, IEventSystemHandler, IDragHandler, IEndDragHandler
{
    public Action<PointerEventData> OnBeginDragEvent { get; set; }
    public Action<PointerEventData> OnDragEvent { get; set; }
    public Action<PointerEventData> OnEndDragEvent { get; set; }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // An unset delegate makes the callback a no-op.
        OnBeginDragEvent?.Invoke(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        OnDragEvent?.Invoke(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        OnEndDragEvent?.Invoke(eventData);
    }
}
