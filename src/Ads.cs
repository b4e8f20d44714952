using UnityEngine;

public static class Ads
{
    public static bool active = false;

    public static void Init()
    {
        // Interstitials are set up only when ads are active, but the test device list is always
        // passed to AdMob.
        if (active)
        {
            InterstitialAds.Init();
        }

        string[] testDevices = GameManager.Instance.projectSettings.testDevices;
        Prime31.AdMobAndroid.setTestDevices(testDevices);
    }
}
