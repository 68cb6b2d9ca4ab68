/*
 * Shop scene with GOLD, SILVER, CASH and EXP tabs; the active one is kept in state, which the
 * lucky-select dialog reads. Awake requests the shop list, wires the buttons and lists, and opens
 * the gold tab, and Start fills the two gacha prize lists from the data tables. An item purchase
 * goes from a row tap through a confirm dialog to OnBuy or OnExpBuy, which check limits before
 * sending the request. A gacha goes from PlayGacha's request to SilverGacha or CashGacha, which
 * store the rewards and play an animation; when it ends, ConfirmGacha shows each reward in turn.
 */
using System.Collections.Generic;

using UnityEngine;
using MiniJSON;

public class ScShop : MonoBehaviour
{
	/// <summary>
	/// The values double as indexes into tab_btns, so GOLD through EXP must stay 0 to 3 in the same
	/// order as that array. NONE (-1) matches no button.
	/// </summary>
	public enum SHOP_STAT
	{
		NONE = -1,
		GOLD,
		SILVER,
		CASH,
		EXP
	}
	public SHOP_STAT state = SHOP_STAT.NONE;
	
	NScrollList
		scroll_lst,
		silver_lst,
		cash_lst,
		exp_lst;
	
	EUIImageButton
		btn_charge,
		btn_back,
		btn_gold,
		btn_silver,
		btn_cash,
		btn_exp;
	
	EUIImageButton[] tab_btns;
	
	EUIImageButton
		btn_itm, btn_itm_cash;
	
	/// <summary>
	/// The row tapped last, set by SingleConfirm and SingleConfirm_exp. OnBuy, OnExpBuy and
	/// UpdateExpItem read it after the confirm dialog returns.
	/// </summary>
	NScrollItem selected_itm;

	UILabel
		lbl_coin,
		lbl_cash,
		lbl_expc;
	
	GameObject ani_go;
	
	/// <summary>
	/// Gacha rewards still waiting to be shown; ConfirmGacha takes them from the front and StartTab
	/// empties the list.
	/// </summary>
	List<object> reward_lst;
	
	UITabControl2 tab_control = new UITabControl2();
	
	void Awake()
	{
		App.lp.ReqShopList();
		
		// InitComponent must run before StartTab, because StartTab clears reward_lst and switches
		// tab_control, and both are set up there.
		InitComponent();
		InitScrollList();
		StartTab(SHOP_STAT.GOLD);
	}
	
	void Start()
	{
		// This runs in Start because it fills silver_lst and cash_lst, which InitScrollList
		// creates in Awake.
		AddItem();
	}
	
