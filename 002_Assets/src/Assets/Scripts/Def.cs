using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;

/// <summary>
/// Holds fixed game constants, tunables that init reads from the DATA_CONST table, and the shared
/// enums. Many enums number their members implicitly. Inserting a member in the middle shifts every
/// later value, so add new members at the end, or give them explicit numbers, wherever anything
/// stores or compares the numbers.
/// </summary>
public class Def
{
	public const int MAX_PARTY_MEMBER = 6;      //원정대 최대인원 

	public const int MAX_CARD_LEVEL = 40;	//카드 최대레벨
	public const int MAX_DUNGEON_CELL_CNT = 100;	//던젼 타일 갯수
	public const int MAX_JACKPOT = 10000;
	public const int MAX_FP = 2000;
	public const int MAX_OP = 30000;
	public const int MAX_TICKET_CNT = 30;
	public const int MAX_TRADE_CNT = 5;
	public const int MAX_STORY_COUNT = 48;
	public const int MAX_CARD_NUM_ITEM = 11;
	public const int MAX_FRIEND_NUM_ITEM = 7;
	public const int MAX_STORAGE_NUM_ITME = 15;
	public const int MAX_ITEM_UPGRADE = 5;
	public const int MAX_PVP_COUNT = 5;
	public const int MAX_PVP_COIN = 20;
	public const int MAX_GUILD_BONUS_LEVEL = 5;
	public const int MAX_GIFT_COUNT = 200;	//몇개까지 보유가능
	public const int SPECIAL_CARD_ID_BEGIN = 10000;
	public const int WORNING_CARD_STACK_OVERFLOW = 10;	//전리품상자. 
	public const int POTION_POSSESION_LIMIT = 99;       //포션 포세션 제한 (엔진 상수로 전환)
	public const int TICKET_POSSESION_LIMIT = 30;       //티켓 포세션 제한 (엔진 상수로 전환)
	public const int FP_POSSESION_LIMIT = 1000;			//fp 포세션 제한 (엔진 상수로 전환)

	public const float MAX_CARD_STATUS_LIMIT = 1.5f;	//카드 스테이터스 Max 한계치
	public const float MIN_CARD_STATUS_LIMIT = .7f;		//카드 스테이터스 Min 한계치

	public const int DARKNESS_DUNGEON_AREA_ID = 10000;	//어둠 던전  ID 
	public const int CREW_DUNGEON_AREA_ID = 40000;      //단원 던전 ID (입장 패킷이 따로 없어서, 조각 던전과 동일한 룰을 적용하기 위해서 40000번 짧음)
	public const int EVENT_DUNGEON_AREA_ID = 100000;    //이벤트 던전 ID
	public const int DAY_DUNGEON_COUNT = 3;             //요일 던전의 삼나리오 던전 개수

	public const int CREW_WORLD_ID = 10;                //단원 던전 WORLD_TABLE 의 "key" 값

	public const int NUMBER_OF_CLEAR_MAX = 99;

	public const int CRACK_DUNGEON_AREA_ID = 15;

	public const int BLACK_MARKET_DUNGEON_ID = 150;		// 암시장

	public const float    CARD_CRITICAL_RATE          = 0.05f;	// 크리티컬 확률 증감량
	public const float    CARD_CRITICAL_DMG_AMOUNT    = 1.5f;     // 크리티컬 데미지 증감량
	public const float    BattleLosePenalty			= .25f;

	public const int RAIDBOSS_TRY_COOLTIME = 2;					// 보스레이드 도착까지 쿨타임(초)

	public const int RAIDBOSS_OUT_OF_RANK	=	20000;


    public const int FIRST_TUTORIAL         = 10000;    // 첫 튜토리얼
    public const int MERGE_TUTORIAL         = 10001;    // 융합 개방 튜토리얼
    public const int ARENA_TUTORIAL         = 10002;    // 경기장 개방 튜토리얼
    public const int SKILLSWAP_TUTORIAL     = 10003;    // 스킬 교체 개방 튜토리얼

    public const int MERGE_TUTORIAL_LEVEL     = 5;    // 융합 개방 레벨
    public const int ARENA_TUTORIAL_LEVEL     = 10;    // 경기장 개방 레벨
    public const int SKILLSWAP_TUTORIAL_LEVEL = 15;    // 스킬 교체 개방 레벨

    public const float VOICE_DELAY_TIME     = 1.0f; // 음성 재생 딜레이 

    public const float PATCH_VOICE_DELAY    = 5.0f; // 음성 패치 딜레이 
	public const float DOTS_WIDTH			= 23.47826f;

	public const float RETRY_GET_S_PATCH_WAIT_SEC = 3f;	//음성패치 재시도 딜레이

	public const int PVP_COUNT_REFILL_VAL = 1;	// 전투 횟수 회복 량 

	public const float SEARCH_COOL_TIME		= 5f;
	public const float PUSH_OPT_COOL_TIME	= 3f;

	public const int BATTLE_ENEMY_ZONE_Y	= 450;
	public const int BATTLE_WHOLE_ZONE_Y	= 55;
	public const int BATTLE_PLAYER_ZONE_Y	= -290;

	public const int DEFAULT_ENERGY_VAL		= 42;
	public const int DEFAULT_PP_CNT			= 70;
	/// <summary>
	/// At ENERGY_REFILL_VAL per ENERGY_REFILL_SEC, filling DEFAULT_ENERGY_VAL from zero takes 42 ×
	/// 180 = 7560 s, or 2 h 6 min.
	/// </summary>
	public const int ENERGY_REFILL_SEC		= 180;
	public const int ENERGY_REFILL_VAL		= 1;
	public const int LVL_UP_ENERGY_CNT		= 2;
	public const int LVL_70_OVER_UP_ENERGY_CNT = 1;
	public const int LVL_UP_PP_CNT			= 6;
	public const int LVL_50_OVER_UP_PP_CNT	= 2;

	public const int GACHA_PREMIUM_FIRST_COST	= 80;
	public const int OPTION_RECONTRACT_COST_ID	= 1;
	public const int CARD_ITEM_DELETE_COST_ID	= 46;

	public const int MAX_SKILL_CNT			= 3;
	public const int SKILL_2_LEVEL_LIMIT	= 20;
	/// <summary>
	/// SKILL_3_LEVEL_LIMIT equals MAX_CARD_LEVEL, both 40.
	/// </summary>
	public const int SKILL_3_LEVEL_LIMIT	= 40;

	public const int MAX_ABSORB_CNT			= 3;
	public const int ABSORB_1_LEVEL_LIMIT	= 40;
	public const int ABSORB_2_LEVEL_LIMIT	= 60;
	public const int ABSORB_3_LEVEL_LIMIT	= 80;

	/// <summary>
	/// Thresholds rise strictly, from C at 40000 to XXA at 1900000. PARTY_RANK lists the same
	/// grades in the opposite order.
	/// </summary>
	public const int PARTY_STRENGTH_C		= 40000;
	public const int PARTY_STRENGTH_B		= 80000;
	public const int PARTY_STRENGTH_A		= 130000;
	public const int PARTY_STRENGTH_S		= 180000;
	public const int PARTY_STRENGTH_SS		= 220000;
	public const int PARTY_STRENGTH_SSS		= 270000;
	public const int PARTY_STRENGTH_X		= 320000;
	public const int PARTY_STRENGTH_XD		= 380000;
	public const int PARTY_STRENGTH_XC		= 430000;
	public const int PARTY_STRENGTH_XB		= 500000;
	public const int PARTY_STRENGTH_XA		= 580000;
	public const int PARTY_STRENGTH_XS		= 650000;
	public const int PARTY_STRENGTH_XSS		= 700000;
	public const int PARTY_STRENGTH_XSSS	= 800000;
	public const int PARTY_STRENGTH_XX		= 1000000;
	public const int PARTY_STRENGTH_XXD		= 1200000;
	public const int PARTY_STRENGTH_XXC		= 1400000;
	public const int PARTY_STRENGTH_XXB		= 1700000;
	public const int PARTY_STRENGTH_XXA		= 1900000;

	public const int ONE_PAGE_CNT			= 30;

	public const int EVENT_GACHA_BTN_LOCALE		= 100000;
	public const int EVENT_GACHA_BTN_LOCALE_2	= 100003;
	public const int EVENT_LOOTING_LOCALE		= 100001;
	public const int EVENT_GACHA_RETRY_LOCALE	= 100002;
	public const int EVENT_GACHA_RETRY_LOCALE_2	= 100004;
	public const int EVENT_DUNGEON_BG_ID		= 100100;

	public const int DECK_MAX_CNT			= 5;
	public const int FREE_DECK_CNT			= 2;

	public const float AP_MAXIMUM_INCREASE		= 2f;
	public const float DP_MAXIMUM_INCREASE		= 2f;
	public const float AP_MAXIMUM_DECREASE		= .7f;
	public const int DP_MINIMUM					= 0;
	public const float SKILL_RATE_MINIMUM		= 0f;
	public const float CRITICAL_RATE_MINIMUM	= 0.05f;
	public const float CRITICAL_DMG_MINIMUM		= .5f;

	public const int SPAM_CHECK_TIME		= 5;
	public const int SPAM_MSG_COUNT			= 5;

	public const int GUILD_CH_DEFAULT_NUM	= 10000;
	/// <summary>
	/// This id is a string, so compare it as text rather than against the int 40000.
	/// </summary>
	public const string GUILD_BONUS_ID		= "40000";
	public const int GUARDIAN_ASSIST_SKILLINDEX = 0;
	public const float GUILD_MAX_ENERGE		= 5000f;

