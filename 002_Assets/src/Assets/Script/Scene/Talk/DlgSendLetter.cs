/*
 * Awake reads the dialog context once and addresses the letter to its "useruid", shown by
 * "nickname". In the card form, a card handed back in the context is taken and its key removed.
 * Sending in that form needs a card and passes Def.GIFT_CARD_COST. OnBtnCard closes the dialog and
 * opens the single-pick card list, carrying the current screen context under "ctx".
 */
using UnityEngine;
using System.Collections.Generic;

// dlg_send_letter, dlg_send_letter_eng: a letter to ctx's useruid / nickname; dlg_send_letter_card: a card of mine with it, picked in
// the card list, which hands it back to the screen's ctx as "card" (the screen then opens this dialog again)
public class DlgSendLetter : DlgComp
{
	UIInput ipt_msg;
	UILabel lbl_card_name;
	Dictionary<string, object> ctx;
	Card card;
	bool is_card;

	void Awake()
	{
		ctx = App.mdm.PeekCTX();
		// The form is chosen by the object's name prefix, so a renamed clone of
		// dlg_send_letter_card still counts as the card form.
		is_card = gameObject.name.StartsWith("dlg_send_letter_card");

		EUIImageButton btn_send = null;
		btn_send.AddEvent(this, "grp_send_letter/btn_send", "OnBtnSend");
		EUIImageButton btn_cancel = null;
		btn_cancel.AddEvent(this, "grp_send_letter/btn_cancel", "OnBtnCancel");
		ipt_msg = this.FGetComp<UIInput>("grp_send_letter/ipt_msg");
		ipt_msg.text = string.Empty;
		this.FGetComp<UILabel>("grp_send_letter/lbl_user_name").SetText(ctx["nickname"]);

		if (is_card)
		{
			EUIImageButton btn_card = null;
			btn_card.AddEvent(this, "grp_send_letter/btn_card", "OnBtnCard");
			lbl_card_name = this.FGetComp<UILabel>("grp_send_letter/btn_card/lbl_card_name");
			this.FGetComp<UILabel>("grp_send_letter/lbl_cost").SetText(Def.GIFT_CARD_COST);
			if (ctx.ContainsKey("card"))
			{
				card = ctx["card"] as Card;
				// Removing the key means a later opening without a new pick shows the prompt
				// instead of the old card.
				ctx.Remove("card");
			}
			lbl_card_name.SetText(card == null ? App.db.GetLocale(LOCALE_DB.UI_LOCALE.SELECT_TRADE_CARD) : App.fn.GetCardName(card.id));
		}
	}

	void OnBtnSend()
	{
		// useruid must be stored as a string; ScGuildSearch puts the leader id in with ToString.
		string useruid = (string)ctx["useruid"];
		if (!is_card)
		{
			App.lp.ReqSendMail(useruid, ipt_msg.text);
		}
		else if (card == null)
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SELECT_TRADE_CARD), -40);
		}
		else
		{
			App.lp.ReqSendCardMail(useruid, ipt_msg.text, Def.GIFT_CARD_COST, card.carduid);
		}
	}

	void OnBtnCard()
	{
		Def.EXCEPTUID_STATE except_state = Def.EXCEPTUID_STATE.MEMBER | Def.EXCEPTUID_STATE.DARKEXPLORE | Def.EXCEPTUID_STATE.LOCK | Def.EXCEPTUID_STATE.SUPPORT;
		Dictionary<string, object> pnl_ctx = new Dictionary<string, object>{
			{ "layout", ScPnlOwnCardList.LAYOUT.SINGLE },
			{ "except_uids", App.fn.GetExceptUid(except_state) },
			{ "ctx", App.sm.PeekCTX() }
		};
		// The dialog closes before the list opens, so the picked card reaches this dialog only
		// through the screen context, read when it opens again.
		App.mdm.Pop();
		App.sm.SetCTX(pnl_ctx);
		App.sm.PushCom<ScPnlOwnCardList>("pnl_own_card_list", pnl_ctx);
	}

	void OnBtnCancel()
	{
		App.mdm.Pop();
	}
}
