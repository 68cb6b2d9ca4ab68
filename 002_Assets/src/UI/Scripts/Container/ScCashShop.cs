/*
 * In-app currency shop. AddCashItem builds the product list from the cash charge table, keeping
 * only rows for the configured country that have a cash_aos value, sorted by gold in ascending
 * order. Choosing a grid item calls OnBtnAccept, which starts a purchase only when the server's
 * CASHCHARGE control flag is on. SelectList then records the product in App.tv and hands its id to
 * NortatorSDK. For Taiwan only, two more buttons are wired: a purchase of item id MYCARD and a
 * cash balance request limited to once every 30 s.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class ScCashShop : MonoBehaviour
{
	private struct CashShopInfo
	{
		public string id;
		public string cash_us;
		public int gold;

		public CashShopInfo(string _id, string _cash_us, int _gold)
		{
			this.id = _id;
			this.cash_us = _cash_us;
			this.gold = _gold;
		}
	}

	private EUIImageButton btn_accept;
	private EUIImageButton btn_back;

	private FENVIVIAGridMultiSelection cash_item_grid;

	private EUIImageButton btn_charge_my_card;
	private EUIImageButton btn_charge_my_card_renew;
	private List<CashShopInfo> cash_shop_info = new List<CashShopInfo>();

	// 갱신 한도 제한 30초.
	private float m_delta_time = 30.0f;

	void Awake()
	{
		InitComponent();
		InitScrollList();
	}

	// Use this for initialization
	void Start()
	{
		AddCashItem();
	}

	void InitComponent()
	{
		this.btn_accept.AddEvent(this, "pnl_bottom/grp_button/btn_accept", "OnBtnAccept");
		btn_back.AddEvent(this, "pnl_bottom/grp_button/btn_back", "OnBtnBack");
		if (App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan)
		{
			btn_charge_my_card = btn_charge_my_card.AddEvent(this, "pnl_bottom/grp_button/btn_charge_my_card", "OnBtnMyCard");
			btn_charge_my_card_renew = btn_charge_my_card_renew.AddEvent(this, "pnl_bottom/grp_button/btn_charge_my_card_renew", "OnBtnRenew");
		}

		GameObject g_lbl_refund_msg = this.GetGobj("pnl_mid/" + "@lbl_refund_msg");
		App.hom.Hide(g_lbl_refund_msg);
	}

	private void OnBtnMyCard()
	{
		NortatorSDK.PurchaseByItemID("MYCARD");
	}

	private void OnBtnAccept()
	{
		if (App.sv.CheckControlFlag(Def.CONTROL_FLAG.CASHCHARGE))
			SelectList();
		else
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_OFF), -90f);
		}
	}

	private void OnBtnBack()
	{
		App.sm.Pop();
		// Back also handles a boss-support dialog underneath: its buttons are unlocked, and the
		// shared info panel is destroyed and cleared.
		if (App.mdm.CurDlgName.Contains("dlg_boss_support"))
		{
			App.mdm.PeekComp<DlgPnlBossBattleEvt>().SetButtonLocked(false);
			Destroy(ScreenItem.pnl_info);
			ScreenItem.pnl_info = null;
		}
		ScreenItem.DownNotiNInfo();
	}

	private void InitScrollList()
	{
		string path = "pnl_mid/drag_pnl/grid";
		this.cash_item_grid = this.FGetComp<FENVIVIAGridMultiSelection>(path);

		this.cash_item_grid.option = FENVIVIAGridMultiSelection.MULTI_SELECT_OPTION.SINGLE_SELECTION;
		this.cash_item_grid.receive_object = gameObject;
		// Selecting an item calls OnBtnAccept directly, so a single tap starts the purchase flow.
		this.cash_item_grid.receive_func = "OnBtnAccept";
		this.cash_item_grid.receive_select_ready_object = gameObject;
		this.cash_item_grid.receive_select_ready_func = "SelectReady";
		this.cash_item_grid.center_slot = 0;
		this.cash_item_grid.item_prefab = App.prefab.LoadPrefab("ScrollList/itm_cash_shop");

	}

	void SelectList()
	{
		GameObject obj = this.cash_item_grid.GetSelectedItem();
		ItmCash itm_cash = obj.FGetComp<ItmCash>();

		// The grid item's item_id is matched against the ids loaded in AddCashItem.
		ScCashShop.CashShopInfo csi = this.cash_shop_info.Find((p) => { return p.id == itm_cash.item_id; });

		App.tv.buy_cash_id = csi.id;	// 복원하지 못할수 있으니 미리 저장.
		App.tv.buy_cash_us = csi.cash_us;

		NortatorSDK.PurchaseByItemID(App.tv.buy_cash_id);
		App.loading.On();
	}

	void SelectReady()
	{
	}

	void AddCashItem()
	{
		this.cash_shop_info.Clear();
		this.cash_item_grid.Clear();
		Dictionary<string, object> cash_charge_table = App.db.GetTable(DATA_DB.DT.CASH_CHARGE);

		foreach (KeyValuePair<string, object> cash in cash_charge_table)
		{
			List<object> cash_charge = cash.Value as List<object>;

			int cash_type = cash_charge.Get<int>(DATA_DB.CASH_CHARGE.state);
			if (cash_type != (int)App.conf.country_code)		// 국가별 결제 품목 구분.
				continue;

			int gold = cash_charge.Get<int>(DATA_DB.CASH_CHARGE.gold);
			string cash_us = cash_charge.Get<string>(DATA_DB.CASH_CHARGE.cash_aos);
			if (cash_us == null)
				continue;

			string id = cash.Key;

			this.cash_shop_info.Add(new ScCashShop.CashShopInfo(id, cash_us, gold));
		}

		// Sorted by gold in ascending order. For example, 500, 100 and 1000 become 100, 500 and
		// 1000.
		this.cash_shop_info.Sort((x, y) => { return (x.gold - y.gold); });

		foreach (ScCashShop.CashShopInfo info in this.cash_shop_info)
		{

			// 리스트 추가.
			ItmCash itm_cash = this.cash_item_grid.Add().FGetComp<ItmCash>();

			// The label is the gold amount followed by the localized "cash" text. The price string
			// and the id are passed to the item as given.
			itm_cash.UpdateItm(info.gold + App.fn.GetItemLocale("cash"), info.cash_us, info.id);
		}

		// 스크롤 정리
		this.cash_item_grid.CompleteAddItem();
	}

	/// <summary>
	/// m_delta_time starts at 30, so the first refresh is allowed at once. Adding frame time here
	/// makes it count seconds since the last refresh.
	/// </summary>
	void Update()
	{
		this.m_delta_time += Time.deltaTime;
	}

	void OnBtnRenew()
	{
		// Example: a refresh at 0 s resets the timer, a press at 12 s is refused, and a press at
		// 31 s is sent.
		if (m_delta_time < 30.0f)
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.DELAY_TIME_CASH_RENEW));
			return;
		}

		App.lp.ReqCashBalance();
		m_delta_time = 0;
	}
}
