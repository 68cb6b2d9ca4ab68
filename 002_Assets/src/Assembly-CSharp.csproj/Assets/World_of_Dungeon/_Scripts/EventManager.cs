using UnityEngine;

using System.Text;
using System.Collections.Generic;

public class EventManager {

	#region MainEvent
	private int	main_id = 0;
	private int	banner_id = 0;
	private int card_exp_id = 0;
	#endregion

	private int main_event_type;
	private EVT_DUN_TYPE			type;
	/// <summary>
	/// Indexed by main_event_type, so that value must stay within 0 to 7. Every entry is NONE until
	/// Init fills the table, so CheckDisplayState returns false before then.
	/// </summary>
	private STATE_FLAG[] type_state = new STATE_FLAG[8];

	public List<int> event_notice = new List<int>();

	public int EVENT_STRING_COUNT = 3;

	//이벤트 가챠
	public List<GachaEvent> event_gacha = new List<GachaEvent>();

	/// <summary>
	/// Stays -1 until set; Init writes 0 when no value is passed.
	/// </summary>
	private int daily_devilpoint=-1;

	//UI 메뉴 표시에 대한 상태 정보 정의 플래그
	[System.Flags]
	public enum STATE_FLAG : short
	{
		NONE = 0,
		NORMAL_DUN = 1,	
		EVENT_DUN = 1<< 1,
		NORMAL_DUN_RESULT = 1<< 2,
		EVENT_DUN_RESULT = 1<< 3,
		DUNLIST = 1<< 4,
		/// <summary>
		/// Covers all 15 usable bits of the short.
		/// </summary>
		STATE_FLAG_MAX = 0x7FFF
	}


	//이벤트 종류 구분을 위한 열거체.
	public enum EVT_KIND{		
		DAILY_DEVILPOINT = 0 ,
		DAILY_USER_EXP ,		
		DAILY_COIN,			
		DAILY_MILEAGE ,		
		SHOP_ONEPLUSONE,	
		GOLD_ONEPLUSONE,	
		CASH_BACK,		
		EVENT_WATCHPOINT,	
		ITEM_EQ_UEQ_DISCOUNT,
		OPTION_COUNT_UP,	
		OPTION_DISCOUNT,	
		EVENTCOIN_UP,	
		MATERIAL_UP,	
		DAILY_OPTIONPOINT,	
		DAILY_CARD_EXP,		
		EVENT_TITLE 
	};

	//이벤트 던전 타입 구분 열거체
	public enum EVT_DUN_TYPE
	{	
		none = 0,	// 이벤트가 아님
		single = 1,
		multi = 2,
	}

	//이벤트 현황 타입. 이벤트 구분 열거체.
	public enum EVT_TYPE				
	{						
		MAIN = 0,		// 메인 이벤트
		GACHA = 1,		// 이벤트 가챠
		BANNER = 2,		// 배너 이벤트
	};
	
	#region MainEvent

	//EventManager 생성자
	public EventManager() {
	}

	public bool Is_Dun_Event() { return main_id > 0; }
	public bool Is_Banner_Event() { return banner_id > 0; }
	public bool Is_CardExp_Event() { return card_exp_id > 0; }

	public bool Is_Single_Dun() { return type == EVT_DUN_TYPE.single; }
	public void Set_MainEvent_Id(int id) { main_id = id; }
	public void Set_BannerEvent_Id(int id) { banner_id = id; }
	public void Set_Event_Dun_Type(EVT_DUN_TYPE _type)	{ type = _type; }
	public void Set_Main_Event_Type(int type)		{ main_event_type = type; }

	public int Get_MainEvent_id()					{ return main_id; }
	public int Get_BannerEvent_id() { return banner_id; }
	public int Get_CardExpEvent_id() { return card_exp_id; }
	public int Get_Main_Event_Type()				{ return main_event_type; }
	
	public EVT_DUN_TYPE Get_Event_Dun_Type()	{ return type; }

	public void Set_Daily_Devilpoint(int point)		{ daily_devilpoint=point; }
	public int Get_Daily_Devilpoint()				{ return daily_devilpoint; } 


	/// <summary>
	/// MainEvent UI 표시 condition 
	/// </summary>
	/// <param name="flag"> State. </param>
	public bool CheckDisplayState(STATE_FLAG flag)
	{
		// A main_event_type outside 0 to 7 throws IndexOutOfRangeException here.
		if( (type_state[main_event_type] & flag) != 0) return true;
		return false;
	}

