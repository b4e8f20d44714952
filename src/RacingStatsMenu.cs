/*
 * Stats screen that shows or hides a legacy NGUI object together with itself and drives a two-step
 * tutorial overlay. Tap-to-continue acts only in single-player mode. After a finished race it may
 * show an interstitial ad and resets the race. Otherwise it starts the race, restores the HUD
 * controls and closes.
 */
using UnityEngine;

public class RacingStatsMenu : Welmenia.Menu {
    public GameObject tapToContinueBtn;
    public GameObject oldNGUImenu;

    public GameObject tutorialA;
    public GameObject tutorialB;
    

	/// <summary>
	/// The tutorial panels start hidden here and are switched only by the two tutorial button
	/// handlers below.
	/// </summary>
	public override void Init() {
        oldNGUImenu.SetActive(false);
        tutorialA.SetActive(false);
        tutorialB.SetActive(false);
        base.Init();
    }

    public override void Open() {
        oldNGUImenu.SetActive(true);
        base.Open();
    }

    public override void Close() {
        oldNGUImenu.SetActive(false);
        base.Close();
    }

    public void OnTapToContinueBtn() {
        if (GameManager.Instance.gameMode != RaceType.singleplayer) {
            return;
        }

        if (GameManager.Instance.player_finishedRace) {
            InterstitialAds.AttemptDisplay();
            GameManager.Instance.resetSingleplayerRace();
        } else {
            GameManager.Instance.TryUseDoublePrizeThisRace();
            // The coroutine is started on GameManager, so it does not depend on this menu staying
            // active after the Close call below.
            GameManager.Instance.StartCoroutine(GameManager.Instance.beginSinglePlayerRace());
            UIManager.Instance.HUDMenu.vehicleInput.Open();
            UIManager.Instance.HUDMenu.SetActiveBlueprintingBtn(false);
            UIManager.Instance.HUDMenu.doublePrizeBtn.Hide();
            Close();
        }
    }

    public void OnTutorialABtn() {
        tutorialA.SetActive(false);
        tutorialB.SetActive(true);
    }

    /// <summary>
    /// The second tutorial step ends the tutorial by clearing GameManager.tutorial.
    /// </summary>
    public void OnTutorialBBtn() {
        tutorialB.SetActive(false);
        GameManager.Instance.tutorial = false;
    }
}
