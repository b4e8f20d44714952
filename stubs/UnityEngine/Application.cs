// Stand-in for Unity's UnityEngine.Application: Android player, LoadLevel through Engine.SceneBuilder, Quit.
namespace UnityEngine
{
    public enum RuntimePlatform
    {
        IPhonePlayer = 8, Android = 11
    }

    public partial class AsyncOperation : YieldInstruction { }

    public static partial class Application
    {
        internal static int s_LoadedLevel = -1;

        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isEditor => false;
        public static bool isLoadingLevel { get; internal set; }
        public static int targetFrameRate { get; set; } = -1;

        // The level is built at the end of the current frame (see Engine.Frame).
        public static void LoadLevel(string name)
        {
            Engine.s_PendingLevel = name;
            isLoadingLevel = true;
        }

        public static void Quit() => Engine.QuitRequested = true;
    }
}
