// Stand-in for Unity's UnityEngine.Input: no device; the host presses keys, axes and acceleration stay at rest.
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
        internal static void EndFrame() => s_ThisFrame.Clear();

        public static bool GetKeyUp(KeyCode key) => s_ThisFrame.Contains(key);
        public static float GetAxis(string axisName) => 0f;
        public static Vector3 acceleration { get; } = new Vector3(0, 0, -1);
        public static bool touchPressureSupported { get; set; }
    }
}
