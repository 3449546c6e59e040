// Stand-in for the Unity engine's Input: the host's finger (one touch) and no keys.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode { None, Escape }

    public static class Input
    {
        static List<Touch> current = new List<Touch>();

        public static int touchCount { get { return current.Count; } }
        public static Touch[] touches { get { return current.ToArray(); } }
        public static Touch GetTouch(int index) { return current[index]; }
        /// <summary>
        /// Always false here, Escape included; Unity reports whether the key went down during this
        /// frame.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) { return false; }

        public static void HostTouchDown(Vector2 pos) { current = new List<Touch> { new Touch { position = pos, phase = TouchPhase.Began } }; }
        public static void HostTouchMove(Vector2 pos)
        {
            if (current.Count == 0) { HostTouchDown(pos); return; }
            Touch t = current[0];
            t.position = pos;
            t.phase = TouchPhase.Moved;
            current[0] = t;
        }
        public static void HostTouchUp()
        {
            if (current.Count == 0) return;
            Touch t = current[0];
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
            current[0] = t;
        }
    }
}
