/*
 * Holds the player's profile and progression: level, exp, nickname, greeting, party rank, records,
 * wish list, support card, VIP flag and crack-dungeon state. It also derives level-based caps:
 * card slots, pp, energy and friend count grow per level up to fixed levels, while the fp, ticket
 * and trade caps are constants. The defaults and per-level steps for cards and friends can be
 * changed through setters. SetWishList keeps each card's status in step with its wish slot.
 * ChangeNickname sends the current greeting and wish card uids along with the new nickname through
 * App.lp.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class UserInfo
{
		
	private int _lvl;
	private int _exp;
	private int _party_leader;
	private int _friend_len;
	private int _friend_cnt;
	private int _dungeon_record;
	private int _record_rank;
	private long _raid_record;
	/// <summary>
	/// The cap formulas below use literal levels and do not read this field.
	/// </summary>
	private int MAX_LEVEL = 70;
	public string _useruid = string.Empty;
	private string _nickname = string.Empty;
	private string _greeting = string.Empty;
	private string _party_rank = string.Empty;
	
	private int default_friend_max = 1;
	private int max_friend_per_lvl = 1;
	private int default_card_max = 42;
	private int max_storage = 30;
	private int card_max_per_lvl = 2;

	private int _user_supportid = -1;
	private int _user_profileid = -1;
	private int _title = -1;
	/// <summary>
	/// Two wish slots, index 0 and 1; a null slot is empty.
	/// </summary>
	private Card[] _wish_list = new Card[2];
	public uint _heart_receive_time;
	private bool is_vip = false;
	/// <summary>
	/// Starts at 1; CanCrackDungeonRetry is true only when it is 0.
	/// </summary>
	private int _crack_retry = 1;
	public int CrackReward;
	private Card support_card_detail;
	public void SetVip(int vip) {
		// Only 1 means VIP; any other value clears the flag.
		is_vip = vip == 1 ? true : false;
	}
	public bool IsVip() {
		return is_vip;
	}
	public int Get_MAX_LEVEL () { return MAX_LEVEL; }
	public int Get_lvl () { return _lvl; }
	public int Get_exp () { return _exp; }

	public string Get_nickname () { return _nickname; }
	public string Get_greeting () { return _greeting; }
	public int Get_party_leader () { return _party_leader; }
	public string Get_party_rank () { return _party_rank; }
	public int Get_friend_len () { return _friend_len; } // 마지막 친구 보충 이후 친구 응답 횟수// 
	public int Get_friend_cnt () { return _friend_cnt; } // 오늘보충횟수// 
	public int Get_dungeon_record () { return _dungeon_record; }
	public int Get_record_rank () { return _record_rank; }
	public int Get_UserSupportID() {
		return _user_supportid;
	}
	public int Get_UserProfileuID() {
		return _user_profileid;
	}
	public long Get_raid_record() {
		return _raid_record;
	}

	public int Get_crack_retry() {
		return _crack_retry;
	}

	public int Get_Title() {
		return _title;
	}
	public void Set_MAX_LEVEL (int _lvl) { MAX_LEVEL = _lvl; }
	public void Set_lvl (int lvl) { _lvl = lvl; }

	public void Set_greeting(string greeting) { _greeting = greeting; }
	public void SetNickname(string nickname) { _nickname = nickname; }
	public void Set_party_leader (int pl) { _party_leader = pl; }
	/// <summary>
	/// Stored in lowercase, so comparisons against it should use lowercase too.
	/// </summary>
	public void Set_party_rank(string pr) { _party_rank = pr.ToLower(); }
	public void Set_friend_len (int len) { _friend_len = len; }
	public void Set_friend_cnt (int cnt) { _friend_cnt = cnt; }
	public void Set_dungeon_record (int dr) { _dungeon_record = dr; }
	public void Set_record_rank (int rank) { _record_rank = rank; }
	public void Set_raid_record(long damage) { _raid_record = damage; }
	public void Set_crack_retry(int retry) { _crack_retry = retry; }
	public void Set_exp (int exp) {_exp = exp; }
	public void Add_exp (int exp) { _exp += exp; }
	public int Get_DEFAULT_CARD_MAX() {
		return default_card_max;
	}

	public int Get_MAX_STORAGE() {
		return max_storage;
	}

	public int Get_CARD_MAX_PER_LVL() {
		return card_max_per_lvl;
	}

	public int Get_DEFAULT_MAX_FRIEND() {
		return default_friend_max;
	}
	public int Get_MAX_FRIEND_PER_LVL() {
		return max_friend_per_lvl;
	}
	
	public void Set_DEFAULT_CARD_MAX(int count) {
		default_card_max = count;
	} 

	public void Set_MAX_STORAGE(int max) {
		max_storage = max;
	}

	public void Set_CARD_MAX_PER_LVL(int count) {
		card_max_per_lvl = count;
	}

	public void Set_DEFAULT_MAX_FRIEND(int count) {
		default_friend_max = count;
	}

	public void Set_MAX_FRIEND_PER_LVL(int count) {
		max_friend_per_lvl = count;
	}

	public void Set_Title(int title) {
		_title = title;
	}

	public void SetSupportCard(List<object> card) {
		support_card_detail = App.fn.GetCard(card);
	}

	public Card GetSupportCardDetail() {
		return support_card_detail;
	}

	public void SetWishList(int num, Card card) {
		// A replaced card returns to NORMAL only if it is still marked IN_WISH, so a status set
		// elsewhere is kept. Passing null empties the slot, and num must be 0 or 1.
		if(_wish_list[num] != null && _wish_list[num].status == Def.CARD_STATE.IN_WISH) {
			_wish_list[num].status = Def.CARD_STATE.NORMAL;
		}
		_wish_list[num] = card;
		if(_wish_list[num] != null) {
			_wish_list[num].status = Def.CARD_STATE.IN_WISH;
		}
	}

	public Card[] GetWishList() {
		return _wish_list;
	}

	public void UpdateWishListIndex(List<int> index_list) {
		// Appends each wish card uid not already in the list, so the caller's list gains at most
		// two entries and no duplicates from this call.
		if(_wish_list[0] != null && !index_list.Any(uid => uid == _wish_list[0].carduid)) {
			index_list.Add(_wish_list[0].carduid);
		}
		if(_wish_list[1] != null && !index_list.Any(uid => uid == _wish_list[1].carduid)) {
			index_list.Add(_wish_list[1].carduid);
		}
	}

	public void RemoveWishList(int card_uid) {
		// Clears the matching slot but leaves that card's status unchanged.
		if(_wish_list[0] != null && _wish_list[0].carduid == card_uid) {
			_wish_list[0] = null;
		}
		if(_wish_list[1] != null && _wish_list[1].carduid == card_uid) {
			_wish_list[1] = null;
		}
	}

	/// <summary>
	/// Support card, title, VIP and crack state are not touched here.
	/// </summary>
	public void Init(string uid, int lvl, int exp, string nickname, string greeting, int user_profileid, int user_supportid, string party_rank, int dungeon_record, int friend_ren = 0, int friend_cnt = 0, int rank = 0) {
		_useruid = uid;
		_lvl = lvl;
		_exp = exp;
		_nickname = nickname;
		_greeting = greeting;
		_user_profileid = user_profileid;

		_friend_len = friend_ren;
		_friend_cnt = friend_cnt;
		
		_party_rank = party_rank;
		_dungeon_record = dungeon_record;
		_user_supportid = user_supportid;
		_record_rank = rank;
	}


	public int GetMaxOwnCardCnt() {
		// Example with defaults 42 and 2: level 10 gives 42 + 9*2 = 60, and every level above 70
		// is capped at 42 + 69*2 = 180.
		if(_lvl <= 70)  {
			int num = (_lvl - 1) * Get_CARD_MAX_PER_LVL();
			return Get_DEFAULT_CARD_MAX() +  num;
		}
		else  {
			int num = (69) * Get_CARD_MAX_PER_LVL();
			return Get_DEFAULT_CARD_MAX() +  num;
		}
	}
	
	public int GetMaxPP() {
		// Six pp per level up to 50, then two per level: level 50 gives 364, and level 55 gives
		// 364 + 10 = 374.
		if(_lvl <= 50) {
			int pp_bonus = (_lvl - 1) * 6;
			return 70 + pp_bonus;
		}
		else {
			int pp_bonus = (294); // 294 = (50-1) * 6//
			int total_pp= 70 + pp_bonus;
			int rest_level = _lvl - 50;
			int rest_pp_bonus = (rest_level) * 2;
			return total_pp + rest_pp_bonus;
		}
	}
	public int GetMaxEnerge() {
		// Two energy per level up to 70, then one per level: level 70 gives 42 + 138 = 180, and
		// level 72 gives 182.
		if(_lvl <= 70) {
			int en_bonus = (_lvl - 1) * 2;
			return 42 + en_bonus;
		}
		else {
			int en_bonus = (138); // 138 = (70-1) * 2//
			int total_en= 42 + en_bonus;
			int rest_level = _lvl - 70;
			int rest_en_bonus = (rest_level) * 1;
			return total_en + rest_en_bonus;
		}
	}
	public int GetMaxFP() {
		return 2000;
	}	
	
	public int GetMaxTicket(){
		return 30;
	}
	
	public int GetMaxFriendCnt() {

		int num = 0;
		// Growth stops at level 30. With defaults 1 and 1, level 10 gives 10, and any level from
		// 30 up gives 30.
		if(_lvl <= 30) {
			num = (_lvl - 1) * Get_MAX_FRIEND_PER_LVL();
		}
		else {
			num = 29 * Get_MAX_FRIEND_PER_LVL();
		}
		return Get_DEFAULT_MAX_FRIEND() +  num;
	}
	
	public int GetMaxTradeCnt() {
		return 5;
	}

	public void ChangeNickname(string nick) {
		int a_uid = -1;
		int a_uid2 = -1;
		// An empty slot is sent as -1.
		if( _wish_list[0] != null) {
			a_uid = _wish_list[0].carduid;
		}
		if(_wish_list[1] != null)
			a_uid2 = _wish_list[1].carduid;
		// Only sends the request; _nickname itself is not changed here.
		App.lp.ReqSetUserInfo(_greeting, nick, a_uid, a_uid2);
	}

	public void CrackDungeon(int num) {
		CrackReward = num;
	}

	public bool CanCrackDungeonRetry() {
		return _crack_retry == 0;
	}
}