	public const int MAX_HP_NUMBER_IN_LIST	= 26;

	public const int EXP_INC_STANDARD_1		= 1;
	public const int EXP_INC_STANDARD_2		= 20;
	public const int EXP_INC_STANDARD_3		= 50;

	/// <summary>
	/// These statics keep their default 0 or null until init has run. They are public and writable,
	/// so any code can overwrite a value read from the table.
	/// </summary>
	public static int MIN_BONUS_GAUGE;				// 0%
	public static int MAX_BONUS_GAUGE;				// 100%
	public static int MAX_BONUS_ITEM_COUNT;

	public static int BOSS_BERSERKER_AP;          // 보스 몬스터 버서커 상태 돌입 조건 배틀_버서크_피격률 
	public static int BOSS_BERSERKER_TURN;      // 코어 몬스터 버서커 상태 돌입 조건  배틀_버서크_턴수


    public static int BATTLE_TURN_LIMIT;        // 전투에서의 턴 제한 배틀_턴_제한
    public static int REVIVE_LIMIT;             // 전투에서의 부활제한 제한 배틀_부활_제한
    public static int SPAM_LIMIT_CNT;
    public static int SPAM_LIMIT_TIME;
	public static int CHATMSG_LIMIT;
	public static int GIFT_CARD_COST;
	public static int GIFT_CARD_GET_FM;
	public static int GIFT_CARD_COUNT;
    public static float CRI_DMG_MAX;
    public static int CORE_BERSERKER_TURN;      // 코어 몬스터 버서커 상태 돌입 조건  배틀_코어_버서크_턴수

	public static int CREW_CREATION_LEVEL;		// 단원 생성 레벨
	public static int CREW_CREATION_COIN;		// 단원 생성 비용
	public static int CREW_BADGE_REGEN;			// 단원 배지 재생 비용
	public static int CREW_BADGE_MAXIMUM;		// 단원 배지 최대치
	public static int CREW_MAIL_BOX_SIZE;		// 단원 편지 보관함 용량
	public static int CREW_DONATION_MINIMUM;	// 단원 금고 기부 최소 용량
	public static int CREW_FAME_CHANGE_VARIABLE;// 단원 명성치 변동 변수 (산출 할때 사용하는 변수)
	public static float CREW_BONUS_DISCOUNT;	// 할인율
	public static int CREW_GUARDIAN_SELL_VARIABLE;  // 단원 수호신 판매시 획득하는 명성치 산출
	/// <summary>
	/// The table values come back as object, so readers convert each entry themselves. Both
	/// dictionaries are null before init.
	/// </summary>
	public static Dictionary<string, object> CREW_GUARDIAN_SKILL_SWAP_COST;// 수호신 능력계승 비용
	public static Dictionary<string, object> CREW_GUARDIAN_OPTION_INIT_COST;// 수호신 약진 초기화 비용

	public static int GUARDIAN_BERSERKER_TURN;	// 수호신 버서커 발동 턴
	/// <summary>
	/// On the n / 100 scale, a table value of 150 means 1.5 and 50 means 0.5.
	/// </summary>
	public static int GUARDIAN_ASSIST_DAMAGE;	// 수호신 원조 데미지 펄센트 (n / 100)
	public static int GUARDIAN_BERSERKER_AP;    // 수호신 버서커 발동 조건  (n / 100)

	public static List<object> CRACK_DUNGEON_CARD_LIST;	// 거울 던전에서 수집 불가능 한 카드 리스트
	public static List<object> ARENA_ENTER_TIME;		// 경기장 입장 시간
	public static List< object > CREW_OCCUPIED_REQUEST_PERIOD;	// 단원 시작시 요청 간격 리스트 [거점전 신청]
	public static List<object> CREW_OCCUPIED_PVP_TIME;	        // 길드 pvp 입장 시간
	public static int CREW_POINT_GACHA_COST;	    // 신력을 이용해 뽑을시 소모되는 비용
	public static int CREW_OCCUPIED_LEVEL_LIMIT;	// 점령 참가 레벨 제한
	public static int CRACK_DUNGEON_ENTER_LIMIT;	// 거울 던전 입장제한
	public static List<object> CREW_GUARDIAN_UPGRADE_LIMIT;	// 수호신 영역별 강화 제한 횟수
	public static int DARK_DUNGEON_HOUR_NUMBER;	// 어둠 던전을 결정할수 있는 시간대 프랙션
	public static int ARENA_LIMIT_COUNT;			// 경기장 입장 제한 횟수
	public static List<object> DMKR_RATE;			// 복주머니 가챠 영역군

	public Def()
	{
	}

	/// <summary>
	/// Fills the static tunables from the DATA_CONST table. It writes static fields from an
	/// instance method, so calling it on any Def instance reloads the values for every user of the
	/// class. Until it runs, the int and float fields read as 0 and the lists and dictionaries as
	/// null. Each lookup key is the name of a define member, not its number.
	/// </summary>
	public void init()
	{
		// Each read names the DATA_CONST table, the const_value column and a define member as the
		// row key. The type argument decides how the row is read: float for cri_dmg_max and
		// crew_bonus_discount, List or Dictionary for the collection rows.
		MIN_BONUS_GAUGE = App.db.Get<int>(DATA_DB.DT.DATA_CONST, (System.Enum)DATA_DB.DATA_CONST.const_value, define.bonus_gauge_min.ToString());
		MAX_BONUS_GAUGE = App.db.Get<int>(DATA_DB.DT.DATA_CONST, (System.Enum)DATA_DB.DATA_CONST.const_value, define.bonus_gauge_max.ToString());
		MAX_BONUS_ITEM_COUNT = App.db.Get<int>(DATA_DB.DT.DATA_CONST, (System.Enum)DATA_DB.DATA_CONST.const_value, define.bonus_get_item_max.ToString());

		BOSS_BERSERKER_AP = App.db.Get<int>(DATA_DB.DT.DATA_CONST, (System.Enum)DATA_DB.DATA_CONST.const_value, define.boss_berserker_ap.ToString());
		BOSS_BERSERKER_TURN = App.db.Get<int>(DATA_DB.DT.DATA_CONST, (System.Enum)DATA_DB.DATA_CONST.const_value, define.boss_berserker_turn.ToString());

		BATTLE_TURN_LIMIT = App.db.Get<int>(DATA_DB.DT.DATA_CONST, (System.Enum)DATA_DB.DATA_CONST.const_value, define.battle_turn_limit.ToString());
		REVIVE_LIMIT = App.db.Get<int>(DATA_DB.DT.DATA_CONST, (System.Enum)DATA_DB.DATA_CONST.const_value, define.revive_limit.ToString());

		SPAM_LIMIT_CNT = App.db.Get<int>(DATA_DB.DT.DATA_CONST, (System.Enum)DATA_DB.DATA_CONST.const_value, define.chatting_limit_count.ToString());
		SPAM_LIMIT_TIME = App.db.Get<int>(DATA_DB.DT.DATA_CONST, (System.Enum)DATA_DB.DATA_CONST.const_value, define.chatting_limit_second.ToString());
		CHATMSG_LIMIT = App.db.Get<int>(DATA_DB.DT.DATA_CONST, (System.Enum)DATA_DB.DATA_CONST.const_value, define.chatting_log_count_max.ToString());

		GIFT_CARD_COST = App.db.Get<int>(DATA_DB.DT.DATA_CONST, (System.Enum)DATA_DB.DATA_CONST.const_value, define.gift_card_cost.ToString());
		GIFT_CARD_COUNT = App.db.Get<int>(DATA_DB.DT.DATA_CONST, (System.Enum)DATA_DB.DATA_CONST.const_value, define.gift_card_count.ToString());
		GIFT_CARD_GET_FM = App.db.Get<int>(DATA_DB.DT.DATA_CONST, (System.Enum)DATA_DB.DATA_CONST.const_value, define.gift_card_getfm.ToString());

        CRI_DMG_MAX = App.db.Get<float>(DATA_DB.DT.DATA_CONST, (System.Enum)DATA_DB.DATA_CONST.const_value, define.cri_dmg_max.ToString());
        CORE_BERSERKER_TURN = App.db.Get<int>(DATA_DB.DT.DATA_CONST, (System.Enum)DATA_DB.DATA_CONST.const_value, define.core_berserker_turn.ToString());

		CREW_CREATION_LEVEL		= App.db.Get<int>(DATA_DB.DT.DATA_CONST, (System.Enum)DATA_DB.DATA_CONST.const_value, define.crew_creation_level.ToString());
		CREW_CREATION_COIN		= App.db.Get<int>(DATA_DB.DT.DATA_CONST, (System.Enum)DATA_DB.DATA_CONST.const_value, define.crew_creation_coin.ToString());
		CREW_BADGE_REGEN		= App.db.Get<int>(DATA_DB.DT.DATA_CONST, (System.Enum)DATA_DB.DATA_CONST.const_value, define.crew_badge_regen.ToString());
		CREW_BADGE_MAXIMUM		= App.db.Get<int>(DATA_DB.DT.DATA_CONST, (System.Enum)DATA_DB.DATA_CONST.const_value, define.crew_badge_maximum.ToString());
		CREW_MAIL_BOX_SIZE		= App.db.Get<int>(DATA_DB.DT.DATA_CONST, (System.Enum)DATA_DB.DATA_CONST.const_value, define.crew_mail_box_size.ToString());
		CREW_DONATION_MINIMUM	= App.db.Get<int>(DATA_DB.DT.DATA_CONST, (System.Enum)DATA_DB.DATA_CONST.const_value, define.crew_donation_minimum.ToString());
		CREW_FAME_CHANGE_VARIABLE = App.db.Get<int>(DATA_DB.DT.DATA_CONST, (System.Enum)DATA_DB.DATA_CONST.const_value, define.crew_fame_change_variable.ToString());
		CREW_BONUS_DISCOUNT		= App.db.Get<float>(DATA_DB.DT.DATA_CONST, (System.Enum)DATA_DB.DATA_CONST.const_value, define.crew_bonus_discount.ToString());
		CREW_GUARDIAN_SELL_VARIABLE = App.db.Get<int>(DATA_DB.DT.DATA_CONST, (System.Enum)DATA_DB.DATA_CONST.const_value, define.crew_guardian_sell_variable.ToString());
		CREW_GUARDIAN_SKILL_SWAP_COST = App.db.Get<Dictionary<string, object>>(DATA_DB.DT.DATA_CONST, (System.Enum)DATA_DB.DATA_CONST.const_value, define.crew_guardian_skill_transmission_cost.ToString());
		CREW_GUARDIAN_OPTION_INIT_COST = App.db.Get<Dictionary<string, object>>(DATA_DB.DT.DATA_CONST, (System.Enum)DATA_DB.DATA_CONST.const_value, define.crew_guardian_option_init_cost.ToString());
		GUARDIAN_BERSERKER_TURN = App.db.Get<int>(DATA_DB.DT.DATA_CONST, (System.Enum)DATA_DB.DATA_CONST.const_value, define.crew_guardian_berserker_turn.ToString());
		GUARDIAN_ASSIST_DAMAGE	= App.db.Get<int>(DATA_DB.DT.DATA_CONST, (System.Enum)DATA_DB.DATA_CONST.const_value, define.crew_guardian_assist_damage_multiply.ToString());
		GUARDIAN_BERSERKER_AP	= App.db.Get<int>(DATA_DB.DT.DATA_CONST, (System.Enum)DATA_DB.DATA_CONST.const_value, define.crew_guardian_berserker_ap.ToString());
		CRACK_DUNGEON_CARD_LIST = App.db.Get<List<object>>(DATA_DB.DT.DATA_CONST, (System.Enum)DATA_DB.DATA_CONST.const_value, define.crack_dungeon_card_list.ToString());
		ARENA_ENTER_TIME		= App.db.Get<List<object>>(DATA_DB.DT.DATA_CONST, (System.Enum)DATA_DB.DATA_CONST.const_value, define.arena_limit_time.ToString());

		CREW_OCCUPIED_REQUEST_PERIOD	= App.db.Get<List<object>>(DATA_DB.DT.DATA_CONST, (System.Enum)DATA_DB.DATA_CONST.const_value, define.crew_occupied_request_period.ToString());
		CREW_OCCUPIED_PVP_TIME			= App.db.Get<List<object>>(DATA_DB.DT.DATA_CONST, (System.Enum)DATA_DB.DATA_CONST.const_value, define.crew_occupied_pvp_time.ToString());
		CREW_POINT_GACHA_COST			= App.db.Get<int>(DATA_DB.DT.DATA_CONST, (System.Enum)DATA_DB.DATA_CONST.const_value, define.crew_point_gacha_cost.ToString());
		CREW_OCCUPIED_LEVEL_LIMIT		= App.db.Get<int>(DATA_DB.DT.DATA_CONST, (System.Enum)DATA_DB.DATA_CONST.const_value, define.crew_occupied_level_limit.ToString());
		CRACK_DUNGEON_ENTER_LIMIT = App.db.Get<int>( DATA_DB.DT.DATA_CONST, ( System.Enum )DATA_DB.DATA_CONST.const_value, define.crack_dungeon_enter_limit.ToString() );

		CREW_GUARDIAN_UPGRADE_LIMIT = App.db.Get<List<object>>(DATA_DB.DT.DATA_CONST, (System.Enum)DATA_DB.DATA_CONST.const_value, define.crew_guardian_upgrade_limit.ToString());
		DARK_DUNGEON_HOUR_NUMBER	= App.db.Get<int>(DATA_DB.DT.DATA_CONST, (System.Enum)DATA_DB.DATA_CONST.const_value, define.dark_dungeon_hour_number.ToString());
		ARENA_LIMIT_COUNT			= App.db.Get<int>(DATA_DB.DT.DATA_CONST, (System.Enum)DATA_DB.DATA_CONST.const_value, define.arena_limit_count.ToString());
		DMKR_RATE					= App.db.Get<List<object>>(DATA_DB.DT.DATA_CONST, (System.Enum)DATA_DB.DATA_CONST.const_value, define.dmkr_rate.ToString());
		
	}

