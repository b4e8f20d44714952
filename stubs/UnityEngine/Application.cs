// Stand-in for Unity's UnityEngine.Application: Android player, LoadLevel through Engine.SceneBuilder, Quit.
namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
    }

    public partial class AsyncOperation : YieldInstruction
    {
        public bool isDone => true;
    }

    public static partial class Application
    {
        internal static string s_LoadedLevelName = "";
        internal static int s_LoadedLevel = -1;

        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isEditor => false;
        public static bool isLoadingLevel { get; internal set; }
        public static int targetFrameRate { get; set; } = -1;
        public static int loadedLevel => s_LoadedLevel;
        public static string loadedLevelName => s_LoadedLevelName;

        // The level is built at the end of the current frame (see Engine.Frame).
        public static void LoadLevel(string name)
        {
            Engine.s_PendingLevel = name;
            isLoadingLevel = true;
        }

        public static void Quit() => Engine.QuitRequested = true;
    }
}
