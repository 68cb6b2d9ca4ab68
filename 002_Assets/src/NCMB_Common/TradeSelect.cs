/*
 * Dialog that asks whether to offer a card or coins to the user named in the modal context, then
 * opens the trade screen with a new offer. Both handlers build the same context except for the two
 * item types and card_trade, which are swapped. The values make DlgTrade show an unsent first step
 * on my turn.
 */
using UnityEngine;
using System.Collections.Generic;

public class DlgTradeSelect : DlgComp
{
	EUIImageButton btn_card;
	EUIImageButton btn_coin;

	// Use this for initialization
	void Awake ()
	{
		btn_card.AddEvent(this, "btn_card", "BtnCard");
		btn_coin.AddEvent(this, "btn_coin", "BtnCoin");
	}
	
	void Start ()
	{
	}

	void BtnCard()
	{
		// useruid, level, nickname and party_leader come from the modal context and must be read
		// before the Pop below removes it.
		Dictionary<string, object> ctx = App.mdm.PeekCTX();
		// trade_id 0 and reply false make DlgTrade send through the apply request with useruid.
		// token_me and first_step true show the send button but hide the accept and reject
		// buttons.
		Dictionary<string, object> pnl_ctx = 
			new Dictionary<string, object>{	{"trade_id", 0},
											{"useruid", ctx["useruid"]},
											{"level", ctx["level"]},
											{"nickname", ctx["nickname"]},
											{"party_leader", ctx["party_leader"]},
											{"my_item_type", "card"},
											{"my_item_qty", 0},
											{"card", null},
											{"my_msg", App.db.GetLocale(LOCALE_DB.UI_LOCALE.TRADE_DESC)},
											{"user_item_type", "coin"},
											{"user_item_qty", 0},
											{"user_card", null},
											{"user_msg", (string.Empty)},
											{"card_trade", true},
											{"token_me", true},
											{"status", 0},
											{"is_my_trade", true},
											{"reply", false},
											{"first_step", true}
										};
		// The dialog is popped before the trade screen is pushed, so the screen opens without the
		// dialog over it.
		App.mdm.Pop();
		App.sm.Push("pnl_trade_user",pnl_ctx);
		return;
	}

	void BtnCoin()
	{
		Dictionary<string, object> ctx = App.mdm.PeekCTX();
		Dictionary<string, object> pnl_ctx = 
			new Dictionary<string, object>{	{"trade_id", 0},
											{"useruid", ctx["useruid"]},
											{"level", ctx["level"]},
											{"nickname", ctx["nickname"]},
											{"party_leader", ctx["party_leader"]},
											{"my_item_type", "coin"},
											{"my_item_qty", 0},
											{"card", null},
											{"my_msg", App.db.GetLocale(LOCALE_DB.UI_LOCALE.TRADE_DESC)},
											{"user_item_type", "card"},
											{"user_item_qty", 0},
											{"user_card", null},
											{"user_msg", (string.Empty)},
											{"card_trade", false},
											{"token_me", true},
											{"status", 0},
											{"is_my_trade", true},
											{"reply", false},
											{"first_step", true}
											
										};
		App.mdm.Pop();
		App.sm.Push("pnl_trade_user",pnl_ctx);
		return;
	}

	void OnClick()
	{
		App.mdm.Pop();
	}
}
