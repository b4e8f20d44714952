/*
 * In-race HUD that routes the header back button, the Escape and Menu keys and app backgrounding
 * to a pause menu, and restores play on unpause.
 */
using UnityEngine;
using Welmenia;

public class UIHUD_NGUI : MonoBehaviour {

    public void Init()	{
		gameObject.SetActive(false);
	}

	public void Open()
    {
        // Registers the pause handler before showing, so the header back button pauses the game.
        HeaderMenuController.OnBackBtnPressed = OnPauseBtn;

        gameObject.SetActive(true);
    }

	public void Close()	{
		gameObject.SetActive(false);
	}

    private void OnApplicationPause(bool paused)
    {
        // Only single-player races pause when the app is sent to the background.
        if (paused && GameManager.Instance.gameMode == RaceType.singleplayer)
            PauseGame();
    }

    void PauseGame()
    {
        // Multiplayer races keep running, but the pause menu still opens.
        if (GameManager.Instance.gameMode != RaceType.multiplayer)
            Time.timeScale = 0;

        UIManager.Instance.pauseMenu.Open();
    }

    public void UnPauseGame()
    {
        // Progress is saved before the menu closes and time scale returns to 1.
        SaveSystem.HardSave();
        UIManager.Instance.pauseMenu.Close();
        Time.timeScale = 1;
    }

    void OnPauseBtn()
    {
        PauseGame();
    }

    void Update()
    {
        if(Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(KeyCode.Menu))
        {
            if (UIManager.Instance.pauseMenu.gameObject.activeInHierarchy)
                UIManager.Instance.pauseMenu.OnResumeBtn();
            else if(!UIManager.Instance.purchaseConfirmationMenu.gameObject.activeInHierarchy) //oh hack!
                OnPauseBtn();
        }
    }


}
