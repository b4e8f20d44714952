// Stand-in for Unity Ads (UnityEngine.Advertisements): a video is always ready; its result comes back a frame later.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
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
            Console.WriteLine("[Unity Ads] video " + placementId + ": " + result);
            Prime31.ServiceRunner.Later(() => showOptions?.resultCallback?.Invoke(result));
        }
    }
}
