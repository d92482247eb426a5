// Stand-in for UnityEngine's Input, Touch, Screen and Camera (Unity engine, not available here): touches and screen are set by the host (Stubs.Engine).
using Stubs;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public Touch(int fingerId, Vector2 position, TouchPhase phase, Vector2 deltaPosition = default(Vector2)) : this()
        {
            this.fingerId = fingerId; this.position = position; this.phase = phase; this.deltaPosition = deltaPosition;
        }
    }

    public static class Input
    {
        public static int touchCount { get { return Engine.Touches.Length; } }
        public static Touch GetTouch(int index) { return Engine.Touches[index]; }
        public static Vector3 mousePosition { get { return Engine.MousePosition; } }
        /// <summary>
        /// Only button 0 reports the host's state and any other button always gives false here,
        /// unlike Unity, which also reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && Engine.MouseDown; }
    }

    public static class Screen
    {
        internal static int s_Width = 1920, s_Height = 1080;
        internal static float s_Dpi = 320f;
        public static int width { get { return s_Width; } }
        public static int height { get { return s_Height; } }
        public static float dpi { get { return s_Dpi; } }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                foreach (var go in Engine.LiveObjects())
                    if (go.activeInHierarchy && go.CompareTag("MainCamera"))
                    {
                        var cam = go.GetComponent<Camera>();
                        if (cam != null && cam.enabled) return cam;
                    }
                return null;
            }
        }

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        float HalfHeight { get { return orthographicSize; } }
        float HalfWidth { get { return orthographicSize * aspect; } }

        /// <summary>
        /// This is always an orthographic mapping that ignores the camera's rotation, unlike Unity,
        /// which applies the rotation and also supports perspective cameras.
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3((p.x - c.x) / (2f * HalfWidth) + 0.5f, (p.y - c.y) / (2f * HalfHeight) + 0.5f, p.z - c.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            var c = transform.position;
            return new Vector3(c.x + (v.x - 0.5f) * 2f * HalfWidth, c.y + (v.y - 0.5f) * 2f * HalfHeight, c.z + v.z);
        }
        public Vector3 ViewportToScreenPoint(Vector3 v) { return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z); }
        public Vector3 ScreenToViewportPoint(Vector3 s) { return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
        public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }
    }
}
