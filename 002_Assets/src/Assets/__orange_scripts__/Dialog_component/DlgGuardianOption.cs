/*
 * Shows one guardian option: Start reads option_id from the dialog context, loads its icon as
 * cgd_op_ plus the icon id from the option table, and shows its localized description.
 */
using UnityEngine;

public class DlgGuardianOption : DlgComp {
	UISprite dspr_skill_icon;
	UILabel lbl_msg;

	void Awake () {
		this.dspr_skill_icon 	= this.FGetComp<UISprite>("dspr_skill_icon");
		this.lbl_msg 			= this.FGetComp<UILabel>("lbl_msg");
	}

	void Start() {
		int option_id = (int)App.mdm.PeekCTX()["option_id"];
		int op_id = App.db.Get<int>(DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.crew_option_icon_id, option_id);

		AppTools.ChangeUIThumnail(this.dspr_skill_icon, "cgd_op_"+op_id, false);

		int message_id = App.db.Get<int>(DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.opt_desc, option_id);
		string message_content = App.db.GetLocale(LOCALE_DB.LT.OPTION_LOCALE, message_id);

		this.lbl_msg.SetText(message_content);
	}
}
