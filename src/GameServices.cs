using UnityEngine;

public static class GameServices
{
	public static void Init() {
	    GameObject gob = new GameObject();
		gob.name = "Game Services Event Listener";
	    gob.AddComponent<GameServicesEventListener>();

		Login();
	}

	public static void Submit() {
		//in mobile it doesn't seem to be possible to unlock or report achievements while offline
		// Nothing is queued while signed out; progress is only reported on a later call once
		// signed in.
		if (!IsAuthenticated()) {
			return;
		}

		Leaderboards.Report();
		Achievements.CheckForCompletion();
	}

	public static void ShowNativePopup() {
		if (IsAuthenticated()) {
			Leaderboards.ShowNativePopup();
		}
		else {
			Login();
		}
	}

	public static void OnPlayerAuthenticated()
	{
		GameManager.Instance.player.playername = LocalPlayerName();
		// Falls back when the service gives no name.
		if (string.IsNullOrEmpty(GameManager.Instance.player.playername)) {
			GameManager.Instance.player.playername = GameManager.Instance.fallbackPlayername;
		}
		Welmenia.SaveSystem.SoftSave();
	}



    /// <summary>
    /// Login to game services interface.
    /// </summary>
    public static void Login()
	{
        Prime31.PlayGameServices.authenticate();
	}

	/// <summary>
	/// Is user logged into game services?
	/// </summary>
	/// <returns></returns>
	public static bool IsAuthenticated()
	{
        return Prime31.PlayGameServices.isSignedIn();
	}

	/// <summary>
	/// Returns the name of the player currently logged into game services.
	/// </summary>
	public static string LocalPlayerName()
	{
        return Prime31.PlayGameServices.getLocalPlayerInfo().name;
	}

	/// <summary>
	/// Gets the local player's identifier.
	/// </summary>
	public static string localPlayerId()
	{
        return Prime31.PlayGameServices.getLocalPlayerInfo().playerId;
    }
}
