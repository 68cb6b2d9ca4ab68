/*
 * Dialog for giving crew badges. Awake binds the buttons, inputs and labels, and takes the target
 * member from the ItmGuildUser on GuildManager's itmSend object. Start fills the labels from the
 * modal context and locale strings. The two send buttons turn the typed message into a gift
 * request, either for one member or for all members. Cancel pops the dialog off the modal stack.
 */
using UnityEngine;
using System.Collections.Generic;

public class DlgGuildBadge : DlgComp {

	// logic -----------------------------------------------------
	// 배지 보내기 버튼
	private EUIImageButton btn_send;
	// 배지 일괄 보내기
	private EUIImageButton btn_send_all;
	// 취소
	private EUIImageButton btn_basic_cancel;

	// 입력 메시지
	private UIInput ipt_msg;
	private UIInput ipt_msg_all;

	// 보낼 수 있는 배지 최대 양
	private UILabel lbl_heart_max;
	// 현재 보유한 배지 양
	private UILabel lbl_heart_now;
	// 보낼 유저 ID
	private UILabel lbl_user_id;
	// 설명
	private UILabel lbl_text;
	private UILabel lbl_text_2;


	// 보낼 유저 정보
	private ItmGuildUser itm;

	#region MonoBehaviour
	void Awake(){
		InitComponent();
		// The target is resolved only once, here. If itmSend has no ItmGuildUser, itm stays null,
		// and both OnBtnSend and the user-id label stop with an error log.
		itm = GuildManager.instance.itmSend.GetComponent<ItmGuildUser>();
	}

	void Start () {
		SetLabel();
	}

	void Update () {
	
	}
	#endregion

	#region logic
	void InitComponent(){
		btn_send = btn_send.AddEvent(this, "grp_send/btn_basic_send_btn", "OnBtnSend");
		btn_send_all = btn_send_all.AddEvent(this, "grp_allsend/btn_basic_send_btn", "OnBtnSendAll");
		btn_basic_cancel = btn_basic_cancel.AddEvent(this, "grp_send_letter/btn_basic_close", "OnBtnCancel");

		ipt_msg = this.FGetComp<UIInput>("grp_send/ipt_msg");
		ipt_msg_all = this.FGetComp<UIInput>("grp_allsend/ipt_msg");
		lbl_heart_max = this.FGetComp<UILabel>("grp_send_letter/lbl_heart_max");
		lbl_heart_now = this.FGetComp<UILabel>("grp_send_letter/lbl_heart_now");
		lbl_user_id = this.FGetComp<UILabel>("grp_send/lbl_user_id");
		lbl_text = this.FGetComp<UILabel>("grp_send_letter/lbl_text");
		lbl_text_2 = this.FGetComp<UILabel>("grp_send_letter/lbl_text_2");
	}

	// onClick
	void OnBtnSend(){
		if ( itm == null ){
			DebugEmptyLogger.LogError("itm == null");
			return;
		}
		// This sends the input's label text, so the default locale message set in SetLabel goes
		// out unless the player edits it.
		App.lp.ReqCrewGiftBedge(itm.itmData.userid, ipt_msg.label.text);
	}
	void OnBtnSendAll(){
		App.lp.ReqCrewGiftBadgeMulty(ipt_msg_all.label.text);
	}

	// 취소
	void OnBtnCancel(){
		App.mdm.Pop();
	}

	// Label 설정
	void SetLabel(){
		// The context value under current_badge_count must be a boxed int, or the unboxing cast
		// throws. For example, 5 badges with a maximum of 30 show "5" and "/30".
		Dictionary<string, object> ctx = App.mdm.PeekCTX();
		// 현재 배지
		int badge = (int)ctx["current_badge_count"];
		// 최대 배지
		int max = Def.CREW_BADGE_MAXIMUM;
		
		ipt_msg.label.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.DEFAULT_SEND_MESSAGE));
		ipt_msg_all.label.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.DEFAULT_SEND_MESSAGE));

		lbl_heart_max.SetText("/" + max);
		lbl_heart_now.SetText(badge);

		lbl_text.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.HOW_TO_SEND_ALL_BADGE_1));
		lbl_text_2.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.HOW_TO_SEND_ALL_BADGE_2));

		// This check runs after the shared labels are filled, so a missing target only leaves
		// lbl_user_id empty.
		if ( itm == null ){
			DebugEmptyLogger.LogError("itm == null");
			return;
		}
		lbl_user_id.SetText(itm.itmData.name);
	}
	#endregion

}
