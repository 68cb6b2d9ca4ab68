/*
 * Shows the guild guardian screen: the leader guardian's image, the card count against the
 * inventory size for the guild level, and three wallet amounts, all read from App.gm.m_GuildInfo.
 * Buttons push the edit or merge panels, open help dialogs for the three currencies, request gacha
 * costs, or run a local test battle. The test battle puts the leader guardian alone against the
 * player's party, simulates the whole fight at once, and then opens a result panel with its hit
 * and damage totals.
 */
using System.Collections.Generic;
using UnityEngine;


public class ScGuildGuardianManagement : MonoBehaviour
{
	private EUIImageButton btn_back;
	private EUIImageButton btn_gacha;
	private EUIImageButton btn_merge_devil;

	private EUIImageButton btn_guardian_devil_edit;
	private EUIImageButton btn_test_battle;

	private EUIImageButton grp_guild_coin;
	private EUIImageButton grp_guild_up;
	private EUIImageButton grp_guild_summon_point;

	private UILabel lbl_card_now;
	private UILabel lbl_card_total;
	private UILabel lbl_up;
	private UILabel lbl_coin;
	private UILabel lbl_exp;
	private UISprite dspr_character_image;


	private void Awake()
	{
		InitComponent();
	}

	private void Start()
	{
		InvalidateUiInfo();
	}

	private void InitComponent()
	{
		Extensions.AddEvent(grp_guild_summon_point, this, "pnl_mid/grp_guild_summon_point", "OnBtnGuardianPoint");
		Extensions.AddEvent(grp_guild_up, this, "pnl_mid/grp_guild_up", "OnBtnUpgradePoint");
		Extensions.AddEvent(grp_guild_coin, this, "pnl_mid/grp_guild_coin", "OnBtnSilver");

		string path = "pnl_bottom";
		Extensions.AddEvent(btn_back, this, path + "/btn_back", "OnBtnBack");
		// The gacha button is shown only when the guild flag is set; the returned reference is
		// stored so SetActiveR can toggle it.
		btn_gacha = Extensions.AddEvent(btn_gacha, this, path + "/btn_gacha", "OnBtnGacha");
		bool result = GuildManager.instance.CheckGuildFlag(Def.GUILD_USE_FLAG.ABOUNT_GUARDIAN);
		btn_gacha.SetActiveR(result);

		btn_test_battle = Extensions.AddEvent(btn_test_battle, this, path + "/btn_test_battle", "OnBtnBattle");
		Extensions.AddEvent(btn_merge_devil, this, path + "/btn_merge_devil", "OnBtnMergeDevil");

		Extensions.AddEvent(btn_guardian_devil_edit, this, "pnl_mid/btn_guardian_devil_edit", "OnBtnEdit");

		lbl_card_now = Extensions.FGetComp<UILabel>(this, "pnl_mid/grp_guild_card/lbl_card_now");
		lbl_card_total = Extensions.FGetComp<UILabel>(this, "pnl_mid/grp_guild_card/lbl_card_total");
		lbl_up = Extensions.FGetComp<UILabel>(this, "pnl_mid/grp_guild_up/lbl_up");
		lbl_coin = Extensions.FGetComp<UILabel>(this, "pnl_mid/grp_guild_coin/lbl_coin");
		lbl_exp = Extensions.FGetComp<UILabel>(this, "pnl_mid/grp_guild_summon_point/lbl_summon_point");

		dspr_character_image = Extensions.FGetComp<UISprite>(this, "pnl_mid/dspr_character_image");

	}

	/// <summary>
	/// Called only from Start in this class, so the labels show the values as of when the panel
	/// opened.
	/// </summary>
	private void InvalidateUiInfo()
	{
		int cardId = App.gm.m_GuildInfo.leader_guardian.id;
		
		AppTools.ChangeCardSpriteAtlas(dspr_character_image, cardId, Def.SPRITE_SUBSET._character_image, true);

		int guild_level = App.gm.m_GuildInfo.guildlevel;
		// Inventory capacity comes from the CREW_LEVEL row keyed by guild level and is shown as
		// the denominator, for example 12 and "/20".
		int inventory = App.db.Get<int>(DATA_DB.DT.CREW_LEVEL, DATA_DB.CREW_LEVEL.inventory_size, guild_level);
		int cardCount = App.gm.m_GuildInfo.guardianList.Count;
		lbl_card_now.SetText(cardCount);
		lbl_card_total.SetText("/" + inventory);

		lbl_up.SetText(App.gm.m_GuildInfo.Wallet.upgradepoint);

		lbl_coin.SetText(App.gm.m_GuildInfo.Wallet.silver);

		lbl_exp.SetText(App.gm.m_GuildInfo.Wallet.c_exp);
	}

	private void OnBtnEdit()
	{
		App.sm.Push("pnl_guild_guardian_devil_edit");
	}


