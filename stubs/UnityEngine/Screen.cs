// Stand-in for Unity's UnityEngine.Screen: size set by the host (default 1280x720).
namespace UnityEngine
{
    public static partial class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }
}
