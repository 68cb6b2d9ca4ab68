/*
 * Card-selling screen. The cards to sell arrive in the screen context under "cd_list" and are
 * shown in a single-selection grid. Tapping a grid item removes it from both cd_list and the grid,
 * and the count and total-price labels are rebuilt from the grid's children each time. When the
 * list is missing or empty, BackTouch makes the drag area open the owned-card list so cards can be
 * chosen. The decision button warns about high-rank or absorb-equipped cards before SellReq sends
 * the card uids, and Sell applies the server result.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ScCardSell : MonoBehaviour
{
	EUIImageButton btn_sell_card_select;
	EUIImageButton btn_back;
	EUIImageButton btn_decision;

	UILabel lbl_sel_card_info_now;
	UILabel lbl_need_amount_info;

	FENVIVIAGridMultiSelection grid;

	List<Card> cd_list;
	List<int> selected_uids;
	UIButtonMessage outline_drag;

	UnityEngine.GameObject lbl_sell_card_select;

	private void Awake()
	{
		InitComponent();
		InitScrollList();
	}

	private void Start()
	{
		CardSellInfo();

		Dictionary<string, object> dic = App.sm.PeekCTX();
		if (dic != null)
		{
			cd_list = (List<Card>)dic["cd_list"];
			if (cd_list != null && cd_list.Count != 0)
			{
				addItem();
				return;
			}
		}
		// A missing or empty list falls through to here, which leaves the grid empty and shows the
		// selection prompt.
		BackTouch();
	}

	private void InitComponent()
	{
		string pnl_path = "pnl_mid/grp_sell_card";
		btn_sell_card_select.AddEvent(this, pnl_path + "/btn_sell_card_select", "BtnSellCardSelect");
		lbl_sell_card_select = this.GetGobj("pnl_mid/grp_sell_card/" + "@lbl_sell_card_select");
		outline_drag = this.FGetComp<UIButtonMessage>(pnl_path + "/" + "outline_drag");

		pnl_path = "pnl_mid/grp_bot_info_text";
		lbl_sel_card_info_now = this.FGetComp<UILabel>(pnl_path + "/" + "lbl_sel_card_info_now");
		lbl_need_amount_info = this.FGetComp<UILabel>(pnl_path + "/" + "lbl_coin");

		pnl_path = "pnl_bottom/grp_button";
		btn_back.AddEvent(this, pnl_path + "/" + "btn_back", "OnBtnBack");
		btn_decision.AddEvent(this, pnl_path + "/" + "btn_decision", "OnBtnDecision");

		App.hom.Hide(lbl_sell_card_select);
	}

	private void InitScrollList()
	{
		this.grid = this.transform.FindChild("pnl_mid/grp_sell_card/drag_pnl/grid").gameObject.AddComponent<FENVIVIAGridMultiSelection>();

		// Single selection with receive_func SelectList means each tap on an item takes it out of
		// the sale.
		this.grid.option = FENVIVIAGridMultiSelection.MULTI_SELECT_OPTION.SINGLE_SELECTION;
		this.grid.receive_object = gameObject;
		this.grid.receive_func = "SelectList";
		this.grid.receive_select_ready_object = gameObject;
		this.grid.receive_select_ready_func = "OnSelectReady";
		this.grid.center_slot = 0;
		this.grid.item_prefab = App.prefab.LoadPrefab("ScrollList/itm_sell_card");
		this.grid.limit_check_count = 1;
	}

	private void addItem()
	{
		this.grid.Clear();
		foreach (Card card in this.cd_list)
		{
			GameObject obj = this.grid.Add();
			ItmSellCard isc = obj.FGetComp<ItmSellCard>();
			isc.UpdateItmCard(card);
		}
		// 스크롤 정리
		this.grid.CompleteAddItem();
		CardSellInfo();
	}

	private void BtnSellCardSelect()
	{
		if (cd_list != null)
		{
			selected_uids = this.cd_list.ConvertAll<int>((Card cd) => cd.carduid);
		}

		Def.EXCEPTUID_STATE except_state = (Def.EXCEPTUID_STATE.MEMBER | Def.EXCEPTUID_STATE.WISHLIST |
					Def.EXCEPTUID_STATE.DARKEXPLORE | Def.EXCEPTUID_STATE.LOCK | Def.EXCEPTUID_STATE.SUPPORT);

		List<int> exceptionuids = App.fn.GetExceptUid(except_state);
		// If the excluded uids are as many as the cards counted without trade, there is nothing
		// left to pick, so a notice is shown and the list is not opened.
		if (exceptionuids.Count == App.my.GetCardCountWithoutTrade())
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SELECT_CARD_LIST_EMPTY));
			return;
		}
		Dictionary<string, object> ctx = new Dictionary<string, object>()
			{ 
				{"layout", ScPnlOwnCardList.LAYOUT.SELL},
				{"PnlName_Stat", "CardSell"},
				{"cd_list", cd_list},
				{ "except_uids", exceptionuids },
				{ "selected_uids", selected_uids }
			};
		App.sm.PushCom<ScPnlOwnCardList>("pnl_own_card_list", ctx);

	}

	private void OnBtnDecision()
	{
		bool high_rank = false;
		bool have_absorb = false;
		Transform grid = transform.FindChild("pnl_mid/grp_sell_card/drag_pnl/grid");
		// Checks every listed card. Rank 3 or higher sets high_rank, and any of the three absorb
		// slots holding an id above -1 sets have_absorb.
		foreach (Transform member in grid)
		{
			if (member.GetComponent<ItmSellCard>().sell_card.rank >= 3)
			{
				high_rank = true;
			}
			if (member.GetComponent<ItmSellCard>().sell_card.equiped_absorb[0].id > -1 ||
				member.GetComponent<ItmSellCard>().sell_card.equiped_absorb[1].id > -1 ||
				member.GetComponent<ItmSellCard>().sell_card.equiped_absorb[2].id > -1)
			{
				have_absorb = true;
			}
		}
		// The combined warning is checked before the single ones. With neither flag set, the sale
		// is sent without a prompt.
		if (high_rank && have_absorb)
		{
			App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CONFIRM_ABSORB_AND_RANK3_IN_CARD_LIST), SelectOK);
		}
		else if(high_rank)
		{
			App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CONFIRM_RANK3_IN_CARD_LIST), SelectOK);
		}
		else if (have_absorb)
		{
			App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CONFIRM_ABSORB_IN_CARD_LIST), SelectOK);
		}
		else
		{
			SellReq();
		}
	}

	private void SelectOK()
	{
		// Runs the sale on the ScCardSell at the top of the screen stack, then closes the confirm
		// dialog.
		ScCardSell cs = App.sm.PeekComp<ScCardSell>();
		cs.SellReq();
		App.mdm.Pop();
	}

	private void OnBtnBack()
	{
		App.lp.ReqMainExplore(0);
	}

	private void SelectList()
	{
		GameObject obj = this.grid.GetSelectedItem();

		this.cd_list.Remove(obj.FGetComp<ItmSellCard>().sell_card);

		this.grid.Remove(obj);

		this.grid.CompleteAddItem();

		CardSellInfo();

		// Removing the last card returns the screen to its empty state.
		if (this.grid.transform.GetChildCount() == 0)
		{
			BackTouch();
		}
	}

	private void CardSellInfo()
	{
		Transform grid = transform.FindChild("pnl_mid/grp_sell_card/drag_pnl/grid");

		// Both labels come from the grid's children, not from cd_list. Example: two cards priced
		// 100 and 250 show a count of 2 and a total of 350.
		int count = grid.childCount;
		lbl_sel_card_info_now.SetText(count);

		int sum = 0;
		foreach (Transform member in grid)
		{
			sum += App.fm.GetCardSellPrice(member.GetComponent<ItmSellCard>().sell_card);
		}
		this.lbl_need_amount_info.SetText(sum);
	}

	public void SellReq()
	{
		if (this.grid.transform.GetChildCount() != 0)
		{
			// The request carries cd_list's uids. The grid's child count only decides whether
			// there is anything to sell.
			var list_temp = cd_list.Select(cd => cd.carduid).ToList();
			App.lp.ReqSellCard(App.my.Get_useruid(),list_temp);
		}
		else
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NONE_SELL_CARD));
		}
	}

	public void Sell(Dictionary<string, object> dic)
	{
		Dictionary<string, object> wallet = dic.Get<Dictionary<string, object>>("wallet");
		App.my.SetWallet(wallet);
		// Sold cards are removed from the player's card list, and the cards that remain get
		// grid_idx renumbered 0..n-1 in list order. With five cards and the second and fourth
		// sold, the three left get 0, 1 and 2.
		foreach (Card card in cd_list)
		{
			App.my.cardlist.Remove(card);
		}
		cd_list.Clear();
		this.grid.Clear();
		CardSellInfo();
		for (int i = 0; i < App.my.cardlist.Count; i++)
		{
			App.my.cardlist[i].grid_idx = i;
		}
		App.my.InvalidateInfoPanel();
		App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CARD_SOLD));
		BackTouch();
	}
	void BackTouch()
	{
		// A tap on the drag outline now calls BtnSellCardSelect, the same handler as the select
		// button.
		outline_drag.AddEvent(gameObject, "BtnSellCardSelect");

		App.hom.Show(lbl_sell_card_select);
	}
}
