/*
 * Keeps the community counters shown to the player, the friend lists and the per-type gift
 * mailboxes. The constructor creates one gift dictionary for each Def.GIFT_TYPE value below MAX,
 * plus empty friend and search lists, so none of them is null after construction. InitInfo
 * overwrites every counter at once, and GetInboxCnt sums four of them. UpdateGiftList replaces one
 * gift type's contents with a fresh list keyed by mail uid.
 */
using System.Collections.Generic;

public class CommunityInfo {
	/// <summary>
	/// One entry for a friend or a search result; all of its fields are filled together by Init.
	/// </summary>
	public class Friend_Info {
		public string useruid;
		public string nickname;
		public int partyleader;
		public string partyrank;
		public int level;
		
		public int len_friend;
		/// <summary>
		/// Stays zero until Init sets it.
		/// </summary>
		public int max_friend = 0;
		public int len_trade;
		public uint unix_timestamp;
		

		public int wish_1;
		public int wish_2;
		public int heart_send;
		public int heart_receive;
		public int gift_check;

		public Friend_Info() {}
		public void Init (string _useruid, string _nick, int _pl, string _party_rank, int _lvl, int _len_friend, int _len_trade, uint _unixTimeStamp,
			int _heart_send, int _heart_receive, int _wish_1, int _wish_2, int _gift_check, int _max_friend)
		{
			useruid = _useruid;
			nickname = _nick;
			partyleader = _pl;
			level = _lvl; 

			len_friend = _len_friend;
			max_friend = _max_friend;
			len_trade = _len_trade;
			unix_timestamp = _unixTimeStamp;
			wish_1 = _wish_1;
			wish_2 = _wish_2;
			heart_send = _heart_send;
			heart_receive = _heart_receive;
			partyrank = _party_rank;
			gift_check = _gift_check;
		}
	}
	public List<Friend_Info> cash_search_list;
	public List<string> friends;
	public List<string> writefriends;

	/// <summary>
	/// Indexed by (int)Def.GIFT_TYPE; each slot maps a mail uid to its GiftData.
	/// </summary>
	public Dictionary<int, GiftData>[] giftlist = new Dictionary<int, GiftData>[(int)Def.GIFT_TYPE.MAX];
 
	public int gift_cnt;
	public int fp_cnt;
	public int card_mail_cnt;	
	public int inbox_new_cnt;
	public int invitebox_new_cnt;	
	public int pvp_new_cnt;
	public int kakao_gift_cnt; // 카카오톡 미수령 선물 갯수//
	public int trade_cnt;
	public int pvp_cnt; 
	public int raid_boss_cnt;
	public int jackpot;
	public int crew_division;
	public CommunityInfo() {
		for (int i = 0; i < (int)Def.GIFT_TYPE.MAX; i++) {
			giftlist[i] = new Dictionary<int, GiftData>();
		}
		friends = new List<string>();
		writefriends = new List<string>();
		cash_search_list = new List<Friend_Info>();
	}

	public int GetInboxCnt() {
		// Example: 1 card mail, 2 inbox, 0 invite and 3 pvp give 6. Gift, trade and other counters
		// are not included.
		return card_mail_cnt + inbox_new_cnt + invitebox_new_cnt + pvp_new_cnt;
	}

	public int GetGiftCnt() {
		return gift_cnt;
	}
	public int GetKakaoGiftCnt() {
		return kakao_gift_cnt;
	}

	public void InitInfo(int _card_mail_cnt, int _gift_cnt, int _fp_cnt, int _inbox_new_cnt, int _invitebox_new_cnt, int _pvp_new_cnt, int _trade_cnt, int _raid_boss_cnt, int _jackpot, int kakao_cnt, int _crew_division) {
		gift_cnt = _gift_cnt;
		fp_cnt = _fp_cnt;
		card_mail_cnt = _card_mail_cnt;
		inbox_new_cnt = _inbox_new_cnt;
		invitebox_new_cnt = _invitebox_new_cnt;
		pvp_new_cnt = _pvp_new_cnt;
		trade_cnt = _trade_cnt;
		raid_boss_cnt = _raid_boss_cnt;
		jackpot = _jackpot;
		kakao_gift_cnt =kakao_cnt;
		crew_division = _crew_division;
	}
	
	public void UpdateGiftList(List<GiftData> data, Def.GIFT_TYPE type) {
		// The type's old entries are dropped first, so the dictionary mirrors exactly the new
		// list. Dictionary.Add throws ArgumentException if two gifts in data share a mailuid.
		giftlist[(int)type].Clear();
		foreach (GiftData gift in data) {
			giftlist[(int)type].Add(gift.mailuid,gift);
		}
	}
}
