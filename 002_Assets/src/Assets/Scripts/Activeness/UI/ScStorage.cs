/*
 * Drives the card storage screen: it lists stored cards, opens a picker for saving cards into
 * storage, moves selected cards back to the owned list, and sorts the view. Awake wires the
 * buttons and the scroll list. Start copies App.my.card_storage into card_lst, fills the list and
 * re-sorts it by the option kept in PlayerPrefs. Receiving goes from OnBtnReceive to a confirm
 * dialog, then to Recevie's capacity check and request. RMoveStorage then updates the model, the
 * scroll list and card_lst from the same selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using PreviewLabs;

using PlayerPrefs = PreviewLabs.PlayerPrefs;

public class ScStorage : MonoBehaviour {
	#region EXECUTION EVENTS
	private void Awake() {
		InitComponent();
		InitScrollList();
	}

	private void Start() {
		// card_lst is a separate list that SortCardList reads from; RMoveStorage removes cards
		// from both it and card_storage.
		card_lst = new List<Card>(App.my.card_storage);
		// A first run stores OWNED_DATE as the sort option, so the GetInt below always finds a
		// key.
		if(!PlayerPrefs.HasKey("OWN_CARD_LIST_SORT_OPT")) {
			PlayerPrefs.SetInt("OWN_CARD_LIST_SORT_OPT", (int) Def.OWN_CARD_LIST_SORT_OPT.OWNED_DATE);
		}

		// This unsorted fill is replaced right after by SortOwnCardList, which clears the list and
		// adds the cards again.
		AddScrollItm();
		InvalidateCntLabel();

		Def.OWN_CARD_LIST_SORT_OPT opt = (Def.OWN_CARD_LIST_SORT_OPT) PlayerPrefs.GetInt("OWN_CARD_LIST_SORT_OPT");
		SortOwnCardList(opt);


	}
	#endregion

	#region INIT
	private void InitComponent() {
		btn_back.AddEvent(this, "pnl_bottom/grp_button/btn_back", "OnBtnBack");
		btn_card_save.AddEvent(this, "pnl_bottom/grp_button/btn_card_save", "OnBtnCardSave");
		btn_selected_card_receive.AddEvent(this, "pnl_bottom/grp_button/btn_selected_card_receive", "OnBtnReceive");
		btn_card_sort.AddEvent(this, "pnl_mid/btn_card_sort", "OnBtnCardSort");

		lbl_max = this.FGetComp<UILabel>("pnl_mid/grp_storage/lbl_max");
		lbl_now = this.FGetComp<UILabel>("pnl_mid/grp_storage/lbl_now");
		lbl_card_sort = this.FGetComp<UILabel>("pnl_mid/btn_card_sort/lbl_card_sort");
	}

	private void InitScrollList() {
		scroll_list = this.FGetComp<NScrollList>("pnl_mid/grp_grid");
		GameObject go = App.prefab.LoadPrefab("ScrollList/itm_storage_card");
		scroll_list.Init(go, 30, true);
	}

	private void AddScrollItm() {
		// Adds rows from the last stored card to the first: with three cards the rows are
		// card_storage[2], [1], [0].
		for(int i = App.my.card_storage.Count; i > 0; i--) {
			scroll_list.Add().FGetComp<ItmStorage>().InvalidateCardInfo(App.my.card_storage[i-1]);
		}

		scroll_list.PreOnLoad(0, 30);
	}

	private void InvalidateCntLabel() {
		lbl_now.SetText(App.my.storage_cnt);
		lbl_max.SetText("/" + App.my.user_info.Get_MAX_STORAGE());
	}

	#endregion

	#region BUTTON HANDLER
	private void OnBtnBack() {
		App.lp.ReqMainExplore(0);
	}

	private void OnBtnCardSave() {
		Def.EXCEPTUID_STATE state
			= Def.EXCEPTUID_STATE.MEMBER |
			  Def.EXCEPTUID_STATE.WISHLIST |
			  Def.EXCEPTUID_STATE.DARKEXPLORE |
			  Def.EXCEPTUID_STATE.SUPPORT;
		List<int> uids = App.fn.GetExceptUid(state);

		// If the exclusion flags cover every non-trade card, there is nothing left to pick, so
		// only a message is shown.
		if(uids.Count == App.my.GetCardCountWithoutTrade()) {
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SELECT_CARD_LIST_EMPTY), -40.0f);
			return;
		}

		var param = new Dictionary<string, object>() {
			{ "layout", ScPnlOwnCardList.LAYOUT.STORAGE },
			{ "except_uids", uids }
		};

		// The picker receives the storage layout and the uids it must leave out.
		App.sm.PushCom<ScPnlOwnCardList>("pnl_own_card_list", param);
	}

	private void OnBtnReceive() {
		List<ItmStorage> storages = scroll_list.GetSelectedItems<ItmStorage>();
		// Both a null and an empty selection stop here, before any confirmation dialog opens.
		if(storages == null || storages.Count == 0) {
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NO_SELECTED_ITEM), -40.0f);
			return;
		}

		DebugEmptyLogger.Log("OnBtnReceive");
		App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.MOVE_SAVE_CARD), Recevie, null, -40.0f);
	}

	private void Recevie() {
		// Closes the confirm dialog before any message or request; the selection is read again
		// from the scroll list here.
		App.mdm.Pop();

		List<ItmStorage> storages = scroll_list.GetSelectedItems<ItmStorage>();
		List<int> carduids = (from itm in storages select itm.card.carduid).ToList();
		
		// Rejects moves that would exceed the owned-card limit: 3 selected plus 48 owned is 51,
		// which is over a limit of 50.
		if(carduids.Count + App.my.GetCardCountWithoutTrade() > App.my.user_info.GetMaxOwnCardCnt()) {
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ITEM_FULL), -40.0f);
			return;
		}

		App.lp.ReqMoveStorage((int) MOVE_STORAGE.RECEIVE, carduids);
	}

	/// <summary>
	/// Applies a receive to local state from the current selection, so the selection must still
	/// match the one sent by Recevie. Cards are added to App.my.cardlist, then removed from
	/// card_storage, the scroll list and card_lst so later sorts leave them out.
	/// </summary>
	public void RMoveStorage() {
		List<ItmStorage> storages = scroll_list.GetSelectedItems<ItmStorage>();
		List<Card> cards = (from itm in storages select itm.card).ToList();

		App.my.cardlist.AddRange(cards);

		foreach(ItmStorage itm in storages) {
			App.my.card_storage.Remove(itm.card);
			scroll_list.Remove(itm.gameObject);
		}
		foreach(Card card in cards) {
			card_lst.Remove(card);
		}

		InvalidateCntLabel();

		App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GET_GIFT), -40.0f);
	}

	private void OnBtnCardSort() {
		// The callback added to the pushed dialog moves its wheel to the stored sort option index.
		var comp = App.mdm.PushComp<DlgWheelingList>("dlg_wheeling_list", null, -40.0f);
		DlgComp dlg = App.mdm.Peek();
		dlg.AddInEndEvent(() => {
			comp.Move(PlayerPrefs.GetInt("OWN_CARD_LIST_SORT_OPT"));
		});
	}

	public void SortOwnCardList(Def.OWN_CARD_LIST_SORT_OPT opt, bool from_sort = false) {

		// Skipping the write when the option is unchanged avoids a Flush on re-sorts such as the
		// one in Start.
		if((int) opt != PlayerPrefs.GetInt("OWN_CARD_LIST_SORT_OPT")) {
			PlayerPrefs.SetInt("OWN_CARD_LIST_SORT_OPT", (int) opt);
			PlayerPrefs.Flush();
		}

		lbl_card_sort.SetText(App.fn.GetSortOptLocale(opt));

		List<Card> sorted_cards = SortCardList(opt);

		scroll_list.Clear();
		if(from_sort) {
			scroll_list.AddFocusEvt(null, string.Empty);
		}

		// Rows are rebuilt in sorted order after Clear, so the scroll list follows the sorted
		// copy.
		for(int i = 0; i < sorted_cards.Count; i++) {
			scroll_list.Add().FGetComp<ItmStorage>().InvalidateCardInfo(sorted_cards[i]);
		}

		scroll_list.PreOnLoad(0, 30);
		// Resets the scroll position to the front after each rebuild.
		scroll_list.MoveFront();
	}

	private List<Card> SortCardList(Def.OWN_CARD_LIST_SORT_OPT opt) {
		// Sorts a copy, leaving card_lst in storage order for the next call.
		List<Card> cards = new List<Card>(card_lst);

		switch(opt) {
			// Descending cases swap the arguments to (y, x) to reverse the App.fm comparer, while
			// the ascending and category cases pass (x, y). An unknown option returns the copy
			// unsorted. List.Sort is not stable, so cards that compare equal may change order.
			case Def.OWN_CARD_LIST_SORT_OPT.OWNED_DATE:
				cards.Sort(delegate(Card x, Card y) {
					return App.fm.CmpTimeSort(y, x);
				});
				break;
			case Def.OWN_CARD_LIST_SORT_OPT.RANK_DESCENDING:
				cards.Sort(delegate(Card x, Card y) {
					return App.fm.CmpRankSort(y, x);
				});
				break;
			case Def.OWN_CARD_LIST_SORT_OPT.RANK_ASCENDING:
				cards.Sort(delegate(Card x, Card y) {
					return App.fm.CmpRankSort(x, y);
				});
				break;
			case Def.OWN_CARD_LIST_SORT_OPT.LEVEL_DESCENDING:
				cards.Sort((Card x, Card y) => {
					return App.fm.CmpLevelSort(y, x);
				});
				break;
			case Def.OWN_CARD_LIST_SORT_OPT.LEVEL_ASCENDING:
				cards.Sort((Card x, Card y) => {
					return App.fm.CmpLevelSort(x, y);
				});
				break;
			case Def.OWN_CARD_LIST_SORT_OPT.COST_DESCENDING:
				cards.Sort(delegate(Card x, Card y) {
					return App.fm.CmpCostSort(y, x);
				});
				break;
			case Def.OWN_CARD_LIST_SORT_OPT.COST_ASCENDING:
				cards.Sort(delegate(Card x, Card y) {
					return App.fm.CmpCostSort(x, y);
				});
				break;
			case Def.OWN_CARD_LIST_SORT_OPT.OUTER:
				cards.Sort(delegate(Card x, Card y) {
					return App.fm.CmpOuterSort(x, y);
				});
				break;
			case Def.OWN_CARD_LIST_SORT_OPT.HEAVEN:
				cards.Sort(delegate(Card x, Card y) {
					return App.fm.CmpHeavenSort(x, y);
				});
				break;
			case Def.OWN_CARD_LIST_SORT_OPT.DEVILDOM:
				cards.Sort(delegate(Card x, Card y) {
					return App.fm.CmpDevildomSort(x, y);
				});
				break;
			case Def.OWN_CARD_LIST_SORT_OPT.LOCKED:
				cards.Sort(delegate(Card x, Card y) {
					return App.fm.CmpLockSort(x, y);
				});
				break;
			default: break;
		}

		return cards;
	}
	#endregion

	#region MEMBER VARIABLES
	// Button
	private EUIImageButton btn_back = null;
	private EUIImageButton btn_card_save = null;
	private EUIImageButton btn_card_sort = null;
	private EUIImageButton btn_selected_card_receive = null;

	// Label
	private UILabel lbl_max = null;
	private UILabel lbl_now = null;
	private UILabel lbl_card_sort = null;

	private NScrollList scroll_list = null;

	/// <summary>
	/// Cards still in storage, in storage order; every sort starts from this list.
	/// </summary>
	private List<Card> card_lst = null;
	#endregion
}
