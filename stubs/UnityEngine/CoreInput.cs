// Stand-in for the Unity engine's Input: the host's finger (one touch) and no keys.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    public enum KeyCode { None, Escape, Space, Return }

    public static class Input
    {
        static List<Touch> current = new List<Touch>();

        public static int touchCount { get { return current.Count; } }
        public static Touch[] touches { get { return current.ToArray(); } }
        public static Touch GetTouch(int index) { return current[index]; }
        public static bool GetKeyDown(KeyCode key) { return false; }
        public static Vector3 mousePosition { get { return current.Count > 0 ? (Vector3)current[0].position : Vector3.zero; } }

        public static void HostTouchDown(Vector2 pos) { current = new List<Touch> { new Touch { position = pos, phase = TouchPhase.Began, tapCount = 1 } }; }
        public static void HostTouchMove(Vector2 pos)
        {
            if (current.Count == 0) { HostTouchDown(pos); return; }
            Touch t = current[0];
            t.deltaPosition = pos - t.position;
            t.position = pos;
            t.phase = TouchPhase.Moved;
            current[0] = t;
        }
        public static void HostTouchUp()
        {
            if (current.Count == 0) return;
            Touch t = current[0];
            t.deltaPosition = Vector2.zero;
            t.phase = TouchPhase.Ended;
            current[0] = t;
        }

        internal static void Reset() { current.Clear(); }

        internal static void EndFrame()
        {
            if (current.Count == 0) return;
            Touch t = current[0];
            if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) { current.Clear(); return; }
            t.phase = TouchPhase.Stationary;
            t.deltaPosition = Vector2.zero;
            current[0] = t;
        }
    }
}