	void InitComponent()
	{
		btn_charge.AddEvent(this, "pnl_bottom/grp_button/btn_charge", "OnBtnCharge");
		btn_back.AddEvent(this, "pnl_bottom/grp_button/btn_back", "OnBtnBack");
		
		// The returned buttons are kept because tab_btns is built from them and BtnShowHide
		// toggles them.
		btn_gold = btn_gold.AddEvent(this, "pnl_mid/btn_gold", "OnBtnGold");
		btn_silver = btn_silver.AddEvent(this, "pnl_mid/btn_silver", "OnBtnSilver");
		btn_cash = btn_cash.AddEvent(this, "pnl_mid/btn_cash", "OnBtnCash");
		btn_exp = btn_exp.AddEvent(this, "pnl_mid/btn_exp", "OnBtnExp");
		
		// The order must match the SHOP_STAT values, because BtnShowHide uses the enum number as
		// the index.
		tab_btns = new EUIImageButton[] {btn_gold, btn_silver, btn_cash, btn_exp};
		
		btn_itm.AddEvent(this, "pnl_mid/pnl_silver_shop/btn_itm", "OnBtnItm");
		btn_itm_cash.AddEvent(this, "pnl_mid/pnl_cash_shop/btn_itm", "OnBtnItmCash");
		
		GameObject btn_gold_s = this.GetGobj("pnl_mid/grp_gold_select");
		GameObject btn_silver_s = this.GetGobj("pnl_mid/grp_silver_select");
		GameObject btn_cash_s = this.GetGobj("pnl_mid/grp_cash_select");
		GameObject btn_exp_s = this.GetGobj("pnl_mid/grp_cash_select");
		
		GameObject pnl_gold = this.GetGobj("pnl_mid/pnl_shop_list");
		GameObject pnl_silver = this.GetGobj("pnl_mid/pnl_silver_shop");
		GameObject pnl_cash = this.GetGobj("pnl_mid/pnl_cash_shop");
		GameObject pnl_exp = this.GetGobj("pnl_mid/pnl_exp_shop");
		
		lbl_coin = this.FGetComp<UILabel>("pnl_mid/pnl_silver_shop/grp_coin/lbl_coin");
		lbl_coin.SetText(App.sv.gacha_cost.coin);
		
		lbl_cash = this.FGetComp<UILabel>("pnl_mid/pnl_cash_shop/grp_cash/lbl_cash");
		lbl_cash.SetText(App.sv.gacha_cost.cash);
		
		lbl_expc = this.FGetComp<UILabel>("pnl_mid/pnl_exp_shop/grp_exp/lbl_guild_coin");
		lbl_expc.SetText(App.my.wallet_info.Get_expc());
		
		// Each state is joined with its selected-look object and its panel, so tab_control.SetTab
		// can switch between these pairs.
		tab_control.JoinTab(SHOP_STAT.GOLD, btn_gold_s, pnl_gold);
		tab_control.JoinTab(SHOP_STAT.SILVER, btn_silver_s, pnl_silver);
		tab_control.JoinTab(SHOP_STAT.CASH, btn_cash_s, pnl_cash);
		tab_control.JoinTab(SHOP_STAT.EXP, btn_exp_s, pnl_exp);
		
		reward_lst = new List<object>();
	}
	
	void InitScrollList()
	{
		// NScrollList Start
		scroll_lst = this.FGetComp<NScrollList>("pnl_mid/pnl_shop_list");
		scroll_lst.Init(
				App.prefab.LoadPrefab("ScrollList/itm_shop"),
				1,
				false);
		// A tap on a gold-tab row calls SingleConfirm with that row.
		scroll_lst.AddConfirmEvt(this.gameObject, "SingleConfirm");
		
		silver_lst = this.FGetComp<NScrollList>("pnl_mid/pnl_silver_shop/grp_scroll_list");
		silver_lst.Init(
				App.prefab.LoadPrefab("ScrollList/itm_silver_shop_item"),
				1,
				false);
		silver_lst.start_p = new Vector2(130, 0);
		
		cash_lst = this.FGetComp<NScrollList>("pnl_mid/pnl_cash_shop/grp_scroll_list");
		cash_lst.Init(
				App.prefab.LoadPrefab("ScrollList/itm_silver_shop_item"),
				1,
				false);
		cash_lst.start_p = new Vector2(130, 0);

		exp_lst = this.FGetComp<NScrollList>("pnl_mid/pnl_exp_shop/grp_grid");
		exp_lst.Init(
			App.prefab.LoadPrefab("ScrollList/itm_exp_shop"),
			1,
			false);
		// A tap on an exp row calls SingleConfirm_exp.
		exp_lst.AddConfirmEvt(this.gameObject, "SingleConfirm_exp");

	}
		