	private void OnBtnGacha()
	{
		// A server control flag can block gacha; in that case only a notice appears and no request
		// is sent.
		if (!App.sv.CheckControlFlag(Def.CONTROL_FLAG.CREWGACHA))
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CANT_USING_NOW), -40f);
			return;
		}

		App.lp.ReqCrewGachaCost();
	}

	private void OnBtnMergeDevil()
	{
		App.sm.Push("pnl_guild_guardian_devil_work");
	}

	private void OnBtnBack()
	{
		App.lp.ReqCrewExplore();
	}

	private void OnBtnGuardianPoint()
	{
		App.mdm.Help(Def.HELP_DLG.yuki, App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_GUARDIAN_EXP), App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_GUARDIAN_EXP_DESC));
	}

	// 크루 전용 강화 포인트
	private void OnBtnUpgradePoint()
	{
		App.mdm.Help(Def.HELP_DLG.yuki, App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_UPGRADE_POINT), App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_UPGRADE_POINT_DESC));
	}
	
	// 공용 실버
	private void OnBtnSilver()
	{
		App.mdm.Help(Def.HELP_DLG.yuki, App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_SILVER), App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_SILVER_DESC));
	}


	private void OnBtnBattle()
	{
	  // Accepting runs BattleStart, while declining just pops the dialog.
	  App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.TEST_BATTLE_MSG), BattleStart, App.mdm.Pop, -40f);
	}

	private void BattleStart()
	{
		// 1. 덱
		List<BattleCard> enemyList = new List<BattleCard>();

		GuardianCard leader_guardian = App.gm.m_GuildInfo.leader_guardian;
		// The enemy side holds only the leader guardian, with classfiy set to 8 before it is
		// wrapped in a BattleCard.
		leader_guardian.classfiy = 8;
		enemyList.Add(new BattleCard(leader_guardian));

		List<BattleCard> myCardList = App.my.GetPartyBattleCards_Remake();

		List<int> id_list = App.my.deck_info.GetSelectedDeck();

		// With no selected deck, the battle is abandoned before any seed reset, dungeon change or
		// dialog pop.
		if (id_list == null || id_list.Count == 0)
		{
			DebugEmptyLogger.Log("Guardian test battle : id_list is null or 0");
			return;
		}

		// Seeding from the time makes each test battle roll differently.
		App.rand.ResetSeed_Time();

		App.my.dungeon = new DUNGEON.Dungeon();

		// Both info structs are declared without new, so every field must be assigned before use;
		// the enemy gets no title, no bonuses and an empty guild name.
		BattleLogic.BATTLE_USER_INFO user;
		user.cards = myCardList;
		user.title_id = App.my.user_info.Get_Title();
		// The player side carries the bonuses from GetGuildBonus(true), while the enemy's
		// dictionary stays empty.
		user.guild_bonus = App.gm.GetGuildBonus(true);
		user.guild_name = App.gm.m_GuildInfo.guildName;

		BattleLogic.BATTLE_USER_INFO enemy;
		enemy.cards = enemyList;
		enemy.title_id = 0;
		enemy.guild_bonus = new Dictionary<int, int>();
		enemy.guild_name = string.Empty;

		DUNGEON.Dungeon dungeon = new DUNGEON.Dungeon();
		// All win and loss reward amounts in this step reward are set to zero.
		StepReward step_reward = new StepReward();
		step_reward.goods.fp = 0;
		step_reward.goods.coin = 0;
		step_reward.goods.exp = 0;
		step_reward.step_type = DUNGEON.DUNGEON_STEP_TYPE.COP_BATTLE;
		step_reward.brt = Def.BATTLE_TYPE.G_BATTLE;
		step_reward.lose_reward.exp = 0;
		step_reward.lose_reward.coin = 0;
		step_reward.lose_reward.fp = 0;
		dungeon.step_reward = step_reward;
		// This dungeon, holding the step reward, replaces the one created above, and its
		// battle_logic runs the fight.
		App.my.dungeon = dungeon;

		App.my.dungeon.battle_logic.InitBattle(user, enemy,
			false, true, false);
		// StepAll must finish before the counts below are read, because all_hits and total_damage
		// come from the completed simulation.
		App.my.dungeon.battle_logic.StepAll();
		
		// Closes the confirm dialog before the result panel is pushed.
		App.mdm.Pop();

		Dictionary<string, object> sendData = new Dictionary<string, object>();
		sendData.Add("battle_mode", Def.BATTLE_MODE.BATTLE);
		sendData.Add("dungeon_id", 5);
		sendData.Add("hit", 0);
		sendData.Add("all_hits", App.my.dungeon.battle_logic.GetHitCount());
		sendData.Add("total_damage", App.my.dungeon.battle_logic.GetTotalDamge());
		sendData.Add("piece_id", 0);
		sendData.Add("event_raid_reward", 0);
		sendData.Add("complete_piece", 0);
		// The fixed values, including is_win false, are passed as given; only the hit count and
		// the damage vary from run to run.
		sendData.Add("is_win", false);
		
		
		App.sm.Push("pnl_battle_raid_boss_big", sendData);
	}
}
