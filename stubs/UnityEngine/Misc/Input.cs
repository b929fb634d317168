// Stand-in for UnityEngine.Input, Touch, TouchPhase and KeyCode (Unity engine): no input device, so
// nothing is pressed and there are no touches.
using System;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public int fingerId { get; set; }

        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        public static bool multiTouchEnabled { get; set; } = true;

        public static bool touchPressureSupported { get { return false; } }

        public static int touchCount { get { return 0; } }

        public static Touch GetTouch(int index)
        {
            throw new ArgumentOutOfRangeException("index", "There are no touches.");
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return false;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return false;
        }

        /// <summary>
        /// Any axis name gives 0 here; Unity throws an ArgumentException for a name that is not set
        /// up as an input axis.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            return 0f;
        }
    }
}
