using UnityEngine;
using System.Collections.Generic;

// A filled absorb slot of a card (GoCardBack.OnAbsorb): confirm to take the absorbed card out (it is lost).
public class DlgSelectAbsorbDel : DlgComp
{
	private void Awake()
	{
		this.FGetComp<UILabel>("lbl_text").SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ABSORB_DEL_WARNING));
		EUIImageButton btn = null;
		btn.AddEvent(this, "btn_ok", "OnBtnOk");
		btn.AddEvent(this, "btn_cancel", "OnBtnCancel");
	}

	// RcancelAbsorb closes the card detail under this dialog and opens it again with the changed card
	private void OnBtnOk()
	{
		Dictionary<string, object> ctx = App.mdm.PeekCTX();
		App.mdm.Pop();
		App.lp.ReqCancelAbsorb(((Card)ctx["base_card"]).carduid, (int)ctx["absorb_idx"]);
	}

	private void OnBtnCancel()
	{
		App.mdm.Pop();
	}
}