	// DATA_CONST 테이블의 키
	private enum define
	{
		/// <summary>
		/// Only the member names matter to init, because each one is passed through ToString to
		/// form the table key. Renaming a member changes the key it reads; reordering or
		/// renumbering does not.
		/// </summary>
		bonus_gauge_min = 0,
		bonus_gauge_max,
		bonus_get_item_max,
		boss_berserker_ap,
		boss_berserker_turn,
		battle_turn_limit,
		revive_limit,
		chatting_limit_count,
		chatting_limit_second,
		chatting_log_count_max,
		gift_card_cost,
		gift_card_getfm,
		gift_card_count,
		cri_dmg_max,
		core_berserker_turn,
		crew_creation_level,
		crew_creation_coin,
		crew_badge_regen,
		crew_badge_maximum,
		crew_mail_box_size,
		crew_donation_minimum,
		crew_fame_change_variable,
		crew_bonus_discount,
		crew_guardian_sell_variable,
		crew_guardian_skill_transmission_cost,
		crew_guardian_option_init_cost,
		crew_guardian_berserker_turn,
		crew_guardian_assist_damage_multiply,
		crew_guardian_berserker_ap,
		crack_dungeon_card_list,
		arena_limit_time,
		crew_occupied_area_list,
		crew_occupied_level_limit,
		crew_point_gacha_cost,
		crew_occupied_request_period,
		crew_occupied_area_min_list,
		crew_occupied_pvp_time,
		crack_dungeon_enter_limit,
		crew_guardian_upgrade_limit,
		dark_dungeon_hour_number,
		arena_limit_count,
		dmkr_rate
	}

	/// <summary>
	/// Each response code is its request plus one: 100→101, 102→103, 106→107, 200→201.
	/// Notifications fill the gaps at 104–105 and 108–111, so a new request pair must avoid those
	/// numbers.
	/// </summary>
	public enum OPCODE
	{
		//requst
		QLogin = 100,
		QJoinChannel = 102,
		QQuitChannel = 106,
		QPing = 200,

		//response
		RLogin = 101,
		RJoinChannel = 103,
		RQuitChannel = 107,
		RPing = 201,

		//notifiy
		NJoinChannelNotice = 104,
		NQuitChannelNotice = 105,
		NWantSpeak = 108,
		NSomeoneSpeak = 109,
		NLogout = 110,
		NAdminSpeak = 111
	}

	public enum ERRORCODE
	{
		SUCC_NO_ERROR = 0,

		WRONG_LOGIN_TOKEN = 1000,
		/// <summary>
		/// These follow WRONG_LOGIN_TOKEN as 1001, 1002 and 1003. The 1100 block likewise runs up
		/// to FAIL_ALL_SERVER_BUSY at 1109.
		/// </summary>
		FAIL_USER_LOGIN,
		FAIL_USER_LOGOUT,
		FAIL_USER_LOGIN_EMPTY_FROM_TOKEN,

		FAIL_CHANNEL_FULL = 1100,
		FAIL_USER_JOIN_CHANNEL,
		FAIL_USER_IN_CHANNEL,
		FAIL_JOIN_CHANNEL_PACKET,
		FAIL_USER_REQUEST_OPTION,
		FAIL_SERVER_IS_FULL,
		FAIL_REQUIRE_LOGINED,
		FAIL_REDIRECT,
		FAIL_CH_UID_FORMAT,
		FAIL_ALL_SERVER_BUSY,

		FAIL_USER_QUIT_CHANNEL = 1200,
		/// <summary>
		/// The count restarts here at 1209, so the next two are 1210 and 1211, and 1201 to 1208 are
		/// unassigned.
		/// </summary>
		FAIL_QUIT_CHANNEL_PACKET = 1209,
		FAIL_QUIT_CHANNEL_NOT_EXIST_CHANNEL,
		FAIL_QUIT_CHANNEL_NOT_IN_CHANNEL,

		FAIL_WANTSPEAK_NOT_IN_CHANNEL = 1300,

		FAIL_SERVER_DATA = 2000
	}

	public enum CONNECT_TYPE
	{
		RANDOM = 0,
		SELECT_JOIN,
		REDIRECT
	}

	public enum OPT_DMG_BASE
	{
		NONE = 0,

		ATTACKER_AP_PER,
		VICTIM_AP_PER,

		ATTACKER_DP_PER,
		VICTIM_DP_PER,

		ATTACKER_HP_PER,
		VICTIM_HP_PER,

		ATTACKER_DMG_PER,
		VICTIM_DMG_PER//totalDemege
	}
	public enum KIND
	{
		outer = 0,						//외계
		heaven = 1,					//천계
		devildom = 2				//마계
	}
	public enum JOIN_TYPE
	{
		/// <summary>
		/// JOIN_TYPE.RANDOM is 1 while CONNECT_TYPE.RANDOM is 0, so the two enums do not convert
		/// into each other by cast.
		/// </summary>
		SELECT,
		RANDOM
	}
	[Flags]
	public enum JACKPOT_TYPE : short
	{
		NONE = 0,
		EVTJACKPOT = 1,
		BOSS_BATTLE = 2,

