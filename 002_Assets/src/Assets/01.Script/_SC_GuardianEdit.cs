/*
 * Screen for the guild's guardian cards. Awake copies the guild's guardian list. InitComponent
 * binds the buttons and shows the card count against the inventory size for the guild's level.
 * Start builds the scroll list in the sort order saved in PlayerPrefs. AddScrollItm re-sorts and
 * refills the list, and ItmFocusEvt shows the focused card in the info panel. OnBtnDecision asks
 * the server to make the selected card the party card, and RSelectParty later updates the list and
 * the guild info.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScGuardianEdit : MonoBehaviour {

	// logic -----------------------------------------------------
	// guild_common_pop_nav_0.swf
	// 카드 정렬 버튼
	private UILabel lbl_card_sort;
	// 카드 현황
	private UILabel lbl_card_now;
	private UILabel lbl_card_total;
	// scroll list
	private NScrollList scroll_lst;

	// button -----------------------------------------------------
	private EUIImageButton btn_card_sort;
	// 뒤로 버튼
	private EUIImageButton btn_back;
	private EUIImageButton btn_decision;
	private EUIImageButton btn_merge_devil;
	private EUIImageButton btn_sale_devil;

	private List<GuardianCard> g_card_lst = null;
	// 지금 선택한 길드원 card 정보
	private GoGuardianInfo pnl_card_info;

	#region MonoBehaviour
	void Awake(){
		// This is a separate list holding the same card references, so sorting it leaves the order
		// of guardianList untouched.
		g_card_lst = new List<GuardianCard>(App.gm.m_GuildInfo.guardianList);
		InitComponent();
	}

	void Start () {
		InitScrollList ();
	
		// On the first run, the saved option is set to 0, so the GetInt below and the comparison
		// in AddScrollItm both read a stored value.
		if ( !PreviewLabs.PlayerPrefs.HasKey("G_OWN_CARD_LIST_SORT_OPT") ){
			PreviewLabs.PlayerPrefs.SetInt("G_OWN_CARD_LIST_SORT_OPT", 0);
		}

		Def.OWN_CARD_LIST_SORT_OPT opt = (Def.OWN_CARD_LIST_SORT_OPT)PreviewLabs.PlayerPrefs.GetInt("G_OWN_CARD_LIST_SORT_OPT");

		AddScrollItm(opt, true);
	}
	#endregion

	#region logic
	// 컴포넌트 초기화
	void InitComponent(){
		
		btn_card_sort.AddEvent(this, "pnl_mid/btn_card_sort", "OnBtnCardSort");
		btn_back.AddEvent(this, "pnl_bottom/grp_button/btn_back", "OnBtnBack");
		btn_decision = btn_decision.AddEvent(this, "pnl_bottom/grp_button/btn_decision", "OnBtnDecision");

		bool abountBtn = GuildManager.instance.CheckGuildFlag(Def.GUILD_USE_FLAG.ABOUNT_GUARDIAN);
		// The decision and sell buttons are shown only when the guild has the ABOUNT_GUARDIAN
		// flag.
		btn_decision.SetActiveR(abountBtn);

		btn_merge_devil.AddEvent(this, "pnl_bottom/grp_button/btn_merge_devil", "OnBtnMergeDevil");
		btn_sale_devil = btn_sale_devil.AddEvent(this, "pnl_bottom/grp_button/btn_sale_devil", "OnBtnSaleDevil");
		btn_sale_devil.SetActiveR(abountBtn);

		lbl_card_sort = this.FGetComp<UILabel>("pnl_mid/btn_card_sort/lbl_card_sort");
		lbl_card_now = this.FGetComp<UILabel>("pnl_mid/btn_card_total/lbl_card_now");
		lbl_card_total = this.FGetComp<UILabel>("pnl_mid/btn_card_total/lbl_card_total");

		// 길드 레벨 정보를 가져온다
		int grade_lv = App.gm.m_GuildInfo.guildlevel;

		// 인원 제한 정보는 인벤토리 수량 정보로 표시한다
		int limit_num = App.db.Get<int>(global::DATA_DB.DT.CREW_LEVEL, global::DATA_DB.CREW_LEVEL.inventory_size, grade_lv);
		// 현재 보유한 악마 수량
		int now_num = App.gm.m_GuildInfo.guardianList.Count;

		// For example, 7 guardians at a level whose inventory_size is 20 show "7" and "/20".
		lbl_card_now.SetText(now_num);
		lbl_card_total.SetText("/" + limit_num);
		
		// guild_common_pop_li.swf
		pnl_card_info = this.FGetComp<GoGuardianInfo>("pnl_mid/pnl_card_info");

	}

	// 스크롤 리스트 초기화

	void InitScrollList(){
		scroll_lst = this.FGetComp<NScrollList>("pnl_mid/grp_grid");
		scroll_lst.Init(App.prefab.LoadPrefab("ScrollList/itm_guild_guardian_devil"));
		scroll_lst.start_p = new Vector2(370.0f, 0f);
	}


	// 스크롤 리스트에 아이템 추가

	public void AddScrollItm(Def.OWN_CARD_LIST_SORT_OPT opt, bool first){
		// The option is written and flushed only when it differs from the saved one. The call from
		// Start passes the saved value, so it writes nothing.
		if ( (int)opt != PreviewLabs.PlayerPrefs.GetInt("G_OWN_CARD_LIST_SORT_OPT") ){
			PreviewLabs.PlayerPrefs.SetInt("G_OWN_CARD_LIST_SORT_OPT", (int)opt);
			PreviewLabs.PlayerPrefs.Flush();
		}

		// guild_common_btn_short.swf /
		List<GuardianCard> sort_lst = SortCardList(opt);
		lbl_card_sort.SetText(App.fn.GetSortOptLocale(opt));

		scroll_lst.Clear();

		int move_idx = 0;
		bool derecord = false;
		// move_idx counts the cards before the first IN_PARTY one. For example, NORMAL, NORMAL,
		// IN_PARTY, NORMAL gives 2; with no party card, it equals the list length.
		foreach ( GuardianCard itm in sort_lst ){
			ItmGuardianEdit itm_pref = scroll_lst.Add().FGetComp<ItmGuardianEdit>();
			itm_pref.SetInfo(itm);
			if ( !derecord && itm.status != Def.CARD_STATE.IN_PARTY ){
				move_idx++;
			} else {
				derecord = true;
			}
		}
		scroll_lst.AddFocusEvt(gameObject, "ItmFocusEvt");

		StartCoroutine(CoMoveList(move_idx, first));
	}

	IEnumerator CoMoveList(int idx, bool first){
		// After a 0.1 s wait, a first build jumps to the party card's index, and any other call
		// returns to the front.
		yield return new WaitForSeconds(0.1f);
		if ( first ){
			DebugEmptyLogger.Log("first");
			scroll_lst.MoveTo(idx);
		} else {
			DebugEmptyLogger.Log("else");
			scroll_lst.MoveFront();
		}
	}
	
	// item focusing event 처리
	void ItmFocusEvt(){
		ItmGuardianEdit card_itm = scroll_lst.GetLatestSelectedItem<ItmGuardianEdit>();
		// If the focused item has no card, the info panel keeps showing the previous card.
		if ( card_itm.m_card != null ){
			pnl_card_info.SetCard(card_itm.m_card);
		}
	}

	// 전투 파티 채용
	void OnBtnDecision(){
		ItmGuardianEdit card_itm = scroll_lst.GetLatestSelectedItem<ItmGuardianEdit>();
		GuardianCard card_info = card_itm.m_card;
		if ( card_info.status == Def.CARD_STATE.IN_PARTY ){
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ALREADY_SELECT_GUARDIAN), -40f);
			return;
		}
		int carduid = card_info.carduid;
		App.lp.ReqCrewPartySelect(carduid);
	}

	/// <summary>
	/// This expects one listed item to be IN_PARTY and one to have the given carduid. The old card
	/// is set to NORMAL before the target is set to IN_PARTY, so the target ends marked even if it
	/// was already the party card.
	/// </summary>
	public void RSelectParty(int carduid){
		List<ItmGuardianEdit> card_itm_lst = scroll_lst.GetItems<ItmGuardianEdit>();

		ItmGuardianEdit cur_p_itm = card_itm_lst.Find(delegate(ItmGuardianEdit i){
			return i.m_card.status == Def.CARD_STATE.IN_PARTY;
		});
		GuardianCard cur_p_card_info = cur_p_itm.m_card;
		cur_p_card_info.status = Def.CARD_STATE.NORMAL;
		cur_p_itm.SetInfo(cur_p_card_info);

		ItmGuardianEdit tgt_itm = card_itm_lst.Find(delegate(ItmGuardianEdit i){
			return i.m_card.carduid == carduid;
		});
		GuardianCard tgt_card_info = tgt_itm.m_card;
		tgt_card_info.status = Def.CARD_STATE.IN_PARTY;
		tgt_itm.SetInfo(tgt_card_info);

		// The new party card is passed to the guild info; OnBtnSaleDevil reads leader_guardian
		// from that same object.
		App.gm.m_GuildInfo.SetGuardianLeader(tgt_card_info);
		
		App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GUARDIAN_SELECT), -40f);
	}

	// 합성
	void OnBtnMergeDevil(){
		App.sm.Push("pnl_guild_guardian_devil_work");
	}

	// 판매
	void OnBtnSaleDevil(){
		// 리더, 합성 -> 그 외 카드 리스트 판매
		// 카드 리스트 출력 페이지로 이동

		// 리더카드 uid list에 담는다
		List<int> except_uids = new List<int>();
		GuardianCard leader_card = App.gm.m_GuildInfo.leader_guardian;
		except_uids.Add(leader_card.carduid);
		
		// 합성중인 카드 리스트를 구해서 담는다
		List<GuardianCard> guardianList = App.gm.m_GuildInfo.guardianList;
		// The Contains check keeps the leader from being counted twice if it also has classfiy 9,
		// which the count comparison below relies on.
		List<GuardianCard> GM_devil_lst = guardianList.FindAll((GuardianCard c)=>{return c.classfiy == 9;});
		foreach ( GuardianCard card in GM_devil_lst ){
			if ( !except_uids.Contains(card.carduid) ){
				except_uids.Add(card.carduid);
			}
		}


		// If every guardian is excluded, there is nothing to sell. For example, with 3 guardians,
		// the leader plus two classfiy 9 cards make 3 exclusions and only a notice shows; with one
		// such card, 1 card is sellable and the sell screen opens.
		if ( except_uids.Count == App.gm.m_GuildInfo.guardianList.Count ){
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SELECT_CARD_LIST_EMPTY), -40f);
			return;
		}

		// 화면 이동 ctx 만들기 
		// 화면 = ScGuardianCardList 상속받아서 처리
		
		Dictionary<string, object> ctx = new Dictionary<string, object>(){
			{ "layout", ScGuardianCardList.LAYOUT.SELL },
			{ "except_uids", except_uids }
		};		

		App.sm.PushCom<ScGuardianCardList>("pnl_guardian_devil_card_sell", ctx);
	}
	
	// 카드 정렬 버튼
	void OnBtnCardSort(){
		DlgWheelingList dwl = App.mdm.PushComp<DlgWheelingList>("dlg_wheeling_list");
		// This callback is registered on the pushed dialog, so the wheel moves to the saved option
		// index when that dialog's end event fires.
		App.mdm.Peek().AddInEndEvent(()=>{
			dwl.Move(PreviewLabs.PlayerPrefs.GetInt("G_OWN_CARD_LIST_SORT_OPT"));
		});
	}

	void OnBtnBack(){
		App.lp.ReqCrewGExplore();
	}

	List<GuardianCard> SortCardList(Def.OWN_CARD_LIST_SORT_OPT opt){
		// A fresh copy is sorted so g_card_lst keeps its order. Descending cases pass (y, x) to
		// the same comparer, and the attribute cases sort in one direction only. An unlisted
		// option returns the copy unsorted.
		List<GuardianCard> new_lst = new List<GuardianCard>(g_card_lst);
		switch ( opt ){
			case Def.OWN_CARD_LIST_SORT_OPT.OWNED_DATE:
				new_lst.Sort((x, y) => { return App.fm.CmpTimeSort(y, x); } );
				break;
			
			// 등급
			case Def.OWN_CARD_LIST_SORT_OPT.RANK_DESCENDING:
				new_lst.Sort((x, y) => { return App.fm.CmpRankSort(y, x); } );
				break;
			case Def.OWN_CARD_LIST_SORT_OPT.RANK_ASCENDING:
				new_lst.Sort((x, y) => { return App.fm.CmpRankSort(x, y); } );
				break;
			
			// 레벨
			case Def.OWN_CARD_LIST_SORT_OPT.LEVEL_DESCENDING:
				new_lst.Sort((x, y) => { return App.fm.CmpLevelSort(y, x); } );
				break;
			case Def.OWN_CARD_LIST_SORT_OPT.LEVEL_ASCENDING:
				new_lst.Sort((x, y) => { return App.fm.CmpLevelSort(x, y); } );
				break;
			
			// 비용
			case Def.OWN_CARD_LIST_SORT_OPT.COST_DESCENDING:
				new_lst.Sort((x, y) => { return App.fm.CmpCostSort(y, x); } );
				break;
			case Def.OWN_CARD_LIST_SORT_OPT.COST_ASCENDING:
				new_lst.Sort((x, y) => { return App.fm.CmpCostSort(x, y); } );
				break;
			
			// 속성
			case Def.OWN_CARD_LIST_SORT_OPT.OUTER:
				new_lst.Sort((x, y) => { return App.fm.CmpOuterSort(x, y); } );
				break;
			case Def.OWN_CARD_LIST_SORT_OPT.HEAVEN:
				new_lst.Sort((x, y) => { return App.fm.CmpHeavenSort(x, y); } );
				break;
			case Def.OWN_CARD_LIST_SORT_OPT.DEVILDOM:
				new_lst.Sort((x, y) => { return App.fm.CmpDevildomSort(x, y); } );
				break;
			default: break;
		}
		return new_lst;
	}
	#endregion

}
