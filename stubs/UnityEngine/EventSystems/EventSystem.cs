// Stand-in for UnityEngine.EventSystems (engine not available here): event data, handler interfaces, and PointerDriver, which delivers pointer and drag events like a finger on the screen.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }
    public class EventSystem : UIBehaviour { }
    public abstract class BaseInputModule : UIBehaviour { }
    public abstract class PointerInputModule : BaseInputModule { }
    public class StandaloneInputModule : PointerInputModule { }

    public abstract class BaseEventData
    {
        protected BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        /// <summary>Screen position; a screen position maps one to one onto world x,y.</summary>
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Camera enterEventCamera { get; internal set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerMoveHandler : IEventSystemHandler { void OnPointerMove(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    /// <summary>
    /// Driver hook (example program, tests): acts like a finger on the touch screen. Each event goes to every
    /// active and enabled component of the target implementing that handler; when the target has none, to
    /// those of its closest parent that has one (as the engine bubbles). Nothing happens when the target is
    /// missing, destroyed or not active in the hierarchy. A handler's exception is logged and delivery goes on.
    /// </summary>
    public static class PointerDriver
    {
        /// <summary>PointerDown, PointerUp, PointerClick at `at`, else at the target's world position (x,y).</summary>
        public static void Click(GameObject target, Vector2? at = null)
        {
            if (!Usable(target)) return;
            var pos = at ?? (Vector2)target.transform.position;
            var data = NewData(target, pos);
            Input.SetMouse(true, pos);
            Send<IPointerDownHandler>(target, h => h.OnPointerDown(data));
            Input.SetMouse(false, pos);
            if (!Usable(target)) return;
            Send<IPointerUpHandler>(target, h => h.OnPointerUp(data));
            if (!Usable(target)) return;
            Send<IPointerClickHandler>(target, h => h.OnPointerClick(data));
        }

        /// <summary>
        /// PointerDown at from, BeginDrag, Drag in `steps` even moves (delta = the move), EndDrag and PointerUp
        /// at to; Input reports the press and position meanwhile; one EngineLoop.Step() after the press and
        /// after each move, so Update-driven code sees the motion.
        /// </summary>
        public static void Drag(GameObject target, Vector2 from, Vector2 to, int steps = 6)
        {
            if (!Usable(target)) return;
            if (steps < 1) steps = 1;
            var data = NewData(target, from);
            Input.SetMouse(true, from);
            Send<IPointerDownHandler>(target, h => h.OnPointerDown(data));
            EngineLoop.Step();
            if (Usable(target)) Send<IBeginDragHandler>(target, h => h.OnBeginDrag(data));
            var prev = from;
            for (int i = 1; i <= steps; i++)
            {
                var p = i == steps ? to : new Vector2(from.x + (to.x - from.x) * i / steps, from.y + (to.y - from.y) * i / steps);
                data.position = p;
                data.delta = new Vector2(p.x - prev.x, p.y - prev.y);
                prev = p;
                Input.SetMouse(true, p);
                if (Usable(target)) Send<IDragHandler>(target, h => h.OnDrag(data));
                EngineLoop.Step();
            }
            data.delta = new Vector2(0f, 0f);
            if (Usable(target)) Send<IEndDragHandler>(target, h => h.OnEndDrag(data));
            Input.SetMouse(false, to);
            if (Usable(target)) Send<IPointerUpHandler>(target, h => h.OnPointerUp(data));
        }

        static bool Usable(GameObject go) => go != null && go.activeInHierarchy;

        static PointerEventData NewData(GameObject target, Vector2 pos)
        {
            Camera cam = null;
            for (var t = target.transform; t != null && cam == null; t = t.parent)
            {
                var canvas = t.GetComponent<Canvas>();
                if (canvas != null) cam = canvas.worldCamera;
            }
            return new PointerEventData(Object.FindObjectOfType<EventSystem>()) { position = pos, enterEventCamera = cam };
        }

        static void Send<T>(GameObject target, Action<T> call) where T : class, IEventSystemHandler
        {
            for (var t = target.transform; t != null; t = t.parent)
            {
                var handlers = new List<T>();
                foreach (var c in t.gameObject.m_Components)
                    if (c is T h && Receives(c)) handlers.Add(h);
                if (handlers.Count == 0) continue;
                foreach (var h in handlers)
                {
                    if (!Receives((Component)(object)h)) continue;
                    try { call(h); } catch (Exception e) { Debug.LogError(e); }
                }
                return;
            }
        }

        static bool Receives(Component c) => c != null && (c is Behaviour b ? b.isActiveAndEnabled : c.gameObject.activeInHierarchy);
    }
}
