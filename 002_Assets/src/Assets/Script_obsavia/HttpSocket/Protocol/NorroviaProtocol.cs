/*
 * Response handlers for the network protocol class. Each R-method takes a decoded packet
 * dictionary, usually checks it with CheckError, then copies fields into the App-wide objects
 * (App.lp, App.my, App.em, App.acm and others) or hands the packet to the panel on top of the
 * screen stack. The login path goes through Rdispatch, which stores the server addresses and
 * starts patching, then Rlogin, which stores the key and ids and calls ReqMyInfo; Rmyinfo then
 * rebuilds the local player state from one large packet and uses ReqMyInfo as its error follow-up.
 * List payloads are positional, so handlers read fields with a running index, and the read order
 * must match the packet layout exactly. EntdunErr turns dungeon-entry result codes into confirm
 * dialogs, and the two Rgift overloads share one mail-entry layout for the gift lists.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

public partial class NorroviaProtocol : HttpCaller {
	/// <summary>
	/// Returns true when res is one of the listed dungeon-entry codes and false for any other
	/// value. A matched code still returns true when the screen stack is empty, even though no
	/// dialog is shown then. Some codes use their result-key string as the message instead of
	/// localized text.
	/// </summary>
	private bool EntdunErr(int res){
		bool havedlg = true;
		string msg = string.Empty;

		switch(res){
		case -1712: msg = App.db.GetLocale(LOCALE_DB.UI_LOCALE.RESULT_ENTDUN_INSUFFICIENT_LEVEL); break;
		case -1711: msg = "RESULT_ENTDUN_CLA_SRV_NOT_MATCH"; break;
		case -1716: msg = App.db.GetLocale(LOCALE_DB.UI_LOCALE.GOODS_INSUFFICIENT); break;
		case -1714: msg = App.db.GetLocale(LOCALE_DB.UI_LOCALE.GOODS_INSUFFICIENT); break;
		// This is the only case with a side effect beyond the message: it calls ReqEnergyUpdate
		// before the dialog is shown.
		case -1715: App.lp.ReqEnergyUpdate(); msg = App.db.GetLocale(LOCALE_DB.UI_LOCALE.ENERGY_INSUFFICIENT); break;
		case -1713: msg = App.db.GetLocale(LOCALE_DB.UI_LOCALE.GOODS_INSUFFICIENT); break;         
		case -1722: msg = App.db.GetLocale(LOCALE_DB.UI_LOCALE.GOODS_INSUFFICIENT); break; 
		case -1720: msg = App.db.GetLocale(LOCALE_DB.UI_LOCALE.ENTDUN_WRONG_TIME_DUNGEON); break; 
		case -1724: msg = App.db.GetLocale(LOCALE_DB.UI_LOCALE.ADMISSION_LIMIT_CHECK); break;
		case -1709: msg = App.db.GetLocale(LOCALE_DB.UI_LOCALE.CANT_USING_NOW); break;				
		case -1719: msg = App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_SILVER); break;
		case -1725: msg = "RESULT_ENTDUN_CRACK_DUNGEON_INVALID_ID_ERROR"; break;
		case -1721: msg = App.db.GetLocale(LOCALE_DB.UI_LOCALE.DUNGEON_ADDMITION_LIMIT); break;
		case -1726: msg = App.db.GetLocale(LOCALE_DB.UI_LOCALE.DUNGEON_ADDMITION_LIMIT); break;
		case -1708: msg = "RESULT_ENTDUN_ALREADY_DUNGEON_ENTERED"; break;
		case -1710: msg = "RESULT_ENTDUN_PACKET_ERROR"; break;
		case -1717: msg = "RESULT_ENTDUN_PRECLEAR_ISNOT_CLEAR"; break;
		default: havedlg = false; break;
		}

		if(havedlg){
			ScreenItem item = App.sm.Peek();
			if(item != null){
				// On the dungeon panel, the confirm is bound to that panel's game object with the
				// "Exit" argument. Any other top panel gets a plain confirm with the -40f argument
				// used elsewhere in this file.
				if(item.pnl_name.Equals(ScDungeon.PNL_NAME)){
					var comp = item.pnl_main.GetComponent<ScDungeon>();
					App.mdm.Confirm(msg, comp.gameObject, "Exit");
				}
				else{
					App.mdm.Confirm(msg, -40f);
				}
			}
		}
		return havedlg;
	}

	private void Rdispatch(Dictionary<string, object> dic){
		// Nothing is stored unless the packet passes CheckError, and dispatched is set only after
		// that.
		if( CheckError(dic) != Def.RESULT_SUCCESS ) return;
		dispatched = true;
		string patch = dic.Get<string>(Def.PACKET_KEY_PATCH);
		string ssl = dic.Get<string>("https");
		string http = dic.Get<string>(Def.PACKET_KEY_HTTP);
		int log_flag = dic.Get<int>(Def.PACKET_KEY_LOG_FLAG);
		string log = dic.Get<string>(Def.PACKET_KEY_LOG);
		// All addresses and log settings are written before StartPatch is called on the ScMD5
		// panel, which PeekComp takes from the top of the screen stack.
		App.lp.server_url = http;
		App.lp.s_server_url = ssl;
		Patch.PATCH_SERVER = patch;
		App.lp.log_flag = log_flag;
		App.lp.log_url = log;
		App.sm.PeekComp<ScMD5>().StartPatch(App.patch.CurPatchType);
	}

	private void AfterRLoginError(){
		// Rlogin hands this to CheckError for a failed login; it re-enables login on the ScTitle
		// panel at the top of the stack.
		App.sm.PeekComp<ScTitle>().EnableLogin();
	}

	private void Rlogin(Dictionary<string, object> dic){
		// res is read before CheckError but is only used in the switch below, after the packet has
		// passed the check.
		int res = dic.Get<int>("res");

		if( CheckError(dic, AfterRLoginError) != Def.RESULT_SUCCESS ) return;		

		// is_sended_login is cleared only for packets that pass CheckError.
		is_sended_login = false;

		// The key is replaced only when the packet carries one; its ASCII bytes become S_KEY, and
		// otherwise the previous key stays.
		if(dic.ContainsKey(Def.PACKET_KEY_ENCKEY)){
			S_KEY = Encoding.ASCII.GetBytes(dic.Get<string>(Def.PACKET_KEY_ENCKEY));
		}

		switch(res){
		case Def.RESULT_SUCCESS:
			// Success closes the top modal, records the server uid, server version and user uid,
			// then requests the full player info with ReqMyInfo.
			App.mdm.Pop();
			// respond login
			var useruid = dic.Get<string>(Def.PACKET_KEY_USERUID);
			var serveruid = dic.Get<string>(Def.PACKET_KEY_SERVERUID);
			var server_version = dic.Get<string>("server_version");
			App.sv.serveruid = serveruid;
			App.sv.server_version = server_version;
			App.my.Set_useruid(useruid);
			ReqMyInfo();
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// The packet contents are ignored: the handler closes the network and returns to the title
	/// screen.
	/// </summary>
	private void Rreturnenergy(Dictionary<string, object> dic){
		CloseNet();
		GotoTitle();
	}
	private void Rmyinfo(Dictionary<string, object> dic){
		int res = dic.Get<int>("res");
		// RESULT_SUCCESS and the two listed mismatch codes all fall through to the parsing below,
		// the mismatch codes after opening a server-error confirm. Any other code goes to
		// CheckError with ReqMyInfo as the follow-up and skips parsing.
		switch( res)
		{
		case Def.RESULT_SUCCESS :
			break;
		case Def.RESULT_MYINFO_CLA_SRV_NOT_MATCH :
			App.mdm.Confirm(App.db.GetLocale( LOCALE_DB.UI_LOCALE.SERVER_ERROR), -40f);
			break;
		case Def.RESULT_MYINFO_INCORRECT_REVISION_ERROR:
			App.mdm.Confirm(App.db.GetLocale( LOCALE_DB.UI_LOCALE.SERVER_ERROR), -40f);
			break;
		default:
			CheckError(dic, ReqMyInfo);
			return;
		}

		My MY = App.my;
		int i = 0;		
		// userinfo is positional, so each read advances i, and fields can only change in step with
		// the packet layout. For example, username is index 0, energy is 15, the arena fields are
		// 16 to 21 and supportcard_id is 33.
		List<object> userinfo = dic.Get<List<object>>(Def.PACKET_KEY_USERINFO);
		string username = userinfo.Get<string>(i++);
		string comment  = userinfo.Get<string>(i++); 		
		int lastx       = userinfo.Get<int>(i++);  
		string revision = userinfo.Get<string>(i++);
		int registday   = userinfo.Get<int>(i++);                          
		int lastday     = userinfo.Get<int>(i++);                              
		int level       = userinfo.Get<int>(i++);                                                  
		int exp         = userinfo.Get<int>(i++);                               
		int num_card    = userinfo.Get<int>(i++);                                                 
		int num_card_friend = userinfo.Get<int>(i++);                                                
		int num_letter      = userinfo.Get<int>(i++);
		int cash            = userinfo.Get<int>(i++);           
		int hcash           = userinfo.Get<int>(i++);           
		int silver          = userinfo.Get<int>(i++);           
		int diamond         = userinfo.Get<int>(i++);           
		int energy          = userinfo.Get<int>(i++);           
		// add for pvp
		int arena_win_cnt = userinfo.Get<int>(i++);
		int arena_low    = userinfo.Get<int>(i++);
		int arena_great  = userinfo.Get<int>(i++);
		int arena_drawn  = userinfo.Get<int>(i++);
		int arena_prot   = userinfo.Get<int>(i++);
		int arena_point  = userinfo.Get<int>(i++);
		int recommend_num   = userinfo.Get<int>(i++);           
		int ghost_card      = userinfo.Get<int>(i++);
		//각종 스페셜 티켓들의 보유 갯수
		int special_a    = userinfo.Get<int>(i++);
		int special_b    = userinfo.Get<int>(i++);
		int special_c    = userinfo.Get<int>(i++);
		int special_d    = userinfo.Get<int>(i++);
		int pvp_ticket   = userinfo.Get<int>(i++);
		int scroll     = userinfo.Get<int>(i++);
		int colleague      = userinfo.Get<int>(i++);
		int comeback_num      = userinfo.Get<int>(i++);
		int comeback_confirm_num    = userinfo.Get<int>(i++);
		int supportcard_id    = userinfo.Get<int>(i++);
		// Nine entries after supportcard_id are skipped: i goes from 34 to 43, so profilecard_id
		// is index 43 and citizenship_cash is 44.
		i += 9;
		int profilecard_id = userinfo.Get<int>(i++);
		int citizenship_cash = userinfo.Get<int>(i++);
		// Index 45 is skipped, so cash_and_roulette is read from index 46.
		i++;
		int cash_and_roulette = userinfo.Get<int>(i++);

		//여기까지는 위의 userinfo에서 읽어들이는 값												
		uint lasttiming = dic.Get<uint>(Def.PACKET_KEY_SERVER_TIME);
		uint timezone   = dic.Get<uint>(Def.PACKET_KEY_TIMEZONE);


		// Each card entry is a list handed to App.fn.GetCard, and the resulting list replaces
		// MY.cardlist wholesale; MY is App.my.
		List<object> cardlist = dic.Get<List<object>>(Def.PACKET_KEY_CARDLIST);
		List<Card> list = new List<Card>();
		foreach(var item in  cardlist)
		{						
			list.Add( App.fn.GetCard(item as List<object>)  );				
		}
		MY.cardlist = list;

		// 서포트 카드 구하기
		Card card_support = App.my.cardlist.Find( (o) => {return (o.status_detail & Def.CARD_STATE_DETAIL.SUPPORT) != 0; } );

		if ( card_support == null )
		{
			CDebug.LogError( " supportcard is null !!  No last_card_dna_val" );
		}
		int supportcard_id_final = card_support != null ? card_support.id : supportcard_id;
		App.my.SetSupportCardID(supportcard_id_final);
		App.my.SetProfileCardID(profilecard_id);
		// user_info is initialized after the support and profile ids are set, and it uses
		// supportcard_id_final so it matches the id given to SetSupportCardID.
		MY.user_info.Init(
			MY.Get_useruid(),
			level, exp,
			username, comment, profilecard_id, supportcard_id_final, string.Empty,
			0, 0, 0, 0
		);

		// The wallet is optional; when it is absent, the stored wallet is left as it was.
		Dictionary<string, object> wallet = dic.Get<Dictionary<string, object>>(Def.PACKET_KEY_WALLET);
		if (wallet != null) {
			App.my.SetWallet(wallet);
		}

		// parse aggregate data
		List<object> maxcardnum = dic.Get<List<object>>(Def.PACKET_KEY_MAXCARDNUM);
		List<object> item_cardnum = dic.Get<List<object>>(Def.PACKET_KEY_ITEM_CARDNUM);
		List<object> raid_info = dic.Get<List<object>>(Def.PACKET_KEY_RAID_INFO);		
		// raid_info and jackpot_time are passed straight through, with no null check here.
		App.my.raid_info.Init( raid_info );

		List<object> jackpot_time = dic.Get<List<object>>(Def.PACKET_KEY_JACKPOT_TIME);
		App.my.asset_info.SetJackpotTime( jackpot_time );

		// ConvertAll casts each boxed entry to int, so the entries must arrive as boxed ints.
		App.my.item_cardnum = item_cardnum.ConvertAll(m => (int)m);
		List<object> storage_info = dic.Get<List<object>>(Def.PACKET_KEY_STORAGE_INFO);
		// storage_info is [count, [upgrade_num, max_storage]]. When it is missing, these fields
		// and the Set_numstorage call further down are skipped.
		if(storage_info != null){
			App.my.storage_cnt = storage_info.Get<int>(0);
			List<object> upgrade = storage_info.Get<List<object>>(1);
			App.my.storage_upgrade_num = upgrade.Get<int>(0);
			App.my.user_info.Set_MAX_STORAGE(upgrade.Get<int>(1));
		}

		//default카드 갯수, SUM_NORMAL을 제외한 카드 갯수, 레벨당 추가되는 카드리미트 갯수
		if(maxcardnum != null){
			// The default card max is entry 0 plus entry 2, and entry 1 is the per-level increase.
			// For example, [50, 2, 10] gives a default of 60 with 2 more per level.
			App.my.user_info.Set_DEFAULT_CARD_MAX(maxcardnum.Get<int>(0) + maxcardnum.Get<int>(2));
			App.my.user_info.Set_CARD_MAX_PER_LVL(maxcardnum.Get<int>(1));
		}

		int isVip = dic.Get<int>("is_vip");
		App.my.user_info.SetVip(isVip);
		//default 친구 리미트(프렌드 ID는 냅둔다.), 레벨당 추가되는 친구 리미트

		List<object> maxfriendnum = dic.Get<List<object>>(Def.PACKET_KEY_MAXFRIENDNUM);
		List<object> item_friendnum = dic.Get<List<object>>("item_friendnum");
		// The friend limits use the same three-entry layout as maxcardnum. item_friendnum is
		// converted only inside this branch, so it is read whenever maxfriendnum is present.
		if(maxfriendnum != null){
			App.my.max_friend_num_item_cnt = item_friendnum.ConvertAll(m =>(int)m);
			MY.user_info.Set_DEFAULT_MAX_FRIEND(maxfriendnum.Get<int>(0) + maxfriendnum.Get<int>(2));
			MY.user_info.Set_MAX_FRIEND_PER_LVL(maxfriendnum.Get<int>(1));
		}
		int max_level = dic.Get<int>(Def.PACKET_KEY_MAX_LEVEL);
		MY.user_info.Set_MAX_LEVEL(max_level);

		int title = dic.Get<int>(Def.PACKET_KEY_TITLE);
		MY.user_info.Set_Title(title);
		List<object> title_list = dic.Get<List<object>>(Def.PACKET_KEY_TITLE_LIST);
		if (title_list != null) {
			App.my.SetTitleList(title_list);			
		}

		// -- 재화 관련하여 asset 내에서 처리하기.
		MY.asset_info.Init(
			silver, diamond, energy, lastx, lastday			
		);
		// arena_info receives 0 as its first argument instead of a userinfo field.
		MY.arena_info.Init(
			0,  arena_point, arena_win_cnt,  arena_low,  arena_great,  arena_drawn
		);
		// scroll is passed both here and to wallet_info below.
		MY.item_info.Init(
			special_a, special_b, special_c, special_d, 
			pvp_ticket, colleague, comeback_num, comeback_confirm_num,
			scroll
		);

		// cardgift_count comes from the top-level packet, not from userinfo.
		int cardgift_count = dic.Get<int>("cardgift_count");
		MY.wallet_info.Init(
			hcash, cash, num_letter, num_card, num_card_friend, scroll,
			recommend_num, cardgift_count,
			cash_and_roulette
		);

		// energy_info receives lastx cast to uint, the same lastx that asset_info received.
		MY.energy_info.Init(level, energy, (uint)lastx);
		// The storage count stored above is copied into asset_info only when storage_info was
		// present.
		if(storage_info != null){
			App.my.asset_info.Set_numstorage(App.my.storage_cnt);
		}
		App.my.asset_info.Set_mileage(MY.Get_mileage());

		// The daily_event flags reuse userinfo fields: ghost_card (index 23), comeback_num (31)
		// and comeback_confirm_num (32). The last two were also given to item_info above.
		MY.daily_event.first_gacha = ghost_card;
		MY.daily_event.first_cash = comeback_num;
		MY.daily_event.first_dialy_gacha = comeback_confirm_num;

		// Server time is synced before daily_event.GetReward runs.
		App.clock.SyncServerTime(lasttiming, timezone);
		App.my.daily_event.GetReward();


		//이벤트 쿼리 세팅
		Dictionary<string, object> event_data = dic.Get<Dictionary<string, object>>(Def.PACKET_KEY_EVENT);
		int main_event = event_data.Get<int>("main");
		int event_banner_id = event_data.Get<int>(Def.PACKET_KEY_EVENT_BANNER_ID);
		int daily_card_exp = event_data.Get<int>("daily_card_exp");

		int main_event_type = event_data.Get<int>("main_event_type");

		List<object> eventnotice_query = dic.Get<List<object>>(Def.PACKET_KEY_EVENT_NOTICE);
		App.em.event_notice = eventnotice_query.ConvertAll(m => (int)m);

		string event_gacha_cost_key = string.Empty;
		int event_gacha_cost = 0;

		// event_gacha is cleared first, so each packet replaces the earlier event list instead of
		// adding to it.
		App.em.event_gacha.Clear();
		var gacha_query = event_data.Get<Dictionary<string, object>>("gacha");
		var event_gacha_type = event_data.Get<Dictionary<string, object>>(Def.PACKET_KEY_EVENT_GACHA_TYPE);
		var event_gacha_cost_query = event_data.Get<Dictionary<string, object>>(Def.PACKET_KEY_EVENT_GACHA_COST);

		List<int> list_event_gacha_id = new List<int>();
		// Exactly two slots are read. Slot index gacha_idx maps to the string key "event1" or
		// "event2" in the type and cost maps.
		list_event_gacha_id.Add(gacha_query.Get<int>(Def.PACKET_KEY_EVENT1));
		list_event_gacha_id.Add(gacha_query.Get<int>(Def.PACKET_KEY_EVENT2));

		for(int gacha_idx = 0; gacha_idx < list_event_gacha_id.Count; gacha_idx++)
		{
			var event_gacha_id = list_event_gacha_id[gacha_idx];
			// A slot whose id is 0 or less is skipped and adds no GachaEvent.
			if(event_gacha_id > 0)
			{
				var key = "event" + (gacha_idx + 1);

				var event_type = event_gacha_type.Get<int>(key);
				var event_cost_query = event_gacha_cost_query.Get<Dictionary<string, object>>(key);

				// The cost map's first key and its value become the cost key and cost. Both
				// variables live outside the loop, so a slot with an empty cost map reuses what
				// the previous slot set, or string.Empty and 0 for the first slot.
				if(event_cost_query.Keys.Count != 0)
				{
					event_gacha_cost_key = event_cost_query.Keys.First();
					event_gacha_cost = event_cost_query.Get<int>(event_gacha_cost_key);
				}
				
				var event_gacha = new EventManager.GachaEvent(event_gacha_id, event_type, event_gacha_cost_key, event_gacha_cost);
				App.em.event_gacha.Add(event_gacha);
			}
		}

		App.em.Init(main_event, event_banner_id, daily_card_exp, main_event_type);

		Dictionary<string, object> achieve_data = dic.Get<Dictionary<string, object>>(Def.PACKET_KEY_ACHIEVE);
		// Each "doings" entry is [id, progress list]; "dones" is a flat list of completed ids.
		List<object> achievements = achieve_data.Get<List<object>>("doings");
		List<object> complete_achieve_lst = achieve_data.Get<List<object>>("dones");
		App.acm.complete_achieve_lst = complete_achieve_lst.ConvertAll(o => (int)o);

		List<AchieveManager.Achieve> m_achieve_lst = new List<AchieveManager.Achieve>();
		List<AchieveManager.Achieve> d_achieve_lst = new List<AchieveManager.Achieve>();
		List<AchieveManager.Achieve> n_achieve_lst = new List<AchieveManager.Achieve>();

		foreach (List<object> a in achievements)
		{
			int achieve_id = a.Get<int>(0);
			List<int> progress = a.Get<List<object>>(1).ConvertAll(o => (int)o);
			// Matching is by string: the achievement id is converted with ToString and compared
			// against the DB key list.
			List<string> db_achieve_list = App.db.GetKeys(DATA_DB.DT.ACHIEVEMENT_LIST);
			
			if(db_achieve_list.Find( id => id.Equals(achieve_id.ToString()) ) != null)
			{
				//id 구성에 의한 대략적 분류
				AchieveManager.Achieve ach = new AchieveManager.Achieve(achieve_id, progress);

				//db의 type을 통한 정확한 분류
				var achievement_type = (Def.ACHIEVE_TYPE)App.db.Get<int>(DATA_DB.DT.ACHIEVEMENT_LIST, DATA_DB.ACHIEVEMENT_LIST.type, achieve_id);

				// The DB type picks the target list; an achievement whose type is not DAILY,
				// NORMAL or MAIN is dropped.
				switch(achievement_type)
				{
				case Def.ACHIEVE_TYPE.DAILY:
					d_achieve_lst.Add(ach);
					break;
				case Def.ACHIEVE_TYPE.NORMAL:
					n_achieve_lst.Add(ach);
					break;
				case Def.ACHIEVE_TYPE.MAIN:
					m_achieve_lst.Add(ach);
					break;
				}
			}
			else
			{
				CDebug.LogWarning("업적 : 존재하지않는 id :" + achieve_id);
			}
		}

		App.acm.m_achieve_lst = m_achieve_lst;
		// Each list is sorted ascending by id through x.id - y.id.
		App.acm.m_achieve_lst.Sort((AchieveManager.Achieve x, AchieveManager.Achieve y) => { return x.id - y.id; });
		App.acm.d_achieve_lst = d_achieve_lst;
		App.acm.d_achieve_lst.Sort((AchieveManager.Achieve x, AchieveManager.Achieve y) => { return x.id - y.id; });
		App.acm.n_achieve_lst = n_achieve_lst;
		App.acm.n_achieve_lst.Sort((AchieveManager.Achieve x, AchieveManager.Achieve y) => { return x.id - y.id; });

		//롤링 공지 쿨타임 설정
		int big_cast_square_gacha_timeleft = dic.Get<int>(Def.PACKET_KEY_RNOTICETIME);
		// The cooldown is set before Set_Start(true) is called.
		GoRollingNoticeManager.Inst.Set_CoolTime(big_cast_square_gacha_timeleft);

		GoRollingNoticeManager.Inst.Set_Start(true);

		App.my.card_storage = null;

		// parseDeck
		List<object> members = dic.Get<List<object>>(Def.PACKET_KEY_MEMBERS);
		int select_slot = dic.Get<int>("selectpartyslot");
		List<object> slot_list = dic.Get<List<object>>( Def.PACKET_KEY_PARTYSLOTLIST);
		App.my.deck_info.Init(select_slot,  slot_list, members);
		// Party power is the sum of cost over the non-null party cards; for example, costs 5 and 7
		// plus an empty slot give 12.
		App.my.asset_info.Set_pp(App.my.GetPartyCards().Where(c => c != null).Sum(c => c.cost));
		App.my.user_info.Set_party_rank(App.my.GetPartyRank().ToString());

		// parseFriends
		List<string> friends_uids = dic.Get<List<object>>(Def.PACKET_KEY_FRIENDSUIDLIST).ConvertAll(f => (string)f);
		MY.com_info.friends = friends_uids;

		var query = dic.Get<List<object>>(Def.PACKET_KEY_COLLECTIONS).Select(m => (int)m);
		// collections becomes a HashSet, so duplicate ids in the packet collapse to one.
		MY.collections = new HashSet<int>(query);

		List<object> album_list = dic.Get<List<object>>(Def.PACKET_KEY_ALBUMLIST);
		App.my.SetRewardedAlbumIds(album_list);
		// The rewarded album ids are stored before CheckNewAlbumReward runs.
		App.my.CheckNewAlbumReward();

		Dictionary<string, object> cnt_query = dic.Get<Dictionary<string, object>>("dailycount");
		App.my.SetOptRecontractCnt(cnt_query);

		// 서버 알림을 위해 
		List<object> push_info = dic.Get<List<object>>("user_pushinfo");
		// user_pushinfo is [start_time, end_time, wifi flag, push type, push detail], and any
		// nonzero wifi value maps to true.
		string start_time = push_info.Get<string>(0);
		string end_time = push_info.Get<string>(1);
		bool is_wifi = Convert.ToBoolean( push_info.Get<int>(2) );
		App.my.push_info.SetPushTimeInfo( start_time, end_time, is_wifi );		
		App.my.push_info.push_type = (Def.PUSH_TYPE)push_info.Get<int>(3);
		Def.PUSH_DETAIL push_detail = (Def.PUSH_DETAIL)push_info.Get<int>(4);
		App.my.push_info.push_detail = push_detail;

		// Rgachacost and Rstorylist receive the whole myinfo packet and read their own keys from
		// it.
		Rgachacost( dic ); // 유저가 카드가챠에서 사용할 코스트 정보 세팅.
		Rstorylist(dic);

		var all = dic.Get<int>("chatchannels");
		App.chm.SetChannelCnt(all);		
	}
	private void Ruserinfo(Dictionary<string, object> dic){
		if( CheckError(dic) != Def.RESULT_SUCCESS ) return;

		string getuid = dic.Get<string>(Def.PACKET_KEY_USERUID);
		int verbosity = dic.Get<int>(Def.PACKET_KEY_VERBOSITY);
		// Verbosity 1 does nothing, and only 2 builds a User and opens the user info panel; other
		// values fall out of the switch.
		switch(verbosity){
		case 1:
			// neighbor
			break;
		case 2:
			// information
			var userinfo=dic.Get<List<object>>(Def.PACKET_KEY_USERINFO);
			
			// This layout differs from Rmyinfo's. Name is index 0, arena_stat is a nested list at
			// 6, title is 15, 16 is skipped, and comment is 17 through title_list at 21.
			int index = 0;
			string name=userinfo.Get<string>(index++);
			int registday=userinfo.Get<int>(index++);
			int revision=userinfo.Get<int>(index++);
			int lastx=userinfo.Get<int>(index++);
			int level=userinfo.Get<int>(index++);
			int exp=userinfo.Get<int>(index++);
			List<object> arena_stat=userinfo.Get<List<object>>(index++);
			int num_card=userinfo.Get<int>(index++);
			int recommend_num=userinfo.Get<int>(index++);
			int arena_win_cnt=userinfo.Get<int>(index++);
			int arena_low=userinfo.Get<int>(index++);
			int arena_great=userinfo.Get<int>(index++);
			int arena_drawn=userinfo.Get<int>(index++);
			int arena_point=userinfo.Get<int>(index++);
			string greeting=userinfo.Get<string>(index++);
			int title=userinfo.Get<int>(index++);
			// 다음인덱스빈자리
			index++;
			string comment=userinfo.Get<string>(index++);
			List<object> storage_info=userinfo.Get<List<object>>(index++);
			int isVip = userinfo.Get<int>(index++);
			int total_face_num = userinfo.Get<int>(index++);
			List<object> title_list=userinfo.Get<List<object>>(index++);

			// dst_title comes from the top-level packet, separate from the userinfo title at index
			// 15 that the User receives.
			App.my.dst_title = dic.Get<int>(Def.PACKET_KEY_TITLE);

			// others
			List<object> parties=dic.Get<List<object>>(Def.PACKET_KEY_SELECTPARTY);
			List<object> raid_info = dic.Get<List<object>>(Def.PACKET_KEY_RAID_INFO);
			// pair
			List<object> support=dic.Get<List<object>>(Def.PACKET_KEY_SUPPORT);
								
			// The support card id is entry 1 of the support list, and the whole list is also given
			// to User.
			int supportcard_id=support.Get<int>(1);

			// 이웃 유저는 보이지 않는 기획적인 요소들을 잘라낸다.
			User user = new User(getuid, registday, revision, name, greeting, comment, 
				lastx, level, exp, arena_stat,
				num_card, recommend_num, arena_win_cnt, arena_low, arena_great, arena_drawn, arena_point,
				title, parties, raid_info, title_list, total_face_num,
				supportcard_id, support
			); 
			user.user_info.SetVip(isVip);

			// Here storage_info is flat, [count, max_storage], unlike the nested upgrade list that
			// Rmyinfo reads.
			if(storage_info != null){
				user.asset_info.Set_numstorage(storage_info.Get<int>(0));
				user.user_info.Set_MAX_STORAGE(storage_info.Get<int>(1));
			}
			
			// The User reaches ScUserInfo through the push data under the key "User".
			Dictionary<string,object> data = new Dictionary<string, object> ();
			data.Add("User", user);
			App.sm.Push(ScUserInfo.PNL_NAME, data);
		
			break;
		}
	}

	private void Rwho(Dictionary<string, object> dic){
		if( CheckError(dic) != Def.RESULT_SUCCESS ) return;

		List<object> users = dic.Get<List<object>>(Def.PACKET_KEY_USERS);
		// Search results are added to the ScFriendSearch panel on top of the stack.
		ScFriendSearch comp = App.sm.PeekComp<ScFriendSearch>();
		comp.AddSearch(users);
	}

	private void Rmaillist(Dictionary<string, object> dic){
		if( CheckError(dic) != Def.RESULT_SUCCESS ) return;

		// parse letter
		List<object> maillist = dic.Get<List<object>>(Def.PACKET_KEY_MAILLIST);
		int mailtype = dic.Get<int>(Def.PACKET_KEY_MAILTYPE);
		bool echo = dic.Get<bool>(Def.PACKET_KEY_ECHO);

		ScLetterList comp = App.sm.PeekComp<ScLetterList>();
		// Mail type 7 goes to AddCardMailList, which takes no echo flag; every other type goes to
		// AddMailList with echo.
		if(mailtype == 7){
			comp.AddCardMailList(maillist);
		}else{
			comp.AddMailList(maillist, echo);
		}
	}

	private void Rsellcard(Dictionary<string, object> dic){
		// GetOut is CheckError's follow-up for a failed sale. On success, the whole packet goes to
		// Sell on the ScCardSell panel.
		if( CheckError(dic, GetOut) != Def.RESULT_SUCCESS ) return;

		App.sm.PeekComp<ScCardSell>().Sell(dic);
	}

	private void RsellCardForPoint(Dictionary<string, object> dic){
		// Same pattern as Rsellcard, but the packet goes to the ScUpgradePointGet panel.
		if( CheckError(dic, GetOut) != Def.RESULT_SUCCESS ) return;

		App.sm.PeekComp<ScUpgradePointGet>().Sell(dic);
	}

	private void Rgiftlist(Dictionary<string, object> dic){
		if( CheckError(dic) != Def.RESULT_SUCCESS ) return;

		// The three lists are parsed with the list overload of Rgift, which leaves the screen
		// stack alone, so the gift panel is opened once below.
		List<object> mail_list2 = dic.Get<List<object>>("giftlist");
		Rgift(mail_list2, Def.GIFT_TYPE.GIFT);

		List<object> fpgift_list = dic.Get<List<object>>(Def.PACKET_KEY_FPGIFTLIST);
		Rgift(fpgift_list, Def.GIFT_TYPE.FP);

		List<object> kakaogift_list = dic.Get<List<object>>("kakaogiftlist");
		Rgift(kakaogift_list, Def.GIFT_TYPE.KAKAO);

		// When the special flag is set, it is cleared and the top panel is replaced by the gift
		// list instead of a new one being pushed.
		if(App.kakao.is_kakao_special){
			App.kakao.is_kakao_special = false;
			App.sm.Replace(ScGiftList.PNL_NAME, null);
		}
		else{
			App.sm.Push(ScGiftList.PNL_NAME, null);	
		}
	}

	private void Rfpgiftlist(Dictionary<string, object> dic){
		if( CheckError(dic) != Def.RESULT_SUCCESS ) return;
		
		// The dictionary overload reads the mail list itself and also opens or replaces the gift
		// panel.
		Rgift(dic, Def.GIFT_TYPE.FP);
	}

	private void RkakaoGiftlist(Dictionary<string, object> dic){
		if( CheckError(dic) != Def.RESULT_SUCCESS ) return;
		
		Rgift(dic, Def.GIFT_TYPE.KAKAO);
	}

	/// <summary>
	/// Each mail entry is a ten-field positional list: num, from, fromname, category, items,
	/// message, kind, fpnum, confirmtype, write_time.
	/// </summary>
	private void Rgift(Dictionary<string, object>dic ,Def.GIFT_TYPE type){
		List<object> maillist = dic.Get<List<object>>(Def.PACKET_KEY_MAILLIST);
		List<GiftData> list = new List<GiftData>();
		foreach(var a in maillist){
			List<object> item = a as List<object>;
			int i = 0;				
			int num = item.Get<int>(i++);
			int from = item.Get<int>(i++);
			string fromname = item.Get<string>(i++);
			int category = item.Get<int>(i++);
			List<object> items = item.Get<List<object>>(i++);
			string message = item.Get<string>(i++);
			int kind = item.Get<int>(i++);
			int fpnum = item.Get<int>(i++);
			int confirmtype = item.Get<int>(i++);
			uint write_time = item.Get<uint>(i++);

			// GiftData receives confirmtype before fpnum, the reverse of their packet order.
			GiftData data = new GiftData(num, from, fromname, category, items, message, kind, confirmtype, fpnum, write_time);
			list.Add(data);
		}

		// The parsed list goes to UpdateGiftList together with type.
		App.my.com_info.UpdateGiftList(list, type);

		if(App.kakao.is_kakao_special){
			App.kakao.is_kakao_special = false;
			App.sm.Replace(ScGiftList.PNL_NAME, null);
		}
		else{
			App.sm.Push(ScGiftList.PNL_NAME, null);	
		}
	}

	/// <summary>
	/// Parses entries the same way as the dictionary overload, but takes the list directly and
	/// leaves panel changes to its caller.
	/// </summary>
	private void Rgift(List<object> mail_list, Def.GIFT_TYPE type){
		List<GiftData> list = new List<GiftData>();
		foreach(var a in mail_list){
			List<object> item = a as List<object>;
			int i = 0;				
			int num = item.Get<int>(i++);
			int from = item.Get<int>(i++);
			string fromname = item.Get<string>(i++);
			int category = item.Get<int>(i++);
			List<object> items = item.Get<List<object>>(i++);
			string message = item.Get<string>(i++);
			int kind = item.Get<int>(i++);
			int fpnum = item.Get<int>(i++);
			int confirmtype = item.Get<int>(i++);
			uint write_time = item.Get<uint>(i++);

			GiftData data = new GiftData(num, from, fromname, category, items, message, kind, confirmtype, fpnum, write_time);
			list.Add(data);
		}
		App.my.com_info.UpdateGiftList(list, type);
	}
}
