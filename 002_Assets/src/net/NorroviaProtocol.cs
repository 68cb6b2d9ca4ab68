/*
 * Turns parsed response dictionaries for a dungeon step into client state. SetCellData reads the
 * reward block into a new StepReward and records the enemy user and crew details. It then picks
 * one NextCell_ handler from the cell type string, which updates party cards, the enemy list,
 * supporter lists or discovery and looting fields. The StepReward is stored on App.my.dungeon and
 * on the ScDungeon component from App.sm.PeekComp only after that handler has run.
 * NextCell_Revenge also plays the whole battle locally and reports the result through App.lp.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class NorroviaProtocol : HttpCaller
{
	/// <summary>
	/// Keyed by string with parameterless actions; filled by InitActionFmap from the constructor.
	/// </summary>
	Dictionary<string, Action> action_fmap;
	/// <summary>
	/// Assigning an array field copies the reference, so this holds the same array instance as
	/// GS.PROTOCOL_VERSION and sees any change made to it.
	/// </summary>
	int[] protocol_version = GS.PROTOCOL_VERSION;

	public NorroviaProtocol()
	{
		// The action map is built once per instance, at construction.
		InitActionFmap();
	}

	//--------------------------------------------------------------------------------
	void UpdatePartyInfo(Dictionary<string, object> cell)
	{
		// A null cell leaves the party untouched; a non-null cell is expected to carry src_party.
		if (cell != null)
		{
			var party = cell.Get<List<object>>("src_party");
			foreach (List<object> p in party)
			{
				// Each party entry is a positional list read by the post-incremented index as
				// slot, card id, level, plus, str, skill; for example [2, 1040, 30, 5, 12, 3]
				// updates slot 2 with card 1040 at level 30.
				int index = 0;
				int part_pos = p.Get<int>(index++);
				int card_id = p.Get<int>(index++);
				int lvl = p.Get<int>(index++);
				int plus = p.Get<int>(index++);
				int str = p.Get<int>(index++);
				int skill = p.Get<int>(index++);
				App.my.UpdatePartyCard(part_pos, card_id, lvl, plus, str, skill);
			}
		}
	}

	void CheckTradeCard(Dictionary<string, object> dic)
	{
		var trade_list = dic.Get<List<object>>("trade");
		// An absent or empty trade list means there is no card to mark.
		if (trade_list == null || trade_list.Count == 0)
		{
			return;
		}

		// The trade record is a flat list: the source side sits at indices 1, 5 and 7 (uid, item
		// type, item list) and the destination side at 9, 13 and 15; no other index is read.
		var src_user_uid = trade_list.Get<string>(1);
		var src_item_type = trade_list.Get<string>(5);
		var src_item_list = trade_list.Get<List<object>>(7);

		var dst_user_uid = trade_list.Get<string>(9);
		var dst_item_type = trade_list.Get<string>(13);
		var dst_item_list = trade_list.Get<List<object>>(15);

		// For whichever side belongs to the current user, the first entry of its item list is
		// taken as a card uid. That card is marked IN_TARDE and removed from the wish list, and
		// both blocks run if the user appears on both sides.
		if (App.my.Get_useruid().Equals(src_user_uid) && src_item_type.Equals("card"))
		{
			int card_uid = src_item_list.Get<int>(0);
			Card card = App.my.cardlist.Find(c => c.carduid == card_uid);
			card.status = Def.CARD_STATE.IN_TARDE;
			App.my.user_info.RemoveWishList(card.carduid);
		}

		if (App.my.Get_useruid().Equals(dst_user_uid) && dst_item_type.Equals("card"))
		{
			int card_uid = dst_item_list.Get<int>(0);
			Card card = App.my.cardlist.Find(c => c.carduid == card_uid);
			card.status = Def.CARD_STATE.IN_TARDE;
			App.my.user_info.RemoveWishList(card.carduid);
		}
	}

	void SetCellData(Dictionary<string, object> cell, string type, bool is_retry = false)
	{
		// RB selects the raid path, and cp_suho and cp_member share the suho path.
		bool is_raid = type.Equals("RB");
		bool is_suho = type.Equals("cp_suho") || type.Equals("cp_member");

		// Raid and suho cells carry their main reward under w_reward and every other type under
		// reward; the l_reward block for those two paths is read further down.
		var reward = (is_raid || is_suho ? cell.Get<Dictionary<string, object>>("w_reward") : cell.Get<Dictionary<string, object>>("reward"));
		StepReward sr = new StepReward();

		// Everything up to and including the type dispatch needs a reward block. Without one the
		// StepReward keeps its defaults and no NextCell_ handler runs, but it is still stored on
		// the dungeon below.
		if (reward != null)
		{
			sr.watchpoint	= reward.Get<int>("wp");
			sr.goods.exp		= reward.Get<int>("exp");
			sr.goods.fp		= reward.Get<int>("fp");
			sr.goods.eventcoin = reward.Get<int>("ec");
			sr.goods.PP		= reward.Get<int>("pp");
			sr.goods.coin		= reward.Get<int>("coin");
			sr.energy		= reward.Get<int>("en");
			sr.goods.cash		= reward.Get<int>("cash");
			sr.goods.hpo = reward.Get<int>("hpo");
			sr.goods.phpo = reward.Get<int>("phpo");
			sr.goods.wppo = reward.Get<int>("wppo");
			sr.goods.epo = reward.Get<int>("epo");
			sr.goods.lpo = reward.Get<int>("lpo");
			sr.goods.c_p = reward.Get<int>("c_p");

			var card_cell = reward.Get<List<object>>("card");
			if (card_cell != null)
			{
				sr.card = App.fn.GetCard(card_cell);
			}
			sr.type_string = type;
			sr.step_type = App.fn.ConvertStringToStepType(type);
			sr.brt = App.fn.ConvertStringToBattleType(type);
			// Reset before the enemy check, so a cell without enemy info never keeps the previous
			// enemy's title.
			App.my.dst_title = 0;

			var enemy_user_info = cell.Get<List<object>>("dst_user_info");
			if (enemy_user_info != null)
			{
				// The enemy user record is positional: uid at 1, unit id at 2, level at 3 and name
				// at 4; index 0 is not read.
				string uid				= enemy_user_info.Get<string>(1);
				int unit_id			= enemy_user_info.Get<int>(2);
				int lvl				= enemy_user_info.Get<int>(3);
				string name				= enemy_user_info.Get<string>(4);
				int dst_title			= cell.Get<int>("title");
				string guild_name		= cell.Get<string>("enemy_crew_name");
				var enemy_class_info	= cell.Get<List<object>>("enemy_class_info");
				var my_class_info		= cell.Get<List<object>>("my_class_info");
				// Tier and battle point are passed only for suho-type cells that carry both class
				// lists; otherwise -1 and NONE fill those fields and the rate display is off.
				if (is_suho && enemy_class_info != null && my_class_info != null)
				{
					Def.CREW_PVP_TIER enemy_tier = (Def.CREW_PVP_TIER)enemy_class_info.Get<int>(0);
					int enemy_battle_point = enemy_class_info.Get<int>(1);
					Def.CREW_PVP_TIER my_tier = (Def.CREW_PVP_TIER)my_class_info.Get<int>(0);
					int my_battle_point = my_class_info.Get<int>(1);
					// The flag arrives as an integer, and any non-zero value becomes true.
					bool is_show_rate = Convert.ToBoolean(cell.Get<int>("is_show_rate"));
					App.my.dungeon.pvp_user_info.Init(unit_id, lvl, uid, name, guild_name,
						enemy_battle_point, enemy_tier, my_battle_point, my_tier, is_show_rate);
				}
				else
				{
					App.my.dungeon.pvp_user_info.Init(unit_id, lvl, uid, name, guild_name,
						-1, Def.CREW_PVP_TIER.NONE, -1, Def.CREW_PVP_TIER.NONE, false);
				}

				App.my.dst_title = dst_title;

				var bonus_list		= cell.Get<List<object>>("enemy_crew_bonus");
				// Each bonus entry is [type, points]; Dictionary.Add throws if the same type
				// appears twice in one cell.
				var guild_bonus		= new Dictionary<int, int>();
				foreach (List<object> bonus in bonus_list)
				{
					int btype	= bonus.Get<int>(0);
					int pt		= bonus.Get<int>(1);
					guild_bonus.Add(btype, pt);
				}
				// The dungeon screen component may be absent, so its guild fields are only written
				// when PeekComp returns one.
				var scd = App.sm.PeekComp<ScDungeon>();
				if (scd != null)
				{
					scd.enemy_guild_bonus = guild_bonus;
					scd.enemy_guild_name = guild_name;
				}
			}
			else
			{
				App.my.dst_title = 0;
				// A cell without an enemy clears the previous enemy's crew bonus and name on the
				// screen.
				var scd = App.sm.PeekComp<ScDungeon>();
				if (scd != null)
				{
					scd.enemy_guild_bonus.Clear();
					scd.enemy_guild_name = string.Empty;
				}
			}

			// At most one handler runs per cell. A b cell with is_retry runs no handler, while n,
			// r and p pass is_retry on so enemy HP can be restored. RB and any unlisted type run
			// none.
			if (type.Equals("d"))										NextCell_Discovery(cell, sr);
			else if (type.Equals("l"))									NextCell_Looting(cell, sr);
			else if (type.Equals("n") || type.Equals("r") || type.Equals("p"))	NextCell_Battle(cell, is_retry);
			else if (type.Equals("b") && !is_retry)						NextCell_Boss_Battle(cell, sr);
			else if (type.Equals("f"))									NextCell_Find_Friend(cell);
			else if (type.Equals("cp_suho"))							NextCell_Battle_Suho(cell, sr);
			else if (type.Equals("cp_member"))							NextCell_Battle_Member(cell);
		}

		//	추가 보상(레이드 보스 스탭 & Suho & Member)
		if (is_raid)
		{
			// The raid lose reward fills lose_reward; the suho block below fills lose_goods and
			// reads c_p instead of fp.
			var l_reward = cell.Get<Dictionary<string, object>>("l_reward");
			if (l_reward != null)
			{
				var l_exp	= l_reward.Get<int>("exp");
				var l_coin	= l_reward.Get<int>("coin");
				var l_fp	= l_reward.Get<int>("fp");
				sr.lose_reward.exp	= l_exp;
				sr.lose_reward.coin	= l_coin;
				sr.lose_reward.fp	= l_fp;
			}

			List<object> cards = cell.Get<List<object>>("rewardcardlist");
			// The card list is stored as raw objects and is not parsed here.
			App.my.dungeon.raid_reward_cards = cards;
		}

		if (is_suho)
		{
			var l_reward = cell.Get<Dictionary<string, object>>("l_reward");
			if (l_reward != null)
			{
				var l_exp	= l_reward.Get<int>("exp");
				var l_coin	= l_reward.Get<int>("coin");
				var l_cp	= l_reward.Get<int>("c_p");
				sr.lose_goods.exp	= l_exp;
				sr.lose_goods.coin	= l_coin;
				sr.lose_goods.c_p	= l_cp;
			}
		}

		// The reward is stored only after the handler above has filled it, and also on the screen
		// component when one exists.
		if (App.my.dungeon != null)
		{
			App.my.dungeon.step_reward = sr;

			if (App.sm.PeekComp<ScDungeon>() != null)
				App.sm.PeekComp<ScDungeon>().step_reward = sr;
		}
	}

	void NextCell_Battle_Suho(Dictionary<string, object> cell, StepReward step_reward)
	{
		// src_party uses the same six-value layout as in UpdatePartyInfo.
		var src_party = cell.Get<List<object>>("src_party");

		var enemy_party = new List<BattleCard>();
		var my_suho = cell.Get<List<object>>("my_suho");

		// 길드가디언
		GuardianCard guild_leader = App.fn.GetGuardianCard(my_suho);
		App.gm.m_GuildInfo.leader_guardian = guild_leader;

		// 밤의 가디언 (무조건 한마리)
		var dst_party = cell.Get<List<object>>("enemy_suho");
		// Index 1 of enemy_suho is taken as the boss id, and the whole list is then turned into
		// the guardian card.
		int boss_id = dst_party.Get<int>(1);
		step_reward.boss_id = boss_id;

		var enemy_guardian = App.fn.GetGuardianCard(dst_party);
		// Read as a long and written over the HP the new BattleCard starts with.
		var enemy_hp = cell.Get<long>("enemy_hp");

		//	전투정보 셋팅
		BattleCard enemy = new BattleCard(enemy_guardian);
		enemy.HP = enemy_hp;
		enemy_party.Add(enemy);

		foreach (object card in src_party)
		{
			List<object> info = card as List<object>;

			int index = 0;
			int part_pos	= info.Get<int>(index++);
			int card_id		= info.Get<int>(index++);
			int lvl			= info.Get<int>(index++);
			int plus		= info.Get<int>(index++);
			int str			= info.Get<int>(index++);
			int skill		= info.Get<int>(index++);
			App.my.UpdatePartyCard(part_pos, card_id, lvl, plus, str, skill);
		}

		// The screen's enemy list is replaced by a list holding just this one guardian.
		var scd = App.sm.PeekComp<ScDungeon>();
		if (scd != null)
		{
			scd.enemy_list = enemy_party;
		}
	}

	void NextCell_Battle_Member(Dictionary<string, object> cell)
	{
		// The normal battle setup runs first, so party cards and enemy_list are in place before
		// crew supporters are added.
		NextCell_Battle(cell);

		//	길드 멤버 지원자
		var crew_support = cell.Get<List<object>>("crew_support");
		// Supporters are appended to the screen's existing crew_list rather than replacing it.
		// This needs PeekComp to return a ScDungeon.
		List<Mercenary> cml = App.sm.PeekComp<ScDungeon>().crew_list;
		foreach (object sp in crew_support)
		{
			List<object> info		= sp as List<object>;
			// Each supporter entry is [user info, card info]; user info holds uid, unit id, name,
			// level and otp at indices 0 to 4.
			var sp_user_info	= info.Get<List<object>>(0);
			int uid				= sp_user_info.Get<int>(0);
			int unit_id			= sp_user_info.Get<int>(1);
			string name				= sp_user_info.Get<string>(2);
			int lvl				= sp_user_info.Get<int>(3);
			uint otp				= sp_user_info.Get<uint>(4);
			var sp_card_info	= info.Get<List<object>>(1);
			Mercenary supporter = new Mercenary(uid, unit_id, name, lvl, App.fn.GetCard(sp_card_info), otp);
			cml.Add(supporter);
		}
	}

	void NextCell_Battle(Dictionary<string, object> cell, bool is_retry = false)
	{
		var src_party = cell.Get<List<object>>("src_party");
		var dst_party = cell.Get<List<object>>("dst_party");

		foreach (object card in src_party)
		{
			List<object> info = card as List<object>;

			int index = 0;
			int part_pos	= info.Get<int>(index++);
			int card_id		= info.Get<int>(index++);
			int lvl			= info.Get<int>(index++);
			int plus		= info.Get<int>(index++);
			int str			= info.Get<int>(index++);
			int skill		= info.Get<int>(index++);
			App.my.UpdatePartyCard(part_pos, card_id, lvl, plus, str, skill);
		}

		List<Card> enemy_cards = new List<Card>();
		// Filled only on retry, in dst_party order.
		List<int> backup_hp = new List<int>();		//	재시도를 위해 현재 적 Hp 백업
		foreach (object card in dst_party)
		{
			List<object> info = card as List<object>;
			enemy_cards.Add(App.fn.GetCard(info));

			if (is_retry)
			{
				// Index 26 of an enemy card list is read as its remaining HP.
				int remain_hp = info.Get<int>(26);
				backup_hp.Add(remain_hp);       // 남은 hp를 다시 셋팅
			}
		}

		var scd = App.sm.PeekComp<ScDungeon>();
		if (scd != null)
		{
			// Fresh BattleCards replace the whole enemy list.
			scd.enemy_list = enemy_cards.ConvertAll<BattleCard>(bc => new BattleCard(bc));
		}

		// Saved HP is applied by position, which matches because enemy_list was just built from
		// dst_party in order. For example, remaining HP of 120 and 0 leaves the first enemy at 120
		// and the second at 0.
		if (is_retry)
		{
			int index = 0;
			foreach (BattleCard bc in App.sm.PeekComp<ScDungeon>().enemy_list)
			{
				bc.hp = backup_hp[index];
				++index;
			}
		}
	}

	void NextCell_Boss_Battle(Dictionary<string, object> cell, StepReward step_reward)
	{
		// Recorded on the step reward so the boss battle can use it.
		int boss_id = cell.Get<int>("boss_id");
		step_reward.boss_id = boss_id;

		//	보스 서포터 셋팅 : 단순 표시 -> 로딩화면
		var friend_support = cell.Get<List<object>>("friend_support");
		// Friend supporters and mercenaries go to two separate screen lists. Both are appended to,
		// and both use the [user info, card info] layout seen in crew support.
		List<Mercenary> sl = App.sm.PeekComp<ScDungeon>().supporter_list;
		foreach (object sp in friend_support)
		{
			List<object> info		= sp as List<object>;
			var sp_user_info	= info.Get<List<object>>(0);
			int uid				= sp_user_info.Get<int>(0);
			int unit_id			= sp_user_info.Get<int>(1);
			string name				= sp_user_info.Get<string>(2);
			int lvl				= sp_user_info.Get<int>(3);
			uint otp				= sp_user_info.Get<uint>(4);
			var sp_card_info	= info.Get<List<object>>(1);
			Mercenary supporter = new Mercenary(uid, unit_id, name, lvl, App.fn.GetCard(sp_card_info), otp);
			sl.Add(supporter);
		}

		//	매각 지원자 셋팅 : 매각 보상 계산 후 처리 -> 로딩화면
		var demounting = cell.Get<List<object>>("mercenary");
		List<Mercenary> ml = App.sm.PeekComp<ScDungeon>().mercenary_list;
		foreach (object sp in demounting)
		{
			List<object> info		= sp as List<object>;
			var sp_user_info	= info.Get<List<object>>(0);
			int uid				= sp_user_info.Get<int>(0);
			int unit_id			= sp_user_info.Get<int>(1);
			string name				= sp_user_info.Get<string>(2);
			int lvl				= sp_user_info.Get<int>(3);
			uint otp				= sp_user_info.Get<uint>(4);
			var sp_card_info	= info.Get<List<object>>(1);
			Mercenary supporter = new Mercenary(uid, unit_id, name, lvl, App.fn.GetCard(sp_card_info), otp);
			ml.Add(supporter);
		}

		// Logs the boss id and how many entries each list now holds.
		DebugEmptyLogger.Log(string.Format("NextCell_boss_cell: boss_id {0} : suport_cnt {1} : mercenary_cnt {2}", boss_id, sl.Count, ml.Count));
	}

	void NextCell_Find_Friend(Dictionary<string, object> cell)
	{
		var supporter_info = cell.Get<List<object>>("user");

		// The user record is positional. The index skips entries 3 and 7, so name is at 1, guild
		// at 2, title at 4, turf at 5, level at 6 and log days at 8.
		int index = 0;
		string uid 		= supporter_info.Get<string>(index++);		// uid
		string name		= supporter_info.Get<string>(index++);		// name
		string guild_str	= supporter_info.Get<string>(index++);
		++index;
		int title 		= supporter_info.Get<int>(index++);			// title
		int turf 		= supporter_info.Get<int>(index++);			// turf_level
		int lvl 		= supporter_info.Get<int>(index++);			// lvl
		++index;														// comment
		int log_days 	= supporter_info.Get<int>(index++);			// log_days

		User dest_user = App.sm.PeekComp<ScDungeon>().meet_friend_info;
		// The support card id comes from the current user, not from the record; the remaining Init
		// arguments are fixed at 0 or empty.
		dest_user.user_info.Init(uid, title, 0, name, guild_str, log_days, App.my.GetSupportCardID(), string.Empty, 0, lvl, turf, 0);
	}

	void NextCell_Discovery(Dictionary<string, object> cell, StepReward step_reward)
	{
		var d_info = cell.Get<List<object>>("d_info");

		//	step_reward 설정
		step_reward.drt = (Def.DISCOVERY_TYPE)d_info.Get<int>(0);
		// The second element means something different for each type: a heal amount, watch points,
		// a jump position, the key of rank_heal_info or a bonus event id.
		var info = d_info.Get<int>(1);

		List<object> avail_cards = new List<object>();
		switch (step_reward.drt)
		{
		case Def.DISCOVERY_TYPE.hp_heal_all:
		case Def.DISCOVERY_TYPE.hp_heal_all_max:
			step_reward.hp_heal = info;
			break;
		case Def.DISCOVERY_TYPE.watchpoint:
		case Def.DISCOVERY_TYPE.watchpoint_max:
			step_reward.watchpoint = info;
			break;
		case Def.DISCOVERY_TYPE.hp_heal_without_death:
			step_reward.hp_heal_without_death = info;
			break;
		case Def.DISCOVERY_TYPE.pos:
			step_reward.pos = info;
			// A pos discovery also marks the dungeon as jumping to the stored position.
			App.my.dungeon.is_jump = true;
			break;
		case Def.DISCOVERY_TYPE.hp_by_kind_outer:
		case Def.DISCOVERY_TYPE.hp_by_kind_heaven:
		case Def.DISCOVERY_TYPE.hp_by_kind_devildom:
			avail_cards = d_info.Get<List<object>>(2);
			// Element 2 is unboxed straight to int, so each value must already be a boxed Int32,
			// or the cast throws.
			step_reward.kind_amount = avail_cards.ConvertAll<int>(v => (int)v);
			break;
		case Def.DISCOVERY_TYPE.hp_by_kind_chaos:
			var list = d_info.Get<List<object>>(2).ConvertAll<int>(h => (int)h);
			// For chaos, the second element becomes the only key and maps to the list at element
			// 2.
			step_reward.rank_heal_info = new Dictionary<int, List<int>>()
			{
				{info, list}
			};
			break;
		case Def.DISCOVERY_TYPE.bonus_discovery:
			App.my.dungeon.bonus_evt_id = info;
			// The bonus event's type is looked up in the BD_TOUCH table by the same id; discovery
			// types not listed here leave the reward untouched.
			App.my.dungeon.bonus_evt_type = App.db.Get<int>(DATA_DB.DT.BD_TOUCH, DATA_DB.BD_TOUCH.bd_type, info);
			break;
		}
	}

	void NextCell_Looting(Dictionary<string, object> cell, StepReward step_reward)
	{
		var l_info = cell.Get<List<object>>("l_info");
		var reward = cell.Get<Dictionary<string, object>>("reward");

		//	step_reward 설정
		step_reward.lrt = (Def.LOOTING_TYPE)l_info.Get<int>(0);
		// Only the field for the looted type is written again; SetCellData has already filled
		// every goods field from this same reward block.
		switch (step_reward.lrt)
		{
		case Def.LOOTING_TYPE.user_exp:
			step_reward.goods.exp = reward.Get<int>("exp");
			break;
		case Def.LOOTING_TYPE.coin:
			step_reward.goods.coin = reward.Get<int>("coin");
			break;
		case Def.LOOTING_TYPE.card:
			var card_cell = reward.Get<List<object>>("card");
			step_reward.card = App.fn.GetCard(card_cell);
			break;
		}
	}

	void NextCell_Revenge(Dictionary<string, object> cell)
	{
		var src_party = cell.Get<List<object>>("src_party");
		List<Card> my_cards = new List<Card>();
		foreach (object cell_my_cards in src_party)
		{
			List<object> info = cell_my_cards as List<object>;
			my_cards.Add(App.fn.GetCard(info));
		}

		var dst_party = cell.Get<List<object>>("dst_party");
		List<Card> enemy_cards = new List<Card>();
		List<int> enemy_backup_hp = new List<int>();
		foreach (object cell_my_cards in dst_party)
		{
			List<object> info = cell_my_cards as List<object>;
			enemy_cards.Add(App.fn.GetCard(info));
			// As in a battle retry, index 26 holds the enemy's remaining HP, and it is always
			// restored here.
			int remain_hp = info.Get<int>(26);
			enemy_backup_hp.Add(remain_hp);       // 남은 hp을 다시 셋팅
		}

		int enemy_title = cell.Get<int>("title");

		List<BattleCard> my_battle_cards = my_cards.ConvertAll<BattleCard>(c => new BattleCard(c));
		List<BattleCard> enemy_battle_cards = enemy_cards.ConvertAll<BattleCard>(bc => new BattleCard(bc));
		int index = 0;
		// Enemy battle cards start from their saved HP, not from full health.
		foreach (BattleCard c in enemy_battle_cards)
		{
			c.hp = enemy_backup_hp[index];
			++index;
		}

		DUNGEON.Dungeon d = App.my.dungeon;
		BattleLogic.BATTLE_USER_INFO my_info;
		my_info.cards = my_battle_cards;
		my_info.title_id = App.my.user_info.Get_Title();
		my_info.guild_bonus = App.gm.GetGuildBonus(true);
		my_info.guild_name = App.gm.m_GuildInfo.guildName;
		BattleLogic.BATTLE_USER_INFO enemy_info;		//	enemy
		enemy_info.cards = enemy_battle_cards;
		enemy_info.title_id = enemy_title;
		enemy_info.guild_bonus = new Dictionary<int, int>();
		enemy_info.guild_name = string.Empty;
		// Both sides are set up with the current user's title and guild bonus against the enemy
		// title, with an empty enemy crew bonus.
		d.battle_logic.InitBattle(my_info, enemy_info, true, false, false);

		bool result = false;
		// The whole battle is resolved locally in one call, and true is treated as a win.
		result = d.battle_logic.StepAll();

		if (result)
		{
			//	승리했을 때
			List<BattleCard> party = App.my.GetPartyBattleCards_Remake();
			// After a win, slot 0 keeps 1 HP and every other non-null slot drops to 0; a
			// three-card party ends at 1, 0, 0.
			for (int i = 0; i < party.Count; ++i)
				if (party[i] != null)
					party[i].HP = (i == 0) ? 1 : 0;

			App.my.dungeon.battle_logic.SetParty(party);

			// The result goes back with both a string and the flag.
			App.lp.ReqResultRevenge("win", result);
		}
		else
		{
			App.lp.ReqResultRevenge("lose", result);
		}

		DebugEmptyLogger.Log("NextCell_Revenge");
	}

	void NextCell_Corop_Battle(Dictionary<string, object> cell)
	{
		var src_party = cell.Get<List<object>>("src_party");
		foreach (object card in src_party)
		{
			List<object> info = card as List<object>;

			// Only slot, plus, str and skill are read; indices 1 and 2 are skipped, and card id
			// and level are passed as 0.
			int part_pos	= info.Get<int>(0);
			int plus		= info.Get<int>(3);
			int str			= info.Get<int>(4);
			int skill		= info.Get<int>(5);
			App.my.UpdatePartyCard(part_pos, 0, 0, plus, str, skill);
		}

		var dst_party = cell.Get<List<object>>("dst_party");
		// Only the first dst_party entry is used. Its nine values at indices 0 to 8 fill a
		// hand-built Card with no items or absorbs.
		var dummy_card = dst_party[0] as List<object>;
		Card fake_card =
			new Card(0
					 , dummy_card.Get<int>(0)	//	id
					 , dummy_card.Get<int>(1)	//	lv
					 , dummy_card.Get<int>(2)	//	category
					 , dummy_card.Get<int>(3)	//	cp
					 , dummy_card.Get<int>(4)	//	hero_id
					 , new int[3]				//	state_sub
					 , new int[] {
						 dummy_card.Get<int>(5)	//	str
						 , dummy_card.Get<int>(6)	//	possibility
						 , dummy_card.Get<int>(7)	//	rank
						 , dummy_card.Get<int>(8)
					}	//	skilllv
					 , Def.CARD_STATE.NORMAL
					 , Def.POWER.S
					 , (Card.CardItem[])null
					 , (Card.CardItem)null
					 , (Card.CardAbsorb[])null
					 , Def.CARD_STATE_DETAIL.NONE
					 , 0
					 );

		BattleCard bc = new BattleCard(fake_card) as BattleCard;
		// The level from index 1 is also set directly on the battle card.
		bc.level = dummy_card.Get<int>(1);
		var enemy_battle_cards = new List<BattleCard>() { bc };
		App.sm.PeekComp<ScDungeon>().enemy_list = enemy_battle_cards;
	}

	//--------------------------------------------------------------------------------
	void OnCashShop()
	{
	}

	bool MergeTutorial()
	{
		// True from level 5 onward while IsClearRequest reports false for the merge story.
		return (App.my.user_info.Get_lvl() >= 5 && !App.my.story_info.IsClearRequest((int)STORY_TUTORIAL.MERGE));
	}
 
	bool ArenaTutorial()
	{
		// Same rule as the merge check, but from level 10 and for the arena story.
		return (App.my.user_info.Get_lvl() >= 10 && !App.my.story_info.IsClearRequest((int)STORY_TUTORIAL.ARENA));
	}

	bool SkillSwapTutorial()
	{
		// Same rule, from level 15 and for the skill swap story.
		return (App.my.user_info.Get_lvl() >= 15 && !App.my.story_info.IsClearRequest((int)STORY_TUTORIAL.SKILL_SWAP));
	}

	void WriteFriendErrorConfirm(bool is_dungeon, string msg)
	{
		// Outside a dungeon every dialog is popped before the confirm appears. Inside one, the
		// message is shown only if a DlgMeetFriendEvt is open, and nothing is shown otherwise.
		if (is_dungeon == false)
		{
			App.mdm.PopAll();
			App.mdm.Confirm(msg, -40);
		}
		else if (App.mdm.PeekComp<DlgMeetFriendEvt>())
		{
			App.mdm.PeekComp<DlgMeetFriendEvt>().ShowConfirmDlg(msg);
		}
	}

	void GetOut()
	{
		// The connection is closed before returning to the title screen.
		this.CloseNet();
		this.GotoTitle();
	}
}
