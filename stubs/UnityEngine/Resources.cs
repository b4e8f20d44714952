// Stand-in for Unity's UnityEngine.Resources: assets registered by the host under their Resources path.
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Resources
    {
        static Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();

        // Host hook: makes asset loadable as Resources.Load<T>(path).
        public static void Register(string path, Object asset) => s_Assets[path] = asset;

        public static T Load<T>(string path) where T : Object => (s_Assets.TryGetValue(path, out Object o) && o ? o : null) as T;
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }
}
