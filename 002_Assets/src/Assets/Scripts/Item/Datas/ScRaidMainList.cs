/*
 * Lists the raid bosses held in the scene context's "finders" and runs the entry path. A row tap
 * checks the boss status and asks to enter. EnterRaid checks energy and requests entry.
 * EntRaidBoss fights the battle locally and reports a win, or the enemies' remaining HP.
 * ResultRaidBoss opens the battle screen. sel_finder and is_win carry state between steps, so
 * OnSelectRaid must come before EntRaidBoss, and EntRaidBoss before ResultRaidBoss.
 */
using UnityEngine;
using System.Collections.Generic;

// 발견한 레이드 보스 목록 (pnl_raid_main_list): 보스 선택 → 입장 → 전투 → 결과
public class ScRaidMainList : MonoBehaviour
{
	NScrollList scroll_list;
	EUIImageButton btn_back;

	Finder sel_finder;
	bool is_win;

	void Awake()
	{
		scroll_list = this.FGetComp<NScrollList>("pnl_mid/grp_grid");
		scroll_list.Init(App.prefab.LoadPrefab("ScrollList/itm_battle_raid_boss"), 1);
		scroll_list.AddConfirmEvt(gameObject, "OnSelectRaid");
		// btn_back is null here; AddEvent only uses its other arguments.
		btn_back.AddEvent(this, "pnl_bottom/grp_button/btn_back", "OnBack");
	}

	void Start()
	{
		List<Finder> finders = App.sm.PeekCTX().Get<List<Finder>>("finders");
		// The empty label shows for a null or empty list. Only null returns early; an empty list
		// simply adds no rows.
		this.GetGobj("pnl_mid/lbl_empty").SetActiveR(finders == null || finders.Count == 0);
		this.FGetComp<UILabel>("pnl_mid/lbl_empty").SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NO_RAID_BOSS));
		if (finders == null)
			return;

		foreach (Finder f in finders)
		{
			scroll_list.Add().FGetComp<ItmBattleRaidBoss>().UpdateItm(f);
		}
		scroll_list.MoveFront();
	}

	void OnSelectRaid(ItmBattleRaidBoss itm)
	{
		// Any status other than 1 is refused with a confirm, and sel_finder is left unchanged.
		if (itm.f.status != 1)
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.RAID_ALREADY_DISAPPEAR));
			return;
		}
		sel_finder = itm.f;
		App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ENT_RAID_BOSS_MSG), EnterRaid);
	}

	void EnterRaid()
	{
		// The select dialog is popped before either the buy-energy dialog or the request.
		App.mdm.Pop();
		int cost = App.ci.GetFpCost(Def.FP_COST_TYPE.RAID_BOSS_COST);
		// Entry needs energy at least equal to cost; 4 energy against a cost of 5 opens the buy
		// dialog instead.
		if (App.my.energy_info.GetCurrEnerge() < cost)
		{
			App.mdm.PushComp<DlgBuyEnergy>("dlg_select_yuki", null);
			return;
		}
		App.lp.ReqEntRaidBoss(sel_finder.raid_boss_uid, cost);
	}

	// RentraidBoss: 받은 파티로 전투를 계산하고 결과를 보낸다
	public void EntRaidBoss(Dictionary<string, object> dic)
	{
		List<BattleCard> enemy = new List<BattleCard>();
		// Each dst_party entry is a card row list, turned into a BattleCard on the boss side.
		foreach (object o in dic.Get<List<object>>("dst_party"))
		{
			enemy.Add(new BattleCard(App.fn.GetCard(o as List<object>)));
		}

		DUNGEON.Dungeon dungeon = new DUNGEON.Dungeon();
		dungeon.is_ent_raid = true;
		dungeon.dungeon_id = 5;
		dungeon.step_reward = new StepReward();
		dungeon.step_reward.brt = Def.BATTLE_TYPE.RAID;
		dungeon.step_reward.step_type = DUNGEON.DUNGEON_STEP_TYPE.COP_BATTLE;
		dungeon.step_reward.boss_id = sel_finder.raid_boss_id;
		Dictionary<string, object> win_reward = dic.Get<Dictionary<string, object>>("w_reward");	// what a win gives, as Rentglobalraid hands it
		dungeon.step_reward.goods.coin = win_reward.Get<int>("coin");
		dungeon.step_reward.goods.exp = win_reward.Get<int>("exp");
		dungeon.step_reward.goods.fp = win_reward.Get<int>("fp");
		App.my.dungeon = dungeon;

		BattleLogic.BATTLE_USER_INFO user;
		user.cards = App.my.GetPartyBattleCards();
		user.title_id = App.my.user_info.Get_Title();
		user.guild_bonus = App.gm.GetGuildBonus(true);
		user.guild_name = App.gm.m_GuildInfo.guildName;

		BattleLogic.BATTLE_USER_INFO boss;
		boss.cards = enemy;
		boss.title_id = 0;
		boss.guild_bonus = new Dictionary<int, int>();
		boss.guild_name = string.Empty;

		App.rand.ResetSeed_Time();
		dungeon.battle_logic.InitBattle(user, boss, false);
		// StepAll runs the whole battle at once. Its result is stored in is_win so ResultRaidBoss
		// can pass it on.
		is_win = dungeon.battle_logic.StepAll();

		if (is_win)
		{
			App.lp.ReqRaidBossResult_Win(true);
		}
		else
		{
			// On a loss, each enemy card is sent as a pair [id, HP], in EnemyCards order.
			List<List<long>> hp_list = new List<List<long>>();
			foreach (BattleCard bc in dungeon.battle_logic.EnemyCards)
			{
				hp_list.Add(new List<long>() { bc.id, bc.HP });
			}
			App.lp.ReqRaidBossResult_Lose(hp_list, true);
		}
	}

	// RresultraidBoss: 전투 화면으로
	public void ResultRaidBoss()
	{
		// dungeon_id 5 matches the one set in EntRaidBoss, and is_win comes from that battle.
		Dictionary<string, object> ctx = new Dictionary<string, object>()
		{
			{ "battle_mode", Def.BATTLE_MODE.BATTLE },
			{ "battle_type", Def.BATTLE_TYPE.RAID },
			{ "dungeon_id", 5 },
			{ "is_win", is_win },
		};
		App.sm.Push("pnl_battle_raid_boss", ctx);
	}

	void OnBack()
	{
		App.lp.ReqMainExplore();
	}
}
