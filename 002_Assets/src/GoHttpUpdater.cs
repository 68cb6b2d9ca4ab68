/*
 * Drives per-frame updates of App.lp, App.clock and App.cpp from an object that persists across
 * scene loads. It also shows network-instability dialogs whose choices call back into App.lp.
 */
using UnityEngine;

public class GoHttpUpdater : MonoBehaviour {
#region Unity Overridable Functions
	void Awake()
	{
		DontDestroyOnLoad(this);
	}
	
	void Update()
	{
		App.lp.Update();
		App.clock.CheckDayChanged();
		App.cpp.Update();
	}
#endregion

	public void ShowSelectDlg()
	{
		// Choosing the first option resends the last packet; cancelling closes the network and
		// returns to the title.
		App.mdm.SelectDlg(	App.db.GetLocale(LOCALE_DB.UI_LOCALE.UNSTABLE_NETWORK), 
							new DlgSelect.VoidFn(ReqLastPacket), 
							new DlgSelect.CancelFn(NetCloseGoTitle),
							-40.0f);
	}
	
	public void ShowConfirmDlg()
	{
		// Passes this object together with the method name "Resend".
		App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.UNSTABLE_NETWORK), gameObject, "Resend");
	}

	void ReqLastPacket()
	{
		// The dialog is popped before the request is made.
		App.mdm.Pop();
		App.lp.ReqLastPacket();
	}
	
	void NetCloseGoTitle()
	{
		App.mdm.Pop();
		App.lp.NetCloseGoTitle();
	}
	
	void Resend()
	{
		DebugEmptyLogger.Log("Resend : " + App.sm.Peek().pnl_name);
		// Resends only when the top panel's name contains "pnl_dungeon" or "pnl_request"; on other
		// panels nothing happens.
		if(App.sm.Peek().pnl_name.Contains("pnl_dungeon") || App.sm.Peek().pnl_name.Contains("pnl_request"))
		{
			App.lp.Resend();
		}
	}

	void OnDestroy()
	{
		DebugEmptyLogger.Close();	
	}
}
