/*
 * Lists shortcut entries by navigator id and jumps to the matching screen. Awake wires only the
 * cancel and mail buttons. The caller must run InitScrollList, SetNavigatorInfo and then
 * UpdateScrollList. Confirming a row stores it and opens a yes/no dialog. On yes, OnMove pops
 * twice and branches on the row's id. Shop, story, gacha and dungeon moves first check a server
 * control flag and show a server-off notice if it is off.
 */
using System.Collections.Generic;
using UnityEngine;
public class DlgNavigator : DlgComp
{
	NScrollList 		scroll_lst;

	EUIImageButton btn_cancel;
	EUIImageButton btn_mail;


	NScrollItem selected_itm;

	/// <summary>
	/// Replaced by the list passed to SetNavigatorInfo, which is held as given, not copied.
	/// </summary>
	List<int>	navigator_info_lst = new List<int>();

	public DlgNavigator()
	{

	}

	void Awake()
	{
		InitComponent();
	}

	void Start()
	{
	}

	private void InitComponent()
	{
		btn_cancel.AddEvent(this, "btn_cancel", "OnBtnCancel");
		btn_mail.AddEvent(this, "btn_mail", "OnBtnMail");
	}

	public void InitScrollList()
	{
		scroll_lst = this.FGetComp<NScrollList>(new string[]{"grp_grid"});
		scroll_lst.Init(App.prefab.LoadPrefab("ScrollList/itm_navigator"), 1, false);

		scroll_lst.AddConfirmEvt(gameObject,"SingleConfirm");
	}

	public void SetNavigatorInfo(List<int> navi_infos)
	{
		navigator_info_lst = navi_infos;
	}



	public void UpdateScrollList()
	{
		// Clearing first keeps repeated calls from stacking duplicate rows.
		scroll_lst.Clear();

		DebugEmptyLogger.Log ("navigator_info_lst.Count " + navigator_info_lst.Count);

		for (int i = 0; i < navigator_info_lst.Count; i++) {
			NScrollItem itm = scroll_lst.Add();

			ItmNavigator itm_navi = itm.FGetComp<ItmNavigator>();
			itm_navi.UpdateData(navigator_info_lst[i]);
		}

		// Any of the three PVP reward entries sets get_crewpvp_reward; nothing here sets it back
		// to false.
		if (navigator_info_lst.Contains((int)Def.NAVIGATOR_TYPE.PVP_CREW_RANK_REWARD) || navigator_info_lst.Contains((int)Def.NAVIGATOR_TYPE.PVP_PRIVATE_REWARD) || navigator_info_lst.Contains((int)Def.NAVIGATOR_TYPE.PVP_PRIVATE_RANK_REWARD)) {
			App.my.get_crewpvp_reward = true;
		}
	}

	private void OnBtnCancel()
	{
		App.mdm.Pop();
	}


	private void OnBtnMail()
	{
		App.mdm.Pop();

		Dictionary<string, object> ctx = new Dictionary<string, object>();
		ctx.Add ("mail_list_state", Def.LETTER_LIST_STATE.CARD_BOX);
		// The mail button opens the mail list on the card box tab.
		App.sm.Push("pnl_mail_list", ctx);
	}

