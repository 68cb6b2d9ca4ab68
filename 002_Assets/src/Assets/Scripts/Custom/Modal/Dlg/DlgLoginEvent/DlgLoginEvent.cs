/*
 * Builds the daily login attendance board, a 6x5 grid of day cells, and fills it with reward data
 * from App.my.daily_event. Days already checked are marked. The latest checked day plays its
 * animation once the in-event fires. Two seconds later the touch prompt and tap handler appear. A
 * tap either replaces this dialog with the reward sub-dialog or requests navigation and pops it.
 */
using System.Collections.Generic;
using UnityEngine;
public class DlgLoginEvent : DlgComp
{
	private const int COL = 5;
	private const int ROW = 6;

	/// <summary>
	/// Cells are added row by row, so row i, column j lands at index (i-1)*5+(j-1); row 2, column 3
	/// is index 7, which holds day 8.
	/// </summary>
	private List<GoGrpLoginEvent> grp_login_events = new List<GoGrpLoginEvent>();

	public DlgLoginEvent()
	{
	}

	private void Awake()
	{
		InitComponent();
	}

	private void InitComponent()
	{
		App.hom.Hide(this.GetGobj(new string[]{"ani_touch_screen"}));
		for (var i = 1; i <= ROW; ++i)
		{
			for (var j = 1; j <= COL; ++j)
			{
				var path = string.Format("grp_date/pnl_line_{0}/grp_login_event_{1}", i, j);
				grp_login_events.Add(this.FGetComp<GoGrpLoginEvent>(new string[]{path}));
			}
		}
	}

	private System.Collections.IEnumerator AniEnd()
	{
		// This input status stays off for the whole two-second wait and comes back on only after
		// the tap handler is attached.
		App.input.Off(INPUT_STATUS.LOGIN_ANI_IN);
		yield return new WaitForSeconds(2.0f);
		App.hom.Show(this.GetGobj(new string[]{"ani_touch_screen"}));
		this.FGetComp<UIButtonMessage>(new string[]{"grp_date/pnl_btn"}).AddEvent (gameObject, "OnPnlBtn");
		App.input.On(INPUT_STATUS.LOGIN_ANI_IN);
	}

	private void Start()
	{
		UpdateDailyEventInfo();
		// Checks are set right away by CheckAttendance below, while the current-day animation and
		// tap setup wait for this callback.
		AddInEndEvent(() => {
			LoginAnimation();
			StartCoroutine(AniEnd());
		});
		CheckAttendance();
	}

	private void UpdateDailyEventInfo()
	{
		DailyEvent daily_event = App.my.daily_event;
		foreach (DailyEvent.DailyEventReward reward in daily_event.daily_evt_rewards)
		{
			// reward.day is 1-based, so day 1 goes to cell 0; a day outside 1 to 30 has no cell.
			grp_login_events[reward.day - 1].SetItem(reward);
		}
	}

	private void CheckAttendance()
	{
		for (var i = 0; i < App.my.daily_event.daily_evt_check_cnt; ++i)
		{
			// The grid has ROW*COL = 30 cells, so counts above 30 stop here.
			if (i >= 30) return;
			// Every day before the latest one gets a check, and the latest is left for
			// LoginAnimation; with a count of 4, cells 0 to 2 are checked.
			if (i != App.my.daily_event.daily_evt_check_cnt - 1) grp_login_events[i].SetCheck();
		}
	}

	private void LoginAnimation()
	{
		for (var i = 0; i < App.my.daily_event.daily_evt_check_cnt; ++i)
		{
			if (i >= 30) return;
			// Only cell count-1 animates; with a count of 4 that is cell 3, and a count of 0
			// animates nothing.
			if (i == App.my.daily_event.daily_evt_check_cnt - 1) grp_login_events[i].LoginAnimation();
		}
	}

	private void OnPnlBtn()
	{
		App.hom.Clear();
		DailyEvent evt = App.my.daily_event;
		// Today's reward is the entry whose day equals the check count; with one, the sub-dialog
		// replaces this one, otherwise navigation is requested and this dialog pops.
		DailyEvent.DailyEventReward reward = evt.daily_evt_rewards.Find(i => i.day == evt.daily_evt_check_cnt);
		if (reward != null)
		{
			App.mdm.Replace("dlg_login_event_sub");
		}
		else
		{
			App.lp.ReqNavigation();
			App.mdm.Pop();
		}
	}
}
