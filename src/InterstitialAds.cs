/*
 * Limits AdMob interstitials with a daily attempt counter kept in PlayerPrefs. AttemptDownload
 * only counts calls until a random threshold of 15 to 19 is passed, then latches a flag and
 * requests an ad. AttemptDisplay shows an ad only after that latch is set. Showing an ad resets
 * the counter, the threshold and the flag. The counter also resets when the stored attempt date
 * differs from the cached date, which Init sets and the listener refreshes on resume. Init must
 * run first so that the date and the threshold exist.
 */
using UnityEngine;
using System;
using Prime31;

public static class InterstitialAds
{
    const string LAST_DATE_AD_ATTEMPTED_KEY = "EBIDLAHDFG";
    const string AD_ATTEMPT_COUNT_KEY = "OSJKDFYSBMD";

    static DateTime lastDateAdAttempted;
    static DateTime dateToday;

    /// <summary>
    /// Set once the threshold is met and cleared only by ResetAdAttemptCount; it is not persisted.
    /// </summary>
    static bool attemptThresholdReached = false;
    static int dailyAttemptsThreshold;

    static string AD_UNIT_ID
    {
        get {
			return GameManager.Instance.projectSettings.INTERSTITIAL_UNIT_ID;
        }
    }

    static int _AdAttempts;
    static int AdAttempts
    {
        get
        {
            // Dates only: dateToday has its time stripped, and lastDateAdAttempted is always
            // assigned from it.
            if(lastDateAdAttempted != dateToday){
                Debug.Log("Date has changed since previous ad attempt so resetting attempt-count...");
                ResetAdAttemptCount();
            }
            return _AdAttempts;
        }
        set
        {
            _AdAttempts = value;
            // Every write goes straight to PlayerPrefs.
            PlayerPrefs.SetInt(AD_ATTEMPT_COUNT_KEY, _AdAttempts);
        }
    }

	public static void ResetAdAttemptCount()
    {
        Debug.Log("resetting Ad Attempt Count...");
        ResetAttemptThreshold();
        AdAttempts = 0;
		attemptThresholdReached = false;
		// Marks today so the getter does not reset again until the date changes; the value is
		// stored as DateTime.ToBinary text.
		lastDateAdAttempted = dateToday;
        PlayerPrefs.SetString(LAST_DATE_AD_ATTEMPTED_KEY, lastDateAdAttempted.ToBinary().ToString());
    }

    static void ResetAttemptThreshold(){
        // Random.Range with int arguments excludes the maximum, so the threshold is 15 to 19.
        dailyAttemptsThreshold = UnityEngine.Random.Range(15, 20);
    }

    public static void ResetDateToday()
    {
        Debug.Log("interstitial ads resetting cached todayDate...");
        dateToday = DateTime.Now.Date; //strip away any HH:MM:SS:00
    }

    public static void Init()
    {
        GameObject gob = new GameObject();
        gob.name = "Interstitial Ads Listener";
        gob.AddComponent<InterstitialAdsListener>();

        SetupEvents();
        ResetDateToday();
        ResetAttemptThreshold();

        //get records
        if (PlayerPrefs.HasKey(LAST_DATE_AD_ATTEMPTED_KEY))
        {
            // Reverses the save done in ResetAdAttemptCount.
            lastDateAdAttempted = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString(LAST_DATE_AD_ATTEMPTED_KEY)));
        }
        else{
            // DateTime.MinValue never equals today, so the first read of AdAttempts resets the
            // count.
            lastDateAdAttempted = new DateTime(); //default to zero
        }

        int lastAdAttemptCount = PlayerPrefs.GetInt(AD_ATTEMPT_COUNT_KEY);
        lastAdAttemptCount = Mathf.Clamp(lastAdAttemptCount, 0, int.MaxValue); //never less than zero
        // Assigned through the setter, so the clamped value is also written back to PlayerPrefs.
        AdAttempts = lastAdAttemptCount;
    }

	static void interstitialFailedToReceiveAdEvent ( string error )
	{
        Debug.Log( "failedToReceiveAdEvent with error: " + error );
	}

	static void interstitialReceivedAdEvent()
    {
		Debug.Log( "interstitial is ready to show" );
	}

    public static void AttemptDownload()
    {
        if (!Ads.active)
        {
            Debug.Log("Interstitial Ad Request() failed becuase they are disabled in the GameManager");
            return;
        }

        // The getter may reset the count first if the day has changed. Example with threshold 17:
        // calls 1 to 17 only increment the count, and the 18th call latches the flag and requests
        // an ad.
        if (AdAttempts < dailyAttemptsThreshold)
        {
            AdAttempts++;
            Debug.Log("Ignoring request to download interstitial becuase attempt-threshold not yet reached (" + AdAttempts + "/" + dailyAttemptsThreshold + ")");
            return;
        }

        //once the attempt-threshold is reached we always want to try and show one, so remember if its reached
		attemptThresholdReached = true;

		// An ad that is already loaded is kept instead of being requested again.
		if (IsInterstitialReady())
        {
            Debug.Log("Ignoring request to download interstitial becuase one is already ready");
            return;
        }
        else{
            Debug.Log("Requesting Interstitial Ad...");
			RequestInterstitial(AD_UNIT_ID);
        }
	}

    public static void AttemptDisplay()
    {
        if(!Ads.active){
            Debug.Log("Interstitial Ad Display() ignored bbecuase ads disabled in the GameManager");
            return;
        }

		// Until AttemptDownload has passed the threshold, nothing is shown even if an ad is
		// loaded.
		if (!attemptThresholdReached)
		{
			Debug.Log("Interstitial Ad Display() ignored becuase attempt-threshold not yet reached (" + AdAttempts + "/" + dailyAttemptsThreshold + ")");
			return;
		}

		if (IsInterstitialReady()){
            Debug.Log("Displaying Interstitial Ad...");
            // Reset before showing, so the next ad needs a full new run of attempts against a
            // freshly drawn threshold.
            ResetAdAttemptCount();
            DisplayInterstitial();
        }
        else{
            Debug.Log("Interstitial Ad Display() failed because interstitial was not ready. See log from event for error.");
        }
    }
    
	private static void SetupEvents(){
        // Both handlers only log; nothing here retries a failed load.
        AdMobAndroidManager.interstitialReceivedAdEvent += interstitialReceivedAdEvent;
        AdMobAndroidManager.interstitialFailedToReceiveAdEvent += interstitialFailedToReceiveAdEvent;
    }

    static void RequestInterstitial(string Id){
		AdMobAndroid.requestInterstitial(Id);
	}

	static bool IsInterstitialReady(){
        return AdMobAndroid.isInterstitialReady();
	}

	static void DisplayInterstitial(){
        AdMobAndroid.displayInterstitial();
	}
}
