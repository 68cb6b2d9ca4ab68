/*
 * Runs the explore screen, where the player picks an area on a scrollable world map and starts a
 * dungeon run by sending an entry request through App.lp. Awake reads the world id from the scene
 * context and builds the UI; ChangeWorldMap then chooses the active map, rebuilds the area
 * positions and refreshes every area button. Tapping an area leads to one of three overlays: a
 * scrollable dungeon list, a darkness panel for area 10000, or an event panel for area 100000.
 * Each entry path runs its checks in a fixed order and opens a dialog at the first failure. Those
 * checks are daily admission limit, energy, currency, card capacity and OP. World changes play a
 * gate effect before swapping maps.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class ScExplore : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Current world, taken from the scene context's "world_id" in Awake and changed by
	/// ChangeWorldMapEffect; it decides which map, buttons and position rows are used.
	/// </summary>
	private Def.WORLD_MAP_STATE m_world_map_state;

	/// <summary>
	/// Indexed by the int value of App.conf.country_code, so it needs one entry for each country
	/// code that can occur; only one entry points at the _chn panel.
	/// </summary>
	private string[] world_map_path = new string[] { "pnl_mid/pnl_world_map" ,
													 "pnl_mid/pnl_world_map" ,
													 "pnl_mid/pnl_world_map" ,
													 "pnl_mid/pnl_world_map" ,
													 "pnl_mid/pnl_world_map_chn",
													 "pnl_mid/pnl_world_map" };	// set world map prefab path by region

	/// <summary>
	/// CheckEnterDungeon returns at once while this is true, which keeps a second entry request
	/// from going out; code in this class only reads it.
	/// </summary>
	public bool ent_dungeon = false;
	/// <summary>
	/// Set by EnterDungeon to the list item that was just requested, before the entry request is
	/// sent.
	/// </summary>
	public ItmDungeon ent_info;

	EUIImageButton btn_back;
	EUIImageButton btn_record_contest;

	EUIImageButton btn_crew_raid;

	UISlider 		pgb_crew_raid;
	UISprite        spr_crew_raid_btn;
	UIButtonMessage btn_crack_dungeon_reward_card;

	/// <summary>
	/// Dungeon list for the selected area; a non-zero Count is what IsShowingDungeonList treats as
	/// the list being open.
	/// </summary>
	NScrollList scroll_list;
	/// <summary>
	/// Local position that a selected area button is scaled toward, read once from the
	/// go_button_pos marker.
	/// </summary>
	Vector3 m_go_button_pos;

	private GoWorldMap m_world_map;
	private GoWorldMap m_world_map_1;
	private GoWorldMap m_world_map_2;
	private GoWorldMap m_world_map_other;

	/// <summary>
	/// Area id to map position for the current world only; InitDunList rebuilds it, and every area
	/// button loop and camera move reads from it.
	/// </summary>
	private Dictionary<int, Vector3> m_dun_list = new Dictionary<int, Vector3>();
	/// <summary>
	/// Boost icons created by InvaildateBoostItemIcon; kept so ResetBoostItemList can destroy them
	/// before laying them out again.
	/// </summary>
	private List<GameObject> buff_list = new List<GameObject> ();

	/// <summary>
	/// Touch collider created by InitPnlMid; it is switched on while a list or info panel is open
	/// and off when the panel closes.
	/// </summary>
	private GameObject m_touch;
	private GameObject grp_icon;
	private GameObject grp_buff;
	private GameObject grp_crew_raid;

	GameObject grp_tip;
	UILabel lbl_tip;

	Area area;

	UILabel m_lbl_dungeon_title;
	UILabel m_lbl_dungeon_history;
	UISprite spr_dungeon_title_down_bg;
	UISprite spr_text_box;

	private string m_world_map_1_path;
	private string m_world_map_2_path;

	private UIPanel m_pnl_darkness;
	private EUIImageButton m_btn_darkness;
	private UILabel m_lbl_darkness_title;
	private UILabel m_lbl_darkness_history;
	private UILabel m_lbl_darkness_cost;
	private UILabel m_lbl_darkness_record;
	private UILabel m_lbl_darkness_relay;
	private UILabel m_lbl_darkness_relay_cost;
	/// <summary>
	/// Open state of the darkness panel; OnBtnBack, OnBtnDungeon and OnBtnRecordContest read it so
	/// that only one overlay is handled at a time.
	/// </summary>
	private bool is_darkness_info = false;

	/// <summary>
	/// Open state of the event panel, used the same way as is_darkness_info.
	/// </summary>
	private bool is_event_panel;
	private UIPanel m_pnl_event_dungeon;
	private EUIImageButton m_btn_event_dungeon;
	private EUIImageButton m_btn_continue;
	private EUIImageButton m_btn_abyss_reward;
	EUIImageButton btn_edit_party;
	private UILabel m_lbl_event_title;
	private UILabel m_lbl_event_history;
	private UILabel m_lbl_event_cost;
	private UILabel m_lbl_event_record;

	/// <summary>
	/// Set by CheckPvpEnter when the current server time falls in the crew PvP window; no code here
	/// resets it to false.
	/// </summary>
	bool is_pvp_enter = false;

	UILabel lbl_timer;

	/// <summary>
	/// Crew raid gauge as a fraction clamped to 1; OnBtnCrewRaid does nothing below 1.
	/// </summary>
	private float m_fperEnerge;
	private Def.BATTLE_TYPE losetype;

	/// <summary>
	/// The order matters: InitComponent assigns the world maps, the area data and the touch
	/// collider that later calls use.
	/// </summary>
	void Awake()
	{
		Dictionary<string, object> ctx = App.sm.PeekCTX();
		m_world_map_state = (Def.WORLD_MAP_STATE)(int)ctx["world_id"];
		App.my.dungeon = null;
		App.my.root_of_darkness = 0;

		InitComponent();

		IninComponent_Darkness();
		// Run again after InitComponent's own refresh through ChangeWorldMap, so the buttons are
		// refreshed twice on entry.
		InvalidateScrDungeonMapMinLevel();
		InvaildateBoostItemIcon ();

		App.sound.Play("bg_lobby");
		App.my.InvalidateInfoPanel();
		CheckFlag2JpnVersion();
		SetCrewRaidBtn();
	}

	/// <summary>
	/// The list is hidden here, after Awake has built it.
	/// </summary>
	void Start()
	{
		App.hom.Hide(scroll_list.gameObject);

		// The button paths are built from both map paths, so the objects under both world maps
		// must exist even though only one of them is shown.
		GameObject dungeon_btn_1 = this.GetGobj(m_world_map_1_path + "/grp_world_map/grp_btn_dungeon");
		GameObject dungeon_btn_2 = this.GetGobj(m_world_map_2_path + "/grp_world_map/grp_btn_dungeon");

		// Check BG Fill bug --
		foreach(Transform child in dungeon_btn_1.transform)
		{
			// MarkAsChanged forces each area button's background sprite to be rebuilt.
			UISlicedSprite sp_bg=child.gameObject.FGetComp<UISlicedSprite>("spr_bg");
			sp_bg.MarkAsChanged();
		}

		foreach(Transform child in dungeon_btn_2.transform)
		{
			UISlicedSprite sp_bg=child.gameObject.FGetComp<UISlicedSprite>("spr_bg");
			sp_bg.MarkAsChanged();
		}

		// -- Check BG Fill bug

		Dictionary<string, object> ctx = App.sm.PeekCTX();
		// A lose type left in the context by a lost battle picks the help dialog; ShowLoseHelpDlg
		// also starts the tutorial check.
		losetype = (Def.BATTLE_TYPE)(int)ctx["losetype"];
		ShowLoseHelpDlg();

		// The flag is cleared before the darkness panel opens, so it only takes effect once.
		if (App.kakao.is_kakao_special == true) {
			App.kakao.is_kakao_special = false;
			OnBtnRecordContest ();
		}
	}

	/// <summary>
	/// For two locales the area 9 button is hidden unless the server's ORPVIEW control flag is set.
	/// </summary>
	private void CheckFlag2JpnVersion()
	{
		if (App.conf.country_code == Conf.LOCALE_COUNTRY.Japan ||
			App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan) {
				//Invisible	
				if( !App.sv.CheckControlFlag(Def.CONTROL_FLAG.ORPVIEW))
					this.GetGobj (m_world_map_1_path + "/grp_world_map/grp_btn_dungeon/btn_dungeon_9").SetActiveR (false);
		}
	}

	/// <summary>
	/// The three checks run in order and stop at the first match; any match offers a move to the
	/// main screen, and confirming it calls TutorialStart.
	/// </summary>
	void TutorialCheck() {
		if (MergeTutorial () || ArenaTutorial () || SkillSwapTutorial()) {
			App.mdm.Confirm(
				App.db.GetLocale(LOCALE_DB.UI_LOCALE.MOVE_MAIN_FOR_TUTORIAL),
				this.gameObject,
				"TutorialStart"
			);
			return;
		}

	}

	/// <summary>
	/// True from level 5 onward until story request 10001 is cleared; the arena and skill swap
	/// checks below work the same way with levels 10 and 15.
	/// </summary>
	bool MergeTutorial() {
		return App.my.user_info.Get_lvl () >= 5 && ! App.my.story_info.IsClearRequest (10001);
	}

	bool ArenaTutorial() {
		return App.my.user_info.Get_lvl () >= 10 && ! App.my.story_info.IsClearRequest (10002);
	}

	bool SkillSwapTutorial() {
		return App.my.user_info.Get_lvl () >= 15 && ! App.my.story_info.IsClearRequest (10003);
	}

	void TutorialStart() {
		App.lp.ReqMainExplore (0);
	}

	/// <summary>
	/// Builds the fixed UI once. ChangeWorldMap runs partway through, and everything after it
	/// relies on the area data and the touch collider that it sets up.
	/// </summary>
	void InitComponent()
	{
		// The primary map path depends on locale; world 2 always uses the same path.
		m_world_map_1_path = world_map_path [(int)App.conf.country_code];
		m_world_map_2_path = "pnl_mid/pnl_world_map_2";

		this.AddEvent(btn_back, this, "pnl_bottom/grp_button/btn_back", "OnBtnBack");
		this.AddEvent(btn_record_contest, this, "pnl_bottom/grp_button/btn_record_contest", "OnBtnRecordContest");
		this.AddEvent(btn_edit_party, this, "pnl_bottom/grp_button/btn_edit_party", "OnBtnEditParty");
		this.AddEvent(btn_crew_raid, this, "pnl_bottom/grp_button/btn_crew_raid", "OnBtnCrewRaid");

		pgb_crew_raid = this.FGetComp<UISlider> ("pnl_bottom/grp_button/btn_crew_raid/pgb_crew_raid");
		spr_crew_raid_btn = this.FGetComp<UISprite> ("pnl_bottom/grp_button/btn_crew_raid/spr_bg");
		grp_crew_raid = this.GetGobj ("pnl_bottom/grp_button/btn_crew_raid/grp_crew_raid_neon");

		// The locale decides which of the two world-1 panels is the active world 1; the other
		// stays hidden for the whole session.
		if(App.conf.country_code != Conf.LOCALE_COUNTRY.China)
		{
			m_world_map_1 = this.FGetComp<GoWorldMap>("pnl_mid/pnl_world_map");
			m_world_map_other = this.FGetComp<GoWorldMap>("pnl_mid/pnl_world_map_chn");
		}
		else
		{
			m_world_map_1 = this.FGetComp<GoWorldMap>("pnl_mid/pnl_world_map_chn");
			m_world_map_other = this.FGetComp<GoWorldMap>("pnl_mid/pnl_world_map");
		}

		m_world_map_2 = this.FGetComp<GoWorldMap> ("pnl_mid/pnl_world_map_2");

		// All maps are hidden first so that ChangeWorldMap, which sets m_world_map, leaves just
		// the chosen one shown.
		m_world_map_1.SetActiveR(false);
		m_world_map_2.SetActiveR(false);
		m_world_map_other.SetActiveR(false);

		ChangeWorldMap ();

		m_world_map.SetActiveR(true);

		// Moving the list group to z -15 puts it in front of the map.
		Transform trans_grp_dun_list = transform.FindChild("pnl_mid/grp_dungeon_list");
		Vector3 pos = trans_grp_dun_list.localPosition;
		pos.z = -15f;
		trans_grp_dun_list.localPosition = pos;

		scroll_list = this.FGetComp<NScrollList>("pnl_mid/grp_dungeon_list");
		// The list starts with one slot template and is hidden again in Start until an area is
		// tapped.
		scroll_list.Init(App.prefab.LoadPrefab("ScrollList/itm_dungeon"), 1 ,false);
		scroll_list.gameObject.SetActiveR(true);

		lbl_timer = this.FGetComp<UILabel>("pnl_mid/grp_today/lbl_timer");

		m_go_button_pos = transform.FindChild("pnl_mid/go_button_pos").localPosition;

		m_lbl_dungeon_title = this.FGetComp<UILabel> ("pnl_mid/grp_dungeon_list/grp_dungeon_info/lbl_dungeon_title_down");
		m_lbl_dungeon_history = this.FGetComp<UILabel> ("pnl_mid/grp_dungeon_list/grp_dungeon_info/lbl_dungeon_history");
		m_lbl_dungeon_title.SetActiveR (false);

		m_lbl_dungeon_history.SetActiveR (false);
		spr_dungeon_title_down_bg = this.FGetComp<UISprite> ("pnl_mid/grp_dungeon_list/grp_dungeon_info/spr_dungeon_title_down_bg");
		spr_text_box = this.FGetComp<UISprite> ("pnl_mid/grp_dungeon_list/grp_dungeon_info/spr_text_box");

		spr_dungeon_title_down_bg.SetActiveR (false);
		spr_text_box.SetActiveR (false);

		// The crack reward card calls CrackDunReward when tapped; ShowDungeonDesc shows it only
		// for area 15.
		btn_crack_dungeon_reward_card = this.FGetComp<UIButtonMessage> ("pnl_mid/grp_dungeon_list/spr_crack_dungeon_reward");
		btn_crack_dungeon_reward_card.target = this.gameObject;
		btn_crack_dungeon_reward_card.functionName = "CrackDunReward";
		btn_crack_dungeon_reward_card.SetActiveR (false);

		// The event panel is built only when the event is running in single-dungeon mode;
		// otherwise m_pnl_event_dungeon stays unset.
		if(App.em.Is_Dun_Event() && App.em.Is_Single_Dun()) {
			InitComponent_event_dungeon();
		}

		//월드 2
		if(!App.sv.CheckControlFlag(Def.CONTROL_FLAG.WORLD_2))
		{
			// Without the WORLD_2 control flag the button for switching worlds is hidden.
			GameObject grp_new_area = this.GetGobj ("pnl_mid/grp_new_area");
			grp_new_area.SetActiveR(false);
		}

		//이벤트 코인뷰
		if(App.em.Is_EventCoinView())
		{
			UIPanel		grp_event_coin		= this.FGetComp<UIPanel>("pnl_mid/grp_dungeon_list/grp_event");
			grp_event_coin.SetActiveR(true);

			UISprite	spr_icon_event_coin	= this.FGetComp<UISprite>("pnl_mid/grp_dungeon_list/grp_event/spr_icon_event");
			UILabel		lbl_now				= this.FGetComp<UILabel>("pnl_mid/grp_dungeon_list/grp_event/lbl_now");
			UILabel		lbl_sum				= this.FGetComp<UILabel>("pnl_mid/grp_dungeon_list/grp_event/lbl_sum");

			spr_icon_event_coin.ChangeUISpriteAtlas("Gstar/event/event_assets", "icon_event");
			lbl_now.SetText(App.my.wallet_info.Get_event_coin());
			lbl_sum.SetText("/" + App.my.wallet_info.Get_event_coin_max());
		}

		//튜토리얼 툴팁
		grp_tip = this.GetGobj("pnl_mid/grp_tip");
		// The tooltip label is cached for ChangeTipLabel; the tip stays hidden until
		// DungeonOnPress shows it.
		lbl_tip = grp_tip.FGetComp<UILabel>("lbl_txt");

		App.hom.Hide(grp_tip);
	}

	void InitComponent_event_dungeon()
	{
		m_pnl_event_dungeon = this.FGetComp<UIPanel> ("pnl_mid/grp_dungeon_list_event");
		this.AddEvent(m_btn_event_dungeon, this, "pnl_mid/grp_dungeon_list_event/btn_dungeon_100000", "OnBtnEventDungeon");

		m_lbl_event_title = m_pnl_event_dungeon.FGetComp<UILabel> ("grp_dungeon_info/lbl_dungeon_title_down");
		m_lbl_event_history = m_pnl_event_dungeon.FGetComp<UILabel> ("grp_dungeon_info/lbl_dungeon_history");
		m_lbl_event_cost = m_pnl_event_dungeon.FGetComp<UILabel> ("grp_consume_cost/lbl_cost");
		m_lbl_event_record = m_pnl_event_dungeon.FGetComp<UILabel> ("grp_total_record/lbl_cost");

		UIPanel grp_event		= m_pnl_event_dungeon.GetComp<UIPanel>("grp_event");
		UILabel lbl_now			= grp_event.GetComp<UILabel>("lbl_now");
		UILabel lbl_sum			= grp_event.GetComp<UILabel>("lbl_sum");

		lbl_now.SetText(App.my.wallet_info.Get_event_coin());
		lbl_sum.SetText("/" + App.my.wallet_info.Get_event_coin_max());

		ShowEventInfoPnl (false);
	}

	/// <summary>
	/// Opening the panel enables the touch collider, zooms the map onto area 100000 and fills the
	/// labels; closing it only hides the panel.
	/// </summary>
	void ShowEventInfoPnl(bool visible) {
		is_event_panel = visible;
		m_pnl_event_dungeon.SetActiveR (is_event_panel);
		if (is_event_panel) {
			m_touch.SetActiveR (true);
			m_world_map.Scale_SelectedDungeonButton (m_go_button_pos, m_dun_list [100000]);
			Invalidate_EventPanelInfo ();
		}
	}

	/// <summary>
	/// Only the first data row of area 100000 is used; with no rows the cost and record labels keep
	/// their old text.
	/// </summary>
	void Invalidate_EventPanelInfo() {
		int id = 100000;
		m_lbl_event_title.SetText (App.db.GetLocale (LOCALE_DB.LT.AREA_LOCALE, id));                     // 타이틀 이름
		m_lbl_event_history.SetText (App.db.GetLocale (LOCALE_DB.LT.AREA_DESC_LOCALE, id));              // 미궁의 소개 문구
		List<DungeonData> area_list = area.GetData_from_AreaID(100000);
		if( area_list.Count > 0 )
		{
			DungeonData area_info = area_list[0];
			int TARGET = 0;

			m_lbl_event_cost.SetText(area_info.need_resource[TARGET]);               // 필요 사용량
			m_lbl_event_record.SetText(App.my.user_info.Get_dungeon_record());        // 내 클리어 개수
		}
	}

	bool IsShowEventInfo() {
		return is_event_panel;
	}

	/// <summary>
	/// The checks run in order: daily limit, energy, event coin (need_resource[2]), full card
	/// storage, then near-full storage. The first three are skipped when the area has no data.
	/// Example: with card_max 100, 100 owned cards is refused, while 92 owned cards (92 &gt;= 90)
	/// asks for confirmation before GoToEventDungeon runs.
	/// </summary>
	void OnBtnEventDungeon() {
		int card_max  = App.my.user_info.GetMaxOwnCardCnt();                          // 최대 소지 카드수
		int own_cards = App.my.GetCardCountWithoutTrade();                            // 카드보관소 카드수

		List<DungeonData> area_list = area.GetData_from_AreaID(100000);

		if (area_list.Count > 0) {
			DungeonData area_info = area_list [0];

			int energy		= area_info.need_resource [0];
			int coin		= area_info.need_resource [2];

			// 미궁 일일 들어가기 최대치 초과 체크
			if( area_info.limit_cnt != 0 && area_info.current_cnt >= area_info.limit_cnt )
			{
				// A limit of 0 means unlimited; otherwise reaching current_cnt equal to limit_cnt
				// blocks entry.
				string dungeon_addmition_limit = App.db.GetLocale(LOCALE_DB.UI_LOCALE.DUNGEON_ADDMITION_LIMIT);
				App.mdm.Confirm(dungeon_addmition_limit);
				return;
			}
			// 유키 체크
			if (App.my.energy_info.GetCurrEnerge () < energy) {
				App.mdm.PushComp<DlgBuyEnergy>("dlg_select_yuki", null);
				return;
			}

			if ( App.my.wallet_info.Get_event_coin() < coin ) {
				App.mdm.Confirm( App.db.GetLocale(LOCALE_DB.UI_LOCALE.GOODS_INSUFFICIENT) );
				return;
			}
		}

		// 최대 소지 카드 수 체크
		if ( own_cards >= card_max )
		{
			App.mdm.Confirm( App.db.GetLocale(LOCALE_DB.UI_LOCALE.ERROR_CARD_POSSESSION_LIMIT) );
			return;
		}

		// 최대 소지 카드 수 체크(10 장 이하 남았을 때)
		if ( own_cards >= (card_max-10) )
		{
			// The warning dialog calls GoToEventDungeon itself if the player agrees.
			App.mdm.SelectDlg( App.db.GetLocale(LOCALE_DB.UI_LOCALE.WARNING_CARD_POSSESSION_LIMIT), GoToEventDungeon );
			return;
		}

		GoToEventDungeon();
	}

	/// <summary>
	/// need_resource is read by index as energy [0], fp [1], coin [2] and op [3]. The dungeon id
	/// comes from App.fn rather than from the area id, and the log records id, area, length, world
	/// and type.
	/// </summary>
	void GoToEventDungeon() {
		List<DungeonData> area_list = area.GetData_from_AreaID(100000);

		if (area_list.Count > 0) {
			DungeonData area_info = area_list [0];

			int id			= App.fn.GetEventDungeonID ();
			int fp			= area_info.need_resource [1];
			int coin		= area_info.need_resource [2];
			int energy		= area_info.need_resource [0];
			int op			= area_info.need_resource [3];

			int area_id		= 100000;
			
			DungeonInfo  data = area.GetDungeonInfo(id);
			int length		= data.length;
			
			int type		= 0;
			
			List<System.Object> log = new List<System.Object>() { id, area_id, length, (int)this.m_world_map_state, type };

			App.lp.ReqEntDun(id, fp, coin, energy, op, log);
		}

		// Always closes the dialogs, including the card warning, even when no request was sent.
		App.mdm.PopAll();
	}

	/// <summary>
	/// Wires the darkness panel's start, continue and reward buttons and leaves the panel closed.
	/// </summary>
	void IninComponent_Darkness()
	{
		m_pnl_darkness = this.FGetComp<UIPanel> ("pnl_mid/grp_darkness");
		this.AddEvent(m_btn_darkness, this, "pnl_mid/grp_darkness/btn_start", "OnBtnDarkness");
		this.AddEvent(m_btn_continue, this, "pnl_mid/grp_darkness/btn_continue", "OnBtnContinue");
		this.AddEvent(m_btn_abyss_reward, this, "pnl_mid/grp_darkness/btn_abyss_reward", "OnBtnAbyssReward");

		m_lbl_darkness_title = m_pnl_darkness.FGetComp<UILabel> ("grp_dungeon_info/lbl_dungeon_title_down");
		m_lbl_darkness_history = m_pnl_darkness.FGetComp<UILabel> ("grp_dungeon_info/lbl_dungeon_history");
		m_lbl_darkness_cost = m_pnl_darkness.FGetComp<UILabel> ("grp_consume_cost/lbl_cost");
		m_lbl_darkness_record = m_pnl_darkness.FGetComp<UILabel> ("grp_total_record/lbl_cost");
		m_lbl_darkness_relay = m_pnl_darkness.FGetComp<UILabel> ("grp_last_record/lbl_cost");
		m_lbl_darkness_relay_cost = m_pnl_darkness.FGetComp<UILabel>("btn_continue/grp_coin/lbl_coin");

		ShowDarknessInfoPnl (false);
	}

	void OnBtnAbyssReward() {
		App.mdm.Push("dlg_darkness_cell_reward", null);
	}

	// 이전에 클리어 한 섹터에서 이어서 진행
	void OnBtnContinue() {
		// Continuing needs a saved relay point greater than zero.
		if (App.my.root_of_darkness_relay <= 0) {
			App.mdm.Confirm( App.db.GetLocale(LOCALE_DB.UI_LOCALE.CANNOT_RELAY) );
			return;
		}
		
		// The relay parameters are [premium type, premium cost], and Check_Req_Dungeon_Ent and
		// GoToDarkness read them in that order.
		var param = new List<System.Object> () { area.premium.type, area.premium.cost };
		if (Check_Req_Dungeon_Ent (param) == true) {
			GoToDarkness (param);
		}

	}

	/// <summary>
	/// Opening the panel enables the touch collider, zooms the map onto area 10000 and refreshes
	/// the labels; closing it only hides the panel.
	/// </summary>
	void ShowDarknessInfoPnl(bool visible) {
		is_darkness_info = visible;
		m_pnl_darkness.SetActiveR (is_darkness_info);
		if (is_darkness_info) {
			m_touch.SetActiveR (true);
			m_world_map.Scale_SelectedDungeonButton (m_go_button_pos, m_dun_list [10000]);
			Invalidate_darknessPanelInfo ();
		}
	}

	void OnBtnEditParty() {
		var ctx = new Dictionary<string, object>();
		ctx.Add("edit_cards", App.my.GetPartyCards());
		App.sm.PushCom<ScEditParty>("pnl_edit_party", ctx);
	}

	/// <summary>
	/// Below a full gauge the tap does nothing; with a full gauge the server control flag still has
	/// to allow crew raids.
	/// </summary>
	void OnBtnCrewRaid() {
		if (m_fperEnerge < 1.0f) return;

		if( !App.sv.CheckControlFlag(Def.CONTROL_FLAG.CREWRAID) )
		{
			App.mdm.Confirm( App.db.GetLocale(LOCALE_DB.UI_LOCALE.CANT_USING_NOW) );
			return;
		}

		App.lp.ReqCrewRaidlist ();
	}

	/// <summary>
	/// Opens the darkness panel from the bottom bar and closes an open dungeon list first, so two
	/// overlays never show at once.
	/// </summary>
	void OnBtnRecordContest() {
		if ( IsShowDarknessInfo() ) {
			App.mdm.Confirm( App.db.GetLocale(LOCALE_DB.UI_LOCALE.ALREADY_DARKNESS_PNL) );
			return;
		}
		if ( IsShowingDungeonList() ) {
			HideDungeonList();
		}
		ShowDarknessInfoPnl (true);
	}

	bool IsShowDarknessInfo() {
		return is_darkness_info;
	}

	void Invalidate_darknessPanelInfo() {
		m_lbl_darkness_title.SetText (App.db.GetLocale (LOCALE_DB.LT.AREA_LOCALE, 10000));                     // 타이틀 이름
		m_lbl_darkness_history.SetText (App.db.GetLocale (LOCALE_DB.LT.AREA_DESC_LOCALE, 10000));              // 미궁의 소개 문구
		List<DungeonData> area_list = area.GetData_from_AreaID(10000);
		if( area_list.Count > 0 )
		{
			DungeonData area_info = area_list[0];
			int TARGET = 0;

			m_lbl_darkness_cost.SetText(area_info.need_resource[TARGET]);               // 필요 사용량
			m_lbl_darkness_record.SetText(App.my.user_info.Get_dungeon_record());        // 내 클리어 개수
			m_lbl_darkness_relay.SetText(App.my.root_of_darkness_relay);
			m_lbl_darkness_relay_cost.SetText(area.premium.cost);

		}

		GameObject first_enter = this.GetGobj ("pnl_mid/grp_darkness/grp_first_enter");
		first_enter.SetActiveR (App.my.daily_event.first_darkness == 1);
	}
		

	void OnBtnDarkness() {
		if (Check_Req_Dungeon_Ent (null)) {
			GoToDarkness (null);
		}
	}

	/// <summary>
	/// A null obj means a fresh start and a [type, cost] list means a relay. The method returns
	/// true only when no dialog was opened. The card warning and the upper-floor notice open
	/// dialogs that call GoToDarkness themselves, and those cases return false so the caller does
	/// not enter twice.
	/// </summary>
	bool Check_Req_Dungeon_Ent(object obj = null) {
		int card_max  = App.my.user_info.GetMaxOwnCardCnt();                          // 최대 소지 카드수
		int own_cards = App.my.GetCardCountWithoutTrade();                            // 카드보관소 카드수

		List<DungeonData> area_list = area.GetData_from_AreaID(10000);

		if (area_list.Count > 0) {
			DungeonData area_info = area_list [0];

			// 미궁 일일 들어가기 최대치 초과 체크
			if( area_info.limit_cnt != 0 && area_info.current_cnt >= area_info.limit_cnt )
			{
				string dungeon_addmition_limit = App.db.GetLocale(LOCALE_DB.UI_LOCALE.DUNGEON_ADDMITION_LIMIT);
				App.mdm.Confirm(dungeon_addmition_limit);
				return false;
			}

			int req_energy = area_info.need_resource [0];

			// 유키 체크
			if (App.my.energy_info.GetCurrEnerge () < req_energy) {
				App.mdm.PushComp<DlgBuyEnergy>("dlg_select_yuki", null);
				return false;
			}
		}
		// The premium is the second item of the relay list and is compared with the silver coin
		// balance.
		if ( obj != null ) {
			var param = obj as List<System.Object>;
			int premium = Extensions.Get<int>(param, 1);
			if( premium > App.my.wallet_info.Get_coin() ) {
				App.mdm.Confirm( App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_SILVER) );
				return false;
			}
		}

		// 최대 소지 카드 수 체크
		if ( own_cards >= card_max )
		{
			App.mdm.Confirm( App.db.GetLocale(LOCALE_DB.UI_LOCALE.ERROR_CARD_POSSESSION_LIMIT) );
			return false;
		}

		// 최대 소지 카드 수 체크(10 장 이하 남았을 때)
		if ( own_cards >= (card_max-10) )
		{
			// The near-full warning is checked before the relay notice, so when both apply only
			// the card warning is shown.
			App.mdm.SelectDlg( App.db.GetLocale(LOCALE_DB.UI_LOCALE.WARNING_CARD_POSSESSION_LIMIT), GoToDarkness, obj );
			return false;
		}

		// 상층부 최초 진입시 알림 메시지
		if (obj == null && App.my.root_of_darkness_relay != 0) {
			// The notice for a fresh start appears only when a relay point exists, since starting
			// over is shown as a choice.
			App.mdm.SelectDlg ( App.db.GetLocale(LOCALE_DB.UI_LOCALE.DARKNESS_BEGIN_MSG), GoToDarkness, obj );
			return false;
		}
		return true;
	}

	/// <summary>
	/// The darkness area data is read by the fixed id 10000. A null obj sends a plain entry
	/// request; a relay list adds its type string and cost as extra arguments.
	/// </summary>
	void GoToDarkness(object obj) {

		List<DungeonData> area_list = area.GetData_from_AreaID(10000);

		if (area_list.Count > 0) {
			DungeonData area_info = area_list [0];

			DungeonInfo  info			= area.GetDungeonInfo(10000); // 10000 상층부
			
			int id			= 10000;
			int fp			= area_info.need_resource [1];
			int coin		= area_info.need_resource [2];
			int energy		= area_info.need_resource [0];
			int op			= area_info.need_resource [3];
			int area_id		= 10000;
			int length		= info.length;
			int type		= 0;
			
			List<System.Object> log = new List<System.Object>() { id, area_id, length, (int)this.m_world_map_state, type };
			List<System.Object> premium = obj as List<System.Object>;

			// Clears the first-entry flag, which Invalidate_darknessPanelInfo uses for the
			// first-enter badge.
			App.my.daily_event.first_darkness = 0;
			if (obj == null) {
				App.lp.ReqEntDun ( id ,fp, coin, energy, op, log);
			} else {
				App.lp.ReqEntDun_Relay ( id ,fp, coin, energy, op, log, Extensions.Get<string>(premium, 0), Extensions.Get<int>(premium, 1));
			}
			
		}
		
		// Closes the open dialogs, including the confirmation that led here.
		App.mdm.PopAll();
	}

	/// <summary>
	/// Refreshes each area button of the current world. Areas with no dungeons are hidden; the rest
	/// get level labels, a click handler and a tip. The camera then moves to the reachable area
	/// with the highest minimum level.
	/// </summary>
	void InvalidateScrDungeonMapMinLevel()
	{
		int user_level = App.my.user_info.Get_lvl ();
		int limit_level = 0;
		int area_id = 0;
		string path = null;

		//Time 미궁
		UIButtonMessage btn_time_dungeon = this.FGetComp<UIButtonMessage>("pnl_mid/grp_today");
		// The time dungeon button follows App.my.time_dungeon; Update hides it again when the
		// timer runs out.
		btn_time_dungeon.SetActiveR(App.my.time_dungeon);

		if(App.conf.country_code != Conf.LOCALE_COUNTRY.China)
		{
			UIButtonMessage btn_new_area = this.FGetComp<UIButtonMessage>("pnl_mid/grp_new_area");
			btn_new_area.AddEvent(this.gameObject, "OnBtnNewArea");
		}

		// Sets the base path for the current world; the time dungeon button opens the area 30000
		// button in world 1 and only shows a notice in world 2.
		if(m_world_map_state == Def.WORLD_MAP_STATE.WORLD_MAP_1)
		{
			path = m_world_map_1_path;
			GameObject Ultra_dungeon = this.GetGobj(m_world_map_1_path + "/grp_world_map/grp_btn_dungeon/btn_dungeon_30000");
			Ultra_dungeon.SetActiveR(App.my.time_dungeon);
			btn_time_dungeon.AddEvent(this.gameObject, "OnBtnTimeDungeon");
		}
		else if(m_world_map_state == Def.WORLD_MAP_STATE.WORLD_MAP_2)
		{
			path = m_world_map_2_path;
			btn_time_dungeon.AddEvent(this.gameObject, "OnBtnTimeDungeon2");
		}

		path += "/grp_world_map/grp_btn_dungeon/";

		// Iterates only the areas InitDunList placed on this world.
		foreach(KeyValuePair<int, Vector3> data in m_dun_list)
		{
			GameObject obj = this.GetGobj(string.Format(path + "btn_dungeon_{0}", data.Key));

			if(App.my.dungeon_admition_info.GetDunCount_InArea(data.Key) != 0)
			{
				// The leader label is filled from the context's area_leader map keyed by area id
				// as a string, and shows "-" when no leader is stored.
				GameObject occupied = this.GetGobj("pnl_mid/pnl_world_map/grp_world_map/grp_btn_dungeon/btn_dungeon_" + data.Key  + "/grp_occupied/lbl_guild_name");
				if( occupied != null  )
				{
					UILabel lbl_leader = occupied.FGetComp<UILabel>();
					lbl_leader.SetText("-");
					Dictionary<string,object> area_leader = App.sm.PeekCTX().TryGetValueEx<Dictionary<string,object>>("area_leader");
					if (area_leader.ContainsKey (data.Key.ToString ())) {
						lbl_leader.SetText(area_leader [data.Key.ToString ()]);
					}

				}




				// Both level labels show the area's minimum level; which label stays visible
				// depends on the player's level below.
				int min_level = App.my.dungeon_admition_info.GetMinLevel(data.Key);

				if(m_world_map_state == Def.WORLD_MAP_STATE.WORLD_MAP_1)
				{
					grp_icon = this.GetGobj("pnl_mid/pnl_world_map/grp_world_map/grp_btn_dungeon/btn_dungeon_" + data.Key + "/grp_icon");
				}
				else
				{
					grp_icon = this.GetGobj("pnl_mid/pnl_world_map_2/grp_world_map/grp_btn_dungeon/btn_dungeon_" + data.Key + "/grp_icon");
				}

				if(grp_icon != null)
				{
					grp_icon.SetActiveR(false);
				}

				if(m_world_map_state == Def.WORLD_MAP_STATE.WORLD_MAP_1)
				{
					grp_buff = this.GetGobj("pnl_mid/pnl_world_map/grp_world_map/grp_btn_dungeon/btn_dungeon_" + data.Key + "/grp_buff");
				}
				else
				{
					grp_buff = this.GetGobj("pnl_mid/pnl_world_map_2/grp_world_map/grp_btn_dungeon/btn_dungeon_" + data.Key + "/grp_buff");
				}

				if(grp_buff != null)
				{
					grp_buff.SetActiveR(false);
				}

				// Links the button to the map's draggable panel so that dragging on a button
				// scrolls the map.
				obj.FGetComp<UIDragPanelContents>().draggablePanel = m_world_map.FGetComp<UIDraggablePanel>();
				this.FGetComp<UILabel>(path + "btn_dungeon_" + data.Key  + "/grp_level/lbl_level").SetText(min_level.ToString());
				this.FGetComp<UILabel>(path + "btn_dungeon_" + data.Key  + "/grp_dungeon_name/lbl_level").SetText(min_level.ToString());

				// Example: user level 30 with areas at min levels 10 and 25 leaves limit_level at
				// 25 and focuses that area. Area keys of 10000 and above still raise limit_level
				// but are never picked for focus.
				if(user_level >= min_level)
				{
					if(min_level > limit_level)
					{
						limit_level = min_level;
						if(data.Key < 10000) // 어둠 미궁의 경우는 패스한다.
						{
							area_id = data.Key; // 진행가능 미궁
						}
					}

					this.GetGobj(path + "btn_dungeon_" + data.Key + "/grp_level").SetActiveR(false);
				}
				else
				{
					this.GetGobj(path + "btn_dungeon_" + data.Key + "/grp_dungeon_name").SetActiveR(false);
				}

				// AddEvent wires OnBtnDungeon to the button and returns the button it found.
				EUIImageButton eui_btn = this.AddEvent(this.FGetComp<EUIImageButton>(path + "btn_dungeon_" + data.Key), this, path + "btn_dungeon_" + data.Key, "OnBtnDungeon");

				ScExploreTip explore_tip = this.FGetComp<ScExploreTip>(path + "btn_dungeon_" + data.Key);
				explore_tip.SetTipLocale(data.Key);

				// The area 100000 button shows only while the dungeon event runs.
				if( eui_btn != null && data.Key == 100000 )
				{
					if (App.em.Is_Dun_Event()) {
						eui_btn.SetActiveR(true);
					} else {
						eui_btn.SetActiveR(false);
					}
				}
			}
			else
			{
				obj.SetActiveR(false);
			}
		}

		// These run after the loop because the loop hides every icon and buff group, and these
		// then show the ones that apply.
		OnHiddenDungeon ();
		OnBuffDungeon ();

		// Without a reachable area the camera goes to area 1, which this world's position data
		// must then include.
		if(area_id > 0)
		{
			m_world_map.move(m_dun_list[area_id]);
		}
		else
		{
			m_world_map.move(m_dun_list[1]);	//1번 마을로 카메라 이동
		}
	}

	/// <summary>
	/// Lays out boost icons from right to left starting at the dummy_buff position. Example: a
	/// start x of 200, a sprite scale of 40 and the 20 gap put the next icon at x 140.
	/// </summary>
	void InvaildateBoostItemIcon()
	{
		Vector3 position = this.FGetComp<UIPanel>( "pnl_mid/dummy_buff" ).transform.localPosition;
	
		foreach (BoostItem item in App.my.Boost_item_list) 
		{
			GameObject obj = Instantiate(App.prefab.LoadPrefab("Etc/grp_time_limited_buff")) as GameObject;
			Extensions.AddChild(gameObject, obj);
			GoBuff buff = obj.FGetComp<GoBuff> ();
			buff.init (gameObject, item);

			UISprite irm = obj.GetComponentInChildren<UISprite>();
			irm.spriteName = string.Format("time_limited_item_{0}", (int)item.boost_type); 

			obj.transform.Translate( position );

			int diff = 20;
			position.x -= irm.transform.localScale.x + diff;

			buff_list.Add(obj);

		}
	}

	/// <summary>
	/// Removes the expired item from the shared boost list and rebuilds all icons from what is
	/// left, since their positions depend on order.
	/// </summary>
	void ResetBoostItemList(BoostItem boost_item) {
			foreach (var obj in buff_list)
			{
				Destroy(obj);
			}
			buff_list.Clear();

			App.my.Boost_item_list.Remove(boost_item);
			InvaildateBoostItemIcon();
	}
		
	/// <summary>
	/// Example: 2 h 3 min 4 s remaining shows "02 : 03 : 04"; TimeSpan.Hours is the hour part only,
	/// so whole days are not shown. Once the end time passes, the label is cleared and the time
	/// dungeon buttons are hidden.
	/// </summary>
	private void Update()
	{
		if (App.my.time_dungeon) {
			
			DateTime time_end = (DateTime)App.my.time_dungeon_end_time;
			DateTime time_now = App.clock.GetSyncUtcTime();

			if (time_end.CompareTo(time_now) > 0) {
				TimeSpan span = time_end - time_now;
				lbl_timer.SetText(string.Format("{0:00} : {1:00} : {2:00}", span.Hours, span.Minutes, span.Seconds));
			} else {
				lbl_timer.SetText(string.Empty);
				UIButtonMessage btn_time_dungeon = this.FGetComp<UIButtonMessage>("pnl_mid/grp_today");
				btn_time_dungeon.SetActiveR(false);
				GameObject Ultra_dungeon = this.GetGobj(world_map_path[(int)App.conf.country_code] + "/grp_world_map/grp_btn_dungeon/btn_dungeon_30000");
				Ultra_dungeon.SetActiveR(false);
			}
		}

	}

	/// <summary>
	/// Fills the wanted panel from the daily event data; the mark panel is enabled only when the
	/// count is 0.
	/// </summary>
	void InitCompWanted() {
			int card_id = App.my.daily_event.daily_wanted_devil_id;
			int cnt = App.my.daily_event.daily_wanted_devil_cnt;

			GameObject obj = this.GetGobj("pnl_mid/pnl_wanted");

			UILabel lbl_int = this.FGetComp<UILabel>("pnl_mid/pnl_wanted/lbl_int");
			UIPanel pnl_wanted_mark = this.FGetComp<UIPanel>("pnl_mid/pnl_wanted/pnl_wanted_mark");
			UISprite dspr_card_thumbnail = this.FGetComp<UISprite>("pnl_mid/pnl_wanted/dspr_card_thumbnail");

			pnl_wanted_mark.enabled = cnt == 0;

			obj.FGetComp<UIButtonMessage> ().AddEvent

			(this.gameObject, "OnClickWanted");

			lbl_int.SetText("X" + cnt);

			AppTools.ChangeCardSpriteAtlas(dspr_card_thumbnail, card_id, Def.SPRITE_SUBSET._thumbnail_image);
	}








	/// <summary>
	/// Closes whichever overlay is open, checking in this order: dungeon list, darkness panel,
	/// event panel. When none is open it returns to the main explore screen. Closing restores the
	/// map position that OnBtnDungeon saved in my_pos.
	/// </summary>
	void OnBtnBack() {
		if ( IsShowingDungeonList() ) {
			HideDungeonList();
		} else if ( IsShowDarknessInfo() ) {
			m_touch.SetActive(false);
			m_world_map.Scale_HideDungeonList(my_pos);
			ShowDarknessInfoPnl(false);
		} else if( IsShowEventInfo() ) {
			m_touch.SetActive(false);
			m_world_map.Scale_HideDungeonList(my_pos);
			ShowEventInfoPnl(false);
		} else {
			App.lp.ReqMainExplore(0);
		}
			
	}

	/// <summary>
	/// Handles the time dungeon as a tap on the area 30000 button of the primary world-1 map.
	/// </summary>
	void OnBtnTimeDungeon()
	{
		OnBtnDungeon (this.GetGobj (world_map_path [(int)App.conf.country_code] + "/grp_world_map/grp_btn_dungeon/btn_dungeon_30000" ) );
	}

	void OnBtnTimeDungeon2()
	{
		App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.PLEASE_GO_WORLD_1));
	}

	/// <summary>
	/// Ignored while any dungeon list item exists; otherwise asks to go to the other world and
	/// calls AdmissionCheck if the player agrees.
	/// </summary>
	void OnBtnNewArea()
	{
		if((GetComponentsInChildren<ItmDungeon>()).Count() != 0)
		{
			return ;
		}
			
		switch(m_world_map_state)
		{
		case Def.WORLD_MAP_STATE.WORLD_MAP_1:
			App.mdm.SelectDlg( App.db.GetLocale(LOCALE_DB.UI_LOCALE.GO_WORLD_2), AdmissionCheck );
			break;
		case Def.WORLD_MAP_STATE.WORLD_MAP_2:
			App.mdm.SelectDlg( App.db.GetLocale(LOCALE_DB.UI_LOCALE.GO_WORLD_1), AdmissionCheck );
			break;
		}
	}

	/// <summary>
	/// Closes the choice dialog first. Players below level 60 are refused, and otherwise the
	/// dungeon list for the other world is requested.
	/// </summary>
	void AdmissionCheck()
	{
		App.mdm.Pop();

		if (App.my.user_info.Get_lvl () < 60)
		{
			App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.LV60_MORE_MOVE));
			return;
		} 

		switch(m_world_map_state)
		{
		case Def.WORLD_MAP_STATE.WORLD_MAP_1:
			App.lp.ReqDungunList((int)Def.WORLD_MAP_STATE.WORLD_MAP_2);
			break;
		case Def.WORLD_MAP_STATE.WORLD_MAP_2:
			App.lp.ReqDungunList((int)Def.WORLD_MAP_STATE.WORLD_MAP_1);
			break;
		}
	}

	/// <summary>
	/// The new world is written into the scene context as well, so a later PeekCTX reads the same
	/// world that this screen now shows.
	/// </summary>
	public void ChangeWorldMapEffect(int world_map_id)
	{
		m_world_map_state = (Def.WORLD_MAP_STATE)world_map_id;
		
		Dictionary<string, object> ctx = App.sm.PeekCTX();
		ctx["world_id"] = world_map_id;

		StartCoroutine("PlayWorldChangeEffect");
	}

	/// <summary>
	/// The gate effect's collider is 2000 by 2000 and sits in front of the map. The map swap
	/// happens after 1.2 s and the effect is destroyed 0.8 s later, 2 s in all.
	/// </summary>
	IEnumerator PlayWorldChangeEffect()
	{
		GameObject Ani_gate_obj = App.fn.ParticleInstance ("Motion/ani_gate_enter");
		Ani_gate_obj.transform.Translate (new Vector3 (0, 0, -150f));

		BoxCollider bc = Ani_gate_obj.FGetComp<BoxCollider>();
		bc.center = new Vector3 (0, 0, 1);
		bc.size = new Vector3 (2000f, 2000f, 1f);
		yield return new WaitForSeconds(1.2f);

		ChangeWorldMap ();

		yield return new WaitForSeconds(0.8f);
		Destroy(Ani_gate_obj);	
	}

	/// <summary>
	/// Expects WORLD_MAP_1 or WORLD_MAP_2; any other state leaves m_world_map unchanged. The
	/// darkness button shows only in world 1, and any state other than 1 shows the world-2 map.
	/// </summary>
	public void ChangeWorldMap()
	{
		area = App.my.dungeon_admition_info;

		GameObject btn_record_contest = this.GetGobj("pnl_bottom/grp_button/btn_record_contest");
		
		switch(m_world_map_state)
		{
		case Def.WORLD_MAP_STATE.WORLD_MAP_1:
			m_world_map = m_world_map_1;
			break;
		case Def.WORLD_MAP_STATE.WORLD_MAP_2:
			m_world_map = m_world_map_2;
			break;
		}
		
		btn_record_contest.SetActiveR(m_world_map_state == Def.WORLD_MAP_STATE.WORLD_MAP_1);
		m_world_map_1.SetActiveR(m_world_map_state == Def.WORLD_MAP_STATE.WORLD_MAP_1);
		m_world_map_2.SetActiveR(m_world_map_state != Def.WORLD_MAP_STATE.WORLD_MAP_1);


		// InitPnlMid needs the new m_world_map for its drag panel, and the button refresh needs
		// the positions from InitDunList.
		InitPnlMid ();
		InitDunList();
		
		InvalidateScrDungeonMapMinLevel();
	}

	/// <summary>
	/// Example: a button named "btn_dungeon_15" yields 15, and the map zooms to m_dun_list[15];
	/// names without the prefix are ignored.
	/// </summary>
	private void SelectedDungeonButton(GameObject obj)
	{
		string obj_name = obj.name;
		string btn = "btn_dungeon_";
		
		if( !obj_name.Contains( btn ) )
			return;
		
		int postfix = Convert.ToInt32(obj_name.Replace(btn, string.Empty));
		
		m_world_map.Scale_SelectedDungeonButton(m_go_button_pos, m_dun_list[postfix]);
	}

	/// <summary>
	/// Map position saved before zooming onto an area; each close path passes it to
	/// Scale_HideDungeonList to restore the view.
	/// </summary>
	Vector3 my_pos;

	/// <summary>
	/// Taps are ignored while any overlay is open. Otherwise the map position is saved and the map
	/// zooms in, even when the level check fails, in which case the zoom is undone at once. Area
	/// 10000 opens the darkness panel, area 100000 in single-dungeon mode opens the event panel,
	/// and any other area opens the list and its description.
	/// </summary>
	void OnBtnDungeon(GameObject obj)
	{
		if ( IsShowingDungeonList() || IsShowDarknessInfo() || IsShowEventInfo() )
		{
			return;     
		}
		my_pos = m_world_map.gameObject.transform.localPosition;
		SelectedDungeonButton(obj);
		
		string obj_name = obj.name;
		string btn = "btn_dungeon_";
		
		if( !obj_name.Contains( btn ) )
			return;
		
		// This local shadows the area field, which is why the next line uses this.area.
		int area = Convert.ToInt32(obj_name.Replace(btn, string.Empty));

		int min_level = this.area.GetMinLevel(area);
		
		if (min_level > App.my.user_info.Get_lvl())
		{
			m_world_map.Scale_HideDungeonList(my_pos);
			App.mdm.Confirm( App.db.GetLocale(LOCALE_DB.UI_LOCALE.RESULT_ENTDUN_INSUFFICIENT_LEVEL) );
		}
		else
		{

			if(  area == 10000 )
			{
				this.ShowDarknessInfoPnl (true);
			}
			else if( area==100000 && App.em.Is_Single_Dun() )
			{
				this.ShowEventInfoPnl( true );
			}
			else
			{
				this.ShowDungeonList(area);
				this.ShowDungeonDesc(area);
			}
		}
	}

	/// <summary>
	/// The crack reward card appears only for area 15, when the CRACK_DUNGEON flag is set and a
	/// reward is pending.
	/// </summary>
	private void ShowDungeonDesc(int area)
	{
		string title = App.db.GetLocale (LOCALE_DB.LT.AREA_LOCALE, area);                     // 타이틀 이름
		string history = App.db.GetLocale (LOCALE_DB.LT.AREA_DESC_LOCALE, area);              // 미궁의 소개 문구
		m_lbl_dungeon_title.SetText (title);
		m_lbl_dungeon_history.SetText (history);
		m_lbl_dungeon_title.SetActiveR (true);

		m_lbl_dungeon_history.SetActiveR (true);
		spr_dungeon_title_down_bg.SetActiveR (true);
		spr_text_box.SetActiveR (true);

		if (area == 15 && App.sv.CheckControlFlag (Def.CONTROL_FLAG.CRACK_DUNGEON) && App.my.user_info.CrackReward != 0) {
			btn_crack_dungeon_reward_card.SetActiveR (true);
		}
	}

	private bool IsShowingDungeonList()
	{
		return scroll_list.Count != 0;
	}

	/// <summary>
	/// Does nothing unless the list is open. The list is cleared here, which also makes
	/// IsShowingDungeonList false again.
	/// </summary>
	private void HideDungeonList()
	{
		if (!IsShowingDungeonList())
		{
			return;
		}
		
		m_world_map.Scale_HideDungeonList(my_pos);
		App.hom.Hide(scroll_list.gameObject);
		scroll_list.Clear();
		m_touch.SetActive(false);

		m_lbl_dungeon_title.SetActiveR (false);
		m_lbl_dungeon_history.SetActiveR (false);
		spr_dungeon_title_down_bg.SetActiveR (false);
		spr_text_box.SetActiveR (false);
		btn_crack_dungeon_reward_card.SetActiveR (false);
	}

	/// <summary>
	/// Adds one list item for each dungeon that has data, then scrolls to the last one the player's
	/// level allows. Example: four listed dungeons with min levels 10, 20, 30 and 40 and a user
	/// level of 25 give index 1. If none qualifies, FindLastIndex returns -1.
	/// </summary>
	void ShowDungeonList(int area_num)
	{
		App.hom.Show(scroll_list.gameObject);

		List<DungeonInfo> dunInfo = area.GetDungeonInfos(area_num);

		scroll_list.Clear();

		foreach (DungeonInfo info in dunInfo)
		{
			int id = info.id;
			DungeonData data = area.GetData_from_DunID(id);

			if(data != null)
			{
				scroll_list.Add().FGetComp<ItmDungeon>().Init(info, data);
			}
		}

		scroll_list.SetDragAmount(70f);
		scroll_list.AddConfirmEvt(this.gameObject, "SelectDungeonList");
		scroll_list.AddFocusEvt(this.gameObject, "OnSelectReady");
		scroll_list.standard_slot = 1;

		// Applies the same data filter as the item loop, so the found index matches the positions
		// in the scroll list.
		List<DungeonInfo> horizonCount = dunInfo.FindAll(di => area.GetData_from_DunID(di.id) != null);
		var last_index = horizonCount.FindLastIndex(di => di.min_user_level <= App.my.user_info.Get_lvl());

		scroll_list.MoveTo(last_index);

		m_touch.SetActive(true);

	}

	/// <summary>
	/// Routes a confirmed list item. A pending crack reward opens the reward screen, and crew PvP
	/// needs the time window. Other items show the reward info dialog first, except darkness-root
	/// items and single-mode event items, which go straight to CheckEnterDungeon.
	/// </summary>
	void SelectDungeonList(ItmDungeon itm)
	{
		CheckPvpEnter ();
		App.sound.Play(Def.SOUND.se_select);

		if (itm.dun_type == DUNGEON.DUN_TYPE.CRACK && App.sv.CheckControlFlag (Def.CONTROL_FLAG.CRACK_DUNGEON) && App.my.user_info.CrackReward != 0) {
			App.sm.PushCom<ScCrackDungeonReward> ("pnl_crack_dungeon_reward", null);
			return;
		}
		if (itm.dun_type == DUNGEON.DUN_TYPE.CREW_PVP) {
			if (is_pvp_enter == true) {
				App.lp.ReqCrewBattleDunInfo (itm.area_id);
			} else {
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.GUILD_PVP_NOT_TIME));
			}
		} else {
			// && binds tighter than ||, so this means: neither darkness root nor event, or an
			// event that is not in single-dungeon mode.
			if(itm.dun_type != DUNGEON.DUN_TYPE.DARK_ROOT
			   && itm.dun_type != DUNGEON.DUN_TYPE.EVENT
			   || (itm.dun_type == DUNGEON.DUN_TYPE.EVENT
			    && !App.em.Is_Single_Dun()) )
			{
				DlgDungeonRewardInfo dunNumResult = App.mdm.PushComp<DlgDungeonRewardInfo>( "dlg_dungeon_num_result" );
				dunNumResult.AddEvent( CheckEnterDungeon, itm );
				dunNumResult.UpdateData(itm);
			}
			else
			{
				CheckEnterDungeon( itm );
			}
		} 
	}

	/// <summary>
	/// Uses server local time. Example: if the hours stored at [1] and [2] were 20 and 22, entry
	/// would be open on Sunday from 20:00 to 21:59.
	/// </summary>
	public void CheckPvpEnter() {
		//point check
		DateTime dt;
		dt = App.clock.GetServerLocalTime (App.clock.GetSyncUtcTime ());
		List<object> arr = Def.CREW_OCCUPIED_PVP_TIME;
		int time_start = arr.Get<int>(1);
		int time_end = arr.Get<int> (2);

		if (dt.DayOfWeek == DayOfWeek.Sunday && time_start <= dt.Hour && time_end > dt.Hour) {
			is_pvp_enter = true;
		}
	}

	/// <summary>
	/// Passes the dungeon last picked in the list to the guild PvP entry dialog through the same
	/// dictionary.
	/// </summary>
	public void RCrewBattleEnter(Dictionary<string,object> dic) {
		ItmDungeon itm_dungeon = this.scroll_list.GetLatestSelectedItem<ItmDungeon>();
		dic["ItmDungeon"] = itm_dungeon;
		App.mdm.Push ("dlg_guild_pvp_enter", dic  );
	}

	/// <summary>
	/// Checks run in this order: level, daily limit, energy, full storage, near-full storage, OP
	/// cap. The first failure opens a dialog and stops. occupied_dungeon skips the daily limit and
	/// the near-full warning. The near-full warning goes on to CheckOptionPoint, so the OP check
	/// still runs after the player agrees.
	/// </summary>
	public void CheckEnterDungeon(object obj, bool occupied_dungeon = false)
	{
		// 중복 입력 차단
		if( ent_dungeon )
		{
			return;
		}

		ItmDungeon itm = obj as ItmDungeon;

		int card_max  = App.my.user_info.GetMaxOwnCardCnt();                          // 최대 소지 카드수
		int own_cards = App.my.GetCardCountWithoutTrade();                            // 카드보관소 카드수

		if( itm.CheckLimitedlvl(App.my.user_info.Get_lvl()) )
		{
			App.mdm.Confirm( App.db.GetLocale(LOCALE_DB.UI_LOCALE.RESULT_ENTDUN_INSUFFICIENT_LEVEL), -40f );
			return;
		}

		// 미궁 일일 들어가기 최대치 초과 체크
		if( itm.admission_cnt_limit != 0 && itm.cur_admission_cnt >= itm.admission_cnt_limit && ! occupied_dungeon) 
		{
			// Once its daily limit is reached, a crack dungeon may offer a retry dialog; without
			// the retry flag it is refused, and when no retry remains the generic limit message
			// follows.
			if(itm.dun_type == DUNGEON.DUN_TYPE.CRACK) {
				if(! App.sv.CheckControlFlag(Def.CONTROL_FLAG.CRACK_DUNGEON_RETRY)) {
					App.mdm.Confirm(App.db.GetLocale (LOCALE_DB.UI_LOCALE.CANT_USING_NOW), -40f);
					return;
				} else if( App.my.user_info.CanCrackDungeonRetry() ) {
					var ctx = new Dictionary<string, object>();
					ctx.Add("itm_dungeon", itm);
					App.mdm.Push("dlg_crack_dungeon_retry", ctx, -40f);
					return;
				}
			}

			App.mdm.Confirm( App.db.GetLocale(LOCALE_DB.UI_LOCALE.DUNGEON_ADDMITION_LIMIT), -40f );
			return;
		}

		// 유키 체크
		if (App.my.energy_info.GetCurrEnerge () < itm.energy) {
				App.mdm.PushComp<DlgBuyEnergy>("dlg_select_yuki", null);
			return;
		}

		// 최대 소지 카드 수 체크
		if ( own_cards >= card_max )
		{
			App.mdm.Confirm( App.db.GetLocale(LOCALE_DB.UI_LOCALE.ERROR_CARD_POSSESSION_LIMIT) );
			return;
		}

		// 최대 소지 카드 수 체크(10 장 이하 남았을 때)
		if ( own_cards >= (card_max-10) && ! occupied_dungeon)
		{
			App.mdm.SelectDlg( App.db.GetLocale(LOCALE_DB.UI_LOCALE.WARNING_CARD_POSSESSION_LIMIT), CheckOptionPoint, itm );
			return;
		}

		// 미궁 클리어 옵션 체크
		if ( itm.clear_point != null && itm.clear_point.Keys.Count != 0 )
		{
			// Only the first clear-point key is checked. An "orp" reward with a nonzero value
			// while OP is already at 30000 or more asks for confirmation before entering.
			string key = itm.clear_point.Keys.First();
			int val = Extensions.Get<int> (itm.clear_point, key);

			if ( key.Equals("orp") && val != 0  )
			{
				// op 풀방지 체크
				if( App.my.wallet_info.Get_op() >= 30000 )
				{
					App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.OP_FULL), EnterDungeon, itm);
					return ;
				}
			}
		}

		EnterDungeon (itm);
	}

	/// <summary>
	/// Called when the card warning is accepted. PopAll closes that warning, and then the OP check
	/// from CheckEnterDungeon is repeated.
	/// </summary>
	private void CheckOptionPoint(object obj)
	{
		App.mdm.PopAll();

		ItmDungeon itm = obj as ItmDungeon;

		// 미궁 클리어 옵션 체크
		if ( itm.clear_point != null && itm.clear_point.Keys.Count != 0 )
		{
			string key = itm.clear_point.Keys.First();
			int val = Extensions.Get<int> (itm.clear_point, key);
			
			if ( key.Equals("orp") && val != 0  )
			{
				// op 풀방지 체크
				if( App.my.wallet_info.Get_op() >= 30000 )
				{
					App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.OP_FULL), EnterDungeon, itm);
					return ;
				}
			}
		}

		EnterDungeon(itm);
	}

	/// <summary>
	/// A dungeon with entry conditions is refused unless the selected deck passes
	/// SpecialAdmissionCheck. The fifth request argument is silver here, whereas the darkness and
	/// event paths pass op in that position.
	/// </summary>
	private void EnterDungeon(object obj)
	{
		ItmDungeon itm = obj as ItmDungeon;

		// 보유카드조합 체크
		List<System.Object> admission_condition_list = App.db.Get<List<System.Object>>(DATA_DB.DT.DUNGEON_DATA, DATA_DB.DUNGEON_DATA.enter_condition, itm.id);
		if( admission_condition_list != null 
		   && admission_condition_list.Count != 0 
		   && !SpecialAdmissionCheck( itm.id ) )
		{
			// 부족차종 조합 알림
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ADMISSION_LIMIT_CHECK));
			return;
		}

		int id			= itm.id;
		int fp			= itm.fp;
		int coin		= itm.coin;
		int energy		= itm.energy;                                                 // 유키
		int silver		= itm.silver;                                                 // 원
		int area_id		= itm.area_id;
		int length		= itm.length;
		int type		= 0;

		// The world id in the log comes from the dungeon table, not from the world currently
		// shown.
		List<object> log = new List<System.Object>() { id, area_id, length, App.db.Get<int>(DATA_DB.DT.DUNGEON_DATA, DATA_DB.DUNGEON_DATA.world_id, id), type };
	

		ent_info = itm;
		App.lp.ReqEntDun ( id, fp, coin, energy, silver, log);
		App.mdm.PopAll();

	}



	//보유카드조합 체크
	bool SpecialAdmissionCheck(int dungeon_id)
	{
		// Every listed condition must pass against the selected deck. "rank" and "rarity" count
		// the cards that match; "kind" fails as soon as one card does not match. An unknown limit
		// type counts no cards. Each count then goes through NumCheck with the condition's limit.
		List<int> enter_condition = App.db.Get<List<System.Object>>(DATA_DB.DT.DUNGEON_DATA, DATA_DB.DUNGEON_DATA.enter_condition, dungeon_id).ConvertAll(i => Convert.ToInt32(i));

		foreach(int db_enter_no in enter_condition)
		{
			string limit_type = App.db.Get<string>(DATA_DB.DT.DUNGEON_ENTER_LIMIT, DATA_DB.DUNGEON_ENTER_LIMIT.limit_type, db_enter_no);
			int type_value	= App.db.Get<int>(DATA_DB.DT.DUNGEON_ENTER_LIMIT, DATA_DB.DUNGEON_ENTER_LIMIT.type_value, db_enter_no);
			int value_condition= App.db.Get<int>(DATA_DB.DT.DUNGEON_ENTER_LIMIT, DATA_DB.DUNGEON_ENTER_LIMIT.type_value_condition, db_enter_no);
			int limit_count= App.db.Get<int>(DATA_DB.DT.DUNGEON_ENTER_LIMIT, DATA_DB.DUNGEON_ENTER_LIMIT.count, db_enter_no);
			int count_condition = App.db.Get<int>(DATA_DB.DT.DUNGEON_ENTER_LIMIT, DATA_DB.DUNGEON_ENTER_LIMIT.count_codition, db_enter_no);
			int total_cards;
			int my_value;

			List<Card> card_list = App.my.GetSelectedDeckCards();

			int card_count = 0;

			foreach(Card card in card_list )
			{
				switch(limit_type)
				{
				case "rank":
					my_value = card.rank;
					// 계급 체크
					if( RankCheck( (Def.INEQUALITY)value_condition, my_value, type_value ) )
					{
						++card_count; // 허용 카드 수 체크
					}
					break;
				// Because a mismatch returns at once, reaching NumCheck for "kind" means the count
				// equals the deck size.
				case "kind":
					my_value = (int)card.kind;
					// 종족 체크
					if(! KindCheck(my_value, type_value, value_condition))
					{
						return false;
					}

					++card_count; // 허용 카드 수 체크
					break;
				case "rarity":
					my_value = (int)card.rarity;
					// 레어도 체크
					if( my_value == type_value )
					{
						++card_count; // 허용 카드 수 체크
					}
					break;
				}
			}

			total_cards = card_list.Count;

			if(! NumCheck( (Def.INEQUALITY)count_condition, limit_count, total_cards, card_count ) )
			{
				return false;
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// When both values are equal one kind is required; otherwise either of the two kinds passes.
	/// </summary>
	bool KindCheck(int my_value, int type_value, int value_condition)
	{
		if( type_value == value_condition )
		{
			return my_value == type_value;
		}
		else
		{
			return my_value == type_value || my_value == value_condition;
		}
	}
	
	/// <summary>
	/// BELOW is strict, while MORE_THAN also passes when the values are equal; any other value
	/// fails.
	/// </summary>
	bool RankCheck(Def.INEQUALITY inequality, int my_value, int type_value)
	{
		switch (inequality)
		{
		case Def.INEQUALITY.BELOW:
			return my_value < type_value;
		case Def.INEQUALITY.EQUAL:
			return my_value == type_value;
		case Def.INEQUALITY.MORE_THAN:
			return my_value >= type_value;
		}
		
		return false;
	}
	
	/// <summary>
	/// The parameters are the condition limit, the deck size and the number of matching cards. A
	/// limit of 0 requires every card to match. Otherwise BELOW needs matches below the limit,
	/// EQUAL needs matches equal to it, and MORE_THAN needs at least the limit. Example: a limit of
	/// 3 with MORE_THAN and 4 matches in a 5-card deck passes, while a limit of 0 with the same
	/// deck fails.
	/// </summary>
	bool NumCheck(Def.INEQUALITY inequality, int card_count, int my_card_count, int deck_allowed_cards)
	{
		if( card_count == 0 )
		{
			if( deck_allowed_cards != my_card_count)
			{
				return false;
			}
		}
		else
		{
			switch (inequality)
			{
			case Def.INEQUALITY.BELOW:
				if( deck_allowed_cards >= card_count )
				{
					return false;
				}
				break;
			case Def.INEQUALITY.EQUAL:
				if( deck_allowed_cards != card_count )
				{
					return false;
				}
				break;
			case Def.INEQUALITY.MORE_THAN:
				if( deck_allowed_cards < card_count )
				{
					return false;
				}
				break;
			default:
				return false;
			}
		}

		return true;
	}

	void OnSelectReady()
	{

	}

	void OnClickWanted(){
		var ctx = new Dictionary<string, object>();
		ctx.Add ("card_id", App.my.daily_event.daily_wanted_devil_id);
		ctx.Add ("wanted_num",App.my.daily_event.daily_wanted_devil_cnt);
		App.mdm.PushTouchScreen ("dlg_wanted_complete", ctx);
	}

	/// <summary>
	/// A known lose type shows a help dialog and runs the tutorial check when it closes; otherwise
	/// the check runs at once.
	/// </summary>
	void ShowLoseHelpDlg() {
		string title = string.Empty;
		string msg = string.Empty;
		switch (losetype) {
		case Def.BATTLE_TYPE.NORMAL:
			title = App.db.GetLocale (LOCALE_DB.UI_LOCALE.DEFEATED_NORMAL_BATTLE_TITLE);
			msg = App.db.GetLocale (LOCALE_DB.UI_LOCALE.DEFEATED_NORMAL_BATTLE_MSG);
			break;
		case Def.BATTLE_TYPE.RARE:
			title = App.db.GetLocale (LOCALE_DB.UI_LOCALE.DEFEATED_RARE_BATTLE_TITLE);
			msg = App.db.GetLocale (LOCALE_DB.UI_LOCALE.DEFEATED_RARE_BATTLE_MSG);
			break;
		case Def.BATTLE_TYPE.BOSS:
			title = App.db.GetLocale (LOCALE_DB.UI_LOCALE.DEFEATED_BOSS_BATTLE_TITLE);
			msg = App.db.GetLocale (LOCALE_DB.UI_LOCALE.DEFEATED_BOSS_BATTLE_MSG);
			break;
		}

		if (title.Length > 0) {
			DlgComp dlg = App.mdm.Help (Def.HELP_DLG.yuki, title, msg);

			Dictionary<string, object> ctx = App.sm.PeekCTX ();
			// Resetting the stored lose type keeps the dialog from showing again when the scene
			// context is read later.
			ctx ["losetype"] = Def.BATTLE_TYPE.NONE;
			dlg.AddOutEndEvent ( TutorialCheck );
		} else {
			TutorialCheck ();
		}
	}

	/// <summary>
	/// Builds m_dun_list from AREA_POSITION rows whose column 6 matches the current world.
	/// </summary>
	void InitDunList()
	{
		m_dun_list.Clear();
		List<int> indexes = App.db.GetKeys(DATA_DB.DT.AREA_POSITION).ConvertAll(o => Convert.ToInt32(o));

		for (int i = 0; i < indexes.Count; ++i )
		{
			List<System.Object> ret = App.db.GetRow( DATA_DB.DT.AREA_POSITION, indexes[i] );

			int worldId = Extensions.Get<int>(ret, 6);
			if( (int) m_world_map_state != worldId )
				continue;

			// The column at the country code's index holds that locale's [x, y, z] map position as
			// integers.
			List<System.Object> area_position = Extensions.Get<List<System.Object>>(ret, (int)App.conf.country_code);
			m_dun_list.Add(indexes[i], new Vector3( Extensions.Get<int>(area_position, 0), Extensions.Get<int>(area_position, 1), Extensions.Get<int>(area_position, 2) ) );
		}
	}

	/// <summary>
	/// Replaces the drag collider and the touch collider under pnl_mid each time the world changes.
	/// The old objects are found by name and destroyed before the new ones are attached. The drag
	/// collider is 640 by 960 and is tied to the current map's draggable panel.
	/// </summary>
	private void InitPnlMid()
	{
		GameObject UIDragPnlCtt = new GameObject ("UIDragPanelContents");
		UIDragPnlCtt.AddComponent<BoxCollider> ().size = new Vector3 (640f, 960f, 0f); //중앙 콜라이더 설정

		UIDragPnlCtt.FGetComp<UIDragPanelContents> ().draggablePanel = m_world_map.draggable_pnl;

		m_touch = new GameObject ("touch_collider");
		BoxCollider touch_collider = m_touch.AddComponent<BoxCollider> ();

		touch_collider.center = new Vector3 (0, 99f, -10f);
		touch_collider.size = new Vector3 (962f, 1082f, 0f); //하층, 지하, 최하층 터치 콜라이더 영역

		m_touch.SetActiveR (false);

		GameObject grp_pnl_mid = this.GetGobj ("pnl_mid");

		Destroy (this.GetGobj ("pnl_mid/UIDragPanelContents"));
		Destroy (this.GetGobj ("pnl_mid/touch_collider"));

		Extensions.AddChild (grp_pnl_mid, UIDragPnlCtt);
		Extensions.AddChild (grp_pnl_mid, m_touch);

	}

	/// <summary>
	/// Shows the icon group of each hidden dungeon on the current world's map; ids with no matching
	/// button are skipped.
	/// </summary>
	private void OnHiddenDungeon()
	{
		List<int> hidden_dungeons = area.GetHiddenDungeonList();

		foreach(int hidden_dungeon in hidden_dungeons)
		{
			if(m_world_map_state == Def.WORLD_MAP_STATE.WORLD_MAP_1)
			{
				this.grp_icon = App.sc.GetGobj(string.Format("pnl_mid/pnl_world_map/grp_world_map/grp_btn_dungeon/btn_dungeon_{0}/grp_icon", hidden_dungeon));
			}
			else
			{
				this.grp_icon = App.sc.GetGobj(string.Format("pnl_mid/pnl_world_map_2/grp_world_map/grp_btn_dungeon/btn_dungeon_{0}/grp_icon", hidden_dungeon));
			}

			if(this.grp_icon != null)
			{
				this.grp_icon.SetActiveR(true);
			}
		}
	}

	/// <summary>
	/// Dictionary keys are area ids stored as strings, and int.Parse throws on a key that is not
	/// numeric.
	/// </summary>
	private void OnBuffDungeon()
	{
		var buff_dungeon_dic = area.GetBuffDungeonDic();

		if(buff_dungeon_dic != null)
		{
			foreach(KeyValuePair<string, object> dic in buff_dungeon_dic)
			{
				int area_id = int.Parse(dic.Key);
				string buff_type = dic.Value.ToString();

				this.OnBuffDungeonIcon(area_id, buff_type);
			}
		}
	}

	/// <summary>
	/// The buff type string becomes the suffix of the icon sprite name, matching the naming used
	/// for boost item icons.
	/// </summary>
	private void OnBuffDungeonIcon(int area_id, string buff_type)
	{
		if(m_world_map_state == Def.WORLD_MAP_STATE.WORLD_MAP_1)
		{
			this.grp_buff = this.GetGobj(string.Format("pnl_mid/pnl_world_map/grp_world_map/grp_btn_dungeon/btn_dungeon_{0}/grp_buff", area_id));
		}
		else
		{
			this.grp_buff = this.GetGobj(string.Format("pnl_mid/pnl_world_map_2/grp_world_map/grp_btn_dungeon/btn_dungeon_{0}/grp_buff", area_id));
		}


		if(this.grp_buff != null)
		{
			UISprite spr_dungeon = this.grp_buff.FGetComp<UISprite>("dspr_buff_icon");
			if(spr_dungeon != null)
			{
				spr_dungeon.spriteName = string.Format("time_limited_item_{0}", buff_type); 
			}
			this.grp_buff.SetActiveR(true);
		}
	}

	void CrackDunReward() {
		App.sm.Push ("pnl_crack_dungeon_reward");

	}
		
	/// <summary>
	/// The gauge is divided by 5000 and capped at 1. Example: 2500 gives 0.5 and shows the progress
	/// bar; 6000 caps at 1.0 and shows the full button with its neon group instead.
	/// </summary>
	public void SetCrewRaidBtn(){
		m_fperEnerge = GuildManager.instance.m_GuildInfo.crewRaidGauge/5000f;
		if (m_fperEnerge >= 1.0f) {
			m_fperEnerge = 1.0f;
			this.spr_crew_raid_btn.SetActiveR (true);
			this.grp_crew_raid.SetActiveR (true);
			this.pgb_crew_raid.SetActiveR (false);
		} else {
			this.spr_crew_raid_btn.SetActiveR (false);
			this.grp_crew_raid.SetActiveR (false);
			this.pgb_crew_raid.SetActiveR (true);
		}
		this.pgb_crew_raid.sliderValue = m_fperEnerge;
	}

	/// <summary>
	/// Shows the shared tooltip while an area button is pressed and hides it on release;
	/// ChangeTipLabel sets its text.
	/// </summary>
	public void DungeonOnPress(){
		App.hom.Show (grp_tip);
	}
	public void DungeonOnPressEnd(){
		App.hom.Hide (grp_tip);
	}

	public void ChangeTipLabel(string text){
		lbl_tip.SetText (text);
	}
}
