/*
 * Dialog that shows the price of a single and an eight-draw gacha and hands the player's choice to
 * ScShop. Awake finds the widgets and blanks the labels. Start then fills the icons, prices and
 * message from ScShop.state, so the shop must already be on the SILVER or CASH tab when this
 * opens. Both buy buttons call ScShop.PlayGacha, which closes this dialog and checks the wallet.
 */
using UnityEngine;

public class DlgLuckyShopSelect : DlgComp 
{	
	EUIImageButton
		btn_buy_count_1,
		btn_buy_count_8,
		btn_cancel;

	UISprite
		dspr_count_1,
		dspr_count_8;

	UILabel
		lbl_count_1,
		lbl_count_8,
		lbl_msg;
	
	void Awake()
	{
		InitComponent();
	}
	
	void Start()
	{
		// The cost rows read here (keys 4 and 10 for coin, 119 and 75 for cash) are the same rows
		// PlayGacha checks, so the shown price and the charged price come from one source. Any
		// other state leaves all three labels blank.
		switch (App.sm.PeekComp<ScShop>().state)
		{
		case ScShop.SHOP_STAT.SILVER:
			dspr_count_1.spriteName = 
				dspr_count_8.spriteName = "Icon_Coin";
			lbl_count_1.SetText (App.db.Get<int> (DATA_DB.DT.COIN_COST, DATA_DB.COIN_COST.cost, 4));
			lbl_count_8.SetText (App.db.Get<int> (DATA_DB.DT.COIN_COST, DATA_DB.COIN_COST.cost, 10));
			lbl_msg.SetText (App.db.GetLocale (LOCALE_DB.UI_LOCALE.LUCK_GACHA_MSG));
			break;
			
		case ScShop.SHOP_STAT.CASH:
			dspr_count_1.spriteName = 
				dspr_count_8.spriteName = "Icon_Cash";
			lbl_count_1.SetText (App.db.Get<int> (DATA_DB.DT.CASH_COST, DATA_DB.CASH_COST.cost, 119));
			lbl_count_8.SetText (App.db.Get<int> (DATA_DB.DT.CASH_COST, DATA_DB.CASH_COST.cost, 75));
			lbl_msg.SetText (App.db.GetLocale (LOCALE_DB.UI_LOCALE.LUCK_CASH_GACHA_MSG));
			break;
			
		default:
			break;
		}
	}
	
	void InitComponent()
	{
		btn_buy_count_1.AddEvent(this, "btn_buy_count_1", "OnBtnBuyCount1");
		btn_buy_count_8.AddEvent(this, "btn_buy_count_8", "OnBtnBuyCount8");
		btn_cancel.AddEvent(this, "btn_cancel", "OnBtnCancel");
		
		dspr_count_1 = this.GetComp<UISprite>("grp_silver_1/dspr_icon");
		dspr_count_8 = this.GetComp<UISprite>("grp_silver_8/dspr_icon");
		
		lbl_count_1 = this.GetComp<UILabel>("grp_silver_1/lbl_sum"); lbl_count_1.SetText("");
		lbl_count_8 = this.GetComp<UILabel>("grp_silver_8/lbl_sum"); lbl_count_8.SetText("");
		lbl_msg = this.GetComp<UILabel>("lbl_msg"); lbl_msg.SetText("");
	}
	
	void OnBtnBuyCount1()
	{
		App.sm.PeekComp<ScShop>().PlayGacha(1);
	}
	
	void OnBtnBuyCount8()
	{
		App.sm.PeekComp<ScShop>().PlayGacha(8);
	}
	
	void OnBtnCancel()
	{
		App.mdm.Pop();
	}
}
