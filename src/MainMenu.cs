/*
 * Title screen menu that sets up the shared header when shown and routes button presses to other
 * menus held by UIManager. Opening it hides the header's back button, and closing it shows the
 * button again. Escape opens the exit-game dialog unless the IAP, game services or exit menu is
 * already active. The options, single-player and multiplayer buttons close this menu after
 * starting the next screen, while garage and game services open over it.
 */
using UnityEngine;
using UnityEngine.UI;
using Welmenia;

public class MainMenu : Menu {
    public Button gameServicesButton;

    public Sprite[] gameServiceButtonIcons;
    
    public override void Init()
    {
        // This reads the second icon, so gameServiceButtonIcons needs at least two entries.
        gameServicesButton.image.sprite = gameServiceButtonIcons[1];
        base.Init();
    }

    public override void Open()
    {
        UIManager.Instance.header.OpenInMenuMode();
        UIManager.Instance.header.HideBackBtn();
        UIManager.Instance.header.RefreshUpgrades();

        base.Open();
    }

    public override void Close() {
        UIManager.Instance.header.ShowBackBtn();

        base.Close();
    }

    private void Update() {
        // Checking the exit menu keeps repeated Escape presses from reopening a dialog that is
        // already shown.
        if (Input.GetKeyUp(KeyCode.Escape) &&
            !UIManager.Instance.IAPMenu.gameObject.activeInHierarchy && 
            !UIManager.Instance.playGameServicesMenu.gameObject.activeInHierarchy &&
            !UIManager.Instance.exitGameMenu.gameObject.activeInHierarchy) {
                UIManager.Instance.exitGameMenu.Open();
        }
    }

    public void OnGameServicesBtn() {
        UIManager.Instance.playGameServicesMenu.Open();
    }

    public void OnOptionsBtn()
    {
        UIManager.Instance.optionsMenu.Open();
        Close();
    }

    public void OnGarageBtn() {
        UIManager.Instance.garageMenu.Open();
    }

    public void OnSinglePlayerBtn() {
        UIManager.Instance.tracksMenu.Open();
        Close();
    }

    public void OnMultiplayerBtn() {
        GameManager.Instance.enterMultiplayerLobby();
        Close();
    }
}
