/*
 * Coin-entry dialog: OK writes the typed amount into the trade screen on top of the scene stack,
 * and both buttons close the dialog.
 */
using UnityEngine;

// dlg_input_coin: the coins I offer in the trade screen (GoDlgTradeMyCoin)
public class DlgInputCoin : DlgComp
{
	UIInput ipt_coin;

	void Awake()
	{
		ipt_coin = this.FGetComp<UIInput>("ipt_coin");
		ipt_coin.text = string.Empty;
		this.AddEvent(null, "btn_ok", "OnBtnOk");
		this.AddEvent(null, "btn_cancel", "OnBtnCancel");
	}

	void OnBtnOk()
	{
		// Empty text counts as 0 coins.
		App.sm.PeekComp<DlgTrade>().trade_my_coin.SetCoin(ipt_coin.text == string.Empty ? 0 : System.Convert.ToInt32(ipt_coin.text));
		App.mdm.Pop();
	}

	void OnBtnCancel()
	{
		App.mdm.Pop();
	}
}
