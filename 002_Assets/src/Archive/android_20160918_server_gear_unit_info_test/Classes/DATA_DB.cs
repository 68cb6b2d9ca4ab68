// Schema of the game-data tables (db/<TABLE>.json): DT names the tables that DB.Load reads, and each table's enum
// names its columns in row order (DB.Get<T>(DT.X, X.col, id) reads row[(int)col]).
namespace DATA_DB
{
	/// <summary>
	/// A member's name is the table's file name under db/, so renaming one changes which file is
	/// read.
	/// </summary>
	public enum DT
	{
		ABYSS_RECORD_REWARD, ACHIEVEMENT_LIST, ADDITIONAL_SHEET_INFO, ALBUM_STORY, AREA_POSITION, ARENA_CLASS_REWARD, ARENA_RANK_REWARD,
		BD_TOUCH, BOOST_ITEM, CARD_BIRTH, CARD_EXP, CARD_FUSION, CARD_ITEM_LIST, CARD_OPTION, CARD_SKILL, CARD_UPGRADE, CASH_CHARGE,
		CASH_COST, CASH_GETITEM_LIST, CHATTING, CLEAR_CNT_REWARD, COIN_COST, COIN_GETITEM_LIST, CREWRAID_CLEAR_REWARD,
		CREWRAID_DAMAGE_REWARD, CREW_BONUS, CREW_CARD_EXP, CREW_LEVEL, CREW_POINT_GACHA, CREW_RANK_REWARD, CREW_USER_POINT_REWARD,
		DAILY_REWARD, DARK_EXPLORE, DARK_EXPLORE_LOCALE_DATA, DATA_CONST, DUNGEON_ANOTHER_EVENTVIEW, DUNGEON_DATA, DUNGEON_ENTER_LIMIT,
		DYNAMIC_TEXT, EQUIP_COIN_COST, EVENT_RESOURCE, EVENT_TYPE, EXCEPTION_COIN, EXCEPTION_EXP, EXCEPTION_POINT, FP_COST, KAKAO_REWARD,
		LIMIT_FRIEND_ITEM, LIMIT_ITEM, LIMIT_STORAGE_ITEM, MILEAGE_REWARD, MINI_ALBUM, MIRROR, NAVI_INFO, OPTION_POINT_COST, PACKAGE_IMAGE,
		PARTY_BONUS, RAID_BOSS_DATA, RAID_DAMAGE_REWARD, RAID_RANK_REWARD, RAID_SEASONRANK_REWARD, REQUEST_SEQUENCE, SOUND_SITUATION,
		SOUND_TABLE, STATE_VARIABLE, STORY_INFO, STORY_SEQ, TITLE_LIST, TODAY_CARD_REWARD, UPGRADE_EXCHANGE_POINT, USER_EXP,
		WR_BOSS_SEASON_REWARD,
	}

