/*
 * Shows Unity Ads rewarded videos for a named placement. Only when a video finishes does it grant
 * that placement's reward, soft-save and raise OnRewardGivenEvent. The placement sits in a static
 * field between WatchVideoForReward and the callback, so a second request made before the callback
 * changes which reward is given.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Advertisements;

public static class RewardedVideoAds 
{
    const string RewardedZoneId = "rewardedVideo";

    public const string BUYCASHMENU_PLACEMENT_NAME = "BuyCashMenu";
    public const string PRERACE_PLACEMENT_NAME = "PreRace";

    public delegate void eventHandler();
    public static event eventHandler OnRewardGivenEvent;
    static string currentPlacement;

    static Dictionary<string, int> placementETClamps;

    public static bool IsReady(){
        return Advertisement.IsReady(RewardedZoneId);
    }

    //the given placement name determines what happens if watched
    public static void WatchVideoForReward(string newPlacement)
    {
        currentPlacement = newPlacement;

        // If no video is ready, nothing is shown and no callback fires, though currentPlacement
        // has already been overwritten.
        if (IsReady())
        {
            Advertisement.Show(RewardedZoneId, new ShowOptions(){
                resultCallback = Callback
            });
		}
    }

	static void Callback(ShowResult result){
        Debug.Log("video callback: " + result);
        // Skipped or failed results give no reward, no save and no event.
        if (result == ShowResult.Finished){
            switch(currentPlacement){
                case BUYCASHMENU_PLACEMENT_NAME:
                    GameManager.Instance.addCredits(30);
                    UIManager.Instance.header.AddCreditsAnim(30);
                    UIManager.Instance.IAPMenu.BuyCashAudioSequence();
                    break;
                
                case PRERACE_PLACEMENT_NAME:
                    GameManager.Instance.EnableDoublePrizeMoney();
                    break;

                // A finished video with an unknown placement still saves and raises the event.
                default:
                    Debug.Log("Video was successfully finished but an unrecognised placement was use! " + currentPlacement);
                    break;
			}

			Welmenia.SaveSystem.SoftSave();
            OnRewardGivenEvent?.Invoke();
        }
	}
}