	/// <summary>
	/// 이벤트 모듈 caller 입장에서 객체를 관리 편하게 바라보기 위해 넣어진 함수
	/// </summary>
	/// <param name="_main_id"> 메인 이벤트 ID </param>
	/// <param name="_banner_id"> 배너 이벤트 ID</param>
	/// <param name="_card_exp_id"> 카드 경험치업 이벤트 ID</param>
	/// <param name="_main_event_type"> 메인 이벤트 타입</param>
	/// <param name="_daily_devilpoint"> 악마점 업 이벤트 값</param>
	public void Init(int _main_id, int _banner_id, int _card_exp_id, int _main_event_type, int _daily_devilpoint = 0) {
		main_id = _main_id;
		banner_id = _banner_id;
		card_exp_id = _card_exp_id;
		main_event_type = _main_event_type;
		daily_devilpoint = _daily_devilpoint;

		// Only -1 skips the table lookup; any other id, 0 included, reads dungeon_type from
		// EVENT_RESOURCE.
		if (main_id == -1)
		{
			type = EVT_DUN_TYPE.none;
		}
		else {
			type = (EVT_DUN_TYPE)App.db.Get<int>(DATA_DB.DT.EVENT_RESOURCE, DATA_DB.EVENT_RESOURCE.dungeon_type, main_id);
		}

		// Each index is a main event type, and each entry holds the UI states shown for it. For
		// example, type 4 shows normal dungeon items and the dungeon list but nothing for event
		// dungeons.
		type_state[0] = STATE_FLAG.NONE;
		type_state[1] = STATE_FLAG.EVENT_DUN;
		type_state[2] = STATE_FLAG.NORMAL_DUN | STATE_FLAG.EVENT_DUN | STATE_FLAG.NORMAL_DUN_RESULT | STATE_FLAG.EVENT_DUN_RESULT ;
		type_state[3] = STATE_FLAG.NORMAL_DUN | STATE_FLAG.EVENT_DUN | STATE_FLAG.NORMAL_DUN_RESULT | STATE_FLAG.EVENT_DUN_RESULT ;  
		type_state[4] = STATE_FLAG.NORMAL_DUN | STATE_FLAG.NORMAL_DUN_RESULT | STATE_FLAG.DUNLIST ;  
		type_state[5] = STATE_FLAG.EVENT_DUN | STATE_FLAG.EVENT_DUN_RESULT | STATE_FLAG.DUNLIST; 
		type_state[6] = STATE_FLAG.NORMAL_DUN_RESULT | STATE_FLAG.EVENT_DUN_RESULT | STATE_FLAG.DUNLIST;  
		type_state[7] = STATE_FLAG.NORMAL_DUN | STATE_FLAG.NORMAL_DUN_RESULT | STATE_FLAG.DUNLIST ;    
	}


	//EVENT_RESOURCE에 의한 이벤트 별 그림을 얻기 위한 string(key)을 return한다.
	public string GetEventSpriteName(DATA_DB.EVENT_RESOURCE type, EVT_TYPE evt_type) {
		// These keys hold values other than sprite names, so they return an empty string.
		if (type == DATA_DB.EVENT_RESOURCE.bg_dungeon || type == 0 || type == DATA_DB.EVENT_RESOURCE.gacha_btn_locale ||
			type == DATA_DB.EVENT_RESOURCE.looting_loacale || type == DATA_DB.EVENT_RESOURCE.dungeon_type) {
			return string.Empty;
		}

		int id = main_id;
		// GACHA has no case, so it reads with main_id.
		switch (evt_type)
		{
			case EVT_TYPE.MAIN:
				id = main_id;
				break;
			case EVT_TYPE.BANNER:
				id = banner_id;
				break;
		}

		return App.db.Get<string>(DATA_DB.DT.EVENT_RESOURCE, type, id);
	}
	//이벤트 루팅 로케일 id를 리턴한다.
	public int GetEventLootingLocale() {return 100001;}
	//EVENT_RESOURCE에 의해 이벤트 던전 배경 id를 리턴한다.
	public int GetEventDungeonBG_ID() { return App.db.Get<int>(DATA_DB.EVENT_RESOURCE.bg_dungeon == 0 ? DATA_DB.DT.EVENT_RESOURCE : DATA_DB.DT.EVENT_RESOURCE, DATA_DB.EVENT_RESOURCE.bg_dungeon, main_id); }


	//예외 처리를 위해 조건을 재정의 하여 UI 표시 여부를 확인하는 함수들 입니다.

	/// <summary>
	/// 이벤트 던전 플래그 반환
	/// </summary>
	/// <returns></returns>
	public bool IsEventDun() {
		return App.my.dungeon.dun_type == DUNGEON.DUN_TYPE.EVENT;
	}

	public bool ResultBattleEventCoinGet()
	{
		// Without a dungeon event, nothing is shown, whatever the type table says.
		if (!App.em.Is_Dun_Event()) return false;
		STATE_FLAG flag = STATE_FLAG.NONE;

		if (App.em.IsEventDun()) flag = STATE_FLAG.EVENT_DUN_RESULT;
		else flag = STATE_FLAG.NORMAL_DUN_RESULT;

		if (CheckDisplayState(flag)) return true;
		return false;
	}

