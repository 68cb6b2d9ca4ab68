/*
 * Asks the player to confirm choosing a guardian option. Start reads option_id and the tier index
 * idx from the dialog context and shows the option's icon and description; OK pops the dialog and
 * sends the option request for the guild leader guardian with that tier and option, while cancel
 * only pops.
 */
using UnityEngine;

public class DlgGuardianOptionSelect : DlgComp {
	int tier;
	int option_id;

	EUIImageButton btn_ok;
	EUIImageButton btn_cancel;
	UISprite dspr_skill_icon;
	UILabel lbl_msg;
	UILabel lbl_text_1;
	UILabel lbl_text_2;

	void Awake () {
		this.btn_ok.AddEvent( this, "btn_ok", "OnBtnOk");
		this.btn_cancel.AddEvent( this, "btn_cancel", "OnBtnCancel");
		this.dspr_skill_icon 	= this.FGetComp<UISprite>("dspr_skill_icon");
		this.lbl_msg 			= this.FGetComp<UILabel>("lbl_msg");
		this.lbl_text_1			= this.FGetComp<UILabel>("lbl_text_1");
		this.lbl_text_2			= this.FGetComp<UILabel>("lbl_text_2");
	}

	void Start() {
		var ctx = App.mdm.PeekCTX();
		this.option_id = (int)ctx["option_id"];
		this.tier = (int)ctx["idx"];

		lbl_text_1.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GUARDIAN_OPTION_SELECT_MSG_1));
		lbl_text_2.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GUARDIAN_OPTION_SELECT_MSG_2));

		int op_id = App.db.Get<int>(DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.crew_option_icon_id, option_id);
		AppTools.ChangeUIThumnail(this.dspr_skill_icon, "cgd_op_"+op_id, false);

		int message_id = App.db.Get<int>(DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.opt_desc, option_id);
		string message_content = App.db.GetLocale(LOCALE_DB.LT.OPTION_LOCALE, message_id);

		this.lbl_msg.SetText(message_content);
	}

	/// <summary>
	/// Uses the tier and option_id saved in Start, so Start must have run first.
	/// </summary>
	void OnBtnOk()
	{
		App.mdm.Pop();
		App.lp.ReqCrewCardOption(
			1, 
			App.gm.m_GuildInfo.leader_guardian.carduid, 
			tier,
			option_id);
	}

	void OnBtnCancel() {
		App.mdm.Pop();
	}
}
