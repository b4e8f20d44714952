// Stand-in for Unity's UnityEngine.Time: a simulated clock advanced by Engine.Frame.
namespace UnityEngine
{
    public static partial class Time
    {
        internal static double s_Time, s_FixedTime;
        internal static float s_Delta, s_UnscaledDelta;
        internal static int s_FrameCount;
        internal static bool s_InFixed;

        public static float time => (float)(s_InFixed ? s_FixedTime : s_Time);
        public static float deltaTime => s_InFixed ? fixedDeltaTime : s_Delta;
        /// <summary>
        /// Fixed at 0.02 and read-only here, unlike Unity, where it can be set.
        /// </summary>
        public static float fixedDeltaTime { get; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float unscaledDeltaTime => s_UnscaledDelta;
        public static int frameCount => s_FrameCount;
    }
}