	public bool LootingEventCoinGet()
	{
		if (!App.em.Is_Dun_Event()) return false;
		STATE_FLAG flag = STATE_FLAG.NONE;

		if (App.em.IsEventDun())
			flag = STATE_FLAG.EVENT_DUN;
		else
			flag = STATE_FLAG.NORMAL_DUN;
				
		if (CheckDisplayState(flag)) return true;
		return false;
	}

	// UI 이벤트 코인과 이벤트 창으로 들어갈 던전리스트
	public bool Is_EventCoinView()
	{
		if (!App.em.Is_Dun_Event()) return false;
		if (CheckDisplayState(STATE_FLAG.DUNLIST)) return true;
		return false;
	}
	#endregion

	#region String Event
	/// <summary>
	/// 메인 이벤트가 하나라도 진행중인지?
	/// </summary>
	/// <returns></returns>
	public bool EventCheck()
	{
		for (int i = 0; i < event_notice.Count; i++)
		{
			// An entry of 0 counts as running here. CheckEventNum and GetEventString count only
			// positive entries.
			if (event_notice[i] >= 0) return true;
		}

		return false;
	}

	/// <summary>
	/// 현재 진행중인 이벤트 스트링을 붙인다.
	/// </summary>
	/// <returns></returns>
	public string GetEventString(int em_count)
	{
		StringBuilder sb = new StringBuilder();
		string title = App.db.GetLocale(LOCALE_DB.UI_LOCALE.EVENT_TITLE);

		sb.AppendLine(title);
		int count = 0;
		
		for (int i =0; i <event_notice.Count; i++)
		{
			// Entry i matches EVENT_TYPE row i+1, and its value fills the locale format.
			if (event_notice[i] <= 0)		continue;
			// The first em_count positive entries are counted but skipped, and at most
			// EVENT_STRING_COUNT are appended. With em_count 2, entries three to five are written.
			if (count >= EVENT_STRING_COUNT + em_count)	break;

			int name_locale_id = App.db.Get<int>(DATA_DB.DT.EVENT_TYPE, DATA_DB.EVENT_TYPE.locale_id, i+1);	

			string notice = string.Format(App.db.GetLocale((LOCALE_DB.UI_LOCALE)name_locale_id), event_notice[i]);

			if (em_count<=count)
				sb.AppendLine(notice);
			count++;
		}
		return sb.ToString();
	}
	#endregion

	//이벤트 가챠 정보
	public class GachaEvent
	{
		private int gacha_id;

		public enum GACHA_TYPE
		{
			ONE=0,
			ALL,
			/// <summary>
			/// ONLY has the same value as ONE.
			/// </summary>
			ONLY = ONE
		}
		private GACHA_TYPE event_gacha_type; //ONE or ALL

		public enum EVT_GACHA_COST
		{
			CASH = 0, //다이아
			EVENT_COIN //이벤트코인
		}
		
		private EVT_GACHA_COST gacha_type;
		private int gacha_cost_amount;


		public GachaEvent(int gacha_id, int event_gacha_type, string gacha_cost,  int cost_amount) {
			this.gacha_id = gacha_id;
			this.event_gacha_type = (GACHA_TYPE)event_gacha_type;


			// Only the exact, case-sensitive "ec" means event coin; any other string means cash. A
			// null gacha_cost throws.
			if (gacha_cost.Equals("ec"))
				gacha_type = EVT_GACHA_COST.EVENT_COIN;
			else
				gacha_type = EVT_GACHA_COST.CASH;

			gacha_cost_amount = cost_amount;
		}	

		public int GetEventGachaId() { return gacha_id; }
		public GACHA_TYPE GetEventGachaType() { return event_gacha_type; }
		public EVT_GACHA_COST GetEventGachaCostType() { return gacha_type; }
		public int GetEventGachaCostAmount() { return gacha_cost_amount;  }

	} //*** class GachaEvent


	public bool Is_Gacha_Event() { 
		return (event_gacha.Count != 0);
	}

	public int GetOpenGachaEventCnt() {return this.event_gacha.Count;}
	/// <summary>
	/// Matches on the gacha id, not the list position, and returns null when no entry matches.
	/// </summary>
	public GachaEvent GetGachaEventInfo(int idx) { return event_gacha.Find( (GachaEvent g) => { return g.GetEventGachaId() == idx; }); }
	public int GetEventGachaBtnLocale(int gacha_id) {
		// Only gacha ids 1 and 2 have a locale; all others return -1.
		if (gacha_id == 1)
			return 100000;
		else if (gacha_id == 2)
			return 100003;

		return -1;
	}
	public int GetEventGachaRetryLocale(int gacha_id) {
		if (gacha_id == 1)
			return 100002;
		else if (gacha_id == 2)
			return 100004;

		return -1;
	}



	public int CheckEventNum()
	{
		int count = 0;
		for (int i = 0; i < event_notice.Count; i++)
		{
			if (event_notice[i] > 0) count++;
		}
		return count;
	}
}
