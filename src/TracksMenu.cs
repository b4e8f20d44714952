/*
 * Track selection screen. Opening it registers OnBackBtn as the header's back handler, refreshes
 * the labels and shows the menu. Refresh marks the chosen lane by fading one lane label to full
 * alpha and the other to 0.2, then writes each track's level. Track buttons start the
 * single-player race coroutine on GameManager with a zero-based track index. Lane buttons change
 * the lane and refresh. Back, whether from the header or from Escape, soft-saves, opens the main
 * menu and closes this one.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Welmenia;


public class TracksMenu : Menu {
    public TextMeshProUGUI[] trackLevelTexts;
    public TextMeshProUGUI[] laneButtonsText;

    public override void Open() {
        HeaderMenuController.OnBackBtnPressed = OnBackBtn;
        Refresh();
        base.Open();
    }

    private void Update() {
        // Escape is ignored while the purchase confirmation or IAP menu is active.
        if (Input.GetKeyUp(KeyCode.Escape) &&
      !UIManager.Instance.purchaseConfirmationMenu.gameObject.activeInHierarchy &&
      !UIManager.Instance.IAPMenu.gameObject.activeInHierarchy) {
            OnBackBtn();
        }
    }

    public void Refresh() {
        // A laneId of 1 highlights the first label, and any other value highlights the second.
        if (GameManager.Instance.player.laneId == 1) {
            laneButtonsText[0].CrossFadeAlpha(1.0f, 0.2f, true);
            laneButtonsText[1].CrossFadeAlpha(0.2f, 0.2f, true);
        } else {
            laneButtonsText[0].CrossFadeAlpha(0.2f, 0.2f, true);
            laneButtonsText[1].CrossFadeAlpha(1.0f, 0.2f, true);
        }

        // Stored levels are zero-based, so a value of 0 shows "LEVEL 1". GameManager.level needs
        // at least as many entries as trackLevelTexts.
        for (int i = 0; i < trackLevelTexts.Length; i++)
            trackLevelTexts[i].text = "LEVEL " + (GameManager.Instance.level[i] + 1);
    }

    public void OnTrack01Btn() {
        StartRaceOnTrack(0);
    }
    public void OnTrack02Btn() {
        StartRaceOnTrack(1);
    }
    public void OnTrack03Btn() {
        StartRaceOnTrack(2);
    }
    public void OnTrack04Btn() {
        StartRaceOnTrack(3);
    }
    private void StartRaceOnTrack(int trackId) {
        GameManager.Instance.StartCoroutine(GameManager.Instance.startSingleplayerRace(trackId));
    }

    public void OnLeftLaneBtn() {
        GameManager.Instance.setLaneLeft();
        Refresh();
    }

    public void OnRightLaneBtn() {
        GameManager.Instance.setLaneRight();
        Refresh();
    }

    void OnBackBtn() {
        SaveSystem.SoftSave();
        UIManager.Instance.mainMenu.Open();
        Close();
    }
}
