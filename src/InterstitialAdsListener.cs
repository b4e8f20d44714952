/*
 * Persistent object that refreshes the cached date for interstitials each time the app resumes.
 */
using UnityEngine;

public class InterstitialAdsListener : MonoBehaviour
{
    void Awake(){
        DontDestroyOnLoad(gameObject);
    }

    void OnApplicationPause(bool pause)
    {
        if (!pause)
        {
            InterstitialAds.ResetDateToday();
        }
    }
}
