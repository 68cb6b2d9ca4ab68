/*
 * Global raid boss screen. Start fills the boss panel, the player's own record and the friend
 * ranking from the scene context. InvalidateRankList then builds the ranking rows from the
 * context's ranker_info, rank_index and next. Paging requests another window of RANK_COUNT ranks
 * through App.lp. Join confirms, checks FP and requests entry with the boss id. The reward and
 * piece buttons open their own screens, and back returns to the explore request.
 */
using UnityEngine;
using System.Collections.Generic;

// 글로벌 보스 레이드 메인 (pnl_raid_boss): 보스 상태, 내 기록, 랭킹, 참가
public class ScBRaidMain : MonoBehaviour
{
	public enum RAID_STATE
	{
		FIRST,
		ING,
	}

	/// <summary>
	/// The data for one ranking row, as InvalidateRankList reads it from the context.
	/// </summary>
	public class RaidRankerInfo
	{
		public int _user_id;
		public string _name;
		public int _level;
		public int _party_leader;
		public string _party_rank;
		public long _cur_damage;
		public int _try_count;
		public int _is_vip;
	}

	/// <summary>
	/// Ranking page size: every paging request asks for 20 ranks.
	/// </summary>
	const int RANK_COUNT = 20;

	NScrollList rank_list;
	EUIImageButton btn_join;
	EUIImageButton btn_reward;
	EUIImageButton btn_piece;
	EUIImageButton btn_back;

	RaidBoss boss;

	void Awake()
	{
		rank_list = this.FGetComp<NScrollList>("pnl_mid/grp_rank/grp_grid");
		rank_list.Init(App.prefab.LoadPrefab("ScrollList/itm_raid_rank_info"), 1);

		// Only btn_join keeps the button it finds, because Start later shows or hides it by raid
		// state.
		btn_join = btn_join.AddEvent(this, "pnl_bottom/grp_button/btn_join", "OnBtnJoin");
		btn_reward.AddEvent(this, "pnl_bottom/grp_button/btn_reward", "OnBtnReward");
		btn_piece.AddEvent(this, "pnl_bottom/grp_button/btn_piece", "OnBtnPiece");
		btn_back.AddEvent(this, "pnl_bottom/grp_button/btn_back", "OnBtnBack");
	}

	void Start()
	{
		Dictionary<string, object> ctx = App.sm.PeekCTX();
		boss = ctx.Get<RaidBoss>("BossInfo");
		// Get goes through Conv, so RAIDSTATE may be stored as the enum, its name or its number.
		RAID_STATE state = ctx.Get<RAID_STATE>("RAIDSTATE");

		this.FGetComp<UILabel>("pnl_mid/grp_boss/lbl_boss_name").SetText(App.fn.GetCardName(boss.id));
		this.FGetComp<UILabel>("pnl_mid/grp_boss/lbl_boss_level").SetText("Lv." + boss.level);
		// The HP bar is hp / hp_total, or 0 when the total is 0; 300 of 1200 gives 0.25.
		this.FGetComp<UISlider>("pnl_mid/grp_boss/pgb_hp").sliderValue = boss.hp_total == 0 ? 0f : (float)boss.hp / boss.hp_total;
		// Join is visible only while the state is ING.
		btn_join.SetActiveR(state == RAID_STATE.ING);

		RaidInfo ri = App.my.raid_info;
		this.FGetComp<UILabel>("pnl_mid/grp_my_info/lbl_damage").SetText(ri.Get_dmg_daily());
		this.FGetComp<UILabel>("pnl_mid/grp_my_info/lbl_rank").SetText(ri.Get_dmg_rank());
		this.FGetComp<UILabel>("pnl_mid/grp_my_info/lbl_try_count").SetText(string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.RAID_TRY_COUNT), ri.Get_try_count()));
		this.FGetComp<UILabel>("pnl_mid/grp_my_info/lbl_piece").SetText(App.my.bonus_piece_count);

		GoRaidFriendRank friend_rank = this.FGetComp<GoRaidFriendRank>("pnl_mid/grp_friend_rank");
		friend_rank.UpdateFriendRank(ctx.Get<List<object>>("friend_rank"));
		friend_rank.UpdateScrollListPage(0);

		InvalidateRankList();
	}

	public void InvalidateRankList()
	{
		Dictionary<string, object> ctx = App.sm.PeekCTX();
		List<RaidRankerInfo> rankers = ctx.Get<List<RaidRankerInfo>>("ranker_info");
		int rank_index = ctx.Get<int>("rank_index");

		rank_list.Clear();
		// A previous-page row goes first whenever the window does not start at rank 1.
		if (rank_index > 1)
		{
			AddRankItm().SetEnablePrevBtn();
		}
		for (int i = 0; i < rankers.Count; i++)
		{
			RaidRankerInfo r = rankers[i];
			// The displayed rank is rank_index plus the position; with rank_index 21 the rows read
			// 21, 22, and so on.
			AddRankItm().UpdateData(r._user_id, r._name, r._party_leader, r._party_rank, rank_index + i, r._level, r._cur_damage, r._try_count, r._is_vip);
		}
		if (ctx.Get<int>("next") != 0)
		{
			// A next-page row goes last when the context's next value is not 0.
			AddRankItm().SetEnableNextBtn();
		}
		rank_list.MoveFront();
	}

	ItmRaidRankInfo AddRankItm()
	{
		ItmRaidRankInfo itm = rank_list.Add().FGetComp<ItmRaidRankInfo>();
		// Every row, including the paging rows, gets a reference to this screen.
		itm.m_go_perent = this;
		return itm;
	}

	public void ShowNextRank()
	{
		// Requests the following window; from rank_index 1 it asks for 20 ranks starting at 21.
		App.lp.ReqGlobalRanker(App.sm.PeekCTX().Get<int>("rank_index") + RANK_COUNT, RANK_COUNT);
	}

	public void ShowPrevRank()
	{
		// The start is clamped to 1, so from rank_index 11 it asks from 1 rather than -9.
		App.lp.ReqGlobalRanker(Mathf.Max(1, App.sm.PeekCTX().Get<int>("rank_index") - RANK_COUNT), RANK_COUNT);
	}

	void OnBtnJoin()
	{
		RaidInfo ri = App.my.raid_info;
		// The cost is read once per tap and captured by the confirm delegate below.
		int cost = App.ci.GetFpCost(Def.FP_COST_TYPE.GLOBAL_RAID_BOSS_COST);
		Dictionary<string, object> cost_dic = new Dictionary<string, object>() { { "fp", cost } };
		App.mdm.SelectBossRaidDlg(ri.Get_try_count(), ri.Get_combo_time(), ri.Get_last_hit(), cost_dic, delegate
		{
			App.mdm.Pop();
			// FP is checked only after confirmation; below cost, NOT_ENOUGH_FP is shown and
			// nothing is sent.
			if (App.my.asset_info.Get_fp() < cost)
			{
				App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_FP));
				return;
			}
			App.lp.ReqEntGlobalRaid(boss.id, "fp", cost);
		});
	}

	void OnBtnReward()
	{
		App.sm.PushCom<ScBRaidReward>("pnl_raid_reward");
	}

	void OnBtnPiece()
	{
		App.mdm.PushComp<DlgBonusPieceGacha>("dlg_bonus_piece_gacha", null, -40f);
	}

	void OnBtnBack()
	{
		App.lp.ReqMainExplore();
	}
}
