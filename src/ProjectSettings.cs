/*
 * ScriptableObject holding AdMob interstitial unit IDs for both platforms, with a hard-coded test
 * device list.
 */
using UnityEngine;

public class ProjectSettings : ScriptableObject
{
    [Header("Admob")]
    public string INTERSTITIAL_UNIT_ID_IOS;
    public string INTERSTITIAL_UNIT_ID_ANDROID;

    public string INTERSTITIAL_UNIT_ID
    {
        get
        {
            // Any platform other than Android, including the editor, gets the iOS ID.
            return Application.platform == RuntimePlatform.Android ? INTERSTITIAL_UNIT_ID_ANDROID : INTERSTITIAL_UNIT_ID_IOS;
        }
    }

    public string[] testDevices
    {
        get
        {
            // A new array is built on every read.
            return new string[] { "TEST_DEVICE_ID_1", "TEST_DEVICE_ID_2", "TEST_DEVICE_ID_3", "TEST_DEVICE_ID_4" };
        }
    }
}
