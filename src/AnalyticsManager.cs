/*
 * Turns on at most one platform-specific analytics GameObject after deactivating both, and only
 * while usage sharing is enabled. Setting enableUsageSharing also stores the inverted value as the
 * Analytics opt-out preference.
 */
using UnityEngine;

public class AnalyticsManager : MonoBehaviour {
	
	public GameObject analytics_iOS;
	public GameObject analytics_android;
	private bool _enableUsageSharing = true;
	
	public bool enableUsageSharing{ 
		
		get
		{
			return _enableUsageSharing;
		}
		set
		{
			_enableUsageSharing = value;
            // The preference is an opt-out flag, so it gets the inverse: sharing true writes
            // false.
            Analytics.setPlayerPref_disableAnalyticsByUserOptOut(!_enableUsageSharing);
		}
	}

	public void Init(){
		
		analytics_iOS.SetActive(false);
		analytics_android.SetActive(false);
		
		if( ! enableUsageSharing){
			Debug.Log("ignoring request to enable Google Universal Analytics plugin becuase user has previously opted out of usage sharing.");
			return;
		}	
		
		// Platforms other than Android and iOS leave both objects inactive.
		switch(Application.platform){
		case RuntimePlatform.Android:
			Debug.Log("enabling Google Universal Analytics Plugin for Android...");
			analytics_android.SetActive(true);
			break;
		case RuntimePlatform.IPhonePlayer:
			Debug.Log("enabling Google Universal Analytics Plugin for iOS...");
			analytics_iOS.SetActive(true);
			break;
		}
	}
}
