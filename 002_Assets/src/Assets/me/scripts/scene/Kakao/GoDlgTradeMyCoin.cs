/*
 * Shows the player's coin offer and message in a trade dialog, reading "my_item_qty", "my_msg" and
 * "token_me" from the scene context in Invalidate when Start runs. Tapping the coin icon or the
 * amount opens dlg_input_coin, and SetCoin writes a new amount to both the context and the label.
 */
using UnityEngine;
using System.Collections.Generic;

public class GoDlgTradeMyCoin : MonoBehaviour 
{
	public UILabel lbl_coin;
	UILabel lbl_msg;
	
	void Awake()
	{
		InitComponent();
	}
	
	void Start()
	{
		Invalidate();
	}
	
	void InitComponent()
	{
		lbl_coin = this.FGetComp<UILabel>("grp_coin/lbl_coin");
		lbl_msg = this.FGetComp<UILabel>("grp_msg/ipt_msg/lbl_msg");
		
		Extensions.AddEvent(this.FGetComp<UIButtonMessage>("grp_icon_coin"), gameObject, "InputCoin");
		Extensions.AddEvent(this.FGetComp<UIButtonMessage>("grp_coin"), gameObject, "InputCoin");
	}
	
	void Invalidate()
	{
		Dictionary<string, object> dic = App.sm.PeekCTX();
		
		int my_coin = (int)dic["my_item_qty"];
		string my_msg = (string)dic["my_msg"];
		
		lbl_coin.SetText(my_coin.ToString());
		lbl_msg.SetText(my_msg);
		
		bool is_token_me = (bool)dic["token_me"];
		// When token_me is false, both coin taps and the message input are disabled.
		if(is_token_me == false)
		{
			this.FGetComp<UIButtonMessage>("grp_icon_coin").enabled = false;
			this.FGetComp<UIButtonMessage>("grp_coin").enabled = false;
			this.FGetComp<UIInput>("grp_msg/ipt_msg").enabled = false;
		}
	}
	
	public string GetMessage()
	{
		return lbl_msg.text;
	}
	
	public int GetCoin()
	{
		// The amount is parsed back from the label, so it depends on SetCoin and Invalidate
		// writing a plain integer; Convert.ToInt32 throws FormatException on other text.
		return System.Convert.ToInt32(lbl_coin.text);
	}
	
	public void SetCoin(int coin)
	{
		Dictionary<string, object> dic = App.sm.PeekCTX();
		dic["my_item_qty"] = coin;
		
		lbl_coin.SetText(coin.ToString());
	}
	
	void InputCoin()
	{
		App.mdm.Push("dlg_input_coin", null);
	}

	void OnSubmit()
	{
		// The filtered text is copied to both the label and the input, but it is not stored in the
		// context here.
		lbl_msg.text = App.sp.CheckSlang(lbl_msg.text);

		UIInput msg = this.FGetComp<UIInput>("grp_msg/ipt_msg");
		msg.text = lbl_msg.text;
	}
}
