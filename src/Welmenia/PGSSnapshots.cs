using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Prime31;

namespace Welmenia
{
	public static class PGSSnapshots
	{
		private const string SNAPSHOT_NAME_KEY = "PLAYGAMESERVICES_SELECTED_SNAPSHOT_NAME";	// PlayerPrefs key used to store the most recently used snapshot name
		private const string SNAPSHOT_NAME_DEFAULT = "default_saved_game";					// Default snapshot name used when SNAPSHOT_NAME_KEY is absent from PlayerPrefs

		private static bool restoreAttempted;
		/// <summary>
		/// Persisted in PlayerPrefs so the chosen snapshot survives restarts. With no stored name
		/// the default is used, and that is the snapshot a fresh install restores from.
		/// </summary>
		private static string currentSnapshotName {
			get {
				return PlayerPrefs.GetString(SNAPSHOT_NAME_KEY, SNAPSHOT_NAME_DEFAULT);
			}
			set {
				PlayerPrefs.SetString(SNAPSHOT_NAME_KEY, value);
			}
		}

		#region [ Google Play Snapshots ]

		/// <summary>
		/// Registers for events in the PGS Snapshot API
		/// </summary>
		public static void Init()
		{
			Debug.Log ("Welmenia.PlayGameServicesSnapshots.Init()");
			
			// Listen for events triggered by native UI callbacks
			GPGManager.authenticationSucceededEvent += authenticationSucceededEvent;
			GPGManager.snapshotListUserSelectedSnapshotEvent += snapshotListUserSelectedSnapshotEvent;
			GPGManager.snapshotListUserRequestedNewSnapshotEvent += snapshotListUserRequestedNewSnapshotEvent;

			// Listen for events triggered by loadsnapshot
			GPGManager.loadSnapshotSucceededEvent += loadSnapshotSucceededEvent;
			GPGManager.loadSnapshotFailedEvent += loadSnapshotFailedEvent;

			// Listen fo events triggered by savesnapshot
			GPGManager.saveSnapshotSucceededEvent += saveSnapshotSucceededEvent;
			GPGManager.saveSnapshotFailedEvent += saveSnapshotFailedEvent;
		}

		/// <summary>
		/// The method is called when the native login screen for Google Play Game Services is passed succesfully.
		/// It will then try to load an existing save game snapshot from the Google Cloud
		/// </summary>
		private static void authenticationSucceededEvent(string userId)
		{
			Debug.Log ("Welmenia.PlayGameServicesSnapshots.authenticationSucceededEvent()");
			AttemptRestore ();
		}

		/// <summary>
		/// Prompts the user to select a saved game snapshot with the native PGS UI.
		/// </summary>
		/// <description>
		/// The prompt is intended to appear in situations where it makes sense, for example if a user just installed the game on a new device and should have old games available
		/// </description>
		public static void OpenNativePopup()
		{
			Debug.Log ("Welmenia.PlayGameServicesSnapshots.PromptUser()");

			Debug.Log( "prompting user for snapshot load..." );
			
			// Params are: max number of snapshots to return, title, allowAdding, allowDelete
			PlayGameServices.showSnapshotList( 5, "Load Game...", true, true );
		}

		/// <summary>
		/// Caches the snapshot and attempts to load it from the cloud
		/// </summary>
		private static void snapshotListUserSelectedSnapshotEvent( GPGSnapshotMetadata metadata )
		{
			Debug.Log( "Welmenia.PlayGameServicesSnapshots.snapshotListUserSelectedSnapshotEvent()" );
			currentSnapshotName = metadata.name;
			PlayGameServices.loadSnapshot (currentSnapshotName);
		}

		private static void snapshotListUserRequestedNewSnapshotEvent()
		{
			Debug.Log( "User requested new save snapshot..." );
			
			// A new GUID gives the snapshot a name no existing one uses. It is stored before Save,
			// so this and later saves go to it; cloud saving is switched on and the saving cache
			// filled first, so the new snapshot holds the game and later hard saves upload too.
			currentSnapshotName = Guid.NewGuid ().ToString ();
			SaveSystem.EnableCloudSaving ();
			SaveSystem.SoftSave ();
			Save ();
		}
		
		#endregion
		#region [ Google Play Game Services Snapshots ]

