/*
 * Card preview that reads card_id from the dialog context and shows its art, name, a fixed Lv.1
 * label and its ap_min, dp_min and hp_min values. A click pops it.
 */
using UnityEngine;
using System.Collections.Generic;

public class DlgCardViewer : DlgComp {
	private UISprite dspr_illust_card;
	private UILabel lbl_name, lbl_level;
	private UILabel lbl_ap, lbl_dp, lbl_hp;

	private void Awake() {
		Dictionary<string, object> ctx = App.mdm.PeekCTX();
		// The context must hold card_id as a boxed int; a missing key or another type throws here.
		int card_id = (int)ctx["card_id"];
		
		dspr_illust_card = this.FGetComp<UISprite>("dspr_illust_card");
		dspr_illust_card.ChangeCardSpriteAtlas(card_id, Def.SPRITE_SUBSET._card, true);
		
		lbl_name = this.FGetComp<UILabel>("lbl_name");
		lbl_level = this.FGetComp<UILabel>("lbl_level");
		lbl_ap = this.FGetComp<UILabel>("lbl_ap");
		lbl_dp = this.FGetComp<UILabel>("lbl_dp");
		lbl_hp = this.FGetComp<UILabel>("lbl_hp");

		lbl_name.SetText(App.fn.GetCardName(card_id));
		lbl_level.SetText("Lv.1");
		lbl_ap.SetText(App.db.Get<int>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.ap_min, card_id));
		lbl_dp.SetText(App.db.Get<int>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.dp_min, card_id));
		lbl_hp.SetText(App.db.Get<int>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.hp_min, card_id));

	}

	private void OnClick() {
		App.mdm.Pop ();
	}

}
