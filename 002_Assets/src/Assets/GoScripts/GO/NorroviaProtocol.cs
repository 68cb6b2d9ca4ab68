/*
 * Handles server responses for support and profile cards, friend-slot items, piece gacha, crew
 * raids and push options. Each handler first calls CheckError and stops on a non-zero result. On
 * success it updates App.my or guild state and then pushes or pops screens and dialogs. Crew raid
 * entry builds both sides from the response and runs the battle locally with BattleLogic. It then
 * sends the damage and hit counts back through ReqCrewRaidResult with an echo list.
 * Rcrewraidresult reads that echo and the App.my.dungeon battle left by Rcrewraident, so it
 * depends on entry having run first.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public partial class NorroviaProtocol : HttpCaller
{
	#region Response Parse
	/// <summary>
	/// settype chooses the branch: SUPPORT refreshes the own-card list panel, while PROFILE stores
	/// the profile card and pops a modal. Both paths then refresh ScMyInfo if present, show a
	/// confirmation and pop the top screen.
	/// </summary>
	void Rprofile_support(Dictionary<string, object> dic) {
		if (CheckError(dic, null) != (int)PROTOCOL.ERROR.NONE) {
			return;
		}
		int card_id		= dic.Get<int>("setcard");
		int type		= dic.Get<int>("settype");
		
		Def.SUPPPORT_TYPE support_type = (Def.SUPPPORT_TYPE)type;
		if (support_type == Def.SUPPPORT_TYPE.SUPPORT) {
			App.sm.PeekComp<ScPnlOwnCardList>().InvalidateCardSupport();
		}
		if (support_type == Def.SUPPPORT_TYPE.PROFILE) {
			App.my.SetProfileCardID(card_id);
			App.mdm.Pop();
		}
		
		ScMyInfo sci = App.sm.PeekComp<ScMyInfo>();
		if (sci != null) {
			sci.UpdateAtlas();
		}
		
		App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CHANGE_COMPLETE), -40);
		
		App.sm.Pop();
	}
	
	/// <summary>
	/// Records the bought item id and recomputes the friend limit from extra_friendnum before
	/// updating the wallet and community panel.
	/// </summary>
	void Rbuymaxfriendnumitem(Dictionary<string, object> dic) {
		if (CheckError(dic, null) != (int)PROTOCOL.ERROR.NONE) {
			return;
		}
		int itemid = (int)dic.Get<int>("itemid");
		
		App.my.max_friend_num_item_cnt.Add(itemid);
		List<object> extra_friendnum = dic.Get<List<object>>("extra_friendnum");
		// Only elements 0 and 2 are summed and element 1 is ignored; for [50, 5, 10] the new
		// maximum is 60.
		int max_friend_num = extra_friendnum.Get<int>(0) + extra_friendnum.Get<int>(2);
		App.my.user_info.Set_DEFAULT_MAX_FRIEND(max_friend_num);
		
		Dictionary<string, object> wallet = dic.Get<Dictionary<string, object>>("wallet");
		App.my.SetWallet(wallet);
		
		App.my.InvalidateInfoPanel();
		
		App.sm.PeekComp<ScMainSlide>().pnl_main_community.RBuyMaxFriendNumItem(itemid);
	}

	void Rpiecegacha(Dictionary<string, object> dic)
	{
		if (CheckError(dic, null) != 0)
		{
			return;
		}
		
		Dictionary<string, object> reward = dic.Get<Dictionary<string, object>>("reward");
		// The remaining piece count is stored before the open gacha dialog receives the reward.
		int remain_piece = dic.Get<int>("remain_piece");
		App.my.bonus_piece_count = remain_piece;

		DlgBonusPieceGacha dlg_gacha = App.mdm.PeekComp<DlgBonusPieceGacha>();
		dlg_gacha.OnGetGacha(reward);
	}

	void Rcrewraidinfo(Dictionary<string, object> dic) {
		// On error the explore screen is requested again instead of opening the raid screen.
		if (CheckError(dic, null) != 0) {
			App.lp.ReqMainExplore(0);
			return;
		}

		// When crb is empty, state stays FIRST and the boss keeps its default values.
		ScGuildRaid.RAID_STATE state = ScGuildRaid.RAID_STATE.FIRST;
		CrewRaidBoss boss = new CrewRaidBoss();
		List<object> crb = dic.Get<List<object>>("crb");
		if (crb.Count > 0) {
			int idx = 0;
			int id = crb.Get<int>(idx++);
			int level = crb.Get<int>(idx++);
			long hp = crb.Get<long>(idx++);				//최대체력
			long cur_hp = crb.Get<long>(idx++);			//현재체력
			uint param = crb.Get<uint>(idx++);
			int damage_state = crb.Get<int>(idx++);

			boss.SetRaidBossInfo(id, level, hp, cur_hp, param);
			App.my.SetBossRaidState(damage_state);

			// The state is derived from boss.CheckState only when the stored raid state is none or
			// max HP is 0; any other case is treated as in progress.
			if (App.my.IsBossRaidNone() || hp == 0) {
				state = boss.CheckState(hp);
			}
            else {
				state = ScGuildRaid.RAID_STATE.ING;
			}
		}

		List<object> my_crb_info = dic.Get<List<object>>("my_crb_info");
		if (my_crb_info.Count > 0) {
			int idx = 0;
			int min_try_cnt = my_crb_info.Get<int>(idx++);
			long raid_rec = my_crb_info.Get<long>(idx++);
			int raid_try_history = my_crb_info.Get<int>(idx++);
			int min_dmg = my_crb_info.Get<int>(idx++);

			App.my.user_info.Set_raid_record(raid_rec);
			// Only the four values read here come from the response; the other Init arguments are
			// zero.
			App.my.raid_info.Init(0, 0, min_try_cnt, raid_rec, raid_try_history, min_dmg, 0, 0f);
		}

		List<object> crewraid_ranking = dic.Get<List<object>>("crewraid_ranking");
		List<ScGuildRaid.RaidRankerInfo> ranker_list = new List<ScGuildRaid.RaidRankerInfo>();
		if (crewraid_ranking.Count > 0) {
			// Element 0 of each ranker entry is never read; fields come from indices 1 to 6.
			for (int i = 0; i < crewraid_ranking.Count; i++) {
				List<object> ranker = crewraid_ranking.Get<List<object>>(i);
				ScGuildRaid.RaidRankerInfo rank_info = new ScGuildRaid.RaidRankerInfo();
				// 이곳에서 seq는 게스트인지, 리더인지를 나타낸다
				rank_info._party_leader = ranker.Get<int>(1);
				rank_info._party_rank = ranker.Get<string>(2);
				rank_info._name = ranker.Get<string>(3);
				rank_info._level = ranker.Get<int>(4);
				rank_info._try_count = ranker.Get<int>(5);		// hit_count
				rank_info._cur_damage = ranker.Get<long>(6);      // max damage

				ranker_list.Add(rank_info);
			}
		}

		//n시간 남았을때 조회..
		int next = (int)dic.Get<int>("next");

		// These keys carry the parsed boss, state, rankers and next value to pnl_guild_raid, with
		// rank_index fixed at 1.
		Dictionary<string, object> param_dic = new Dictionary<string, object>();
		param_dic.Add("BossInfo", boss);
		param_dic.Add("RAIDSTATE", state);
		param_dic.Add("ranker_info", ranker_list);
		param_dic.Add("next", next);

		param_dic.Add("rank_index", (int)1);
		App.sm.Push("pnl_guild_raid", param_dic);
	}

	void Rcrewraident(Dictionary<string, object> dic) {

		if (CheckError(dic, null) != 0)
			return;

		int hit = dic.Get<int>("hit");
		// The server hit count is kept here and added to the locally simulated hits further down.
		App.fm.party_bonus_cond.all_hits = hit;

		// 100% damage
		long _100_damage = dic.Get<long>("last_one_dmg");
		App.my.raid_info.Set_last_dmg(_100_damage);

		// get option info
		int cp_y = 0;
		// These stay zero, so every goods value in the step reward below is zero.
		int cp_k = 0;
		int exps = 0;

		// make source party card
		List<object> src_party = dic.Get<List<object>>("src_party");
		List<BattleCard> source_party = new List<BattleCard>();
		// Each entry holds the card uid at 0 and ap, dp and hp at 3 to 5. The matching owned card
		// is changed in place with these stats before it is wrapped in a BattleCard.
		foreach (var card in src_party) {
			List<object> c = card as List<object>;
			int uid = c.Get<int>(0);
			// level은 무기고려해서 여기에서 참조안함
			int card_ap = c.Get<int>(3);
			int card_dp = c.Get<int>(4);
			int hp = c.Get<int>(5);

			Card s_card = App.my.cardlist.Find(_c => (_c.carduid == uid));
			s_card.ap = card_ap;
			s_card.dp = card_dp;
			s_card.hp = hp;

			source_party.Add(new BattleCard(s_card));
		}


		// make enemy 
		List<object> crb = dic.Get<List<object>>("crb");
		// This crb layout differs from the one in Rcrewraidinfo: index 2 is unread, HP sits at 5
		// and 6, skills at 7 to 9 and extra values at 10 to 14.
		int monster_id = crb.Get<int>(0);
		int level = crb.Get<int>(1);
		int ap = crb.Get<int>(3);
		int dp = crb.Get<int>(4);
		long maxhp = crb.Get<long>(5);
		long cur_hp = crb.Get<long>(6);
		int sk1 = crb.Get<int>(7);
		int sk2 = crb.Get<int>(8);
		int sk3 = crb.Get<int>(9);
		int ae1 = crb.Get<int>(10);
		int ae2 = crb.Get<int>(11);
		int ae3 = crb.Get<int>(12);
		int ae4 = crb.Get<int>(13);
		int ae5 = crb.Get<int>(14);
		BattleCard enemy = new BattleCard(new Card(monster_id
			, monster_id								// premium
			, 0														// special_upgrade
			, ap
			, dp
			, maxhp													// HP
			, new int[] { sk1, sk2, sk3 }
		, new int[] { ae1, ae2, ae3, ae4, ae5 }
		, Def.CARD_STATE.NORMAL
		, Def.POWER.S
		, null
		, null
		, null
		));
		enemy.level = 1;	// 몬스터는 스킬 풀 오픈
		// The card is built with max HP, then hp is set to the current value, so the battle starts
		// from the boss's remaining HP.
		enemy.hp = cur_hp;


		// set enemy
		List<BattleCard> monPtys = new List<BattleCard>() { enemy };
		// A new Dungeon replaces any earlier one; its battle_logic stays in place for
		// Rcrewraidresult to read.
		App.my.dungeon = new DUNGEON.Dungeon();
		App.my.dungeon.step_reward = new StepReward() {
			goods = new StepReward.Goods() {
				fp = exps,
				coin = cp_k,
				exp = cp_y
			},
			step_type = DUNGEON.DUNGEON_STEP_TYPE.COP_BATTLE,
			brt = Def.BATTLE_TYPE.GUILD_RAID
		};
		
		//battle sim set
		App.rand.ResetSeed_Time();
		BattleLogic.BATTLE_USER_INFO me;	me.cards = source_party;								me.title_id = App.my.user_info.Get_Title();			me.guild_bonus = App.gm.GetGuildBonus(true);		me.guild_name = App.gm.m_GuildInfo.guildName;
		App.my.dungeon.battle_logic.InitBattle(me, new BattleLogic.BATTLE_USER_INFO() { cards = monPtys, title_id = 0, guild_bonus = new Dictionary<int, int>(), guild_name = "" }, false, true, false);
		// StepAll runs the whole battle at once, so the totals read below are final.
		App.my.dungeon.battle_logic.StepAll();

		// battle result
		BattleCard _enemy = App.my.dungeon.battle_logic.EnemyCards[0];
		long total_dmg = App.my.dungeon.battle_logic.GetTotalDamge();
		List<long> req_list = new List<long>();
		req_list.Add(_enemy.carduid);
		req_list.Add(total_dmg);
		int hitcount = App.my.dungeon.battle_logic.GetHitCount();
		// Server hits plus local hits, for example 12 + 3 = 15; the echo list sends total damage
		// and this sum to the result handler.
		int all_hits = hit + hitcount;

		List<object> echo = new List<object>();
		echo.Add(total_dmg);
		echo.Add(all_hits);

		App.lp.ReqCrewRaidResult(req_list, hitcount, echo, all_hits);
	}

	void Rcrewraidresult(Dictionary<string, object> dic) {

		if (CheckError(dic, null) != 0)
			return;

		// The achievement type follows the raid state stored by Rcrewraidinfo.
		Def.BOSS_RAID_STATE state = App.my.GetBossRaidState();
		if (state == Def.BOSS_RAID_STATE.ING) {
			App.acm.CheckAchieve(Def.ACHIEVE_CLEAR_TYPE.BOSS_RAID_ENTER, -1, 1, false);
		}
		if (state == Def.BOSS_RAID_STATE.SPECIAL) {
			App.acm.CheckAchieve(Def.ACHIEVE_CLEAR_TYPE.STRONG_BOSS_RAID_ENTER, -1, 1, false);
		}
		List<object> echo = dic.Get<List<object>>("echo");
		// Damage goes through Convert.ToInt64, while the hit count is cast straight to int.
		long total_damage = Convert.ToInt64(echo[0]);
		int all_hits = (int)echo[1];
		int hits = 0;
		// Subtracting the local hit count recovers the server count, so 15 − 3 gives 12; when
		// all_hits is 0, hits stays 0.
		if (all_hits != 0)
			hits = all_hits - App.my.dungeon.battle_logic.GetHitCount();
		Dictionary<string, object> wallet = dic.Get<Dictionary<string, object>>("wallet");
		if( wallet != null )
			App.my.SetWallet(wallet);

		// Any winner other than ENEMY counts as a win.
		bool is_true_win = (App.my.dungeon.battle_logic.Winner == BATTLE_WINNER.ENEMY ? false : true);

		Dictionary<string, object> dic_res = new Dictionary<string, object>() {
			{ "battle_mode", Def.BATTLE_MODE.BATTLE },
			{ "dungeon_id", 5 },
			{ "hit", hits },
			{ "all_hits", all_hits },
			{ "total_damage", total_damage },
			{ "piece_id", -1 },
			{ "is_win", is_true_win }
		};

		App.sm.Push("pnl_battle_raid_boss_big", dic_res);
		App.my.InvalidateInfoPanel();
	}

	void Rcrewraidlist(Dictionary<string, object> dic) {
		if (CheckError(dic, null) != 0)
			return;

		List<object> raid_list = dic.Get<List<object>>("crewraidlist");

		// The raid list is passed to the dialog unchanged.
		App.mdm.PushComp<DlgGuildRaid>("dlg_guild_raid", new Dictionary<string, object>() { { "crewraidlist", raid_list } }, -40);
	}

	void Rcrewraidsummon(Dictionary<string, object> dic) {
		if (CheckError(dic, null) != 0)
			return;

		long raid_gauge = dic.Get<long>("crew_raid_gauge");
		// The gauge is stored on the guild info first, so the explore screen's raid button is
		// refreshed from the new value before all modals close.
		GuildManager.instance.m_GuildInfo.crewRaidGauge = raid_gauge;

		App.sm.PeekComp<ScExplore>().SetCrewRaidBtn();
		App.mdm.PopAll();
	}

	void RDevilWork(Dictionary<string, object> dic) {
		if (CheckError(dic, null) != 0)
			return;
        //reConT 횟수 관련
        Dictionary<string, object> tt = dic.Get<Dictionary<string, object>>("rec_count");
        // The rec_count dictionary is handed over whole before the DevilWork view is pushed.
        App.my.SetOptRecontractCnt(tt);
        
		App.sv.PushDevilWork();
	}

	void Rsetpushoption(Dictionary<string, object> dic) {
		if (CheckError(dic, null) != 0)
			return;

		Def.PUSH_DETAIL option = (Def.PUSH_DETAIL)dic.Get<int>("push_detail_flag");
		
		App.my.push_info.push_detail = option;
		// Besides the detail flags, push_type is saved as 2 in PreviewLabs PlayerPrefs.
		PreviewLabs.PlayerPrefs.SetInt("push_type", 2);
		
		App.mdm.Pop();
		
		// 설정탭 전환
		ScOption option_tab = App.sm.PeekComp<ScOption>();
		option_tab.SelectedBtnPushDetail();
	}

	#endregion

	/// <summary>
	/// It has the same signature as the handlers; inside this class the name Action means this
	/// delegate rather than System.Action.
	/// </summary>
	private delegate void Action(Dictionary<string, object> dic);
}
