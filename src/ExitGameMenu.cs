/*
 * Confirmation menu that quits the application, or closes itself on Cancel or the Escape key.
 */
using Welmenia;
using UnityEngine;

public class ExitGameMenu : Menu
{
	private void Update()
	{
		if( Input.GetKeyUp( KeyCode.Escape ) )
		{
			OnCancelBtn();
		}
	}

	public void OnExitBtn()
    {
        Application.Quit();
    }

	public void OnCancelBtn()
	{
		Close();
	}
}
