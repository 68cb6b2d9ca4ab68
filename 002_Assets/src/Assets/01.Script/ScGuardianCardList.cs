/*
 * Sell screen for guild guardians. Start reads except_uids from the screen context, drops those
 * cards from the guild's guardian list, and builds the rows with the sort option saved in
 * PlayerPrefs. Each sort change rebuilds every row from that filtered list. OnBtnDecision gathers
 * the uids of the selected rows and, after a confirm dialog, sends one sell request for all of
 * them.
 */
using System.Collections.Generic;
using UnityEngine;

// 수호신 판매 (pnl_guardian_devil_card_sell): 리더/합성 중인 수호신을 뺀 목록에서 여럿을 골라 판다
public class ScGuardianCardList : MonoBehaviour
{
	const int MULTI_SELECT_CNT = 30;

	public enum LAYOUT
	{
		SELL,
	}

	List<GuardianCard> card_lst;
	NScrollList scroll_lst;
	EUIImageButton btn_back, btn_decision, btn_card_sort;

	void Awake()
	{
		btn_back.AddEvent(this, "pnl_bottom/grp_button/btn_back", "OnBtnBack");
		btn_decision.AddEvent(this, "pnl_bottom/grp_button/btn_decision", "OnBtnDecision");
		btn_card_sort.AddEvent(this, "pnl_mid/btn_card_sort", "OnBtnCardSort");
		scroll_lst = this.FGetComp<NScrollList>("pnl_mid/grp_grid");
		scroll_lst.Init(App.prefab.LoadPrefab("ScrollList/itm_guild_guardian_devil"), MULTI_SELECT_CNT, false);
	}

	void Start()
	{
		Dictionary<string, object> ctx = App.sm.PeekCTX();
		List<int> except_uids = ctx.Get<List<int>>("except_uids");
		// except_uids must be in the context. card_lst keeps the filtered guild order and is the
		// source for every later sort.
		card_lst = App.gm.m_GuildInfo.guardianList.FindAll(c => !except_uids.Contains(c.carduid));
		SortOwnCardList((Def.OWN_CARD_LIST_SORT_OPT)PreviewLabs.PlayerPrefs.GetInt("G_OWN_CARD_LIST_SORT_OPT"), false);
	}

	public void SortOwnCardList(Def.OWN_CARD_LIST_SORT_OPT opt, bool from_sort)
	{
		// The option is saved before sorting, so the next visit and the sort dialog's starting
		// position in OnBtnCardSort both use it.
		PreviewLabs.PlayerPrefs.SetInt("G_OWN_CARD_LIST_SORT_OPT", (int)opt);
		this.FGetComp<UILabel>("pnl_mid/btn_card_sort/lbl_card_sort").SetText(App.fn.GetSortOptLocale(opt));

		// Sorting a copy leaves card_lst untouched. The total label shows card_lst.Count, which
		// equals the number of rows added.
		List<GuardianCard> sorted = new List<GuardianCard>(card_lst);
		sorted.Sort((x, y) => Compare(opt, x, y));
		scroll_lst.Clear();
		foreach (GuardianCard card in sorted)
			scroll_lst.Add().FGetComp<ItmGuardianEdit>().SetInfo(card);
		this.FGetComp<UILabel>("pnl_mid/btn_card_total/lbl_card_now").SetText(card_lst.Count);
		scroll_lst.MoveFront();
	}

	/// <summary>
	/// Descending options swap x and y into the shared comparers. The three realm options pass them
	/// as given. Any other value falls back to the time comparer with the arguments swapped.
	/// </summary>
	static int Compare(Def.OWN_CARD_LIST_SORT_OPT opt, Card x, Card y)
	{
		switch (opt)
		{
			case Def.OWN_CARD_LIST_SORT_OPT.RANK_DESCENDING: return App.fm.CmpRankSort(y, x);
			case Def.OWN_CARD_LIST_SORT_OPT.RANK_ASCENDING: return App.fm.CmpRankSort(x, y);
			case Def.OWN_CARD_LIST_SORT_OPT.LEVEL_DESCENDING: return App.fm.CmpLevelSort(y, x);
			case Def.OWN_CARD_LIST_SORT_OPT.LEVEL_ASCENDING: return App.fm.CmpLevelSort(x, y);
			case Def.OWN_CARD_LIST_SORT_OPT.COST_DESCENDING: return App.fm.CmpCostSort(y, x);
			case Def.OWN_CARD_LIST_SORT_OPT.COST_ASCENDING: return App.fm.CmpCostSort(x, y);
			case Def.OWN_CARD_LIST_SORT_OPT.OUTER: return App.fm.CmpOuterSort(x, y);
			case Def.OWN_CARD_LIST_SORT_OPT.HEAVEN: return App.fm.CmpHeavenSort(x, y);
			case Def.OWN_CARD_LIST_SORT_OPT.DEVILDOM: return App.fm.CmpDevildomSort(x, y);
			default: return App.fm.CmpTimeSort(y, x);
		}
	}

	void OnBtnDecision()
	{
		List<ItmGuardianEdit> selected = scroll_lst.GetSelectedItems<ItmGuardianEdit>();
		if (selected == null)
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CARD_NOT_SELECT));
			return;
		}
		// The uids are captured before the dialog opens, so the request sends the selection as it
		// stood at the click. The confirm pops its dialog before sending.
		List<int> uids = selected.ConvertAll(itm => itm.m_card.carduid);
		App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GUARDIAN_SELL_MSG), delegate
		{
			App.mdm.Pop();
			App.lp.ReqCrewCardSell(uids);
		});
	}

	void OnBtnCardSort()
	{
		DlgWheelingList dwl = App.mdm.PushComp<DlgWheelingList>("dlg_wheeling_list");
		App.mdm.Peek().AddInEndEvent(() => dwl.Move(PreviewLabs.PlayerPrefs.GetInt("G_OWN_CARD_LIST_SORT_OPT")));
	}

	void OnBtnBack()
	{
		App.sm.Pop();
	}
}