	/// <summary>
	/// In every column enum a member's value is its column index: here record is row[0] and reward
	/// is row[1], so adding or reordering members moves every later read.
	/// </summary>
	public enum ABYSS_RECORD_REWARD { record, reward }
	/// <summary>
	/// clear_locale is 11, the twelfth value of a row.
	/// </summary>
	public enum ACHIEVEMENT_LIST { type, clear_type, value, value_count, normal_reward, card_reward, card_cnt, boost_reward, title_reward, desc_locale, condition_locale, clear_locale }
	public enum ADDITIONAL_SHEET_INFO { sheet_names }
	public enum ALBUM_STORY { album_id, card_id, location, talk_id }
	// map position [x, y, z] of the area per Conf.LOCALE_COUNTRY (1..5), then its world
	public enum AREA_POSITION { help_id, position_korean, position_english, position_japan, position_china, position_taiwan, world_id }
	/// <summary>
	/// The same column name can sit at different indices: card_cnt is 2 here and in
	/// ARENA_RANK_REWARD but 4 in CREW_RANK_REWARD, so a value from one enum must not be used to
	/// read another table.
	/// </summary>
	public enum ARENA_CLASS_REWARD { arena_cnt, arena_class_reward_card, card_cnt, arena_class_reward_item }
	public enum ARENA_RANK_REWARD { range, reward_card, card_cnt, reward_item }
	public enum BD_TOUCH { bd_type, bd_timer, bd_touch, bd_illust, bd_reward }
	public enum BOOST_ITEM { amount }
	/// <summary>
	/// With 18 columns, dark_explore_locale_id is row[17].
	/// </summary>
	public enum CARD_BIRTH { card_name, card_rank, rarity, card_kind, card_classfiy, card_cost, ap_min, ap_max, dp_min, dp_max, hp_min, hp_max, op1, op2, absorb_ap_dp_hp, fusion_card_list, illust_name, dark_explore_locale_id }
	// exp needed for each level (row key), one column per card rank 1..7
	public enum CARD_EXP { LV_1_100, rank_2, rank_3, rank_4, rank_5, rank_6, rank_7 }
	/// <summary>
	/// The three required cards are columns 1 to 3, and need_coin is 4.
	/// </summary>
	public enum CARD_FUSION { result_card, req_card_1, req_card_2, req_card_3, need_coin }
	/// <summary>
	/// The five itm_amount columns are 2 to 6, after cost and amount_type.
	/// </summary>
	public enum CARD_ITEM_LIST { cost, amount_type, itm_amount_1, itm_amount_2, itm_amount_3, itm_amount_4, itm_amount_5, itm_opt_id, req_couple, couple_itms, couple_opt_id, set_itms, set_opt_id }
	// opt_status_client is not in the data: DB.Load appends it to each row
	public enum CARD_OPTION { opt_desc, rarity, opt_trigger_type, effect_type, opt_work, chance_act, target, target_card, target_status, require, opt_status, opt_dmg_base, opt_dmg_unit, dp_ignore, dp_ignore_amount, remarkable, crew_option_icon_id, opt_status_client }
	/// <summary>
	/// special_damage, the last of 24 columns, is row[23].
	/// </summary>
	public enum CARD_SKILL { rarity, atlas_name, sound_name, target, chance_act, damage_base, damage_amount, benefit_type, benefit_target, benefit_amount, benefit_dmg_base, benefit_duriation, benefit_req, benefit_req_value, dmg_increase_type, dmg_increase_amount, dmg_increase_per, effect_pos, exception, exception_dmg_per, ignore_dp, ignore_amount, req_specialize, special_damage }
	public enum CARD_UPGRADE { need_point, cost, meterial_id, meterial_cnt }
	public enum CASH_CHARGE { cash_aos, gold, state }
	public enum CASH_COST { cost }
	/// <summary>
	/// Same layout as COIN_GETITEM_LIST: type at 0, amount at 1.
	/// </summary>
	public enum CASH_GETITEM_LIST { type, amount }
	public enum CHATTING { locale_id }
	/// <summary>
	/// Four reward tiers of three columns follow id, and tier n starts at 3n - 2, so cnt_3 is 7 and
	/// item_4 is 12.
	/// </summary>
	public enum CLEAR_CNT_REWARD { id, cnt_1, card_1, item_1, cnt_2, card_2, item_2, cnt_3, card_3, item_3, cnt_4, card_4, item_4 }
	public enum COIN_COST { cost }
	public enum COIN_GETITEM_LIST { type, amount }
	public enum CREWRAID_CLEAR_REWARD { range, reward_card, card_cnt, reward_item }
	/// <summary>
	/// Same four columns as CREWRAID_CLEAR_REWARD and ARENA_RANK_REWARD.
	/// </summary>
	public enum CREWRAID_DAMAGE_REWARD { range, reward_card, card_cnt, reward_item }
	/// <summary>
	/// name_locale and desc_locale each hold a list with one locale id per bonus level;
	/// DlgGuildBonus and ItmGuildBonus read index level - 1.
	/// </summary>
	public enum CREW_BONUS { type, apply_type, name_locale, desc_locale }
	/// <summary>
	/// Same layout as CARD_EXP: the row key is the level and each rank has its own column.
	/// </summary>
	public enum CREW_CARD_EXP { LV_1_100, rank_2, rank_3, rank_4, rank_5, rank_6, rank_7 }
	/// <summary>
	/// Rows are keyed by the crew bonus level being bought; DlgGuildBonus reads coin_cost, up_cost
	/// and fame_cost from the row of the next level.
	/// </summary>
	public enum CREW_LEVEL { up_cost, coin_cost, fame_cost, inventory_size, join_limited }
	public enum CREW_POINT_GACHA { reward, desc_locale }
	public enum CREW_RANK_REWARD { rank_type, rank_range, rank_reward, rank_reward_card, card_cnt }
	public enum CREW_USER_POINT_REWARD { reward }
	public enum DAILY_REWARD { daily_reward_card, daily_reward_item }
	public enum DARK_EXPLORE { explore_time, explore_cost }
	public enum DARK_EXPLORE_LOCALE_DATA { start_locale, processing_locale, complate_locale }
	public enum DATA_CONST { const_value }
	// a leading value, then the chance of each FENVIVIAExploreCard.CARD_EVENT in order
	public enum DUNGEON_ANOTHER_EVENTVIEW { id, nothing, looting_coin, looting_exp, looting_card, event_coin, discovery_heal, discovery_watchpoint, discovery_move_cell, discovery_bonus_silver, discovery_bonus_upgrade_point, discovery_bonus_option_point, discovery_bonus_fame_point, battle_pvp, battle_normal, battle_rare, battle_boss, battle_raid, nothing_friend, discovery_kind_outer, discovery_kind_heaven, discovery_kind_devildom, discovery_kind_chaos, looting_hp_potion, looting_party_hp_potion, looting_watch_potion, looting_energy_potion, looting_transfer_potion, looting_cash, battle_suho, battle_member }
	/// <summary>
	/// energy is row[6] and enter_condition row[9].
	/// </summary>
	public enum DUNGEON_DATA { world_id, area_id, area_name, dungeon_name, m_group, length, energy, min_user_level, max_user_level, enter_condition }
	public enum DUNGEON_ENTER_LIMIT { limit_type, type_value, type_value_condition, count, count_codition }
	// columns of the DUNGEON_MISSION_<n> sheets named by ADDITIONAL_SHEET_INFO
	public enum DUNGEON_MISSION { mission_desc, args0, args1, args2, reward_coin, reward_getcard, reward_item, reward_eventcoin }
	/// <summary>
	/// seqs holds a list of UI locale ids; GuiMainManagement cycles through the list in row 1.
	/// </summary>
	public enum DYNAMIC_TEXT { seqs }
	public enum EQUIP_COIN_COST { cost }
	public enum EVENT_RESOURCE { dungeon_type, bg_dungeon, gacha_btn_locale, looting_loacale }
	public enum EVENT_TYPE { locale_id }
	public enum EXCEPTION_COIN { reward_coin }
	public enum EXCEPTION_EXP { reward_exp }
	public enum EXCEPTION_POINT { need_coin, reward_point }
	public enum FP_COST { cost }
	public enum KAKAO_REWARD { heart_limit, invite_limit, yuki_send }
	public enum LIMIT_FRIEND_ITEM { amount_item, amount_cash }
	public enum LIMIT_ITEM { amount_cash }
	public enum LIMIT_STORAGE_ITEM { amount_cash }
	public enum MILEAGE_REWARD { point, mile_reward_item }
	/// <summary>
	/// terms_id comes first, so the five album_reward columns are 1 to 5.
	/// </summary>
	public enum MINI_ALBUM { terms_id, album_reward_card, album_reward_coin, album_reward_eventcoin, album_reward_fp, album_reward_item }
	public enum MIRROR { first, second, third }
	public enum NAVI_INFO { sort_num, icon_name, title_desc, info_desc, state }
	public enum OPTION_POINT_COST { cost, reward }
	public enum PACKAGE_IMAGE { image }
	/// <summary>
	/// effect is row[3], after cond_type, cond_val and party_bonus_desc.
	/// </summary>
	public enum PARTY_BONUS { cond_type, cond_val, party_bonus_desc, effect }
	public enum RAID_BOSS_DATA { atlas_name, sprite_name }
	public enum RAID_DAMAGE_REWARD { range, reward_card, card_cnt }
	/// <summary>
	/// Only three columns, unlike the raid season and crew raid reward tables, which add
	/// reward_item at 3.
	/// </summary>
	public enum RAID_RANK_REWARD { range, reward_card, card_cnt }
	public enum RAID_SEASONRANK_REWARD { range, reward_card, card_cnt, reward_item }
	public enum REQUEST_SEQUENCE { seqs }
	public enum SOUND_SITUATION { sound_ids }
	public enum SOUND_TABLE { sound_name }
	public enum STATE_VARIABLE { ap, dp, hp, attack_revision, cri_revision, skill_revision, static_skill_revision, defense_arg, dp_arg, dmg_reduce_limit_per }
	/// <summary>
	/// registrict_level is row[0]; the four complete_reward columns follow at 1 to 4.
	/// </summary>
	public enum STORY_INFO { registrict_level, complete_reward_card, complete_reward_coin, complete_reward_fp, complete_reward_item }
	public enum STORY_SEQ { args }
	/// <summary>
	/// id is a column of its own, so color is row[1], not row[0].
	/// </summary>
	public enum TITLE_LIST { id, color, rarity }
	public enum TODAY_CARD_REWARD { today_card_id }
	public enum UPGRADE_EXCHANGE_POINT { cost, get_point }
	/// <summary>
	/// ScPnlInfo reads the row of the player's level as the low end of the exp bar.
	/// </summary>
	public enum USER_EXP { user_exp }
	public enum WR_BOSS_SEASON_REWARD { wr_reward_coin, wr_reward_card }
}