	/// <summary>
	/// Called through AddConfirmEvt when a row is confirmed; the row is needed later by OnMove.
	/// </summary>
	private void SingleConfirm(NScrollItem itm)
	{
		selected_itm = itm;	// 선택된 슬롯을 보관
		App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NAVIGATION_MOVE), OnMove);
	}

	private void OnMove()
	{
		// Two pops come before the branch, so every case runs with both dialogs already gone, even
		// when it only shows a notice.
		App.mdm.Pop();
		App.mdm.Pop();

		ItmNavigator itm_slot		= selected_itm.FGetComp<ItmNavigator>();
		int id = itm_slot.m_id;

		switch (id) {
		// 신규 유저패키지, 오늘만 회복약
		case (int)Def.NAVIGATOR_TYPE.NEWBIE_PACKAGE:
		case (int)Def.NAVIGATOR_TYPE.TODAY_ENERGY_POTION:

			if (!App.sv.CheckControlFlag(Def.CONTROL_FLAG.SHOP)) {
				App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_OFF));
			} else {
				App.sm.Push("pnl_shop");
			}
				
			break;
		// 최초 결제
		case (int)Def.NAVIGATOR_TYPE.FIRST_CASH:

			App.sm.Push("pnl_cash_shop");
				
			break;
		// 초대장 있음, 레터 있음, 새로운 스토리 가능
		case (int)Def.NAVIGATOR_TYPE.INVITE_MAIL:
			
			Dictionary<string, object> ctx = new Dictionary<string, object>();
			ctx.Add ("mail_list_state", Def.LETTER_LIST_STATE.MATE_BOX);
			App.sm.Push("pnl_mail_list", ctx);
			break;
		case (int)Def.NAVIGATOR_TYPE.NEW_MAIL:
			
			Dictionary<string, object> ctx_1 = new Dictionary<string, object>();
			ctx_1.Add ("mail_list_state", Def.LETTER_LIST_STATE.MAIL_BOX);
			App.sm.Push("pnl_mail_list", ctx_1);
			break;
		case (int)Def.NAVIGATOR_TYPE.NEW_STORY:
			if(!App.sv.CheckControlFlag(Def.CONTROL_FLAG.STORY)) 
			{ 
				App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_OFF));
			} 
			else 
			{
				App.sm.PushCom<ScRequestSelect>("pnl_request_select");
			}

			break;
		// 첫무료 뽑기, 가차 가능
		case (int)Def.NAVIGATOR_TYPE.FIRST_GACHA:
		case (int)Def.NAVIGATOR_TYPE.FP:
			if (!App.sv.CheckControlFlag(Def.CONTROL_FLAG.GACHA)) {
				App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_OFF));
			} else {
				// Mileage is copied to mileage_temp before the gacha screen opens, and the mileage
				// dialog draws its bar from that value.
				App.my.asset_info.mileage_temp = App.my.asset_info.Get_mileage();
				App.sm.PushCom<ScPnlGacha>("pnl_gacha");
			}
			break;
		// 경기장 도전 가능
		case (int)Def.NAVIGATOR_TYPE.GO_ARENA:
			// Outside Japan, players below level 10 get a help dialog; a level 9 player in another
			// country sees help, while in Japan the same player enters.
			if (App.conf.country_code != Conf.LOCALE_COUNTRY.Japan && App.my.user_info.Get_lvl() < 10) {
				App.mdm.Help(Def.HELP_DLG.yuki, App.db.GetLocale(LOCALE_DB.UI_LOCALE.ARENA_LOCK_HELP_TITLE), App.db.GetLocale(LOCALE_DB.UI_LOCALE.ARENA_LOCK_HELP_CONTENTS));
			}
			else {
				App.fn.PlaySoundSituation(Def.SOUND_SITUATION.COMMUNITY_TO_ENTER_ARENA, is_ignore_clear:true);
				App.lp.ReqArenaMyinfo();
			}
			break;
		// 남은 시간던전 횟수(5/10), 초회 암흑의 탑, 실버성/외곽지대/천계원/악마계 요일별 던전, 봉인의틈새 획득 가능
		case (int)Def.NAVIGATOR_TYPE.TIME_DUNGEON:
		case (int)Def.NAVIGATOR_TYPE.FIRST_DARKNESS:
		case (int)Def.NAVIGATOR_TYPE.DAILY_DUNGEON_SILVER:
		case (int)Def.NAVIGATOR_TYPE.DAILY_DUNGEON_OUTER:
		case (int)Def.NAVIGATOR_TYPE.DAILY_DUNGEON_HEAVEN:
		case (int)Def.NAVIGATOR_TYPE.DAILY_DUNGEON_DEVILDOM:
		case (int)Def.NAVIGATOR_TYPE.CRACK_DUNGEON:
				
			if (!App.sv.CheckControlFlag(Def.CONTROL_FLAG.DUNGEON)) {
				App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_OFF));
			} else {
				App.fn.PlaySoundSituation(Def.SOUND_SITUATION.EXPLORE_TO_ENTER_EXPLORE, is_ignore_clear:true);
				// 던전 리스트로 이동
				App.lp.ReqDungunList(1, 0);
			}
			break;
		// 군단 던전전 도전 가능, 군단 던전전 도전 가능
		case (int)Def.NAVIGATOR_TYPE.CREW_DIVISION:
		// Crew division and PVP-enable entries both request crew explore info, as do the three
		// reward entries below.
		case (int)Def.NAVIGATOR_TYPE.PVP_ENABLE:
			App.lp.ReqCrewExplore();
			break;
		// 개인전 보상 받기, 개인전 등급 보상 있음, 군단전 등급 보상 있음
		case (int)Def.NAVIGATOR_TYPE.PVP_PRIVATE_REWARD:
		case (int)Def.NAVIGATOR_TYPE.PVP_PRIVATE_RANK_REWARD:
		case (int)Def.NAVIGATOR_TYPE.PVP_CREW_RANK_REWARD:
			App.lp.ReqCrewExplore();
			break;
		// 추천 도전 가능
		case (int)Def.NAVIGATOR_TYPE.DARK_EXPLORER:
			App.lp.ReqDarkExploreInfo();
			break;
		}
	}
}
