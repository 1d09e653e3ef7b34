// Stand-in for UnityEngine's Input (engine not available here): the pointer driver sets the mouse state.
namespace UnityEngine
{
    public static class Input
    {
        static bool sPressed;
        static Vector3 sPosition;

        /// <summary>Driver hook: the finger (left mouse button) is down or up at this screen position.</summary>
        public static void SetMouse(bool pressed, Vector3 position) { sPressed = pressed; sPosition = position; }

        public static bool GetMouseButton(int button) => button == 0 && sPressed;
        public static Vector3 mousePosition => sPosition;
    }
}
