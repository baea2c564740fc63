// Stand-in for Unity's Input and Screen: nothing is pressed or touched unless a test sets the static state here.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
    }

    public static class Input
    {
        // Test-settable state: the keys released this frame, the mouse buttons held, the touches on the screen.
        public static readonly HashSet<KeyCode> KeysUp = new HashSet<KeyCode>();
        public static readonly HashSet<int> MouseButtonsHeld = new HashSet<int>();
        public static readonly List<Touch> Touches = new List<Touch>();

        public static Vector3 mousePosition { get; set; }
        public static int touchCount => Touches.Count;

        public static Touch GetTouch(int index) => Touches[index];
        public static bool GetKeyUp(KeyCode key) => KeysUp.Contains(key);
        public static bool GetMouseButton(int button) => MouseButtonsHeld.Contains(button);

        private static bool _held;
        private static GameObject _pressed;

        // Each frame, as Unity does: a press of the left button sends OnMouseDown to the 2D box under the pointer, its release OnMouseUp to the same object.
        internal static void SendMouseEvents()
        {
            var held = GetMouseButton(0);
            if (held == _held) return;
            _held = held;
            if (held) _pressed = Under(mousePosition);
            if (!_pressed) return;
            foreach (var mb in _pressed.GetComponents<MonoBehaviour>()) Engine.SendMessage(mb, held ? "OnMouseDown" : "OnMouseUp");
        }

        // The nearest box (a unit square scaled with its transform, in its XY plane) that an enabled camera's ray through the point meets.
        private static GameObject Under(Vector3 point)
        {
            var boxes = Object.FindObjectsOfType<BoxCollider2D>().Where(b => b.enabled).ToArray();
            var hits = from camera in Object.FindObjectsOfType<Camera>()
                where camera.enabled
                let ray = camera.ScreenPointToRay(point)
                where Mathf.Abs(ray.direction.z) > 1e-6f
                from box in boxes
                let t = (box.transform.position.z - ray.origin.z) / ray.direction.z
                let at = ray.GetPoint(t) - box.transform.position
                let size = box.transform.lossyScale
                where t >= 0f && Mathf.Abs(at.x) <= size.x / 2f && Mathf.Abs(at.y) <= size.y / 2f
                orderby t
                select box.gameObject;
            return hits.FirstOrDefault();
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }
}
