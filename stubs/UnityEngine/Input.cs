// Stand-in for Unity's UnityEngine.Input: no device; the host presses keys and sets axes/acceleration.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Menu = 319 }

    public static partial class Input
    {
        static HashSet<KeyCode> s_Pressed = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_ThisFrame = new HashSet<KeyCode>();
        static Dictionary<string, float> s_Axes = new Dictionary<string, float>();

        // Host hook: the key goes down and up during the NEXT frame only.
        public static void PressKey(KeyCode key) => s_Pressed.Add(key);
        // Host hook: value returned by GetAxis(name) until changed.
        public static void SetAxis(string name, float value) => s_Axes[name] = value;

        internal static void BeginFrame()
        {
            (s_ThisFrame, s_Pressed) = (s_Pressed, s_ThisFrame);
        }
        internal static void EndFrame() => s_ThisFrame.Clear();

        public static bool GetKeyUp(KeyCode key) => s_ThisFrame.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_ThisFrame.Contains(key);
        public static bool GetKey(KeyCode key) => s_ThisFrame.Contains(key);
        public static float GetAxis(string axisName) => s_Axes.TryGetValue(axisName, out float v) ? v : 0f;
        public static bool GetMouseButton(int button) => false;
        public static int touchCount => 0;
        public static Vector3 acceleration { get; set; } = new Vector3(0, 0, -1);
        public static bool touchPressureSupported { get; set; }
    }
}
