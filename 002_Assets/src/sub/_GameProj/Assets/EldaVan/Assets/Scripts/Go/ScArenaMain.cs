/*
 * Shows the player's arena info, starts a 15- or 60-minute entry and counts down to the result.
 * is_freeze blocks the buttons while a dialog or request is pending. OpenArenaDlg sets it, and
 * InvalidateInfo, FreezeOff, OpenConfirmDlg or a coin shortage in SelectDuelStart clear it. While
 * a fight is pending, Update shows the time left each frame, and once the result is due it freezes
 * the screen and requests the duel result.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// 경기장 메인 (pnl_arena_main): 내 순위/등급, 참가(15분/60분 대전), 결과 대기, 랭킹
public class ScArenaMain : MonoBehaviour
{
	public enum ARENA_TYPE
	{
		/// <summary>
		/// These values are sent as the entry type in ReqArenaParticipation.
		/// </summary>
		FIFTEEN_MIN = 1,
		SIXTY_MIN = 2,
	}

	bool is_freeze = false;
	GameObject grp_queue;
	UILabel lbl_queue_time;
	EUIImageButton btn_battle;
	EUIImageButton btn_rank;
	EUIImageButton btn_back;

	void Awake()
	{
		grp_queue = this.GetGobj("pnl_mid/grp_queue");
		lbl_queue_time = this.FGetComp<UILabel>("pnl_mid/grp_queue/lbl_time");
		this.FGetComp<UILabel>("pnl_mid/grp_queue/lbl_msg").SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.WAIT_ARENA_RESULT));

		btn_battle.AddEvent(this, "pnl_bottom/grp_button/btn_battle", "OnBtnBattle");
		btn_rank.AddEvent(this, "pnl_bottom/grp_button/btn_rank", "OnBtnRank");
		btn_back.AddEvent(this, "pnl_bottom/grp_button/btn_back", "OnBtnBack");
		// the season's rewards by class and by rank, listed under the player's arena info
		this.FGetComp<GoPnlClassReward>("pnl_mid/pnl_class_reward");
		this.FGetComp<GoPnlRankReward>("pnl_mid/pnl_rank_reward");
	}

	void Start()
	{
		InvalidateInfo();
		grp_queue.SetActiveR(App.my.arena_info.IsFighting());
	}

	void Update()
	{
		if (is_freeze || !App.my.arena_info.IsFighting())
			return;

		// 결과 시간이 되면 대전 결과를 받는다
		if (App.my.arena_info.IsShowResult())
		{
			// Freezing first makes later frames return early, so the result is requested once.
			// InvalidateInfo or FreezeOff must clear is_freeze before the countdown runs again.
			is_freeze = true;
			grp_queue.SetActiveR(false);
			App.lp.ReqArenaDuel();
			return;
		}
		TimeSpan ts = App.my.arena_info.GetResultTime() - App.clock.GetSyncUtcTime();
		// Minutes are total minutes, so 4 min 5 s left shows 04:05 and waits past an hour show,
		// e.g., 75:03.
		lbl_queue_time.SetText(string.Format("{0:00}:{1:00}", (int)ts.TotalMinutes, ts.Seconds));
	}

	public void InvalidateInfo()
	{
		ArenaInfo ai = App.my.arena_info;
		this.FGetComp<UISprite>("pnl_mid/grp_my_info/dspr_arena_level").spriteName = string.Format("arena_level_{0}", ai.Get_class());
		this.FGetComp<UILabel>("pnl_mid/grp_my_info/lbl_arena_level").SetText(string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ARENA_RANK), ai.Get_class()));
		// Rank 0 is shown as the out-of-rank text.
		this.FGetComp<UILabel>("pnl_mid/grp_my_info/lbl_rank").SetText(ai.Get_rank() == 0 ? App.db.GetLocale(LOCALE_DB.UI_LOCALE.ARENA_OUTOF_RANK) : ai.Get_rank().ToString());
		this.FGetComp<UILabel>("pnl_mid/grp_my_info/lbl_rating").SetText(ai.Get_rating());
		this.FGetComp<UILabel>("pnl_mid/grp_my_info/lbl_win").SetText(ai.Get_win());
		this.FGetComp<UILabel>("pnl_mid/grp_my_info/lbl_lose").SetText(ai.Get_lose());
		this.FGetComp<UILabel>("pnl_mid/grp_my_info/lbl_count").SetText(ai.Get_battleCount() + "/" + Def.ARENA_LIMIT_COUNT);
		is_freeze = false;
	}

	public bool IsFreeze()
	{
		return is_freeze;
	}

	public void FreezeOff()
	{
		is_freeze = false;
	}

	void OnBtnBattle()
	{
		if (is_freeze)
			return;

		// While a fight is pending, the battle button shows the waiting notice again instead of
		// the entry dialog.
		if (App.my.arena_info.IsFighting())
			OpenArenaQueue();
		else
			OpenArenaDlg();
	}

	public void OpenArenaDlg()
	{
		is_freeze = true;
		App.mdm.PushComp<DlgArenaSelect>("dlg_arena_select", null, -40f);
	}

	// DlgArenaSelect 에서 고른 대전 종류로 참가한다
	public void SelectDuelStart(ARENA_TYPE type)
	{
		App.mdm.Pop();
		// The fifteen-minute type costs ARENA_1 and the other type ARENA_2. The select dialog is
		// popped before the check, so a shortage shows the confirm on its own.
		int cost = App.ci.GetCoinCost(type == ARENA_TYPE.FIFTEEN_MIN ? Def.COIN_COST_TYPE.ARENA_1 : Def.COIN_COST_TYPE.ARENA_2);
		if (App.my.wallet_info.Get_coin() < cost)
		{
			is_freeze = false;
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_SILVER));
			return;
		}
		App.lp.ReqArenaParticipation((int)type, cost);
	}

	// 참가 완료: 결과 시간까지 대기
	public void OpenArenaQueue()
	{
		grp_queue.SetActiveR(true);
		App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.WAIT_ARENA_RESULT));
	}

	public void OpenConfirmDlg()
	{
		is_freeze = false;
		App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CANNOT_ARENA_NOW));
	}

	void OnBtnRank()
	{
		if (is_freeze)
			return;
		App.lp.ReqArenaRanker(1, ScRankInfo.RANK_COUNT);
	}

	void OnBtnBack()
	{
		if (is_freeze)
			return;
		App.lp.ReqMainExplore();
	}
}