		/// <summary>
		/// On a short, ALL is 0x7FFF, covering bits 0 to 14 and so every flag this enum can hold.
		/// </summary>
		ALL = Int16.MaxValue
	}

	[Flags]public enum CONTROL_FLAG : long
	{
		NONE		= 0,
		DUNGEON		= 1 << 0,
		TRADE		= 1 << 1,
		SHOP		= 1 << 2,
		GACHA		= 1 << 3,
		COMBINE		= 1 << 4,
		RECONTRACT	= 1 << 5,
		SKILLSWAP	= 1 << 6,
		DEVILUPGRADE= 1 << 7,
		SILVERGACHA = 1 << 8,
		RAIDBOSS	= 1 << 9,
		OPTION_RECONTRACT = 1 << 10,
		SIXSTAR		= 1 << 11,
		EXPLOREPREVIEW = 1 << 12,
		ARENA		= 1 << 13,
		GLOBALRAID	= 1 << 14,
		ORPVIEW		= 1 << 15,
		GIFT		= 1 << 16,
		SELLCARD	= 1 << 17,
		STORY		= 1 << 18,
		PVP			= 1 << 19,	//true pvp
		CASHCHARGE  = 1 << 20,
		CASHGACHA	= 1 << 21,
		WORLD_2     = 1 << 22,
		CARDFUSION  = 1 << 23,
		FAMESHOP	= 1 << 24,
		CARD_STORAGE = 1 << 25,
		ACHIEVEMENT = 1 << 26,
		CREWCREATE	= 1 << 27,								//단원모드
		CREWDIVISION = 1 << 28,
		DARKEXPLORER = 1 << 29,
		CREWGACHA	= 1 << 30,
		/// <summary>
		/// From bit 31 up, the shift must be done on a long (1L). As an int, 1 &lt;&lt; 31 is
		/// int.MinValue and widens to a long with all the high bits set. 1 &lt;&lt; 32 wraps to 1
		/// &lt;&lt; 0, because C# masks an int shift count to five bits, so it would collide with
		/// DUNGEON.
		/// </summary>
		CRACK_DUNGEON = 1L << 31,
		CREWPVP		= 1L << 32,
		CREWREWARD	= 1L << 33,
		CREWDUNGEON = 1L << 34,
		CRACK_DUNGEON_RETRY = 1L << 35,
		KAKAO_BUTTON = 1L << 36,
		ABSORB		= 1L << 37,
		CREWEXPLORE = 1L << 38,
		CREWBATTLEFIELD = 1L << 39,
		CREWRAID    = 1L << 40,

		/// <summary>
		/// Int64.MaxValue sets bits 0 to 62, so MAX includes every flag above; bit 63 is the only
		/// one it leaves out.
		/// </summary>
		MAX			= Int64.MaxValue		
	};

	public enum MSG_CATEGORY
	{
		USER_SPEAK = 500,
		USER_SHOW_OFF = 501,
		ADMIN_WARNING = 502,

		SERVER_TEST = 666,

		MY_MSG = 2000,

		SYSTEM_MSG = 2001,
		/// <summary>
		/// USER_JOIN and USER_QUIT follow SYSTEM_MSG as 2002 and 2003.
		/// </summary>
		USER_JOIN,
		USER_QUIT,

		CLIENT_ALERT = 20004
	}

	public enum UPGRADESTAT	{ NORMAL, FUSION }
	public enum RECONTRACTSTAT { POWER, OPTION }

	/// <summary>
	/// Ranks run from the top down: XXA is 0 and D is 19, while the PARTY_STRENGTH thresholds rise
	/// from C to XXA. A smaller PARTY_RANK number therefore pairs with a larger threshold, and D
	/// has no threshold constant of its own.
	/// </summary>
	public enum PARTY_RANK
	{
		XXA = 0,
		XXB,
		XXC,
		XXD,
		XX,
		XSSS,
		XSS,
		XS,
		XA,
		XB,
		XC,
		XD,
		X,
		SSS,
		SS,
		S,
		A,
		B,
		C,
		D
	}

	public enum POWER
	{
		S, A, B, C, D
	}

	[Flags]
	public enum EXCEPTUID_STATE
	{
		NONE		= 0		 ,
		MEMBER		= 1 << 0 ,
		WISHLIST	= 1 << 1 ,
		UPGRADE		= 1 << 2 ,
		DARKEXPLORE = 1 << 3 ,
		LOCK		= 1 << 4 ,
		SUPPORT		= 1 << 5 ,
		/// <summary>
		/// ALL is Int32.MaxValue, bits 0 to 30, so it includes every flag above and any later one
		/// below bit 31.
		/// </summary>
		ALL			= Int32.MaxValue
	}

	public enum DUNGEON_ADMISSION_CHECK
	{
		CARD_VALUE,         // 카드가치에 따른 입출 발생
		VALUE_SIGN,         // 카드가치에 대한 판정 '+'
		CARD_NUMBER,        // 카드 수집에 따른 입출 발생
		NUMBER_SIGN         // 카드 수집에 대한 판정  '-'
	}

	public enum SHOW_HISTORY
	{
		NONE,
		SHOW_5_LINE
	}

	public enum ITEM_REQ_COUPLE // 보상 조건_커플
    {
		NONE,
		ITEM_CARD_ID,
		GRADE,
		KIND
	}

	public enum DISCOVERY_TYPE        //  발견 유물
	{

		none = 0,                 //  낙원 띵작품(아무기능이 없다.) 
		hp_heal_without_death,    //  학살자의 피 (전투 한판 시작전에 HP 10프로 회복, 사망시 회복량 무시)
		hp_heal_all,              //  생명의 열매 (시작시 모든 이용자 카드 HP회복)
		hp_heal_all_max,          //  황금씨앗 (시작시 모든 이용자 카드 HP full)
		watchpoint,               //  선악과    ( 탐사 밸런스 점수 최대치 무시 )
		watchpoint_max ,          //  천사의 날개(시작시 획득 가능한 탐사 포인트 최대 증가)
		pos,                      //  낙원의 파수꾼(시작시 유물 습득, 천의 이동력 유물 이펙트 2배 )
		hp_by_kind_outer,         //  사마귀 가루(다음 외계 속성 카드의 HP 10프로 회복)
		hp_by_kind_heaven,        //  천품 기름(다음 천계 속성 카드의 HP 10프로 회복)
		hp_by_kind_devildom,      //  정수+ 환약(다음 마계 속성 카드의 HP 10프로 회복)
		bonus_discovery,          //  꿈돌이의 양심 (보너스 유물, 시작시에 꽝카드나 보너스 카드 유물 교체)
		hp_by_kind_chaos          //  향신료
	} ; 


	public enum ACTION_TYPE //  전투중 카드를 누군가 잡아주는 역활이 누구냐?
	{
		NONE = -1,
		SKILL_1,
		SKILL_2,
		SKILL_3,
		NORMAL_ATTACK,
		BOSS_SPECIAL_ATTACK,
		CRITICAL_ATTACK,
		REACTION,
		/// <summary>
		/// SKILL_ATTACK is an alias of SKILL_1, so it is 0. GUARDIAN_ASSIST keeps its own number,
		/// 7, because the alias comes after it.
		/// </summary>
		GUARDIAN_ASSIST, SKILL_ATTACK = SKILL_1		//수호신 원조
	}

	public enum LOOTING_TYPE
	{
		none = 0,
		coin,
		user_exp,
		card,
		event_coin,
		hp_potion,
		party_hp_potion,
		watch_potion,
		energy_potion,
		transfer_potion,
		cash
	}
	public enum BATTLE_TYPE
	{
		NONE,
		NORMAL,
		RARE,
		BOSS,

		RAID,		//필드 레이드
		B_RAID,	//보스레이드

		ArenaReplay, //배틀 시뮬레이션
		PVP,		//정식 PVP
		DPVP,

		G_BATTLE,	//길드 대전 모드

		GUILD_PVP_SUHO,		// 수호신 대전
		GUILD_PVP_MEMBER,	// 유저 대전
		GUILD_RAID,		// 길드레이드
	}

	public enum OWN_TITLE_LIST_SORT_OPT
	{
		ID_ASCENDING = 0,
		POSSESSION,
		EPIC,
		RARE,
		UNCOMMON,
		COMMON
	}

	public enum OWN_CARD_LIST_SORT_OPT
	{
		OWNED_DATE = 0,
		RANK_DESCENDING,
		RANK_ASCENDING,
		LEVEL_DESCENDING,
		LEVEL_ASCENDING,
		COST_DESCENDING,
		COST_ASCENDING,
		OUTER,
		HEAVEN,
		DEVILDOM,
		LOCKED
	}

	public enum CLASSIFY
	{
		N, B, S, R, M,
		U, E, RD, G, GS
	}

	public enum RARITY
	{
		none = -1,
		common = 0,
		uncommon = 1,
		rare = 2,
		/// <summary>
		/// _0 is another name for none, and both are -1. Any rarity used directly as an index must
		/// exclude none.
		/// </summary>
		unique = 3, _0 = none
	}

	public enum SKILL_REQ_SPECIALIZE
	{
		NONE = -1,

		ATTRIBUT_OUTER,		// 외계의힘
		ATTRIBUT_HEAVEN,	// 천계의힘
		ATTRIBUT_DEVILDOM,	// 마계의힘
		SLOT_N_1,			// 서포트 슬롯의위치
		SLOT_N_2,
		SLOT_N_3,
		SLOT_N_4,			// 필드전투슬롯의위치
		SLOT_N_5,
		SLOT_N_6
	};

