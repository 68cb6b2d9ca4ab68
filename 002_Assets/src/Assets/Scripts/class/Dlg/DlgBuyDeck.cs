/*
 * Confirms buying a deck slot for cash. Awake shows the message and price. OK pops the dialog,
 * then either sends the purchase for the selected deck or, when cash is short, offers a cash
 * charge through a select dialog.
 */
using UnityEngine;

public class DlgBuyDeck : DlgComp
{
    UILabel lbl_text;
    UILabel lbl_price;
    EUIImageButton btn_ok;
    EUIImageButton btn_cancle;

	void Awake () {
        lbl_text = this.GetComp<UILabel>("lbl_text");
        lbl_text.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.DECK_SELL_MSG));

        lbl_price = this.FGetComp<UILabel>("lbl_price");
        lbl_price.SetText(App.ci.GetCashCost(Def.CASH_COST_TYPE.DECK_COST));

        AddEvent(btn_ok, "btn_ok", "OnBtnOk");
        AddEvent(btn_cancle, "btn_cancel", "OnBtnCancel");

	}
	
	void Start () {
	
	}
    void Update()
    {
    }

    void OnBtnOk()
    {
        //コスト判定.
        var cash = App.my.wallet_info.Get_cash();
        var cost = App.ci.GetCashCost(Def.CASH_COST_TYPE.DECK_COST);

        // The cost is read again here rather than taken from the label, and cash equal to the cost
        // is enough.
        if (cash >= cost)
        {
            //ダン確に戻る.
            App.mdm.Pop();

            //購入リクエスト送信.
            App.lp.ReqBuyShopItemPartySlot(App.my.deck_info.select_deck, cost);            
        }
        else
        {
            //キャッシュ決済.
            App.mdm.Pop();
            App.mdm.SelectDlg( App.db.GetLocale(LOCALE_DB.UI_LOCALE.CASH_CAHRGE_SELECT),CashCharge);
        }
    }

    void CashCharge()
    {
        App.fn.CashCharge();
    }


    void OnBtnCancel()
    {
        App.mdm.Pop();
    }
}
