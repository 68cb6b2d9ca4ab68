/*
 * Confirms absorbing into an empty slot, then opens the own card list in absorb mode. The list
 * gets the context's "base_card" and "absorb_idx" passed on. It also gets an exclusion list
 * holding the base card itself and cards in the MEMBER, DARKEXPLORE, LOCK and SUPPORT states.
 */
using UnityEngine;
using System.Collections.Generic;

// An empty absorb slot of a card (GoCardBack.OnAbsorb): confirm, then pick the card to absorb from the own card list.
public class DlgSelectNanaAbsorb : DlgComp
{
	private void Awake()
	{
		this.FGetComp<UILabel>("lbl_text").SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CONFIRM_ABSORB_IN_CARD_LIST));
		EUIImageButton btn = null;
		btn.AddEvent(this, "btn_ok", "OnBtnOk");
		btn.AddEvent(this, "btn_cancel", "OnBtnCancel");
	}

	private void OnBtnOk()
	{
		Dictionary<string, object> ctx = App.mdm.PeekCTX();
		Card base_card = (Card)ctx["base_card"];
		List<int> except_uids = App.fn.GetExceptUid(Def.EXCEPTUID_STATE.MEMBER | Def.EXCEPTUID_STATE.DARKEXPLORE | Def.EXCEPTUID_STATE.LOCK
			| Def.EXCEPTUID_STATE.SUPPORT);
		except_uids.Add(base_card.carduid);
		// The context is read before PopAll runs, because PopAll closes this dialog.
		App.mdm.PopAll();
		App.sm.PushCom<ScPnlOwnCardList>("pnl_own_card_list", new Dictionary<string, object>() {
			{ "layout", ScPnlOwnCardList.LAYOUT.ABSORB }, { "base_card", base_card }, { "absorb_idx", ctx["absorb_idx"] }, { "except_uids", except_uids } });
	}

	private void OnBtnCancel()
	{
		App.mdm.Pop();
	}
}
