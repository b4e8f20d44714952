/*
 * Menu that opens the native leaderboard, achievement or saved-games popup, logging in first when
 * the player isn't authenticated. In that case a handler is attached to the
 * authentication-succeeded event and shows the requested popup once login succeeds. Escape closes
 * the menu.
 */
using Welmenia;
using Prime31;
using UnityEngine;

public class PlayGameServicesMenu : Menu
{
	private void Update()
	{
		if( Input.GetKeyUp( KeyCode.Escape ) )
		{
			OnCloseBtn();
		}
	}

	public void OnLeaderboardBtn()
    {
        if (GameServices.IsAuthenticated())
        {
            Leaderboards.ShowNativePopup();
        }
        else
        {
            // The handler detaches itself when it runs, so a later successful login won't reopen
            // this popup.
            GPGManager.authenticationSucceededEvent += ShowNativeLeaderboardPopupOnAuthenticated;
            GameServices.Login();
        }
    }

    public void OnAchievementBtn()
    {
        if (GameServices.IsAuthenticated())
        {
            Achievements.ShowNativePopup();
        }
        else
        {
            GPGManager.authenticationSucceededEvent += ShowNativeAchievementPopupOnAuthenticated;
            GameServices.Login();
        }
    }

    public void OnSavedGamesBtn()
    {
        if( GameServices.IsAuthenticated() )
        {
            Welmenia.SaveSystem.ShowNativePopup();
        }
        else
        {
            GPGManager.authenticationSucceededEvent += ShowNativeSavedGamesPopupOnAuthenticated;
            GameServices.Login();
        }
    }

    public void OnCloseBtn()
    {
        Close();
    }

    /// <summary>
    /// Unsubscribes before showing, so it fires for a single login success.
    /// </summary>
    private void ShowNativeLeaderboardPopupOnAuthenticated( string userId )
    {
        GPGManager.authenticationSucceededEvent -= ShowNativeLeaderboardPopupOnAuthenticated;
        Leaderboards.ShowNativePopup();
    }

    private void ShowNativeAchievementPopupOnAuthenticated( string userId )
    {
        GPGManager.authenticationSucceededEvent -= ShowNativeAchievementPopupOnAuthenticated;
        Achievements.ShowNativePopup();
    }

    private void ShowNativeSavedGamesPopupOnAuthenticated( string userId )
    {
        GPGManager.authenticationSucceededEvent -= ShowNativeSavedGamesPopupOnAuthenticated;
        Welmenia.SaveSystem.ShowNativePopup();
    }
}
