// Stand-in for Unity's UnityEngine.Input: no device; the host presses keys and puts fingers on the screen, axes and
// acceleration stay at rest.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { Escape = 27, Menu = 319 }

    public static partial class Input
    {
        static HashSet<KeyCode> s_Pressed = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_ThisFrame = new HashSet<KeyCode>();

        // Host hook: the key goes down and up during the NEXT frame only.
        public static void PressKey(KeyCode key) => s_Pressed.Add(key);

        internal static void BeginFrame()
        {
            (s_ThisFrame, s_Pressed) = (s_Pressed, s_ThisFrame);
        }
        internal static void EndFrame()
        {
            s_ThisFrame.Clear();
            for (int i = 0; i < s_Touches.Count; i++)
                s_Touches[i] = s_Touches[i] with { phase = TouchPhase.Stationary };
        }

        public static bool GetKeyUp(KeyCode key) => s_ThisFrame.Contains(key);
        public static float GetAxis(string axisName) => 0f;
        public static Vector3 acceleration { get; } = new Vector3(0, 0, -1);
        public static bool touchPressureSupported { get; set; }

        static List<Touch> s_Touches = new List<Touch>();
        static int s_NextFinger;

        public static int touchCount => s_Touches.Count;
        public static Touch GetTouch(int index) => s_Touches[index];

        // Host hooks: a finger goes down (Began until the frame ends) pressing this hard, and up again.
        public static int TouchDown(float pressure)
        {
            s_Touches.Add(new Touch { fingerId = s_NextFinger, phase = TouchPhase.Began, pressure = pressure, maximumPossiblePressure = 1f });
            return s_NextFinger++;
        }
        public static void TouchUp(int fingerId) => s_Touches.RemoveAll(t => t.fingerId == fingerId);
    }

    public enum TouchPhase { Began, Stationary = 2 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public TouchPhase phase { get; set; }
        public float pressure { get; set; }
        public float maximumPossiblePressure { get; set; }
    }
}