	void AddItem()
	{
		// Rows are read by integer key from item_count down to 1, so the keys are taken to run
		// from 1 to count, and cells are added in reverse key order.
		int item_count = App.db.GetKeys(DATA_DB.DT.COIN_GETITEM_LIST).Count;
		
		for (int i = item_count; i > 0; i--)
		{
			// Only the part of the type before the first underscore is used; for example "coin_x"
			// gives "coin".
			string[] item_data = App.db.Get<string>(DATA_DB.DT.COIN_GETITEM_LIST, DATA_DB.COIN_GETITEM_LIST.type, i).Split('_');
			int amount = App.db.Get<int>(DATA_DB.DT.COIN_GETITEM_LIST, DATA_DB.COIN_GETITEM_LIST.amount, i);

			// Rows with amount 0 are skipped. In the Japan locale, rows whose first type segment
			// is "rti" are left out as well.
			if(amount != 0)
			{
				if (App.conf.country_code == Conf.LOCALE_COUNTRY.Japan && item_data[0] == "rti")
				{
					continue;
				}
				ItmGacha itm_gacha = silver_lst.Add().FGetComp<ItmGacha>(); 
				itm_gacha.InvalidateItemIcon(amount, item_data[0]);
			}
		}
		
		// The cash prize list is filled by the same loop and filters.
		item_count = App.db.GetKeys(DATA_DB.DT.CASH_GETITEM_LIST).Count;
		
		for (int i = item_count; i > 0; i--)
		{
			string[] item_data = App.db.Get<string>(DATA_DB.DT.CASH_GETITEM_LIST, DATA_DB.CASH_GETITEM_LIST.type, i).Split('_');
			int amount = App.db.Get<int>(DATA_DB.DT.CASH_GETITEM_LIST, DATA_DB.CASH_GETITEM_LIST.amount, i);
			
			if(amount != 0)
			{
				if (App.conf.country_code == Conf.LOCALE_COUNTRY.Japan && item_data[0] == "rti")
				{
					continue;
				}
				ItmGacha itm_gacha = cash_lst.Add().FGetComp<ItmGacha>();
				itm_gacha.InvalidateItemIcon(amount, item_data[0]);
			}
		}
	}
	
	/// <summary>
	/// Rebuilds the gold-tab list from scratch. Each entry of shop_items must itself be a list,
	/// which is passed to ItmShop.UpdateData; an empty input leaves the list empty.
	/// </summary>
	public void UpdateScrollList(List<object> shop_items)
	{
		scroll_lst.Clear();
		
		for (int i = 0; i < shop_items.Count; ++i)
		{
			List<object> item = shop_items.Get<List<object>>(i);
			
			ItmShop ims = scroll_lst.Add().FGetComp<ItmShop>();
			ims.UpdateData(item);
		}
	}

	/// <summary>
	/// Rebuilds the exp-tab list in the same way, using ItmExpShop cells.
	/// </summary>
	public void UpdateExpList(List<object> shop_items)
	{
		exp_lst.Clear();

		for (int i = 0; i < shop_items.Count; ++i)
		{
			List<object> item = shop_items.Get<List<object>>(i);

			ItmExpShop ims = exp_lst.Add().FGetComp<ItmExpShop>();
			ims.UpdateData(item);
		}
	}


	/// <summary>
	/// Refreshes the count on every gold-tab cell; it also runs on each switch to the gold tab.
	/// </summary>
	public void UpdateCount()
	{
		List<ItmShop> items = scroll_lst.GetItems<ItmShop>();
		
		for (int i = 0; i < items.Count; ++i)
		{
			items[i].UpdateCount();
		}
	}

	/// <summary>
	/// Writes limit, cost and increase onto the cell in selected_itm, so an exp row must have been
	/// tapped first.
	/// </summary>
	public void UpdateExpItem(int limit, int exp_cost, int IncPer)
	{
		ItmExpShop ims = selected_itm.FGetComp<ItmExpShop>();
		ims.m_itm_max	= limit;
		ims.m_cost		= exp_cost;
		ims.m_IncPer	= IncPer;
	}

	/// <summary>
	/// Refreshes the exp coin label from the wallet, then every exp cell's count.
	/// </summary>
	public void UpdateExpShop()
	{
		lbl_expc.SetText(App.my.wallet_info.Get_expc());
		UpdateExpCount();
	}

	public void UpdateExpCount()
	{
		List<ItmExpShop> items = exp_lst.GetItems<ItmExpShop>();
		for (int i = 0; i < items.Count; ++i)
		{
			items[i].UpdateCount();
		}
	}



