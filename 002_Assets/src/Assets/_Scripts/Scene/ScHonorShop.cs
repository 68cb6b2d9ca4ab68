/*
 * Awake requests the shop list, and UpdateScrollList rebuilds the rows from the reply.
 * UpdateItmLimit overwrites the remaining buy counts. Confirming a row opens a buy prompt, and
 * OnBuy checks the remaining count and the honor points before calling ReqBuyHonorShopItem with
 * the cost under "fm".
 */
using System.Collections.Generic;
using UnityEngine;

// Fame (honor) point shop: items bought with honor points, each with a buy limit.
public class ScHonorShop : MonoBehaviour
{
	private NScrollList scroll_lst;
	private ItmExpShop selected_itm;

	void Awake()
	{
		EUIImageButton btn = null;
		btn.AddEvent(this, "pnl_bottom/grp_button/btn_back", "OnBtnBack");
		scroll_lst = this.FGetComp<NScrollList>("pnl_mid/grp_scroll_list");
		scroll_lst.Init(App.prefab.LoadPrefab("ScrollList/itm_honor_shop"), 1, false);
		scroll_lst.AddConfirmEvt(gameObject, "SingleConfirm");
		App.lp.ReqHonorShopList();
	}

	public void UpdateScrollList(List<object> items)
	{
		scroll_lst.Clear();
		foreach (List<object> item in items)
			scroll_lst.Add().FGetComp<ItmExpShop>().UpdateData(item);
		UpdateCount();
		scroll_lst.MoveFront();
	}

	public void UpdateCount()
	{
		this.FGetComp<UILabel>("pnl_mid/grp_honor/lbl_honor").SetText(App.my.wallet_info.Get_honor_point());
		foreach (ItmExpShop itm in scroll_lst.GetItems<ItmExpShop>())
			itm.UpdateCount();
	}

	// limits[i]: what is left to buy of the i-th item
	public void UpdateItmLimit(List<object> limits)
	{
		List<ItmExpShop> items = scroll_lst.GetItems<ItmExpShop>();
		// Limits are matched to rows by position, and any extra entries on either side are
		// ignored.
		for (int i = 0; i < items.Count && i < limits.Count; i++)
			items[i].m_itm_max = limits.Get<int>(i);
		UpdateCount();
	}

	void SingleConfirm(NScrollItem itm)
	{
		selected_itm = itm.FGetComp<ItmExpShop>();
		App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CONFIRM_BUY), OnBuy);
	}

	void OnBuy()
	{
		// The prompt is closed first, so a failure message replaces it.
		App.mdm.Pop();
		// The limit is checked before the points, so a row with 0 left shows the full message even
		// when the points would cover the cost.
		if (selected_itm.m_itm_max <= 0)
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ITEM_COUNT_FULL));
			return;
		}
		if (selected_itm.m_cost > App.my.wallet_info.Get_honor_point())
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NO_USER_HONOR_SHOP));
			return;
		}
		App.lp.ReqBuyHonorShopItem(selected_itm.m_item_id, selected_itm.m_type, selected_itm.m_amount, new Dictionary<string, int>() { { "fm", selected_itm.m_cost } });
	}

	void OnBtnBack()
	{
		App.sm.Pop();
	}
}
