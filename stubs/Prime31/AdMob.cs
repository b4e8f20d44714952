// Stand-in for Prime31's AdMob plug-in (AdMobAndroid, AdMobAndroidManager): an interstitial loads a frame after it is asked for.
using System;

namespace Prime31
{
    public static class AdMobAndroid
    {
        public static int interstitialsShown;
        static bool loaded;

        /// <summary>
        /// Does nothing in this stub, whereas the real plug-in registers these devices with AdMob
        /// so that they get test ads.
        /// </summary>
        public static void setTestDevices(string[] devices)
        {
        }

        public static void requestInterstitial(string adUnitId)
        {
            ServiceRunner.Later(() =>
            {
                if (string.IsNullOrEmpty(adUnitId))
                {
                    AdMobAndroidManager.OnFailedToReceive("Invalid ad unit id");
                    return;
                }
                loaded = true;
                AdMobAndroidManager.OnReceived();
            });
        }

        public static bool isInterstitialReady()
        {
            return loaded;
        }

        public static void displayInterstitial()
        {
            if (!loaded)
                return;
            loaded = false;
            interstitialsShown++;
            Console.WriteLine("[AdMob] interstitial shown");
        }
    }

    public static class AdMobAndroidManager
    {
        public static event Action interstitialReceivedAdEvent;
        public static event Action<string> interstitialFailedToReceiveAdEvent;

        internal static void OnReceived() { interstitialReceivedAdEvent?.Invoke(); }
        internal static void OnFailedToReceive(string error) { interstitialFailedToReceiveAdEvent?.Invoke(error); }
    }
}
