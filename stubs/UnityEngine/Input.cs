// Stand-in for the Unity engine: Input. The program runs headless: no key or button is ever down,
// and the touches are the ones the device's part (Input.SetTouch) puts down.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54,
        Alpha7 = 55, Alpha8 = 56, Alpha9 = 57, A = 97, B = 98, D = 100, N = 110, S = 115, W = 119,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, LeftShift = 304
    }

    public enum TouchPhase { Began = 0, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly List<Touch> s_touches = new List<Touch>();

        public static Vector3 mousePosition { get { return Vector3.zero; } }
        public static int touchCount { get { return s_touches.Count; } }

        public static bool GetKey(KeyCode key) { return false; }
        public static bool GetKeyDown(KeyCode key) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }
        public static float GetAxis(string axisName) { return 0f; }

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= s_touches.Count) throw new ArgumentException("Index out of bounds.");
            return s_touches[index];
        }

        /// <summary>The device's part: a finger goes down (Began) or comes up (Ended, Canceled) at a
        /// screen point; the scripts see it in the next frame.</summary>
        public static void SetTouch(int fingerId, Vector2 position, TouchPhase phase)
        {
            s_touches.RemoveAll(t => t.fingerId == fingerId);
            s_touches.Add(new Touch { fingerId = fingerId, position = position, phase = phase });
        }

        // The frame's end: a finger that went down is held, one that came up is gone.
        internal static void EndFrame()
        {
            s_touches.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
            for (int i = 0; i < s_touches.Count; i++)
                if (s_touches[i].phase == TouchPhase.Began)
                    s_touches[i] = new Touch { fingerId = s_touches[i].fingerId, position = s_touches[i].position, phase = TouchPhase.Stationary };
        }

        internal static void Reset() { s_touches.Clear(); }
    }
}
