/*
 * Keeps a watch-video button's label and enabled state in step with rewarded video availability.
 * It checks once on enable and then every second.
 */
using UnityEngine;
using System.Collections;

public class UIWatchVideoBtnNGUI : MonoBehaviour {

    public UILabel priceLabel;
    public UIButton button;

    public string readyText;
    public string notReadyText;

    /// <summary>
    /// Cached and reused by every poll.
    /// </summary>
    readonly WaitForSeconds waitOneSec = new WaitForSeconds(1.0f);
    bool ready = true;
    
    void OnEnable()
    {
        if (RewardedVideoAds.IsReady())
            SetReady();
        else
            SetNotReady();

        // Each enable starts a new polling loop.
        StartCoroutine(CheckForVideoStatus());
    }

    IEnumerator CheckForVideoStatus()
    {
        while (true)
        {
            yield return waitOneSec;
            if (RewardedVideoAds.IsReady())
            {
                // The ready flag limits label and button updates to actual state changes.
                if (!ready)
                    SetReady();
            }
            else
            {
                if (ready)
                    SetNotReady();
            }
        }
    }
        


    void SetReady()
    {
        ready = true;
        priceLabel.text = readyText;
        button.isEnabled = true;
    }

    void SetNotReady()
    {
        ready = false;
        priceLabel.text = notReadyText;
        button.isEnabled = false;
    }
}
