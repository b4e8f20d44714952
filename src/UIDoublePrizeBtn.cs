/*
 * Shows or hides the double-prize button according to GameManager.doublePrizeActive, and when
 * pressed while inactive resets the interstitial attempt count and requests a rewarded video
 * tagged PreRace.
 */
using UnityEngine;

public class UIDoublePrizeBtn : MonoBehaviour
{
    public void Show()
    {
        if (!GameManager.Instance.doublePrizeActive)
        {
            gameObject.SetActive(true);
        }
        else
            Debug.Log("ignoring request to show Double-Prize Button becuase it has been in-app purchased already");
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }


    public void Refresh()
    {
        // Visible exactly when double prize is not active.
        gameObject.SetActive(!GameManager.Instance.doublePrizeActive);
    }

    public void OnDoublePrizeBtn()
    {
        if (!GameManager.Instance.doublePrizeActive)
        {
            InterstitialAds.ResetAdAttemptCount();
            RewardedVideoAds.WatchVideoForReward("PreRace");
        }
    }
}