	/// <summary>
	/// Stores the row, then opens a confirm dialog whose text depends on the item. Types containing
	/// "bst" get the part-time notice, packages get the package notice, and anything else gets the
	/// plain buy question; every answer leads to OnBuy. A row without an ItmShop only logs.
	/// </summary>
	void SingleConfirm(NScrollItem itm)
	{
		selected_itm = itm;
		ItmShop cur_itm = selected_itm.FGetComp<ItmShop>();
		if (cur_itm != null)
		{
			if (cur_itm.m_type.Contains("bst"))
			{
				App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.BUY_PART_TIME_ITEM), OnBuy);
			}
			else {
				if (cur_itm.m_package)
				{
					App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.PACKAGE_NOTICE), OnBuy);
				}
				else {
					App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CONFIRM_BUY), OnBuy);
				}
			}
		}
		else
		{
			DebugEmptyLogger.Log("ScShop itm is null !");
		}
	}

	/// <summary>
	/// Exp-tab counterpart of SingleConfirm, whose dialogs lead to OnExpBuy.
	/// </summary>
	void SingleConfirm_exp(NScrollItem itm)
	{
		selected_itm = itm;
		ItmExpShop cur_itm = selected_itm.FGetComp<ItmExpShop>();
		if (cur_itm != null)
		{
			if (cur_itm.m_type.Contains("bst"))
			{
				App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.BUY_PART_TIME_ITEM), OnExpBuy);
			}
			else
			{
				if (cur_itm.m_package)
				{
					App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.PACKAGE_NOTICE), OnExpBuy);
				}
				else
				{
					App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CONFIRM_EXP_BUY), OnExpBuy);
				}
			}
		}
		else
		{
			App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CONFIRM_BUY), CheckGiftBoxCount);
		}
	}


	void OnBtnGold()
	{
		StartTab(SHOP_STAT.GOLD);
		UpdateCount();
	}
	
	void OnBtnSilver()
	{
		StartTab(SHOP_STAT.SILVER);
	}
	
	void OnBtnCash()
	{
		StartTab(SHOP_STAT.CASH);
	}

	void OnBtnExp()
	{
		StartTab(SHOP_STAT.EXP);
		UpdateExpCount();
	}
	
	/// <summary>
	/// Hides the active tab's button and shows the others. For example, SILVER is 1, so tab_btns[1]
	/// is hidden while 0, 2 and 3 stay visible; NONE gives -1 and leaves all four visible.
	/// </summary>
	void BtnShowHide(SHOP_STAT stat)
	{
		int i = (int)stat;
		
		for (int j = 0 ; j < tab_btns.Length ; ++j)
		{
			App.hom.SetVisible(tab_btns[j].gameObject, j != i);
		}
	}

	void StartTab(SHOP_STAT stat)
	{
		// Switching tab drops any rewards not yet shown, because reward_lst is cleared below.
		state = stat;
		
		reward_lst.Clear();
		
		BtnShowHide(stat);
		tab_control.SetTab(stat);
	}
	
	/****************************
	 *  Gacha
	 * *************************/
	public void PlayGacha(int count)
	{
		// The select dialog calls this, so Pop closes that dialog first. Each draw size checks the
		// wallet against the same cost row the dialog showed and sends the request only when the
		// player can pay. Counts other than 1 and 8 only close the dialog.
		App.mdm.Pop();
		
		switch(state)
		{
		case ScShop.SHOP_STAT.SILVER:
			{
				if(count == 1)
				{
					// For example, with 300 coins against a cost of 500, the not-enough message
					// appears and no request is sent.
					if (App.my.wallet_info.Get_coin() < App.db.Get<int>(DATA_DB.DT.COIN_COST, DATA_DB.COIN_COST.cost, 4))
					{
						App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_SILVER));
					}
					else
					{
						App.lp.ReqSilverGacha("sg1", App.db.Get<int>(DATA_DB.DT.COIN_COST, DATA_DB.COIN_COST.cost, 4));
					}
				}
				else if(count == 8)
				{
					if (App.my.wallet_info.Get_coin() < App.db.Get<int>(DATA_DB.DT.COIN_COST, DATA_DB.COIN_COST.cost, 10))
					{
						App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_SILVER));
					}
					else
					{
						App.lp.ReqSilverGacha("sg8", App.db.Get<int>(DATA_DB.DT.COIN_COST, DATA_DB.COIN_COST.cost, 10));
					}
				}
			}
			break;
			
		case ScShop.SHOP_STAT.CASH:
			{
				// Cash draws are refused with a help dialog when the gacha control flag is off,
				// before any cost check.
				if (!App.sv.CheckControlFlag(Def.CONTROL_FLAG.GACHA))
				{
					App.mdm.Help(Def.HELP_DLG.nana, string.Empty, App.db.GetLocale(LOCALE_DB.UI_LOCALE.NO_USE_NOW));
					return;
				}
				
				if(count == 1)
				{
					if (App.my.wallet_info.Get_cash() < App.db.Get<int>(DATA_DB.DT.CASH_COST, DATA_DB.CASH_COST.cost, 119))
					{
						App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_GOLD));
					}
					else
					{
						App.lp.ReqCashGacha("cg1", App.db.Get<int>(DATA_DB.DT.CASH_COST, DATA_DB.CASH_COST.cost, 119));
					}
				}
				else if(count == 8)
				{
					if (App.my.wallet_info.Get_cash() < App.db.Get<int>(DATA_DB.DT.CASH_COST, DATA_DB.CASH_COST.cost, 75))
					{
						App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_GOLD));
					}
					else
					{
						App.lp.ReqCashGacha("cg8", App.db.Get<int>(DATA_DB.DT.CASH_COST, DATA_DB.CASH_COST.cost, 75));
					}
				}
			}
			break;
		}
	}
	
	void OnBtnItm()
	{
		// Both gacha tabs open the same select dialog, which reads state to know which currency to
		// show.
		App.mdm.Push("dlg_lucky_shop_select");
	}
	
	void OnBtnItmCash()
	{
		App.mdm.Push("dlg_lucky_shop_select");
	}
	
	/// <summary>
	/// Shows rewards one at a time. The first entry is pushed as the result dialog's context; when
	/// that dialog finishes closing, the entry is removed and this method runs again, until the
	/// list is empty. A reward list of three entries therefore opens three dialogs in sequence.
	/// States other than SILVER and CASH show nothing.
	/// </summary>
	public void ConfirmGacha()
	{
		if (reward_lst == null || (reward_lst != null && reward_lst.Count == 0))
		{
			return;
		}
		
		Dictionary<string, object> reward = reward_lst.Get<Dictionary<string, object>>(0);
		
		switch(state)
		{
		case ScShop.SHOP_STAT.SILVER:
			{
				App.mdm.Push("dlg_silver_shop_result", reward).AddOutEndEvent(()=>
				{
					reward_lst.RemoveAt(0);
					ConfirmGacha();
				});
			}
			break;
			
		case ScShop.SHOP_STAT.CASH:
			{
				App.mdm.Push("dlg_cash_shop_result", reward).AddOutEndEvent(()=>
				{
					reward_lst.RemoveAt(0);
					ConfirmGacha();
				});
			}
			break;
		}
	}
	
	void AniEnd()
	{
		// This is the animation callback registered in SilverGacha and CashGacha; it removes the
		// effect object, then starts the reward sequence.
		Destroy(ani_go);
		
		ConfirmGacha();
	}

	void CheckGiftBoxCount(){
		App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GIFT_BOX_FULL_WARNING), OnBuy);
	}
	
	void OnBuy()
	{
		// Runs after the confirm dialog on a gold-tab row, and pops that dialog first. "depo" can
		// be bought only while today_energy_potion is 1. Other items need enough cash, or the
		// player is offered a charge, and must not push the owned count past 99: owning 95 and
		// buying 5 gives 100 and is refused, while 94 plus 5 gives 99 and passes.
		App.mdm.Pop();
		
		ItmShop cur_itm = selected_itm.FGetComp<ItmShop>();
		
		string type = cur_itm.m_type;
		
		if (type.Equals("depo"))
		{
			if (App.my.daily_event.today_energy_potion != 1)
			{
				App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.LT.UI_LOCALE, (int)LOCALE_DB.UI_LOCALE.BUY_ONCE_TODAY));
				return;
			}
		}
		else
		{
			if (cur_itm.m_cash > App.my.wallet_info.Get_cash())
			{
				App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CASH_CAHRGE_SELECT), CashCharge);
				return;
			}

			int item_count = App.my.item_info.Get_item_count(App.fn.ConvertStringToItemID(type));

			if((cur_itm.m_amount + item_count) > 99)
			{
				App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ITEM_COUNT_FULL));
				return;
			}
		}
		
		App.lp.ReqBuyShopItem(cur_itm.m_item_id, cur_itm.m_cash);
		
	}
	void OnExpBuy()
	{
		// Exp-shop counterpart of OnBuy. Exp coins are checked first; then "depo" uses the daily
		// flag, other types containing "po" use the 99 cap, and the remaining types skip the cap.
		App.mdm.Pop();

		ItmExpShop cur_itm = selected_itm.FGetComp<ItmExpShop>();

		string type = cur_itm.m_type;

		if (cur_itm.m_cost > App.my.wallet_info.Get_expc())
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_EXP_COST));
			return;
		}

		if (type.Equals("depo"))
		{
			if (App.my.daily_event.today_energy_potion != 1)
			{
				App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.TODAY_ALREADY_BUY));
				return;
			}
		}
		else if (type.Contains("po"))
		{
			int item_count = App.my.item_info.Get_item_count(App.fn.ConvertStringToItemID(type));

			if ((cur_itm.m_amount + item_count) > 99)
			{
				App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ITEM_COUNT_FULL));
				return;
			}
		}

		App.lp.ReqBuyExpItem(cur_itm.m_item_id, cur_itm.m_cost);

	}


	void CashCharge()
	{
		App.fn.CashCharge();
	}
	
	void OnBtnCharge()
	{
		App.sm.Hover("pnl_cash_shop", null);
		ScreenItem.UpNotiNInfo();
	}
	
	void OnBtnBack()
	{
		App.sm.Pop();
	}
	
	public void SilverGacha(Dictionary<string, object> dic)
	{
		// Handles a silver gacha response, where dic holds "wallet" and "reward". The wallet is
		// applied, the rewards replace reward_lst, and the white-out animation calls AniEnd when
		// it ends, which starts showing the rewards.
		Dictionary<string, object> wallet = dic.Get<Dictionary<string, object>>("wallet");
		reward_lst = dic.Get<List<object>>("reward");
		
		App.my.SetWallet(wallet);
		
		ani_go = App.prefab.InstantiatePrefab("Motion/ani_silver_shop_gacha");
		
		Animan shine = ani_go.FGetComp<Animan>("ani_silver_shop_white_out");
		shine.AddCallBack(this.gameObject, "AniEnd");
		shine.PlayAnimation("ani_silver_shop_white_out");
		
		App.my.InvalidateInfoPanel();
		App.sound.Play(Def.SOUND.se_silver_shop_gacha);
	}
	
	public void CashGacha(Dictionary<string, object> dic)
	{
		// Same flow as SilverGacha, but with the gold gacha animation prefab.
		Dictionary<string, object> wallet = dic.Get<Dictionary<string, object>>("wallet");
		reward_lst = dic.Get<List<object>>("reward");
		
		App.my.SetWallet(wallet);	
		
		ani_go = App.prefab.InstantiatePrefab("Motion/ani_gold_shop_gacha");
		
		Animan shine = ani_go.FGetComp<Animan>("ani_silver_shop_white_out");
		shine.AddCallBack(this.gameObject, "AniEnd");
		shine.PlayAnimation("ani_silver_shop_white_out");
		
		App.my.InvalidateInfoPanel();
		App.sound.Play(Def.SOUND.se_silver_shop_gacha);
	}
	
	bool FullItemCheck()
	{
		for (int i = 1 ; i <= 6 ; ++i)
		{
			int count = App.my.item_info.Get_item_count((Def.ITEM_ID)i);
			
			if (count >= 99)
			{
				return true;
			}
		}
		
		int gt_count = App.my.item_info.Get_item_count(Def.ITEM_ID._GACHA_TICKET);
		
		if (gt_count >= 30)
		{
			return true;
		}
		
		int rt_count = App.my.item_info.Get_item_count(Def.ITEM_ID._RECONTRACT_TICKET);
			
		if (rt_count >= 30)
		{
			return true;
		}
		
		return false;
	}
}