	public enum OPT_APPLY_REQ
	{
		NONE = 0
	}

	public enum OPT_STATUS_FLAG : short
	{
		NONE = 0,
		IGNORED_IN_CRETICAL = 1 << 0,

		/// <summary>
		/// STATUS_FLAG_MAX is 0x7FFF and covers every bit a short flag can hold.
		/// </summary>
		STATUS_FLAG_MAX = Int16.MaxValue
	};

	public enum OPT_CONDITION
	{
		CONDITION_NONE = 0,
		MY_AP_PROPOTIN,
		MY_DP_PROPOTIN,
		MY_HP_PROPOTIN,
		ENEMY_AP_PROPOTION,
		ENEMY_DP_PROPOTION,
		ENEMY_HP_PROPOTION,
		ATTACK_DMG_PROPOTION,
		VICTIM_DMG_PROPOTION
	}
	public enum OPT_EFFECT_TYPE
	{
		EFFECT_NONE = 0,
		// 여기서부터는 opt_rank 에서 사용, 바꾸지 맙시다.
		DAMAGE_UP,
		DP_PENETRATE,
		IGNORE_REACTION,
		DAMAGE_DOWN,
		FLEE,
		REFLECTION,
		REBIRTH,
	}

	public enum OPT_REQUIRE
	{
		NONE = 0,

		HIGHER_RANKER,
		LOWER_RANKER,
		SAME_RANKER,

		NONESKILL,
		SKILL,

		HIGHER_AP,
		LOWER_AP,

		HP_90PER,
		HP_HALF,
		HP_15PER,

		RARITY_UQ_R,
		RARITY_C_UC,

		KIND_OUTER,
		KIND_HEAVEN,
		KIND_DEVILDOM,

		DIED,

		CORP_BOSS_CARD,
		RAID_BOSS_CARD,
		BOSS_CARD,
		NORMAL_CARD,

		SLOT_POS_1,
		SLOT_POS_2,
		SLOT_POS_3,
		SLOT_POS_4,
		SLOT_POS_5,
		SLOT_POS_6,

		EQUP_ITEM_CNT_0,		// 카드에 장착된 아이템 갯수가 0개
		EQUP_ITEM_CNT_1,		// 카드에 장착된 아이템 갯수가 1개
		EQUP_ITEM_CNT_2,		// 카드에 장착된 아이템 갯수가 2개
		EQUP_ITEM_CNT_3,		// 카드에 장착된 아이템 갯수가 3개

		RARITY_UQ,
		RARITY_R,
		RARITY_U,
		RARITY_C,

		NOMAL_ATT,
		CRITICAL_ATT
	}
	public enum OPT_TRIGGER_TYPE
	{
		ACTIVE = 0,
		REACTIVE,
		PASSIVE,
		ITM_ACTIVE,
		ITM_REACTIVE,		// 아이템 전용
		ITM_PASSIVE,		// 아이템 전용
		COP_ACTIVE,
		COP_REACTIVE,
		COP_PASSIVE,
		SET_ACTIVE,
		SET_REACTIVE,
		/// <summary>
		/// NONE has an explicit -1 and so does not take the next number; SET_PASSIVE stays 11.
		/// </summary>
		SET_PASSIVE, NONE = -1			// 세트 옵션 전용
	}

	[Flags]
	public enum CARD_STATE_DETAIL
	{
		NONE = 0,

		LOCK = 1 << 0,
		SUPPORT = 1 << 1,

		/// <summary>
		/// NORMAL is another name for NONE, and both are 0. HasFlag with a zero value always
		/// returns true, so test for this state by equality.
		/// </summary>
		ALL = int.MaxValue, NORMAL = NONE
	}

	public enum SOUND
	{
		/// <summary>
		/// se_none through se_tatoo take 0 to 3 implicitly. Every member from se_alarm on has an
		/// explicit number, and they are not in source order. A member added without a value takes
		/// the previous one plus one: after se_raid_boss_demolition that is 133, the number of
		/// se_battle_victory, and after se_jackpot_max it is 124, the number of se_click.
		/// </summary>
		se_none,
		se_dungeon_full_charge,			// 보너스 게이지가 MAX 일때 나는 소리 
		se_lucky_skill_potion,			// 스킬 획득 포션을 사용시 나는 소리
		se_tatoo,						// 던전 티켓을 사용시 나는 소리
		se_alarm = 9,						// 푸시 알람 소리
		se_battle = 10,					// 기본 전투 화면( 보스전 특수 컷 )
		se_battle_start = 11,			// 전투 개시 컷
		se_bback = 12,					// 던젼 클리어 문구
		se_book = 13,					// 도감 카드 등록 소리
		se_cancel = 16,					// 취소 버튼 누른 소리
		se_cardbreak = 17,				// 리소스 소모 소리 (정확하진 않다)
		se_cardcome = 18,				// 리소스 증가 소리 (정확하진 않다)
		se_cardobversion = 19,			// 카드 뒤집는 소리
		se_close = 20,					// 종료 버튼 누른 소리
		se_coinbag = 21,				// 코인을 사용하거나 획득할때
		se_cri_damage = 22,				// 크리티컬 공격을 할 때 나는 소리
		se_cutin = 23,					// 카드 내밀때
		se_dungeon_name = 25,			// 던젼 문구
		se_levelup = 27,				// 레벨업
		se_list = 28,					// 찜리스트에서 이펙트
		se_lose = 29,					// 텐프레임 리미트로 게임에서 패배
		se_mass_normal_damage = 30,		// 카드가 3장이상을 일반공격을 하는 소리
		se_meet_friend = 31,			// 친구
		se_normal_damage = 39,			// 일반공격
		se_nothing = 40,				// 무의미한 커맨드
		se_point = 41,					// 보상 상자가 생기는 소리
		se_potion = 42,					// 회복아이템 사용
		se_recovery = 43,				// 회복
		se_run = 45,					// 도주
		se_select = 46,					// 선택
		se_slide = 47,					// 슬라이드
		se_story_clear = 48,			// 스토리 클리어
		se_walk = 50,					// 스토리 레벨이 올랐을때 소리
		se_warning = 51,				// 에러음
		se_win = 52,					// 승리
		se_yes = 53,					// 스토리 네라고 응답할때
		se_click = 124,					// 체크아이콘을 눌렀을때
		se_silver_shop_gacha = 126,		// 은화 상점에서 가챠를 뽑을때
		se_raid_battle_start = 127,		// 보스레이드 시작음
		se_party = 128,					// 파티 시작음
		se_burf = 129,					// 버프 1
		se_card_get = 130,				// 카드 획득음
		se_raid_boss_battle = 131,		// 보스레이드 배틀음
		se_raid_boss_demolition = 132,	// 보스레이드 붕괴음

		se_rotate_event = 120,			// 돌림판 이벤트 ♥
		se_mileage_max = 121,			// 마일리지 Max
		se_skill_success = 122,			// 지력 스킬 성공 ♥

		se_jackpot_max = 123,			// 복주머니 게이지 Max
		/// <summary>
		/// NONE is -1. se_battle_victory and se_battle_defeat continue from 132 as 133 and 134.
		/// </summary>
		NONE = -1, se_battle_victory = 133, se_battle_defeat = 134,
	}
	
	public enum SOUND_SITUATION
	{
		TOUCH_MANAGEMENT_CHARACTER = 1,
		TOUCH_EXPLORE_CHARACTER,
		TOUCH_COMMUNITY_CHARACTER,

		MANAGEMENT_TO_ENTER_DEVEL_MERGE,
		EXPLORE_TO_ENTER_EXPLORE,
		COMMUNITY_TO_ENTER_ARENA,

		ENTER_TITLE,
		PUSH_EVENT
	}

	public enum SPRITE_SUBSET
	{
		NONE = 0,
		_battle_image,
		_card,
		_cardmax_image,
		_character_image,
		_cutin_image,
		_thumbnail_image,
		_mini_card
	}

	public enum MOVIE
	{
		intro,
		merge_devil,
		normal_card_get,
		normal_gacha,
		premium_gacha,
		premium_gacha_alpha,
		recontract,
		skill_swap,
		upgrade,
		master_7,
		station_id,
	}

	public enum SKILL_DMG_INCREASE_TYPE // 특수발동조건 체크 해줘야하는 criteria 목록
	{
		NONE = 0,

		MY_AP,		// 외부 자신 카드의 AP 정보 주입
		MY_DP,		// 외부 자신 카드의 DP 정보 주입
		MY_HP,		// 외부 자신 카드의 HP 정보 주입

		TARGET_AP,	// 외부 타깃 카드의 AP 정보 주입
		TARGET_DP,	// 외부 타깃 카드의 DP 정보 주입
		TARGET_HP,	// 외부 타깃 카드의 HP 정보 주입

		PARTY_ATTRIBUT_OUTER,		// 외계의힘 카드 수
		PARTY_ATTRIBUT_HEAVEN,		// 천계의힘 카드 수
		PARTY_ATTRIBUT_DEVILDOM,	// 마계의힘 카드 수

		ENEMY_ATTRIBUT_OUTER,		// 외계의힘 카드 수
		ENEMY_ATTRIBUT_HEAVEN,		// 천계의힘 카드 수
		ENEMY_ATTRIBUT_DEVILDOM,	// 마계의힘 카드 수
		
		PARTY_7GRADE_CNT,			// 파티 중 7성 카드 이상 센다
		ENEMY_7GRADE_CNT,			// 적 중 7성 카드 이상 센다
		PARTY_BONUS_CNT,			// 파티 중 보너스 카드를 센다
		INVENTORY_EMPTY_CNT,		// 수집품 남은 수를 센다 (배틀에서는 0개)
        INVENTORY_CARD_CNT,			// 수집품 중 카드 수를 센다
	}

