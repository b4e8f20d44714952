/*
 * Shows and hides the pause panel by toggling its GameObject. Open enables restart only in
 * singleplayer when the game state is not burnout. Every button first unpauses through the older
 * menu. Leave and restart may show an interstitial ad.
 */
using Welmenia.UI;
using UnityEngine;
using UnityEngine.UI;

public class PauseMenuController : MonoBehaviour {

    public Button restartBtn;

    public void Init() {
        gameObject.SetActive(false);
    }

    public void Open() {
        bool restartBtnEnabled = GameManager.Instance.gameMode == RaceType.singleplayer
                                 && !(GameManager.Instance.gameState == GameMode.burnout);

        Tools.SetButtonState(restartBtn, restartBtnEnabled);
        gameObject.SetActive(true);
    }

    public void Close() {
        gameObject.SetActive(false);
    }

    public void OnLeaveBtn() {
        if (GameManager.Instance.gameMode == RaceType.singleplayer)
            InterstitialAds.AttemptDisplay();

        UIManager.Instance.HUDMenu.oldNGUImenu.UnPauseGame();
        UIManager.Instance.pauseBTN();
    }

    public void OnResumeBtn() {
        UIManager.Instance.HUDMenu.oldNGUImenu.UnPauseGame();
    }

    public void OnRestartBtn() {
        UIManager.Instance.HUDMenu.oldNGUImenu.UnPauseGame();
        InterstitialAds.AttemptDisplay();

        // The player is marked disqualified before the singleplayer race is reset.
        GameManager.Instance.player.isDisqualified = true;
        GameManager.Instance.resetSingleplayerRace();
    }


}
