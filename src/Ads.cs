/*
 * Initializes interstitial ads only when active is set, but registers AdMob test devices either
 * way.
 */
using UnityEngine;

public static class Ads
{
    public static bool active = false;

    public static void Init()
    {
        if (active)
        {
            InterstitialAds.Init();
        }

        Prime31.AdMobAndroid.setTestDevices(GameManager.Instance.projectSettings.testDevices);
    }
}
