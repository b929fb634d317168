// Stand-in for UnityEngine.Input, Touch, TouchPhase and KeyCode (Unity engine): no input device, so
// nothing is pressed and there are no touches. Stand-in-only setters (SetTouches, SetKeyUp,
// SetMouseButtonUp, SetAxis, ResetInput) let a test feed input; what it feeds stays until it changes it.
using System.Collections.Generic;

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
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        private static readonly List<Touch> s_Touches = new List<Touch>();
        private static readonly HashSet<KeyCode> s_KeysUp = new HashSet<KeyCode>();
        private static readonly HashSet<int> s_MouseButtonsUp = new HashSet<int>();
        private static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();

        public static bool multiTouchEnabled { get; set; } = true;

        public static bool touchPressureSupported { get { return false; } }

        public static int touchCount { get { return s_Touches.Count; } }

        public static Touch GetTouch(int index)
        {
            return s_Touches[index];
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return s_KeysUp.Contains(key);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return s_MouseButtonsUp.Contains(button);
        }

        public static float GetAxis(string axisName)
        {
            float v;
            return s_Axes.TryGetValue(axisName, out v) ? v : 0f;
        }

        // Stand-in only: the touches the device reports from now on.
        public static void SetTouches(params Touch[] touches)
        {
            s_Touches.Clear();
            s_Touches.AddRange(touches);
        }

        // Stand-in only.
        public static void SetKeyUp(KeyCode key, bool up)
        {
            if (up)
            {
                s_KeysUp.Add(key);
            }
            else
            {
                s_KeysUp.Remove(key);
            }
        }

        // Stand-in only.
        public static void SetMouseButtonUp(int button, bool up)
        {
            if (up)
            {
                s_MouseButtonsUp.Add(button);
            }
            else
            {
                s_MouseButtonsUp.Remove(button);
            }
        }

        // Stand-in only.
        public static void SetAxis(string axisName, float value)
        {
            s_Axes[axisName] = value;
        }

        // Stand-in only: back to no input at all.
        public static void ResetInput()
        {
            s_Touches.Clear();
            s_KeysUp.Clear();
            s_MouseButtonsUp.Clear();
            s_Axes.Clear();
            multiTouchEnabled = true;
        }
    }
}
