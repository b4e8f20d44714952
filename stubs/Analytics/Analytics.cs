// Stand-in for the Google Universal Analytics plug-in's Analytics: sends nothing, keeps the user's opt-out in PlayerPrefs.
using UnityEngine;

public class Analytics : MonoBehaviour
{
	const string OptOutKey = "Analytics userOptOut";

	public static bool userOptOut
	{
		get { return PlayerPrefs.GetInt(OptOutKey, 0) == 1; }
	}

	public static void setPlayerPref_disableAnalyticsByUserOptOut(bool disable)
	{
		PlayerPrefs.SetInt(OptOutKey, disable ? 1 : 0);
	}
}
