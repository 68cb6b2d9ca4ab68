/*
 * Asks the player to confirm paying cash for a card preview, with the price taken from the cash
 * cost table. OK compares the wallet with that cost. When there is enough, it deducts the cost
 * locally, refreshes the info panel, pops and sends the preview request. When there is not, it
 * pops and offers a cash charge instead.
 */
using UnityEngine;

public class DlgCardPreView : DlgComp
{
	UILabel lbl_text = null;
	UILabel lbl_price = null;
	EUIImageButton btn_ok = null;
	EUIImageButton btn_cancle = null;
	
	void Awake()
	{
		lbl_text		= this.GetComp<UILabel>("lbl_text");
		lbl_text.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOTICE_USE_PREVIEW_ITEM));

		lbl_price		= this.FGetComp<UILabel>("lbl_price");
		lbl_price.SetText(App.ci.GetCashCost(Def.CASH_COST_TYPE.CARD_PREVIEW));
		Extensions.AddEvent(btn_ok, this, "btn_ok", "OnBtnOk");
		Extensions.AddEvent(btn_cancle, this, "btn_cancel", "OnBtnCancel");
	}

	void Start()
	{
	}

	void Update()
	{
	}

	void OnBtnOk()
	{
		long cash = App.my.wallet_info.Get_cash ();
		int candy_preview_cash = App.ci.GetCashCost(Def.CASH_COST_TYPE.CARD_PREVIEW);

		// Equal amounts are enough. With cash 30 and a cost of 30 the request proceeds and leaves
		// 0, while cash 29 goes to the charge prompt.
		if (cash >= candy_preview_cash) 
		{
			// The local wallet is lowered before the request is sent. For example, cash 100 and a
			// cost of 30 leave 70.
			App.my.wallet_info.Set_cash (cash - candy_preview_cash);
			App.my.InvalidateInfoPanel ();

			App.mdm.Pop ();

			App.lp.ReqExploreCardpreview(candy_preview_cash);
		}
		else 
		{
			App.mdm.Pop();
			App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CASH_CAHRGE_SELECT), CashCharge);
		}
	}

	void CashCharge()
	{
		App.fn.CashCharge();
	}

	void OnBtnCancel()
	{
		App.mdm.Pop ();
	}
}
