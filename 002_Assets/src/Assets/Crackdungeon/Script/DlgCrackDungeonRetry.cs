/*
 * Handles the choice shown when the crack dungeon entry limit is reached. Cancel closes the
 * dialog, while silver or gold tags the current context with a type and swaps this dialog for the
 * retry confirm dialog.
 */
using UnityEngine;
using System.Collections.Generic;

public class DlgCrackDungeonRetry : DlgComp {

	UILabel lbl_text;
	EUIImageButton btn_cancel;
	EUIImageButton btn_need_enter_silver;
	EUIImageButton btn_option_recontract_gold;

	void Awake(){
		this.lbl_text = this.FGetComp<UILabel>("lbl_text");
		// The locale text is a format pattern whose placeholder is filled with the entry limit
		// constant.
		string information = string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CRACK_DUNGEON_ENTER_LIMIT), Def.CRACK_DUNGEON_ENTER_LIMIT);
		this.lbl_text.SetText(information);
		
		this.btn_cancel.AddEvent(this, "btn_cancel", "OnBtnCancel");
		this.btn_need_enter_silver.AddEvent(this, "btn_need_enter_silver", "OnBtnSilver");
		this.btn_option_recontract_gold.AddEvent(this, "btn_option_recontract_gold", "OnBtnGold");
	}

	
	void OnBtnCancel(){
		App.mdm.Pop();
	}
	
	void OnBtnSilver(){
		Dictionary<string, object> bridge = App.mdm.PeekCTX();
		// The dictionary is taken before Pop so it carries into the confirm dialog, and Add throws
		// if a type key is already present.
		bridge.Add("type", "silver");
		App.mdm.Pop();
		App.mdm.Push("dlg_crack_dungeon_retry_confirm", bridge, -40, null);
	}
	void OnBtnGold(){
		Dictionary<string, object> bridge = App.mdm.PeekCTX();
		bridge.Add("type", "gold");
		App.mdm.Pop();
		App.mdm.Push("dlg_crack_dungeon_retry_confirm", bridge, -40, null);
	}
	

}
