using UnityEngine;

// The phone's side of the game (App.android): the back key, and whether the app is paused.
public class NAndroid
{
	public delegate void VoidFn();

	public bool IsPaused;

	public bool IsPushedBackButton
	{
		get { return Input.GetKeyDown(KeyCode.Escape); }
	}

	// back key: closes the top dialog, or asks whether to quit
	public void BackButtonAction()
	{
		if (App.mdm.Count > 0)
		{
			App.mdm.Pop();
			return;
		}
		App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.QUIT_PROGRAM), Application.Quit);
	}
}