	public enum SKILL_IGNORE_DP
	{
		NONE,
		CONST,
		PROPORTION,
		IGNORE
	}

	public enum SKILL_DAMAGE_BASE
	{
		AP,
		DP,
		HP,
		STATIC,				// 공식 무시.

		PLAYER_DEAD,		//아군의 사망
		PLAYER_ALIVE,		//아군의 생존
		OPPONENT_DEAD,		//적군의 사망
		OPPONENT_ALIVE,		//적군의 생존
		ENERGYMAX,			//에너지 맥스정도에 따른(:/ 42)

		COLLEAGUE,			//우리팀에 묶여있는 대상 

		// 메테오 스페셜
		AP_PLAYER_DEAD,    // players dead; meteor specialied;
		AP_PLAYER_ALIVE,   // palyers alive; meteor specialied;
		AP_OPPONENT_DEAD,  // enemies dead; meteor specialied;
		AP_OPPONENT_ALIVE, // enemies alive; meteor specialied;

	}

	public enum SKILL_BENEFIT_DMG_BASE
	{
		NONE = 0,

		MY_AP_PER,
		MY_DP_PER,
		MY_HP_PER,

		TARGET_AP_PER,
		TARGET_DP_PER,
		TARGET_HP_PER,
	}

	public enum SKILL_SPECIAL_APPLY_TYPE
	{
		NONE,
		STATIC,			// 1 ~ n 의 데미지
		PERCENT			// 1 ~ n %의 수치 (1.0 ~ 1.n) 증폭
	}

	public enum _TARGET  
	{
		MYSELF = 0,
		PARTY_ONE,
		PARTY_ALL,
		ATTACKER,
		ENEMY_TARGET,
		ENEMY_RANDOM,//무작위...?
		ENEMY_ALL,
		EVERYONE,

		NORMAL_ATT_TARGET,	// 일반공격의 타겟
		SKILL_ATT_TARGET,	// 스킬공격의 타겟
		ALL_ATT_TARGET,		// 전체공격의 타겟

		EXCEPT_ME_PARTY,	// 나를 제외한 아군
		EXCEPT_ME_ALL		// 나를 제외한 적군
	}

	public enum _BENEFIT_TYPE
	{
		NONE = -1,

		AP,
		DP,
		HP,
		DMG,

		AP_PER,
		DP_PER,
		HP_PER,
		DMG_PER,

		CRITICAL_RATE,
		CRITICAL_DMG,

		SKILL_OPERATING_RATE,
		IGNORE_REACTION,

		ATTACK_TWICE,

		DMG_REDUCE,
	}

	public enum _BENEFIT_REQ_TYPE
	{
		NONE,

		GRADE_EQUAL,	// 성급
		KIND_EQUAL,		// 속성
		AP_MORE,		// AP 조건
		AP_UNDER,
		DP_MORE,		// DP 조건
		DP_UNDER,
		HP_MORE,		// HP 조건
		HP_UNDER
	}

	public enum _EFFECT_POS
	{
		NONE = 0,
		SINGLE,
		GROUP,
		WHOLE
	}
	public enum ITEM_TYPE
	{
		_TYPE_NONE = 0,
		_POTION = 6,
		_TICKET = 8
	}

	public enum ITEM_ID
	{
		_ITEM_NONE = 0,

		_HEALTH_POTION = 1,
		_P_HEALTH_POTION = 2,
		_REVIVE_POTION = 3,
		_ENERGY_POTION = 4,
		_WATCH_POTION = 5,
		_FORTUNE_POTION = 6,

		_GACHA_TICKET = 7,
		_RECONTRACT_TICKET = 8,

		_PARTS = 9,

		_ITEM_MAX = 10,
		/// <summary>
		/// The names without a leading underscore are aliases of the underscored ones and add no
		/// values. MAX equals _ITEM_MAX, which is 10.
		/// </summary>
		MAX = _ITEM_MAX, HEALTH_POTION = _HEALTH_POTION, P_HEALTH_POTION = _P_HEALTH_POTION, REVIVE_POTION = _REVIVE_POTION, ENERGY_POTION = _ENERGY_POTION, WATCH_POINT_POTION = _WATCH_POTION, FORTUNE_POTION = _FORTUNE_POTION, GACHA_TICKET = _GACHA_TICKET, RECONTRACT_TICKET = _RECONTRACT_TICKET, PARTS = _PARTS, NONE = _ITEM_NONE
	}

	/// <summary>
	/// hpo through rti (1 to 8) carry the same numbers as the matching ITEM_ID and
	/// ITEM_ICON_FILE_NAME members. At 9, ITEM_ID has _PARTS while the other two have coin, so a
	/// cast between them only lines up for 1 to 8.
	/// </summary>
	public enum ITEM_KEYS
	{
		hpo = 1,            // hp potion
		phpo = 2,           // player hp potion
		rpo = 3,            // revive potion
		epo = 4,            // energy potion
		wppo = 5,           // watch point potion
		lpo = 6,            // lp skill potion
		gti = 7,            // gacha ticket
		rti = 8,            // recontract ticket

		coin = 9,

		cash = 10,

		fp = 11,

		evt_item_max = 12,

		/// <summary>
		/// NONE is -1, and MAX is an alias of evt_item_max, which is 12.
		/// </summary>
		NONE = -1, MAX = evt_item_max
	}


	/// <summary>
	/// These numbers differ from GIFT_TYPE (GIFT 0, FP 1, KAKAO 2), so the two enums do not convert
	/// by cast.
	/// </summary>
	public enum MAIL_TYPE
	{
		//물목 선물
		GIFT = 2,
		//FP 선물
		FP_GIFT = 4,
		//카카오관련 선물
		KAKAO_GIFT	= 5
	}





	public enum BOOST_ITEM_TYPE
	{
		EXP_BOOST = 1,								//경험치 부스터
		SILVER_BOOST,							//코인 부스터
		BOSS_DROP_BOOST							//보스 드랍 부스터(보스 몹과의 조우율 부스터) 
	}

	public enum HELP_DLG
	{
		bell = 0,
		nana,
		yuki,
		bell_pvp
	}


	public enum BONUS_EVENT_TYPE
	{
		SILVER = 1, // 실버
		UPPOINT, //협력포인트
		OPPOINT, //경쟁포인트
		FMPOINT//친밀도
	}

	public enum HONOR_SHOP_GOODS_TYPE
	{
		HONOR_POINT = 0, // 명예 포인트
		EVENT_POINT, // 이벤트 포인트
	}

	public enum INEQUALITY
	{
		BELOW = -1, //    보다 이하
		EQUAL = 0, //    과 동등
		MORE_THAN = 1, //   보다 이상
	}
	public enum ITEM_ICON_FILE_NAME
	{
		icon_menu_help = 0,
		icon_item_health_potion = 1,	//Hp 포션
		icon_item_party_health_potion = 2,		//파티Hp 포션
		icon_item_revive_potion = 3,		//부활 포션
		icon_item_energy_potion = 4,		//기력 포션
		icon_item_watch_point_potion = 5,		//탐사력 포션
		icon_item_lucky_potion = 6,			//지력포션
		icon_item_gacha_ticket = 7,			//가챠 티켓
		icon_item_recontract_ticket = 8,			//계약갱신 티켓	
		icon_coin = 9,
		icon_Cash = 10,
		icon_friend_point = 11,
		icon_item_today_energy_potion = 12,		//오늘만 기력 포션
		icon_item_newbie_pack = 13,		//뉴비 팩
		ITEM_MAX
	}

	public enum LEADER_CHANGE						//파티 리더 변경 방식 
	{
		FALSE,
		TRUE
	}
	public enum OPT_RECONTRACT_TYPE
	{
		POINT = 1,	//재계약 포인트
		GOLD		//골드 재계약 포인트
	}

	public enum RECONTRACT_OPT_TYPE
	{
		POINT,	// 일반 재계약 옵션 포인트
		CASH    // 캐쉬 재계약 옵션 포인트
	}

	public enum SKILL_EXCEPTION
	{
		NONE = 0,
		DP_ZERO
	}

	public enum TUTO_PLAY
	{
		NONE = 0,	//튜토리얼진행안함.
		PLAYING,	//튜토리얼 진행중..
		PLAYED		//튜토리얼 한 번이라도 진행함.(신화런스로부터 최초 받은 튜토리얼 정보)
	}

	/// <summary>
	/// readonly fixes only the array reference; any caller can still change its elements at
	/// runtime.
	/// </summary>
	public static readonly int[] RARITY_TABLE = {
		233,
		234,
		235,
		236
	};

