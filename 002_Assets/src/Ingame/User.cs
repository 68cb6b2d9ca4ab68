/*
 * Holds the client-side model of a player built from server data. User groups profile, asset,
 * arena, raid and party records, and its full constructor fills them from server lists. My extends
 * User with what the local player owns: cards, five decks, wallet, items, energy, titles, raid
 * state and boost timers. Its setters take server dictionaries keyed by short codes, and some
 * methods read the global App.my rather than this instance. DailyEvent tracks daily gacha counters
 * and rebuilds each month's login reward list from the DAILY_REWARD table.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class User
{
	public int root_of_darkness = 0;
	public UserInfo user_info = new UserInfo();
	public AssetInfo asset_info = new AssetInfo();
	public ArenaInfo arena_info = new ArenaInfo();
	public RaidInfo raid_info = new RaidInfo();
	public PartyInfo party_info = new PartyInfo();

	public User()
	{
	}
	
	/// <summary>
	/// Each list argument is read by index with Get&lt;T&gt;, so the server order matters. For the
	/// max lists, slots 0 and 2 are summed and slot 1 is the per-level step.
	/// </summary>
	public User(string useruid, int lvl, int exp, string nickname, string greeting, string party_rank, int fp, int numfriend, int numcard, System.Collections.Generic.List<object> maxcardnum,
					int pp, int tradebox, int _class, int rating, int rank, int win, int lose, int dr, System.Collections.Generic.List<object> card_ids, 
					System.Collections.Generic.List<object> _raid_info ,System.Collections.Generic.List<object> maxfriendnum, int user_profileid, int user_supportid, System.Collections.Generic.List<object> _support_detail)
	{
		user_info.Init(useruid, lvl, exp, nickname, greeting, user_profileid, user_supportid, party_rank, dr);
		asset_info.Init(fp, numfriend, numcard, pp, tradebox);
		arena_info.Init(0, _class, rating, rank, win, lose);
		// Example: maxcardnum [20, 2, 5] gives a default maximum of 25 and 2 more per level;
		// maxfriendnum is read the same way.
		user_info.Set_DEFAULT_CARD_MAX(maxcardnum.Get<int>(0) + maxcardnum.Get<int>(2));
		user_info.Set_CARD_MAX_PER_LVL(maxcardnum.Get<int>(1));
		user_info.Set_DEFAULT_MAX_FRIEND(maxfriendnum.Get<int>(0) + maxfriendnum.Get<int>(2));
		user_info.Set_MAX_FRIEND_PER_LVL(maxfriendnum.Get<int>(1));
		party_info.Init(card_ids);
		user_info.SetSupportCard(_support_detail);
		raid_info.Init(_raid_info);
	}
	
	//////////////////////////////////////////////////////////////
	
	public string Get_useruid()
	{
		return user_info._useruid;
	}
	
	public void Set_useruid(string useruid)
	{
		user_info._useruid = useruid;
	}
	
	public void ResetUserID()
	{
		// Only the uid is cleared; every other record stays as it was.
		user_info._useruid = string.Empty;
	}
}

public class My : User
{
	/// <summary>
	/// Per-player party state: five deck lists of card uids, which deck is selected, and
	/// in_my_deck, the union of all five used to test whether a card is in any deck.
	/// </summary>
	public class DECKINFO
	{
		/// <summary>
		/// Six flags are allocated, but the constructor resets only indexes 0 to 4.
		/// </summary>
		public bool[]						is_open = new bool[6];
		public List<int>[]					deck = new List<int>[5];
		public int							select_deck;
		public int							edit_deck;
		public HashSet<int>					in_my_deck;

		public DECKINFO()
		{
			select_deck		= 0;
			
			for(int i=0; i<5; i++)
			{
				is_open[i] 	= false;
				deck[i]		= new List<int>();
			}
			in_my_deck		= new HashSet<int>();
		}
		
		public void SetSelectIndex(int index)
		{
			select_deck = index;
		}
		
		public int GetSelectindex()
		{
			return select_deck;
		}
		
		/// <summary>
		/// open_list holds deck indexes to mark open. Init never resets is_open, so decks opened by
		/// an earlier call stay open.
		/// </summary>
		public void Init(int sel_idx, System.Collections.Generic.List<object> open_list, System.Collections.Generic.List<object> members)
		{
			in_my_deck.Clear();
			
			select_deck		= sel_idx;
			open_list.ForEach(idx => { is_open[System.Convert.ToInt32(idx)] = true;});
			for(int i=0; i<5; i++)
			{
				if(members.Count > i && members[i] != null)
				{
					// Each formation is cast from boxed ints and its zeros dropped, so [12, 0, 34]
					// becomes [12, 34]. A missing or null slot is logged, and that deck keeps its
					// previous list.
					List<int>	formation	= (members.Get<List<object>>(i).ConvertAll<int>(m => (int)m));
					deck[i]					= formation.FindAll( n => (n != 0));
					deck[i].ForEach(m => { in_my_deck.Add(m);});
				}
				else
					Debug.LogError(string.Format("No.{0} party list not found", i));
			}
		}
		
		/// <summary>
		/// The caller's list is stored as-is, not copied. in_my_deck is rebuilt from all five decks
		/// so a card taken out of this deck leaves the set unless another deck still holds it.
		/// </summary>
		public void UpdateDeck(int index, List<int> list)
		{
			deck[index]		= list;
			in_my_deck.Clear();
			for(int i=0; i<5; i++)
			{
				deck[i].ForEach(m => { in_my_deck.Add(m);});
			}
		}
		
		public bool	IsDeckOpen(int index)
		{
			return is_open[index];
		}
		
		public List<int>		GetSelectedDeck()
		{
			return GetDeck(select_deck);
		}
		
		public List<int>	GetDeck(int index)
		{
			// Reads the global player's decks, not this instance's.
			return (App.my.deck_info.deck[index]);
		}
	}
	
	public int storage_upgrade_num;
	public DailyEvent daily_event = new DailyEvent();
		
	private int storage_count;
	
	//CARD VARIABLE
	public	List<Card>							cardlist;		// owned card
	/// <summary>
	/// Null for players other than the local one; storage_cnt then falls back to the stored count.
	/// </summary>
	public	List<Card>							card_storage;	// Inventory or card storage에서 사용됨 , 플레이어는 상시 사용, 기타 유저는 0으로 설정
	public 	List<int> 							item_cardnum =  new List<int>();
	//MY ownned itme 
	public 	ItemInfo							item_info = new ItemInfo();
	public 	WalletInfo							wallet_info = new WalletInfo();
	public 	EnergyInfo							energy_info = new EnergyInfo();
	
	public 	List<int> 							max_friend_num_item_cnt = new List<int>();
	
	//COMMUTNITY INFO
	public 	CommunityInfo 						com_info = new CommunityInfo();
	
	//STORY INFO
	public	StoryInfo							story_info = new StoryInfo();
	
	//DUNGEON AVAILABLE INFO
	public 	Area								dungeon_admition_info = new Area();
	
	//SNS_INFO
	public	KakaoInfo							kakao_info = new KakaoInfo();
	public	FacebookInfo						facebook_info = new FacebookInfo();
	
	public	PushInfo							push_info = new PushInfo();
	
	//카드 수집 현황
	public	System.Collections.Generic.HashSet<int>	collections;
	//앨범 보상  획득 현황
	public	List<int>							rewared_album_ids;
	public	bool								new_mini_album_reward;
	
	//*******************************************************REMAKE CODE*****************************************************
	//파티
	public DECKINFO	deck_info = new DECKINFO();

	//튜토리얼 전투 중인지 여부
	public	bool tutorial_playing;
	
	//숨겨진 던전 타임 던전일떄 true
	public	bool time_dungeon											= false;
	
	//숨겨진 던전 타임 던전이 종료되는 시간
	public	System.DateTime time_dungeon_end_time						= default(System.DateTime);
	
	//어둠의 파편 날짜.
	public	int root_of_darkness_relay									= 0;					// 서버에 연결된 값
	
	//저주카드 재계약 비용
	public	int opt_recontract_point_cnt								= 0;
	public	int opt_recontract_gold_cnt									= 0;
	
	//레이드 합동전 모집기간, 레이드 합동전, 특별레이드 모집기간, 특별레이드 모집기간 여부
	//0: 참여레이드 없음, 1: 레이드모집, 2: 합동전, 3: 특별레이드 모집, 4: 특별레이드합동전, 5: 습격레이드 모집, 6: 습격 레이드 합동전
	public	Def.BOSS_RAID_STATE raid_state								= Def.BOSS_RAID_STATE.NONE;
	//레이드 시즌 id :  달력 기준으로 서버에서 증가 , 갱신 >= 현재값이면 갱신, 클라에서만 context를 검색해서 record 데이터를 찾아서 사용
	public	int raid_season_id = 0;

	//치호 타이틀 추가
	public  int 						dst_title;
	public	List<int>					title_list	= null;

	//먼치킨 팔공주 패키지 팝업 출력 여부
	public int nortator_popup;

	//보너스 게이지 수치
	public 	int							bonus_gauge;
	public	int							bonus_count;
	public	int							bonus_piece_count;

	//길드 PVP 승급전 부전승용 필드
	public	int                         crew_division_point;
	public	bool                        get_crewpvp_reward = false;

	//그룹 뽑기 15연속 뽑기 여부 확인
	private int                         group_gacha_combo;

	//***************저주 과거 던전진행 상황
	public	DUNGEON.Dungeon 			dungeon;

	/// <summary>
	/// With card_storage loaded, this returns its live Count and the setter's value is ignored.
	/// Otherwise it returns the last value assigned.
	/// </summary>
	public	int storage_cnt
	{
		get
		{
			if (card_storage == null)
			{
				return storage_count;
			}
			else
			{
				return card_storage.Count;
			}
		}
		set
		{
			storage_count = value;
		}
	}

	public int support_card_id = -1;
	public	void	SetSupportCardID(int support)
	{
		support_card_id = support;
	}

	public int	profile_card_id = -1;
	public	void	SetProfileCardID(int profile)
	{
		profile_card_id = profile;
	}

	public	int		GetSupportCardID()
	{
		return support_card_id;
	}

	public	int		GetProfileCardID()
	{
		return profile_card_id;
	}

	public	void	SetGroupGachaCombo(int cnt)
	{
		group_gacha_combo = cnt;
	}

	public	void	AddGroupGachaCombo()
	{
		group_gacha_combo++;
	}

	public	int		GetGroutGachaCombo()
	{
		return group_gacha_combo;
	}

	/// <summary>
	/// 덱에 있는 CARD들의 정보를 반환
	/// </summary>
	public	List<Card>	GetDeckCards(int index)
	{
		// Maps each uid in the deck to the first owned card with that carduid. A uid with no match
		// yields a null entry in the same position.
		return deck_info.deck[index].Select(id => cardlist.Find(c => {return id == c.carduid;})).ToList();
	}

	/// <summary>
	/// 선택된 덱의 CARD들의 정보를 반환
	/// </summary>
	public	List<Card>	GetSelectedDeckCards()
	{
		int deckIndex = App.my.deck_info.select_deck;
		return deck_info.deck[deckIndex].Select(id => cardlist.Find(c => {return id == c.carduid;})).ToList();
	}

	public	int			Get_mileage()
	{
		return asset_info.Get_mileage();
	}

	public	int			GetMyLeaderCard()
	{
		List<Card>		list		= GetSelectedDeckCards();
		// The leader is the first card of the selected deck; an empty deck makes the index fail.
		return (list[0].id);
	}

	public	int			GetMyPLeaderCard()
	{
		List<int>		cards		= deck_info.deck[0];
		// Uses deck 0 regardless of the selected deck and returns the card's id, not its uid.
		return cardlist.Find(c => { return cards[0] == c.carduid;}).id;
	}

	public	void		SetBonusInfo(int count, int gauge)
	{
		this.bonus_count	= count;
		this.bonus_gauge	= gauge;
	}

	/// <summary>
	/// Each entry is read as [type, rate, end time in Unix seconds], and the list is cleared first
	/// so expired boosts do not linger.
	/// </summary>
	public	void		ResetBoostList(System.Collections.Generic.List<object> boost_item_info)
	{
		Boost_item_list.Clear();

		DebugUtil.Log( "ResetBoostList : " + boost_item_info.ToString() );

		foreach(System.Collections.Generic.List<object> val in boost_item_info)
			App.my.SetBoostItem((Def.BOOST_ITEM_TYPE)val.Get<int>(0), val.Get<int>(1), val.Get<uint>(2));
	}

	public	void		SetBoostItem(Def.BOOST_ITEM_TYPE boost_type, float rate, System.UInt32 u_end_time)
	{
		System.DateTime end_time = App.clock.GetDateTimeFromUnixTime( u_end_time );

		Boost_item_list.Add( new BoostItem(boost_type, end_time, rate) );
	}

	public List<BoostItem> Boost_item_list= new List<BoostItem>();

	/// <summary>
	/// 레이드 상태에 따른 레이드 타입 반환
	/// </summary>
	public	Def.BOSS_RAID_TYPE	GetRaidTypeByRaidState()
	{
		// SPECIAL and SPECIAL_NONE map to SPECIAL, EVENT_RAID and EVENT_RAID_NONE map to EVENT,
		// and every other state stays NORMAL.
		Def.BOSS_RAID_TYPE raid_type	= Def.BOSS_RAID_TYPE.NORMAL;
		switch (raid_state)
		{
		case Def.BOSS_RAID_STATE.SPECIAL: case Def.BOSS_RAID_STATE.SPECIAL_NONE:
			raid_type = Def.BOSS_RAID_TYPE.SPECIAL;
			break;
		case Def.BOSS_RAID_STATE.EVENT_RAID: case Def.BOSS_RAID_STATE.EVENT_RAID_NONE:
			raid_type = Def.BOSS_RAID_TYPE.EVENT;
			break;
		}
		return raid_type;
	}
	

	public	bool IsBossRaidNone()
	{
		// True for the idle state of each raid kind, so a player with no raid in any of the three
		// kinds counts as having none.
		return (raid_state == Def.BOSS_RAID_STATE.NONE || raid_state == Def.BOSS_RAID_STATE.SPECIAL_NONE || raid_state == Def.BOSS_RAID_STATE.EVENT_RAID_NONE);
	}
	
	public	void SetBossRaidState (int state)
	{
		raid_state = (Def.BOSS_RAID_STATE)state;
	}

	public	Def.BOSS_RAID_STATE GetBossRaidState ()
	{
		return raid_state;
	}
	
	/// <summary>
	/// Key "1" sets the point cost and key "2" the gold cost. Negative values and other keys leave
	/// the current counts unchanged.
	/// </summary>
	public	void SetOptRecontractCnt(Dictionary<string, object> counts)
	{
		foreach( KeyValuePair < string, System.Object > kvp in counts )
		{	
			string key = kvp.Key;
		
			switch(key)
			{
			case "1":
				int val = counts.Get<int>(key);
				if(val >= 0)
					opt_recontract_point_cnt = val;
				break;
			case "2":
				val = counts.Get<int>(key);
				if(val >= 0)
					opt_recontract_gold_cnt = val;
				break;
			}
		}
	}

	public	void TitleAdd(int title)
	{
		// Needs SetTitleList to have run, since title_list starts null. After the add the list is
		// re-sorted ascending with x - y.
		title_list.Add(title);
		title_list.Sort((int x, int y) => {return x - y;});
	}


	public	void SetTitleList(System.Collections.Generic.List<object> titleList)
	{
		title_list = titleList.ConvertAll<int>( t => (int)t);
	}
	
	public	List<int> GetOptRecontractCnt()
	{
		List<int> counts = new List<int>();
		counts.Add(opt_recontract_point_cnt);
		counts.Add(opt_recontract_gold_cnt);
		return counts;
	}

	public	List<Card>			GetPartyCards()
	{
		List<int>	lis		= App.my.deck_info.GetSelectedDeck();
		// Like GetSelectedDeckCards, ids with no matching owned card come back as null entries.
		return lis.Select(id => cardlist.Find(c => {return id == c.carduid;})).ToList();
	}
	
	public	int					GetPartyAp()
	{
		List<Card>				card = GetPartyCards();
		int						val = 0;
		foreach(Card c in card)
		{
			val += c.ap;
		}
		return val;
	}
	
	public	int					GetPartyDp()
	{
		List<Card>				card = GetPartyCards();
		int						val = 0;
		foreach(Card c in card)
		{
			val += c.dp; 
		}
		
		return val;
	}
	
	public	long				GetPartyHp()
	{
		List<Card>				card = GetPartyCards();
		long					val = 0;
		foreach(Card c in card)
		{
			val += c.hp; 
		}
		
		return val;
	}
	
	public	int					GetPartyStrength()
	{
		List<Card>			card = GetPartyCards();
		int					val = 0;
		foreach(Card c in card)
		{
			val += App.fm.GetPartyStrength(c);
		}
		return val;
	}
	
	public	Def.PARTY_RANK		GetPartyRank()
	{
		// Null entries for unmatched ids are filtered out before their strengths are summed. The
		// total goes to App.fn.GetPartyRank.
		List<Card>				card = GetPartyCards().FindAll(c => c != null).ToList();
		int						str = 0;
		for(int i = 0; i < card.Count; i++)
		{
			str += App.fm.GetPartyStrength(card[i]);
		}
		
		return App.fn.GetPartyRank(str);
	}
	
	public	void InvalidateInfoPanel()
	{
		if ( ScreenItem.pnl_info != null && ScreenItem.pnl_info.FGetComp<ScPnlInfo>() != null )
		{
			ScreenItem.pnl_info.FGetComp<ScPnlInfo>().UpdateMyInfo(App.my);
		}
	}
	
	//battle에서 봐야하는 card의 정보를 출력, 현재 최소 기능만 구현
	public	List<BattleCard> GetPartyBattleCards()
	{
		// Inside a dungeon whose battle logic already has player cards, that live list is returned
		// itself. Otherwise fresh BattleCards are built from the selected deck.
		DUNGEON.Dungeon d = App.my.dungeon;
		if (d != null && d.battle_logic.PlayerCards != null)
			return d.battle_logic.PlayerCards;

		return GetPartyCards().ConvertAll<BattleCard>(c => {return new BattleCard(c);});
	}

	//battle에서 봐야하는 card의 정보를 출력, 현재 최소 기능만 구현
	public	List<BattleCard> GetPartyBattleCards_Remake()
	{
		return GetPartyCards().ConvertAll<BattleCard>(c => {return new BattleCard(c);});
	}

	public	List<BattleCard>	GetPDeckBattleCards()
	{
		DUNGEON.Dungeon d = App.my.dungeon;
		if (d != null && d.battle_logic.PlayerCards != null)
			return d.battle_logic.PlayerCards;
		
		return GetDeckCards(0).ConvertAll<BattleCard>(c => {return new BattleCard(c);});
	}
	
	
	/// <summary>
	/// Each key updates one part of the state. Unknown keys are skipped, and the order of keys in
	/// the dictionary sets the order of the updates.
	/// </summary>
	public	void	SetWallet(Dictionary<string, object> wallet)
	{
		foreach( KeyValuePair < string, System.Object > kvp in wallet )
		{	
			string key = kvp.Key;
			switch(key)
			{
			case "fm":
				wallet_info.Set_honor_point(wallet.Get<int>(key));
				break;
			case "up":
				int up_num = wallet.Get<int>(key);
				wallet_info.Set_upgradepoint(up_num);
				break;
			case "ec":
				int evt_coin = wallet.Get<int>(key);
				// When the new event coin total exceeds the current one, the gain is also added to
				// the maximum. Example: current 5, new 8 adds 3 to the max, then sets 8.
				if(wallet_info.Get_event_coin() < evt_coin)
				{
					int add_cnt = evt_coin - wallet_info.Get_event_coin();
					wallet_info.Add_event_coin_max(add_cnt);
				}
				wallet_info.Set_event_coin(evt_coin);
				break;
			case "s":
				wallet_info.Set_sticker(wallet.Get<int>(key));
				break;
			case "fp":
				asset_info.Set_fp(wallet.Get<int>(key));
				break;
			case "orp":
				wallet_info.Set_op(wallet.Get<int>(key));
				break;
			case "cash":
				wallet_info.Set_cash(wallet.Get<long>(key));
				break;
			case "coin":
				wallet_info.Set_coin(wallet.Get<long>(key));
				break;
			case "wp":
				// Writes to the current dungeon object, so it needs dungeon to be set when this
				// key arrives.
				dungeon.watch_point = wallet.Get<int>(key);
				break;
			case "exp":
				user_info.Set_exp(wallet.Get<int>(key));
				break;
			case "en":
				System.Collections.Generic.List<object> energy = wallet.Get<System.Collections.Generic.List<object>>(key);
				energy_info.SetEnergy(energy.Get<int>(0), energy.Get<uint>(1));
				break;
			case "card":
				System.Collections.Generic.List<object> card_info = wallet.Get<System.Collections.Generic.List<object>>("card");
				Card card = null;
				try
				{
					// A parse failure is logged and card stays null before being passed to
					// AddCard.
					card = App.fn.GetCard(card_info);
				}
				catch
				{
					Debug.LogError(card_info.ToString());
				}
				App.my.AddCard(card);
				break;
			case "hpo":
			case "phpo":
			case "epo":
			case "wppo":
			case "rpo":
			case "lpo":
			case "gti":
			case "rti":
			case "parts":
				// Every consumable key here is mapped to an item id and its count overwritten, not
				// added.
				Def.ITEM_ID type = App.fn.ConvertStringToItemID(key);
				int cnt = wallet.Get<int>(key);
				App.my.item_info.Set_item_count(type, cnt);
				break;
			case "bgi":
				List<object> b_gil;
				b_gil = wallet.Get<System.Collections.Generic.List<object>>(key);
				// The list holds [count, gauge, value]; the third value is passed to the
				// energy-use achievement check.
				SetBonusInfo(b_gil.Get<int>(0), b_gil.Get<int>(1));
				App.acm.CheckAchieve(Def.ACHIEVE_CLEAR_TYPE.ENERGY_USE, -1, b_gil.Get<int>(2));
				break;
			case "expc":
				wallet_info.Set_expc(wallet.Get<int>(key));
				break;

			}
		}
	}
	
	public	int			GetCardCountWithoutTrade()
	{
		List<Card>		list = cardlist.FindAll(
																				c => 
																				{
																					// Counts every owned card except those with status
																					// IN_TARDE.
																					return !(c.status == Def.CARD_STATE.IN_TARDE);
																				}
																					);
		return list.Count;
	}
	public	int			GetCardCountWithoutMarterialCard()
	{
		List<Card>		list = cardlist.FindAll(c => c.classfiy == 4);
		return list.Count;
	}
	
	//UPDATE한다. 스킬 레벨 업및 롤백시에 값을 한번에 업데이트해준다. atk, def, hp 값을 업데이트한다.
	public	void	UpdatePartyCard(int uid, int card_id, int lvl, int ap, int dp, int hp)
	{
		// Edits the AP, DP and HP of whatever list GetPartyBattleCards returns. In a dungeon this
		// is the battle logic's own list.
		List<BattleCard>	pc = App.my.GetPartyBattleCards();
		BattleCard			bc = pc.Find(bca => {return bca.carduid == uid;});
		if(bc != null)		//BattleCard
		{
			bc.AP = ap;
			bc.DP = dp;
			bc.HP = hp;
		}
		else
			bc = null;
	}
	
	//WALLET
	public	void	UpdateWallet(string type, int cnt)
	{
		// Item codes win: anything that converts to an item id sets that item's count and returns
		// before the switch.
		Def.ITEM_ID		item	= App.fn.ConvertStringToItemID(type);
		if(item != Def.ITEM_ID.NONE)
		{
			item_info.Set_item_count(item, cnt);
			return;
		}
		
		switch(type)
		{
		case "coin":
			wallet_info.Set_coin(cnt);
			break;
		case "ec":
			wallet_info.Set_event_coin(cnt);
			break;
		case "fp":
			asset_info.Set_fp(cnt);
			break;
		case "exp":
			user_info.Set_exp(cnt);
			break;
		case "arep":
			arena_info.Set_rating(cnt);
			break;
		case "expc":
			wallet_info.Set_expc(cnt);
			break;
		default:
			Debug.Log("이아이템은 뭥미? :" + type);
			break;
		}
	}

	public	void	UpdateEnergy(int en, System.UInt32 time)
	{
		 // Energy is re-initialised with the current level, so the level should be up to date
		 // before this call.
		 energy_info.Init(user_info.Get_lvl(), en, time);
	}

	public	void	ApplyLevelUp(int next_lvl)
	{
		// The level is set before ApplyLevelup so the energy update sees the new level, and the
		// info panel is refreshed afterwards.
		user_info.Set_lvl(next_lvl);
		energy_info.ApplyLevelup();
		
		App.my.InvalidateInfoPanel();
		App.vibration.Play();
	}
	
	public	void	AddCard(Card c, bool check_achieve = false)
	{
		// A card whose carduid is already owned is ignored entirely, so no collection update or
		// achievement check happens for it.
		if (cardlist.Any((Card x) => x.carduid == c.carduid))
		{
			return;
		}
		
		cardlist.Add(c);
		// collections is a set of card ids, so owning a second copy of the same card id does not
		// change it.
		collections.Add (c.id);
		CheckNewAlbumReward();

		if(check_achieve)
		{
			App.acm.CheckAchieve(Def.ACHIEVE_CLEAR_TYPE.CARD_GET, c.id);
			App.acm.CheckAchieve(Def.ACHIEVE_CLEAR_TYPE.RANDOM_CARD_GET);
		}
	}
	
	public	void	AddCards(List<Card> cds, bool check_achieve = false)
	{
		cds.ForEach( c => 
		            	{
			            	AddCard(c, check_achieve);
		            	});
	}
	
	public	void	SetRewardedAlbumIds(System.Collections.Generic.List<object> albumlist)
	{
		rewared_album_ids = albumlist.ConvertAll<int>(s => (int)s);
	}

	public	bool CheckNewAlbumReward()
	{
		System.Collections.Generic.List<MiniAlbumInfo> ls = App.fn.GetMiniAlbumInfos(App.my.collections, rewared_album_ids);
		// The flag is true when any mini album built from the collections and the rewarded album
		// ids reports has_reward.
		new_mini_album_reward = ls.Find(info => info.has_reward) != null;
		return new_mini_album_reward;
	}

	/// <summary>
	/// 보유한 카드정보를 카운트해서 전달합니다. (장착중인 카드제외)
	/// Get home deck으로 묶어서는 안됨. 나중에 다이나믹으로 바뀔수 있음
	/// </summary>
	public int GetInventoryCount(bool isEmptyCnt = false)
	{
		int cardCnt = GetCardCountWithoutTrade();
		int maxCnt = user_info.GetMaxOwnCardCnt();
		// With isEmptyCnt set, the result is free slots. Example: maximum 100 with 80 cards not in
		// trade gives 20.
		return isEmptyCnt ? maxCnt-cardCnt : cardCnt;
	}
}

public class DailyEvent
{
	public bool is_checked_daily_evt		= false;
	public bool is_rewarded_wanted_devil	= false;

	public int daily_evt_check_cnt			= 0;
	public int daily_wanted_devil_id		= 0;
	public int daily_wanted_devil_cnt		= 0;
	public int daily_wanted_devil_cnt_now	= 0;

	public List<DailyEventReward> daily_evt_rewards	= new List<DailyEventReward>();

	public List<DailyEventReward> GetLoginRewardList()
	{
		return daily_evt_rewards;
	}

	// sets this month's login rewards when the month changed (or none are set yet)
	public void GetReward()
	{
		System.DateTime now = App.clock.GetServerLocalTime();
		// The list is rebuilt when the server month differs from this_month, not only when it is
		// the next month, or when no rewards are loaded yet.
		if (CheckNextMonth(now.Month) || daily_evt_rewards.Count == 0)
		{
			this_month = now.Month;
			InitReward(now);
		}
	}

	public int first_darkness				= 0;
	public int first_gacha					= 0;
	public int first_dialy_gacha			= 0;
	public int first_cash					= 0;

	public int today_energy_potion			= 0;
	public int this_month					= 1;

	public void DailyGachaUse()
	{
		if ( first_dialy_gacha != 0)
		{
			first_dialy_gacha--;
		}
	}

	public bool DailyGachaIsUse()
	{
		//재료일때 1, 보석일때 0
		if(first_dialy_gacha == 1)
			return true;

		return false;
	}

	public void OneSaleGachaUse()
	{
		if (first_gacha != 0)
		{
			first_gacha--;
		}
	}

	/// <summary>
	/// first_gacha packs two counters. Hundreds feed the full sale and the remainder feeds the
	/// single sale. Example: 101 makes both checks true; AllSaleGachaUse drops it to 1 and
	/// OneSaleGachaUse to 100.
	/// </summary>
	public bool OneGachaIsSale()
	{
		if (first_gacha == 0) return false;
		return ((first_gacha % 100) != 0);
	}

	public void AllSaleGachaUse()
	{
		// Subtracts with no lower bound, unlike the single-use method.
		first_gacha -= 100;
	}

	public bool AllGachaIsSale()
	{
		if (first_gacha < 100) return false;
		return ((first_gacha / 100) != 0);
	}

	public bool CheckNextMonth(int server_month)
	{
		//다음달.
		if (this_month == server_month)
		{
			return false;
		}

		return true;
	}

	public void InitReward(System.DateTime today)
	{
		daily_evt_rewards.Clear();

		for (int iDay = 1; iDay <= 30; iDay++)
		{
			// Day ids combine the month and day, so month 3 day 7 looks up 307. Thirty days are
			// built whatever the month's length.
			int day_id		= this_month * 100 + iDay;
			DailyEventReward day_reward = new DailyEventReward();
			Dictionary<string, object>	daily_card = App.db.Get<Dictionary<string, object>>(DATA_DB.DT.DAILY_REWARD,
			                                                                           DATA_DB.DAILY_REWARD.daily_reward_card,
			                                                                           day_id);
			// A card row takes priority for that day; its card id is element 1 of the "card" list,
			// with count 1 and no item key.
			if (daily_card != null)
			{
				var cards = daily_card.Get<System.Collections.Generic.List<object>>("card");
				int card_id = (int)cards[1];

				day_reward.card_id = card_id;
				day_reward.SetDailyEvent(iDay, 1, Def.ITEM_KEYS.NONE);
				daily_evt_rewards.Add(day_reward);
				continue;
			}

			Dictionary<string, object>	daily_item = App.db.Get<Dictionary<string, object>>(DATA_DB.DT.DAILY_REWARD,
			                                                                                DATA_DB.DAILY_REWARD.daily_reward_item,
			                                                                                day_id);
			if (daily_item != null)
			{
				// Every key between NONE and MAX is tried, and each one present in the row adds
				// its own reward, so one day can yield several entries.
				for (Def.ITEM_KEYS iKey = Def.ITEM_KEYS.NONE + 1; iKey < Def.ITEM_KEYS.MAX ; iKey++)
				{
					SetItem(iDay, daily_item, iKey);
				}
			}
		}
	}

	private void SetItem(int day, System.Collections.Generic.Dictionary<string, object> item, Def.ITEM_KEYS it)
	{
		DailyEventReward	reward	= new DailyEventReward();
		// Keys are matched by the enum member's name, so a key missing from the row adds nothing.
		if(item.ContainsKey(it.ToString()))
		{
			int cnt = item.Get<int>(it.ToString());
			reward.SetDailyEvent(day, cnt, it);
			daily_evt_rewards.Add(reward);
		}
	}

	public class DailyEventReward
	{
		public Def.ITEM_KEYS	item_type; 
		public int 				day;
		public int 				cnt;
		/// <summary>
		/// -1 marks an item reward; InitReward sets a real id only for card rows.
		/// </summary>
		public	int				card_id = -1;

		public bool IsRewardCard()
		{
			if(card_id == -1)
				return false;

			return true;
		}
		public void SetDailyEvent(int day, int cnt, Def.ITEM_KEYS item)
		{
			this.day		= day;
			this.cnt		= cnt;
			this.item_type	= item;
		}
	}
}
