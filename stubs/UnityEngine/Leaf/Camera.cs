// Stand-in for UnityEngine's Camera, Canvas, CanvasGroup and CanvasRenderer (engine not available here): they hold state and draw nothing.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
    }

    public sealed class Canvas : Behaviour
    {
        public float planeDistance { get; set; } = 100f;
        public Camera worldCamera { get; set; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }

    public sealed class CanvasRenderer : Component { }
}