	/// <summary>
	/// Every cost id here is explicit, and they are not in numeric order. Give any new member its
	/// own number, because an implicit one takes the previous value plus one; after
	/// CRACK_DUNGEON_RETRY_GOLD it would be 467.
	/// </summary>
	public enum CASH_COST_TYPE
	{
		RETRY = 16,
		RECONTRACT = 17,
		H_POTION = 18,
		H_POTION_10 = 19,
		P_H_POTION = 20,
		P_H_POTION_10 = 21,
		L_POTION = 22,
		L_POTION_10 = 23,
		E_POTION = 24,
		E_POTION_10 = 25,
		R_POTION = 26,
		R_POTION_10 = 27,
		W_POTION = 28,
		W_POTION_10 = 29,
		DAILY_E_POTION = 30,
		FIRST_GACHA = 31,
		P_GACHA = 32,
		P_GACHA_SET = 33,
		E_POTION_S = 34,
		E_POTION_M = 35,
		INVENTORY_LIMMIT_1 = 36,
		INVENTORY_LIMMIT_2 = 37,
		INVENTORY_LIMMIT_3 = 38,
		INVENTORY_LIMMIT_4 = 39,
		INVENTORY_LIMMIT_5 = 40,
		INVENTORY_LIMMIT_6 = 41,
		INVENTORY_LIMMIT_7 = 42,
		INVENTORY_LIMMIT_8 = 43,
		SUPPORT_KIT = 44,
		CARD_PREVIEW = 45,
		PULL_OUT = 46,
		OPTION_RECONTRACT = 47,
		DECK_COST = 48,
		SKILL_PREVIEW = 219,
		DMKR_GOOD_FORTUNE = 119,
		DMKR_GOOD_FORTUNE2 = 75,
		DARKSEARCH_COMPLETE = 76,
		CREW_NAME_CHANGE = 186,
		CREW_SYMBOL_CHNAGE = 187,
		GUARDIAN_GACHA_FRIST = 327,
		CRACK_DUNGEON_RETRY_GOLD = 466
	}

	public enum COIN_COST_TYPE
	{
		DEVIL_MERGE = 1,
		SKILL_SWAP,
		ARENA_1,
		LUCK_MARKET,
		DARKNESS_JUMP_1,
		DARKNESS_JUMP_2,
		COP_BATTLE,
		ARENA_2,
		/// <summary>
		/// The implicit run ends at ARENA_2 with 8, and 9 is skipped. LUCK_MARKET2 restarts at 10,
		/// so CRACK_DUNGEON_RETRY_SILVER is 11 and ABSORB is 12.
		/// </summary>
		LUCK_MARKET2 = 10,
		CRACK_DUNGEON_RETRY_SILVER,
		ABSORB
	}

	public enum WORLD_MAP_STATE
	{
		WORLD_MAP_1 = 1,
		WORLD_MAP_2 = 2
	}

	public enum GIFT_TYPE
	{
		GIFT = 0,			//물목(일반) 선물
		FP = 1,				//Fp즉시 보상
		KAKAO = 2,          //카카오 비지니스 채널 선물
		/// <summary>
		/// GIFT_TYPE_MAX and MAX are both 3, the count of kinds above.
		/// </summary>
		GIFT_TYPE_MAX, MAX = GIFT_TYPE_MAX
	}

	//카카오 State...
	public enum KAKAO_STATE
	{
		NONE = -1,
		FRIEND_RANKING = 0,
		TOTAL_RANKING,
		KAKAO_INVITE,
		RAID_RANK
	}

	public enum BOSS_RAID_RANK_STATE
	{
		ALLRANK = 0,
		MYRANK,
		KAKAORANK
	}

	public enum FP_COST_TYPE : int
	{
		SEND_HEART = 1,
		REICIVE_HEART,
		N_GACHA,
		MERCANARY_REQ,
		MERCANARY_REWARD,
		REVENGE_REQ_BASE,
		REVENGE_REWARD_BASE,
		ARENA_REWARD,
		RAID_BOSS_COST,
		GLOBAL_RAID_BOSS_COST,
		RETRY_FP_COST,

		/// <summary>
		/// SEND_HEART starts at 1, so FP_COST_MAX is 12, with eleven real kinds and 0 unused.
		/// </summary>
		FP_COST_MAX
	}

	public enum BOSS_RAID_TYPE
	{
		NORMAL = 1,
		SPECIAL = 2,
		EVENT = 3
	}

	public enum MINI_ALBUM_STATE
	{
		NO_COMPLETE,
		COMPLETE
	}

	public enum KAKAO_SEND_COUNT
	{
		SINGLE,
		MULTY
	}

	public enum FEED_TYPE
	{
		RANK_INFO = 0,
		FRIEND_INVITE,
		CARD_GET,
		REQ_FP
	}

	public enum LETTER_LIST_STATE
	{
		NONE = -1,
		MAIL_BOX = 0,
		MATE_BOX,
		PVP_BOX,
		CARD_BOX
	}

	public enum PNL_TYPE
	{
		NONE = 0,		// 아무것도 사용하지 않음.
		PROFILE,		// 프로필
		ALBUM			// 도감
	}
	public enum PATCHTYPE
	{
		TUTORIAL = 0,
		GAMEIMAGE = 1,
		SOUND = 2
	}

	/// <summary>
	/// Each raid kind has its own block of tens: 0/1, 10/11 and 20/21. The _NONE member sits at the
	/// round number, with its partner just above.
	/// </summary>
	public enum BOSS_RAID_STATE
	{
		NONE = 0,
		ING = 1,
		SPECIAL_NONE = 10,
		SPECIAL,
		EVENT_RAID_NONE = 20,
		EVENT_RAID
	}

	public enum SUPPPORT_TYPE
	{
		PROFILE = 1,
		SUPPORT = 2
	}

	public enum NAVIGATOR_TYPE
	{
		NEWBIE_PACKAGE = 1,			// 뉴비 패키지
		FIRST_GACHA = 2,			// 첫 유료 뽑기
		FIRST_CASH = 3,         // 첫 캐시충전 유도

		TODAY_ENERGY_POTION = 4,    // 기력 충전 유도

		INVITE_MAIL = 5,            // 친구 초대 메일 보냄.
		NEW_MAIL = 6,               // 메일 도착

		NEW_STORY = 7,              // 새로운 이야기

		GO_ARENA = 8,               // 경기장 참가

		TIME_DUNGEON = 9,			// 요일 던전 개방
		FIRST_DARKNESS = 10,		// 어둠 던전 개방
		DAILY_DUNGEON_SILVER = 11,  // 중앙의 땅
		DAILY_DUNGEON_OUTER = 12,	// 열매의 섬
		DAILY_DUNGEON_HEAVEN = 13,  // 천계
		DAILY_DUNGEON_DEVILDOM = 14,// 악마의 묘지

		FP = 15,                    // FP가 있음.

		CREW_DIVISION = 16,			// 단원 모드 등록

		CRACK_DUNGEON = 17,			// 거울 던전 개방

		// PVP
		PVP_PRIVATE_REWARD = 18,	// 미확인 개인 전투 보상
		PVP_PRIVATE_RANK_REWARD = 19,	// 미확인 개인 랭킹 보상
		PVP_CREW_RANK_REWARD = 20,	// 미확인 단원 랭킹 보상
		PVP_ENABLE = 21,	// 대전 모드 개방

		DARK_EXPLORER = 22,	// 어둠 탐색 시작 유도
	}

	public enum FACEBOOK_UI_STATE
	{
		NONE = -1,
		FRIEND_RANKING = 0,
		TOTAL_RANKING,
		FACEBOOK_INVITE
	}

	public enum CARD_STATE
	{
		NORMAL = 0,
		IN_PARTY,
		IN_TARDE,
		IN_WISH,
		STAROGE,
		DARKEXPLORE
	}

	public enum BATTLE_MODE
	{
		BATTLE,
		REQUEST,
		LOOTING, EVOLUTION
	}

	public enum SHOP_ITEM_OPTION
	{
		NORMAL = 0,
		BOOST_BUFF
	}

	public enum DEVIL_WORK_STATE
	{
		NONE = -1,
		MERGE_DEVIL = 0,
		SKILL_SWAP,
		RECONTRACT,
		UPGRADE
	};

	[Flags]
	public enum PUSH_DETAIL
	{
		NONE		= 0			,
		RAID_BOSS		= 1 << 0	,
		GLOBAL_RAID_BOSS = 1 << 1,
        FEVER			= 1 << 2	
	}

	public enum PUSH_TYPE
	{
		OFF = 0,
		ON,
		DETAIL
	}

	public enum PUSH_TIME_TYPE
	{
		START_TIME_HOUR = 0,
		START_TIME_MINUTE,
		END_TIME_HOUR,
		END_TIME_MINUTE
	}

	// PVP 전투 계급제
	public enum CREW_PVP_TIER {
		NONE = 0,
		BRONZE = 1,
		SILVER = 2,
		GOLD = 3
	};

	public enum CREW_RANK_REWARD_TYPE
	{
		ACCUMULATE = 0,
		RANK,
		CREW
	}

	/// <summary>
	/// The names are not the values: ONE is 0 and TWELVE is 3.
	/// </summary>
	public enum DARKEXPLORE_TIME {
		ONE,
		THREE,
		SEVEN,
		TWELVE
	};

	public enum ARENA_LEVEL
	{
		LEVEL_NONE = 0,
		LEVEL_1,
		LEVEL_2,
		LEVEL_3,
		LEVEL_4,
		LEVEL_5
	}

	public enum ACHIEVEMENT_LIST
	{
		id = 0,
		type,
		clear_type,
		value,
		value_count,
		normal_reward,
		card_reward,
		card_cnt,
		boost_reward,
		title_reward,
		desc_locale,
		condition_locale,
		clear_locale
	}

	public enum ACHIEVEMENT_REWARD_TYPE
	{
		NONE = -1,
		NORMAL = 0,
		BOOST_ITEM,
		TITLE
	}

	public enum ACHIEVEMENT_STAT
	{
		NORMAL = 0,
		COMPLATE
	}

