/*
 * Crew home screen. Awake binds the buttons and prepares a one-column dungeon list, and Start
 * fills the crew panel from App.gm.m_GuildInfo and shows the fame-division button only while
 * points wait. Most buttons only send a server request; the dungeon button asks for the list, and
 * ShowDungeonList then lists the crew area's dungeons, whose pick must pass SelectDungeonList's
 * checks before entry is requested. Division runs through a confirm dialog and ends in
 * CompleteDivision.
 */
using System.Collections.Generic;
using UnityEngine;

// 크루 홈 (pnl_guild): 크루 정보, 크루 던전(월드 10, 지역 40000), 관리/점령전/수호신/보너스/레이드로 가는 버튼, 명성 분배
public class ScGuild : MonoBehaviour
{
	/// <summary>
	/// World id of the crew dungeons, used both for the list request and in the entry log.
	/// </summary>
	const int CREW_WORLD = 10;

	// Rentdun에서 켜서 중복 입장을 막는다
	public bool ent_dungeon = false;

	NScrollList scroll_list;
	EUIImageButton btn_back, btn_management, btn_pvp, btn_guardian, btn_bonus, btn_raid, btn_dungeon, btn_division;

	void Awake()
	{
		string path = "pnl_bottom/grp_button";
		btn_back.AddEvent(this, path + "/btn_back", "OnBtnBack");
		btn_management.AddEvent(this, path + "/btn_guild_management", "OnBtnManagement");
		btn_pvp.AddEvent(this, path + "/btn_guild_pvp", "OnBtnPvp");
		btn_guardian.AddEvent(this, path + "/btn_guardian_devil", "OnBtnGuardian");
		btn_bonus.AddEvent(this, path + "/btn_guild_bonus", "OnBtnBonus");
		btn_raid.AddEvent(this, path + "/btn_guild_raid", "OnBtnRaid");
		btn_dungeon.AddEvent(this, "pnl_mid/btn_guild_dungeon", "OnBtnDungeon");
		btn_division = btn_division.AddEvent(this, "pnl_mid/btn_division", "OnBtnDivision");

		scroll_list = this.FGetComp<NScrollList>("pnl_mid/grp_dungeon_list");
		scroll_list.Init(App.prefab.LoadPrefab("ScrollList/itm_dungeon"), 1, false);
	}

	void Start()
	{
		GuildInfo info = App.gm.m_GuildInfo;
		this.FGetComp<UILabel>("pnl_mid/grp_info/lbl_guild_name").SetText(info.guildName);
		this.FGetComp<UILabel>("pnl_mid/grp_info/lbl_level").SetText("Lv." + info.guildlevel);
		this.FGetComp<UILabel>("pnl_mid/grp_info/lbl_member").SetText(info.member + "/" + info.memberMax);
		this.FGetComp<UILabel>("pnl_mid/grp_info/lbl_msg").SetText(info.guildMsg);
		// The symbol value is turned into lowercase text after the "simbol_" prefix to name the
		// sprite.
		this.FGetComp<UISprite>("pnl_mid/grp_info/dspr_simbol").spriteName = "simbol_" + info.guildSimbol.ToString().ToLower();
		this.FGetComp<UILabel>("pnl_mid/btn_division/lbl_point").SetText(App.my.crew_division_point);
		// The button shows only for a positive point count.
		btn_division.SetActiveR(App.my.crew_division_point > 0);
		App.sound.Play("bg_lobby");
		App.my.InvalidateInfoPanel();
	}

	public void ShowDungeonList()
	{
		scroll_list.Clear();
		Area area = App.my.dungeon_admition_info;
		// Only crew area 40000 is listed; entries with no dungeon data are skipped.
		foreach (DungeonInfo info in area.GetDungeonInfos(40000))
		{
			DungeonData data = area.GetData_from_DunID(info.id);
			if (data != null)
				scroll_list.Add().FGetComp<ItmDungeon>().Init(info, data);
		}
		// The confirm event calls SelectDungeonList by name with the picked row.
		scroll_list.AddConfirmEvt(gameObject, "SelectDungeonList");
		scroll_list.MoveFront();
	}

	public void ShowDungeonDesc(int area)
	{
		this.FGetComp<UILabel>("pnl_mid/grp_dungeon_info/lbl_dungeon_title").SetText(App.db.GetLocale(LOCALE_DB.LT.AREA_LOCALE, area));
		this.FGetComp<UILabel>("pnl_mid/grp_dungeon_info/lbl_dungeon_history").SetText(App.db.GetLocale(LOCALE_DB.LT.AREA_DESC_LOCALE, area));
	}

	void SelectDungeonList(ItmDungeon itm)
	{
		// Checks run in this order and the first one that fails shows its message and stops: entry
		// already sent, level, admission count, energy, card room.
		if (ent_dungeon)
			return;
		if (itm.CheckLimitedlvl(App.my.user_info.Get_lvl()))
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.RESULT_ENTDUN_INSUFFICIENT_LEVEL), -40f);
			return;
		}
		// A limit of 0 means no limit; with a limit of 3 and 3 entries used, entry is refused.
		if (itm.admission_cnt_limit != 0 && itm.cur_admission_cnt >= itm.admission_cnt_limit)
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.DUNGEON_ADDMITION_LIMIT), -40f);
			return;
		}
		if (App.my.energy_info.GetCurrEnerge() < itm.energy)
		{
			// Short energy opens the energy purchase dialog instead of a message.
			App.mdm.PushComp<DlgBuyEnergy>("dlg_select_yuki", null);
			return;
		}
		// e.g. 100 cards held against a maximum of 100 blocks entry; trade cards are not counted.
		if (App.my.GetCardCountWithoutTrade() >= App.my.user_info.GetMaxOwnCardCnt())
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ERROR_CARD_POSSESSION_LIMIT));
			return;
		}
		// Entry log: dungeon id, area, length, crew world, 0.
		List<object> log = new List<object>() { itm.id, itm.area_id, itm.length, CREW_WORLD, 0 };
		App.lp.ReqEntDun(itm.id, itm.fp, itm.coin, itm.energy, itm.silver, log);
	}

	// 지난주 크루 명성 분배 완료 (Rcrewdivision)
	public void CompleteDivision()
	{
		// Zeroing the points keeps the data in step with the hidden button, so Start will not show
		// it again.
		App.my.crew_division_point = 0;
		btn_division.SetActiveR(false);
	}

	void OnBtnDivision()
	{
		App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_FAME_POINT_PORTION_QUESTION), delegate
		{
			// Closes the question first, then sends the points as they stand at that moment.
			App.mdm.Pop();
			App.lp.ReqCrewDivision(App.my.crew_division_point);
		});
	}

	void OnBtnDungeon()
	{
		App.lp.ReqDungunList(CREW_WORLD, 0);
	}

	void OnBtnManagement()
	{
		App.lp.ReqCrewInfo();
	}

	void OnBtnPvp()
	{
		App.lp.ReqCrewBattleField();
	}

	void OnBtnGuardian()
	{
		App.lp.ReqCrewGExplore();
	}

	void OnBtnBonus()
	{
		App.sm.PushCom<ScGuildBonus>("pnl_guild_bonus");
	}

	void OnBtnRaid()
	{
		// Raid is refused with a message while the CREWRAID control flag is off.
		if (!App.sv.CheckControlFlag(Def.CONTROL_FLAG.CREWRAID))
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CANT_USING_NOW));
			return;
		}
		App.lp.ReqCrewRaidInfo();
	}

	void OnBtnBack()
	{
		App.lp.ReqMainExplore();
	}
}
