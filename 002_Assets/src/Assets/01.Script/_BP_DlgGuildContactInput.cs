/*
 * Dialog for typing a crew contact message. Awake reads mail_type from the modal context and fills
 * the label and default text for a push (0) or a letter (any other value). Set filters the text
 * and sends it with that type.
 */
using UnityEngine;
using System.Collections.Generic;

public class DlgGuildContactInput : DlgComp {

	// logic -----------------------------------------------------
	private EUIImageButton btn_set;
	private EUIImageButton btn_cancel;

	private UIInput ipt_msg;

	private UILabel lbl_user_id;
	private int mail_type = -1;
	// 0 = 푸시
	// 1 = 서신

	#region MonoBehaviour
	void Awake(){
		// wf_m_care_001
		Dictionary<string,object> ctx = App.mdm.PeekCTX();
		// This must be a boxed int in the context, and it must be read before InitComponent, which
		// branches on it.
		mail_type = (int)ctx["mail_type"];

		InitComponent();
	}

	void Start () {
	
	}
	#endregion

	#region logic
	void InitComponent(){
		btn_set.AddEvent(this, "grp_send_letter/btn_basic_set", "OnBtnSet");
		btn_cancel.AddEvent(this, "grp_send_letter/btn_basic_cancel", "OnBtnCancel");

		ipt_msg = this.FGetComp<UIInput>("grp_send_letter/ipt_msg");
		lbl_user_id = this.FGetComp<UILabel>("grp_send_letter/lbl_user_id");

		if ( mail_type == 0 ){
			// 0 = 푸시
			lbl_user_id.text = App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_PUSH_USER);
			ipt_msg.text = App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_PUSH_DEFAULT);
		} else {
			// 1 = 서신
			lbl_user_id.text = App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_SEND_USER);
			ipt_msg.text = App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_SEND_DEFAULT);
		}
	}

	void OnBtnSet(){
		string msg = ipt_msg.text;
		string res = App.sp.CheckSlang(msg);
		// When CheckSlang returns an empty result, a failure notice shows and the dialog stays
		// open. Otherwise the filtered text, not the raw input, is sent and the dialog is popped.
		if ( res == string.Empty ){
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_PUSH_FAIL), -40f);
		} else {
			App.lp.ReqCrewContact(res, mail_type);
			App.mdm.Pop();
		}
	}

	void OnBtnCancel(){
		App.mdm.Pop();
	}
	#endregion


}