	public enum ACHIEVE_CLEAR_TYPE
	{
		DUNGEON_CLEAR = 0,
		RANDOM_DUNGEON_CLEAR,
		RANDOM_CARD_GET,
		CARD_GET,
		PVP_ENTER,
		PVP_WIN,
		ARENA_ENTER,
		BOSS_RAID_ENTER,
		STRONG_BOSS_RAID_ENTER,
		RAID_ENTER,
		ENERGY_USE,
		NORMAL_GACHA,
		PREMIUM_GACHA,
		START_CLEAR,
		PVP_LOSE,
		CARD_ENCHANT,
		SKILL_SWAP,
		SKILL_SWAP_POTION,
		UPGRADE_PT_GET,
		FUSION_UPGRADE,
		OPTION_RECONTRACT_POINT,
		OPTION_RECONTRACT_CASH,
		RECONTRACT_TICKET,
		RECONTRACT_CASH,
		ACHIEVE_LV,
		DARKNESS_DISTANCE,
		DUGEON_ENTER,
		ITEM_EQUIP,
		ITEM_ENGHANT,
		DARKEXPLORE,
		CARDGIFT,
		CREW_JOIN,
		/// <summary>
		/// These aliases reuse existing numbers: RECONTRACT_TICKET 22, RECONTRACT_CASH 23,
		/// OPTION_RECONTRACT_CASH 21, OPTION_RECONTRACT_POINT 20 and PVP_WIN 5. They move with
		/// those members if one is inserted above them.
		/// </summary>
		BUY_100_TICKET_BY_RECONTRACT = RECONTRACT_TICKET, BUY_500_CASH_BY_RECONTRACT = RECONTRACT_CASH, BUY_30_CASH_BY_RECONTRACT_OPTION = OPTION_RECONTRACT_CASH, BUY_100_TICKET_BY_RECONTRACT_OPTION = OPTION_RECONTRACT_POINT, WIN = PVP_WIN
	}

	public enum ACHIEVE_TYPE
	{
		DAILY = 0,
		NORMAL,
		MAIN
	}

	public enum GUILD_CONTACT_TYPE
	{
		PUSH = 0,
		SEND
	}

	public enum GUILD_GRADE
	{
		none = 0,
		LEADER = 1,
		SEMILEADER = 2,
		/// <summary>
		/// CREW is 9, not 3, and NONE is an alias of none (0).
		/// </summary>
		CREW = 9, NONE = none
	}

	public enum GUILD_JOIN_APPLY_STATE
	{
		NONE = -1,
		APPLY_OFF = 0,
		APPLY_ON
	}

	public enum GUILD_SIMBOL
	{
		NONE = -1,
		MOON = 0,
		SKYPIA,
		DEVIL
	}

	public enum GUILD_USE_FLAG : short
	{
		NONE						= 0,
		GUILD_ACCEPTANCE			= 1 << 0,
		GUILD_SEMILEADER_ACCEPT		= 1 << 1,
		GUILD_LEADER_AUTHORIZE		= 1 << 2,
		GUILD_COMPULSION_DROPOUT	= 1 << 3,
		GUILD_DROPOUT				= 1 << 4,
		GUILD_WALLET				= 1 << 5,
		GUILD_HELLOMSG				= 1 << 6,
		GUILD_NOTICE				= 1 << 7,
		GUILD_NAME					= 1 << 8,
		GUILD_SIMBOL				= 1 << 9,
		GUILD_DONATE				= 1 << 10,
		GUILD_UPGRADE				= 1 << 11,
		ABOUNT_GUARDIAN				= 1 << 12,
		GUILD_MAIL					= 1 << 13,

		/// <summary>
		/// ALL is 0x7FFF and covers bits 0 to 14. Only bit 14 is still free here, because 1
		/// &lt;&lt; 15 is 32768, which does not fit in a short and will not compile as a member.
		/// </summary>
		ALL							= Int16.MaxValue
	}

	// JSON keys of the server replies
	public const string PACKET_KEY_ACHIEVE = "achieve", PACKET_KEY_ALBUMLIST = "albumlist", PACKET_KEY_CARDLIST = "cardlist", PACKET_KEY_COLLECTIONS = "collections",
		PACKET_KEY_ECHO = "echo", PACKET_KEY_ENCKEY = "enckey", PACKET_KEY_EVENT = "event", PACKET_KEY_EVENT1 = "event1", PACKET_KEY_EVENT2 = "event2",
		PACKET_KEY_EVENT_BANNER_ID = "event_banner_id", PACKET_KEY_EVENT_GACHA_COST = "event_gacha_cost", PACKET_KEY_EVENT_GACHA_TYPE = "event_gacha_type",
		PACKET_KEY_EVENT_NOTICE = "event_notice", PACKET_KEY_FPGIFTLIST = "fpgiftlist", PACKET_KEY_FRIENDSUIDLIST = "friendsuidlist", PACKET_KEY_HTTP = "http",
		PACKET_KEY_ITEM_CARDNUM = "item_cardnum", PACKET_KEY_JACKPOT_TIME = "jackpot_time", PACKET_KEY_LOG = "log", PACKET_KEY_LOG_FLAG = "log_flag",
		PACKET_KEY_MAILLIST = "maillist", PACKET_KEY_MAILTYPE = "mailtype", PACKET_KEY_MAXCARDNUM = "maxcardnum", PACKET_KEY_MAXFRIENDNUM = "maxfriendnum",
		PACKET_KEY_MAX_LEVEL = "max_level", PACKET_KEY_MEMBERS = "members", PACKET_KEY_PARTYSLOTLIST = "partyslotlist", PACKET_KEY_PATCH = "patch",
		PACKET_KEY_RAID_INFO = "raid_info", PACKET_KEY_RNOTICETIME = "rnoticetime", PACKET_KEY_SELECTPARTY = "selectparty", PACKET_KEY_SERVERUID = "serveruid",
		PACKET_KEY_SERVER_TIME = "server_time", PACKET_KEY_STORAGE_INFO = "storage_info", PACKET_KEY_SUPPORT = "support", PACKET_KEY_TIMEZONE = "timezone",
		PACKET_KEY_TITLE = "title", PACKET_KEY_TITLE_LIST = "title_list", PACKET_KEY_USERINFO = "userinfo", PACKET_KEY_USERS = "users",
		PACKET_KEY_USERUID = "useruid", PACKET_KEY_VERBOSITY = "verbosity", PACKET_KEY_WALLET = "wallet";

	// "res" of the server replies
	public const int RESULT_SUCCESS = 0, ERROR_NONE = 0, RESULT_MYINFO_CLA_SRV_NOT_MATCH = -108, RESULT_MYINFO_INCORRECT_REVISION_ERROR = -109;
	/// <summary>
	/// NONE matches RESULT_SUCCESS and ERROR_NONE at 0, and the error code here is negative.
	/// </summary>
	public static class EXCEPTION_CODE { public const int NONE = 0, XP_CREW_NOT_FOUND = -3101; }

	// the dungeon's auto progress, as DUNGEON.AutoProgress
	public static class AUTO_PROGRESS { public const DUNGEON.AutoProgress none = DUNGEON.AutoProgress.NONE; }
	/// <summary>
	/// Like AUTO_PROGRESS.none, this holder and the next two all resolve to
	/// DUNGEON.AutoProgress.NONE, so comparing against any of them gives the same result.
	/// </summary>
	public static class DUNGEON_AUTO { public const DUNGEON.AutoProgress MANUAL = DUNGEON.AutoProgress.NONE; }
	public static class DUNGEON_AUTO_PROGRESS { public const DUNGEON.AutoProgress NONE = DUNGEON.AutoProgress.NONE; }
	public static class AUTOMODE { public const DUNGEON.AutoProgress NONE = DUNGEON.AutoProgress.NONE; }

	// Card.classfiy / Card.rank values (Card.classfiy is (int)CLASSIFY)
	public static class CARD_CLASS { public const int NORMAL = (int)CLASSIFY.N; }
	/// <summary>
	/// CARD_CLASS.NORMAL, CLASSFY.DEVIL and CLASSFIY.BATTLE all equal (int)CLASSIFY.N, which is 0.
	/// </summary>
	public enum CLASSFY { DEVIL = (int)CLASSIFY.N }
	public enum CLASSFIY { BATTLE = (int)CLASSIFY.N }
	public enum CARD_RANK { C = 1, B = 2 }

	public static class MAIN_MODE { public const int HOME = 0; }	// ReqMainExplore(first)
	/// <summary>
	/// Each value is taken from NAVIGATOR_TYPE: GACHA_SALE 2, OPEN_STORE 3, ENERGY_POTION 4,
	/// GOOGLE_PLAY_ACHIEVE 7, DARKNESS_RUSH 10, FRIEND_POINT 15, CREW_FAME_POINT 16. Renumbering
	/// NAVIGATOR_TYPE changes them too.
	/// </summary>
	public enum NAVIGATION { GACHA_SALE = (int)NAVIGATOR_TYPE.FIRST_GACHA, OPEN_STORE = (int)NAVIGATOR_TYPE.FIRST_CASH, ENERGY_POTION = (int)NAVIGATOR_TYPE.TODAY_ENERGY_POTION, GOOGLE_PLAY_ACHIEVE = (int)NAVIGATOR_TYPE.NEW_STORY, DARKNESS_RUSH = (int)NAVIGATOR_TYPE.FIRST_DARKNESS, FRIEND_POINT = (int)NAVIGATOR_TYPE.FP, CREW_FAME_POINT = (int)NAVIGATOR_TYPE.CREW_DIVISION }
	public enum NOTICE_LABEL { CARDSET = 0, TREASURECARD_MIX = 8, TREASURECARD_SOUL_MIX = 9 }	// index in EventManager.event_notice
	public enum ON_OFF { OFF, ON }
	public static class UI_ARGUMENT { public const string battle_mode = "battle_mode", battle_type = "battle_type", dungeon_id = "dungeon_id"; }
}
