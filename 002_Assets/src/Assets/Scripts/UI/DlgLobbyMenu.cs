/*
 * Each page button pops this dialog and opens "pnl_main_" plus the lowercased type, so EXPLORE
 * opens pnl_main_explore. Cancel only pops the dialog.
 */
using UnityEngine;

// Shortcut dialog to the lobby's three pages.
public class DlgLobbyMenu : DlgComp
{
	public enum LOBBY_TYPE
	{
		MANAGEMENT,
		EXPLORE,
		COMMUNITY,
	}

	void Awake()
	{
		EUIImageButton btn = null;
		btn.AddEvent(this, "btn_management", "OnBtnManagement");
		btn.AddEvent(this, "btn_explore", "OnBtnExplore");
		btn.AddEvent(this, "btn_community", "OnBtnCommunity");
		btn.AddEvent(this, "btn_cancel", "OnBtnCancel");
	}

	void OnBtnManagement() { Go(LOBBY_TYPE.MANAGEMENT); }
	void OnBtnExplore() { Go(LOBBY_TYPE.EXPLORE); }
	void OnBtnCommunity() { Go(LOBBY_TYPE.COMMUNITY); }

	void OnBtnCancel()
	{
		App.mdm.Pop();
	}

	private void Go(LOBBY_TYPE type)
	{
		App.mdm.Pop();
		string pnl_name = "pnl_main_" + type.ToString().ToLower();
		// If the top panel is not a main panel, the screen stack is popped back to the page.
		// Otherwise the page replaces the top panel and the slide is set to match.
		if (!ScreenManager.IsMainPnl(App.sm.Peek().pnl_name))
		{
			App.sm.PopUntil(pnl_name);
			return;
		}
		App.sm.Replace(pnl_name);
		App.sm.PeekComp<ScMainSlide>().SetSlide(pnl_name);
	}
}
