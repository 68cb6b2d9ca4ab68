/*
 * Shows the crew raid screen from the scene context: the boss's name, level and hp bar, the
 * player's damage record and try count, and the crew's damage ranking. Start reads "BossInfo",
 * "RAIDSTATE", "ranker_info" and "rank_index" from that context, so these must be set before the
 * screen starts. Join opens a confirmation with the coin cost. Its callback checks the wallet
 * before sending the entry request for the shown boss.
 */
using System.Collections.Generic;
using UnityEngine;

// 크루 레이드 (pnl_guild_raid): 크루 보스 상태, 내 기록, 크루원 대미지 순위, 참가
public class ScGuildRaid : MonoBehaviour
{
	public enum RAID_STATE
	{
		FIRST,
		ING,
	}

	/// <summary>
	/// One ranking row; Start passes each field on to ItmRaidRankInfo.UpdateData.
	/// </summary>
	public class RaidRankerInfo
	{
		public string _name;
		public int _level;
		public int _party_leader;
		public string _party_rank;
		public long _cur_damage;
		public int _try_count;
	}

	NScrollList rank_list;
	EUIImageButton btn_join, btn_back;
	CrewRaidBoss boss;

	void Awake()
	{
		rank_list = this.FGetComp<NScrollList>("pnl_mid/grp_rank/grp_grid");
		rank_list.Init(App.prefab.LoadPrefab("ScrollList/itm_raid_rank_info"), 1);
		// AddEvent returns the button it bound, and this one is kept so Start can show or hide it.
		btn_join = btn_join.AddEvent(this, "pnl_bottom/grp_button/btn_join", "OnBtnJoin");
		btn_back.AddEvent(this, "pnl_bottom/grp_button/btn_back", "OnBtnBack");
	}

	void Start()
	{
		Dictionary<string, object> ctx = App.sm.PeekCTX();
		boss = ctx.Get<CrewRaidBoss>("BossInfo");

		if (boss.id != 0)	// no boss summoned yet: none to name
		{
			this.FGetComp<UILabel>("pnl_mid/grp_boss/lbl_boss_name").SetText(App.fn.GetCardName(boss.id));
			this.FGetComp<UILabel>("pnl_mid/grp_boss/lbl_boss_level").SetText("Lv." + boss.level);
		}
		// A zero hp total gives an empty bar rather than a division by zero; hp 300 of 1200 gives
		// 0.25.
		this.FGetComp<UISlider>("pnl_mid/grp_boss/pgb_hp").sliderValue = boss.hp_total == 0 ? 0f : (float)boss.hp / boss.hp_total;
		// Only a raid in the ING state can be joined; in FIRST the join button is hidden.
		btn_join.SetActiveR(ctx.Get<RAID_STATE>("RAIDSTATE") == RAID_STATE.ING);

		RaidInfo ri = App.my.raid_info;
		this.FGetComp<UILabel>("pnl_mid/grp_my_info/lbl_damage").SetText(App.my.user_info.Get_raid_record());
		this.FGetComp<UILabel>("pnl_mid/grp_my_info/lbl_try_count").SetText(string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.RAID_TRY_COUNT), ri.Get_try_count()));

		List<RaidRankerInfo> rankers = ctx.Get<List<RaidRankerInfo>>("ranker_info");
		// rank_index is the first row's rank and counts up per row, so a list starting at 11
		// numbers its rows 11, 12, 13.
		int rank = ctx.Get<int>("rank_index");
		rank_list.Clear();
		foreach (RaidRankerInfo r in rankers)
			rank_list.Add().FGetComp<ItmRaidRankInfo>().UpdateData(0, r._name, r._party_leader, r._party_rank, rank++, r._level, r._cur_damage, r._try_count, 0);
		rank_list.MoveFront();
	}

	void OnBtnJoin()
	{
		int cost = App.ci.GetCoinCost(Def.COIN_COST_TYPE.COP_BATTLE);
		Dictionary<string, object> cost_dic = new Dictionary<string, object>() { { "coin", cost } };
		App.mdm.SelectCrewRaidDlg(App.my.raid_info.Get_try_count(), App.my.raid_info.Get_last_hit(), cost_dic, delegate
		{
			App.mdm.Pop();
			// The coins are checked only after the dialog is confirmed, against the cost read when
			// the button was pressed.
			if (App.my.wallet_info.Get_coin() < cost)
			{
				App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_RAID_NOT_ENOUGH_COIN));
				return;
			}
			App.lp.ReqCrewRaidEnt(boss.id, "coin", cost);
		});
	}

	void OnBtnBack()
	{
		App.lp.ReqCrewExplore();
	}
}