		/// <summary>
		/// Attemps to restore a save game snapshot from the Google Cloud. This method should only be called after PGS Login succeeds
		/// </summary>
		private static void AttemptRestore()
		{
			// Runs at most once per process and only on a fresh install, so signing in again never
			// reloads a snapshot over progress made since.
			if( SaveSystem.isNewInstall && ! restoreAttempted )
			{
				Debug.Log( "Loading Snapshot " + currentSnapshotName + "..." );
				restoreAttempted = true;
				PlayGameServices.loadSnapshot( currentSnapshotName );
			}		
		}
		
		/// <remarks>
		/// This method is invoked when a snapshot load is successful. It deserializes a binary stream back into the original 
		/// save data and populates the loading cache of the SaveSystem. 
		/// </remarks>
		private static void loadSnapshotSucceededEvent(GPGSnapshot snapshot)
		{
			Debug.Log("Load Snapshot Succeeded: " + snapshot.metadata.name );
			Load (snapshot.snapshotData);
		}
			
		/// <summary>
		/// Snapshot load unsuccessful.
		/// </summary>
		private static void loadSnapshotFailedEvent( string error )
		{
			Debug.Log("Snapshot load failed with error: " + error );
		}

		private static void Load( byte[] byteData )
		{
			Debug.Log ("Welmenia.PlayGameServicesSnapshots.Load()");

			MemoryStream stream = new MemoryStream();
			BinaryFormatter formatter = new BinaryFormatter();
			formatter.Binder = new SaveDataBinder();
			
			stream.Write(byteData, 0, byteData.Length);
	    	// Write leaves the position at the end; without rewinding, Deserialize would find no
	    	// data.
	    	stream.Position = 0;
					
			// A type the binder rejects throws here, before either cache is touched.
			System.Collections.Generic.Dictionary<string,string> newData = (Dictionary<string,string>) formatter.Deserialize(stream);

			SaveSystem.loadingCache.Replace( newData );
			// This turns on cloud saving and hard-saves, so on Android the restored data is
			// written straight back to the current snapshot.
			SaveSystem.LoadFromCloud();

		}

		/// <summary>
		/// Serializes the saving cache of the SaveSystem and submits it to the Google Saved Games API
		/// </summary>
		public static void Save()
		{
			Debug.Log( "submitting saved game to Google Play Game Services..." );
			MemoryStream stream = new MemoryStream();
			BinaryFormatter formatter = new BinaryFormatter();
			
			formatter.Serialize(stream, SaveSystem.savingCache.GetData());
			byte[] binaryData = stream.ToArray();
			
			int wins = GameManager.Instance.player.wins;
			int credits = GameManager.Instance.credits;
        	// N0 adds group separators and drops decimals. 12345 credits and 7 wins gives "12,345
        	// credits and 7 wins" under an English culture.
        	string description = credits.ToString("N0")+ " credits and " + wins + " wins";
				
			PlayGameServices.saveSnapshot(currentSnapshotName,
			          true,
			        	binaryData,
			          description,
			          GPGSnapshotConflictPolicy.MostRecentlyModified );
		}

		/// <summary>
		/// Called when the snapshot has been successfully written to the Google Cloud
		/// </summary>
		private static void saveSnapshotSucceededEvent()
		{
			Debug.Log( "save snapshot succeeded" );
		}
		
		/// <summary>
		/// Snapshot failed to save for whatever reason.
		/// </summary>
		private static void saveSnapshotFailedEvent( string error )
		{
			Debug.Log( "save snapshot failed with error: " + error );
		}

		#endregion 

		// Only lets the types of the saved data dictionary through when reading snapshot data
		private sealed class SaveDataBinder : SerializationBinder
		{
			public override Type BindToType(string assemblyName, string typeName)
			{
				Type type = Type.GetType(typeName + ", " + assemblyName);
				// A Dictionary serializes its entries as a KeyValuePair array along with its
				// comparer, so these are the types a Dictionary<string,string> brings. Anything
				// else is rejected.
				if (type != null && (type == typeof(Dictionary<string,string>)
					|| type == typeof(KeyValuePair<string,string>[])
					|| type == typeof(KeyValuePair<string,string>)
					|| typeof(IEqualityComparer<string>).IsAssignableFrom(type) && type.Assembly == typeof(string).Assembly))
				{
					return type;
				}
				throw new SerializationException("Unexpected type in saved game data: " + typeName);
			}
		}
	}
}
