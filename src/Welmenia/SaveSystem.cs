/*
 * Stores game values through ObscuredPrefs and, while cloud saving is on, also copies each one as
 * a string into savingCache. The Get methods read either ObscuredPrefs or loadingCache, which the
 * cloud layer fills. Init must run first: it creates both caches, detects a fresh install, starts
 * the platform cloud service and loads local or older-format data. HardSave extends SoftSave by
 * flushing PlayerPrefs and, on Android, uploading a snapshot.
 */
using UnityEngine;
using System.Text;
using System.Globalization;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Welmenia
{
public static class SaveSystem {
	//const
	private const string FIRST_RUN_KEY = "first run";
	private const string FIRST_RUN_V110_KEY = "first_run_v110"; //used for depreciated save data

	private const int DEFAULT_INT_VALUE = 0;
	private const float DEFAULT_FLOAT_VALUE = 0f;
	private const bool DEFAULT_BOOL_VALUE = false;
	private const string DEFAULT_STRING_VALUE = "";

	//public
	public enum DATASOURCE { LOCAL, CLOUD };
	/// <summary>
	/// While false, the Set methods skip savingCache, so a snapshot would carry no values.
	/// </summary>
	public static bool cloudSaveEnabled = false;
	public static bool isNewInstall = false; 
	public static SaveDataCache savingCache;
	public static SaveDataCache loadingCache;
	
	public static void EnableCloudSaving(){
		if(!cloudSaveEnabled){
			cloudSaveEnabled = true;
		}
	}

	public static void Init(){
		//load the save cache lists
		savingCache = new SaveDataCache();
		loadingCache = new SaveDataCache();
		
		//detect first run on install...
		if(PlayerPrefs.GetInt(FIRST_RUN_KEY) == 0){
			Debug.Log("This is a fresh install");
			isNewInstall = true;
		}
		else{
			Debug.Log("This is an existing install");
		}
		// GetInt returns 0 for an absent key, so only the first run counts as fresh. Setting 1
		// here makes every later run count as existing.
		PlayerPrefs.SetInt(FIRST_RUN_KEY,1);
		
		//init cloud save
		switch(Application.platform){
			case RuntimePlatform.IPhonePlayer:
				iCloud.Init();
				break;
			case RuntimePlatform.Android:
				Welmenia.PGSSnapshots.Init();
				break;
		}
		
		//detect depreciated version
		bool isDepreciatedFirstRun = PlayerPrefs.GetInt(FIRST_RUN_V110_KEY) == 0 ? true : false;
		// A fresh install lacks both flags, so it loads local data rather than the older format.
		if(isDepreciatedFirstRun && !isNewInstall){
			Debug.Log ("This is an existing install but the first time it has been run on v1.10");
			DepreciatedSavedGame.Load();
		}
		else {
			SavedGame.LoadFrom(DATASOURCE.LOCAL);
		}
		PlayerPrefs.SetInt(FIRST_RUN_V110_KEY,1);

		//if first run...
		if(isNewInstall ){
			
			//setup defaults
			SavedGame.SetupNewInstall();
			
			//on iOS, try to restore a game save from iCloud
			if(Application.platform == RuntimePlatform.IPhonePlayer)
				iCloud.TryRestore();
		}
	}

	/// <summary>
	/// Runs after loadingCache has been replaced. Cloud saving is enabled before HardSave, so the
	/// values just read are copied into savingCache and, on Android, uploaded again. The UI refresh
	/// is skipped when no UIManager exists.
	/// </summary>
	public static void LoadFromCloud(){
		SavedGame.LoadFrom(DATASOURCE.CLOUD);
		EnableCloudSaving();
		HardSave();
		if(UIManager.Instance != null){
			UIManager.Instance.header.Refresh();
			UIManager.Instance.refreshHelmets();
		}
	}

	public static void SoftSave(){
		
		// Clearing first stops keys from an earlier save from staying in the next upload.
		savingCache.Clear();
		SavedGame.Save();
		if(Application.platform == RuntimePlatform.IPhonePlayer)
			iCloud.TimestampCloudSave();
	}

	public static void HardSave(){
		
		SoftSave();
		PlayerPrefs.Save();
		
		// Android uploads only after cloud saving is enabled, for example by a cloud load or a new
		// snapshot.
		if(Application.platform == RuntimePlatform.Android && cloudSaveEnabled){
			Welmenia.PGSSnapshots.Save();
		}
	}

	public static void ShowNativePopup(){
	
		switch(Application.platform){
			case RuntimePlatform.IPhonePlayer:
				// iOS has no snapshot picker, so it does nothing here.
				break;
			case RuntimePlatform.Android:
				Welmenia.PGSSnapshots.OpenNativePopup();
				break;
		}
	}

	//set
	public static void SetInt(string key, int value){
		// Local storage is always written. The cache copy below is extra.
		ObscuredPrefs.SetInt(key, value);

		if(cloudSaveEnabled){
			savingCache.Add(key, value.ToString());
		}
	}
	
	public static void SetFloat(string key, float value){
		ObscuredPrefs.SetFloat(key, value);
		
		if(cloudSaveEnabled){
			// "R" round-trips, so float.Parse in GetFloat gets back the same value; both use the
			// invariant culture, so a cloud save reads the same on a device of another culture.
			savingCache.Add(key, value.ToString("R", CultureInfo.InvariantCulture));
		}
	}
	
	public static void SetBool(string key, bool value){
		
		ObscuredPrefs.SetBool(key, value);
		
		if(cloudSaveEnabled){
			savingCache.Add(key, value.ToString());
		}
	}
	
	public static void SetString(string key, string value){
		ObscuredPrefs.SetString(key, value);

		if(cloudSaveEnabled){
			savingCache.Add(key, value);
		}
	}
	
	//get
	public static int GetInt(string key, DATASOURCE SOURCE){
		return GetInt(key, DEFAULT_INT_VALUE, SOURCE);
	}
	
	/// <summary>
	/// On the cloud path a missing key makes Retrieve return null, so the default is used. A stored
	/// "42" becomes 42, and a non-numeric string makes int.Parse throw.
	/// </summary>
	public static int GetInt(string key, int defaultValue, DATASOURCE SOURCE){
		
		if(SOURCE == DATASOURCE.CLOUD){
			string cloudValue = loadingCache.Retrieve(key);
			return string.IsNullOrEmpty(cloudValue) ?  defaultValue : int.Parse(cloudValue);
		}
		else {
			return ObscuredPrefs.GetInt(key, defaultValue);
		}
	}
	
	public static float GetFloat(string key, DATASOURCE SOURCE){
		return GetFloat(key, DEFAULT_FLOAT_VALUE, SOURCE);
	}
	
	
	public static float GetFloat(string key, float defaultValue, DATASOURCE SOURCE){
		
		if(SOURCE == DATASOURCE.CLOUD){
			string cloudValue = loadingCache.Retrieve(key);
			return string.IsNullOrEmpty(cloudValue) ?  defaultValue : float.Parse(cloudValue, CultureInfo.InvariantCulture);
		}
		else {
			return ObscuredPrefs.GetFloat(key, defaultValue);
		}
	}
	
	public static bool GetBool(string key, DATASOURCE SOURCE){
		return GetBool(key, DEFAULT_BOOL_VALUE, SOURCE);
	}
	
	public static bool GetBool(string key, bool defaultValue, DATASOURCE SOURCE){
		
		if(SOURCE == DATASOURCE.CLOUD){
			string cloudValue = loadingCache.Retrieve(key);
			// bool.Parse accepts the "True"/"False" text that SetBool stores through
			// bool.ToString.
			return string.IsNullOrEmpty(cloudValue) ?  defaultValue : bool.Parse(cloudValue);
		}
		else {
			return ObscuredPrefs.GetBool(key, defaultValue);
		}
	}
	
	public static string GetString(string key, DATASOURCE SOURCE){
		return GetString(key, DEFAULT_STRING_VALUE, SOURCE);
	}
	
	public static string GetString(string key, string defaultValue, DATASOURCE SOURCE){
		if(SOURCE == DATASOURCE.CLOUD){
			string cloudValue = loadingCache.Retrieve(key);
			// A stored empty string also falls back to defaultValue.
			return string.IsNullOrEmpty(cloudValue) ?  defaultValue : cloudValue;
		}
		else {
			return ObscuredPrefs.GetString(key, defaultValue);
		}
	}
}
}

/// <summary>
/// Holds string key/value pairs that are serialized for cloud saves or read back after a cloud
/// load.
/// </summary>
public class SaveDataCache {
	
	//the key value pairs representing save data
	private Dictionary<string, string> data;
	
	public SaveDataCache() {
		data = new Dictionary<string, string>();
	}
	
	//delete the old data, store the new
	public void Replace(Dictionary<string, string> newData){
		// The old dictionary is emptied before newData is adopted by reference, so later Adds
		// change the caller's dictionary.
		Clear();
		data = newData;
	}
	
	public Dictionary<string, string> GetData(){
		return data;
	}
	
	//quitely overwrite or create new
	public void Add(string key, string value){
		
		// Overwriting keeps one entry per key, so the last Set before a save wins.
		if(data.ContainsKey(key)){
			data[key] = value;
		}
		else {
			data.Add(key, value);
		}
	}

	public string Retrieve(string key){
		
		if (data.ContainsKey (key)) {
			return data [key];
		} else {
			// Returns null instead of throwing, which the SaveSystem getters treat as use the
			// default.
			Debug.Log("SaveDataCache.Retrieve failed becuase key not found: "+key);
			return null;
		}
	}

	public void Clear(){
		data.Clear();
	}

}
