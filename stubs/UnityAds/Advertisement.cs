// Stand-in for Unity Ads (UnityEngine.Advertisements): a video is always ready; its result comes back a frame later.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static int showCount;
        // Test hook: the result of the next Show only (then back to Finished).
        public static ShowResult TestNextResult = ShowResult.Finished;

        public static bool IsReady(string placementId)
        {
            return true;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            ShowResult result = TestNextResult;
            TestNextResult = ShowResult.Finished;
            showCount++;
            Console.WriteLine("[Unity Ads] video " + placementId + ": " + result);
            AdsRunner.Later(() => showOptions?.resultCallback?.Invoke(result));
        }
    }

    // The hidden object whose Update delivers the results on a later frame.
    internal class AdsRunner : MonoBehaviour
    {
        static AdsRunner instance;
        static List<KeyValuePair<int, Action>> queue = new List<KeyValuePair<int, Action>>();

        public static void Later(Action action)
        {
            if (instance == null)
            {
                var go = new GameObject("Unity Ads");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<AdsRunner>();
            }
            queue.Add(new KeyValuePair<int, Action>(Time.frameCount, action));
        }

        void Update()
        {
            for (int i = 0; i < queue.Count;)
            {
                if (queue[i].Key < Time.frameCount)
                {
                    var action = queue[i].Value;
                    queue.RemoveAt(i);
                    action();
                }
                else
                    i++;
            }
        }
    }
}
