/*
 * Popup for choosing a crew contact type. Awake takes the guild's remaining push count and shows
 * it with three info labels. Each of the two send buttons replaces this popup with the
 * message-input dialog, tagged mail_type 0 for a push or 1 for a letter.
 */
using UnityEngine;
using System.Collections.Generic;

public class DlgGuildContactPopup : DlgComp {

	// logic -----------------------------------------------------
	// 푸시 버튼
	private EUIImageButton btn_crew_push;
	// 통신 버튼
	private EUIImageButton btn_crew_send;
	// 취소 버튼
	private EUIImageButton btn_cancel;

	// (푸시와 알람 설명 메시지)
	private UILabel lbl_push_info1;
	// (서신 메시지 정보)
	private UILabel lbl_push_info2;
	// (푸시 정보)
	private UILabel lbl_push_info3;
	// 남은 횟수 label
	private UILabel lbl_crew_push_count;

	// 남은 횟수
	private int PushAvailable;

	#region MonoBehaviour
	void Awake(){
		// The count is read only once. Both the label and the check in OnBtnCrewPush use this
		// snapshot, not a live value.
		PushAvailable = GuildManager.instance.m_GuildInfo.CrewPushCount;
		InitComponent();
	} 
	#endregion

	#region logic
	void InitComponent(){
		// Com_WF_subbek_004
		btn_crew_push.AddEvent(this, "btn_crew_push_send_1", "OnBtnCrewPush");
		btn_crew_send.AddEvent(this, "btn_crew_push_send_2", "OnBtnCrewSend");
		btn_cancel.AddEvent(this, "btn_cancel", "OnBtnCancel");

		lbl_push_info1 = this.GetComp<UILabel>("lbl_push_send_info_1");
		lbl_push_info2 = this.GetComp<UILabel>("lbl_push_send_info_2");
		lbl_push_info3 = this.GetComp<UILabel>("lbl_push_send_info_3");
		lbl_crew_push_count = this.GetComp<UILabel>("lbl_crew_push_count");

		lbl_push_info1.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_PUSH_INFO));
		lbl_push_info2.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_PUSH_ALARM));
		lbl_push_info3.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_SEND_INFO));

		lbl_crew_push_count.SetText(PushAvailable.ToString());
	}

	void OnBtnCrewPush(){
		// A count of 0 or less shows an error notice instead of opening the input. The letter
		// button has no such limit.
		if ( PushAvailable > 0 ){
			Dictionary<string, object> ctx = new Dictionary<string, object>(){
				{ "mail_type", 0 }
			};
			// Popping first makes the input dialog the top entry. Its ctx carries the mail_type
			// key and the 0/1 values that DlgGuildContactInput reads through PeekCTX in Awake.
			App.mdm.Pop();
			App.mdm.Push("dlg_guild_push_send_input", ctx, -40f);
		} else {
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_PUSH_ERROR), -40f);
		}
	}

	void OnBtnCrewSend(){
		Dictionary<string, object> ctx = new Dictionary<string, object>(){
			{ "mail_type", 1 }
		};
		App.mdm.Pop();
		App.mdm.Push("dlg_guild_push_send_input", ctx, -40f);
	}

	void OnBtnCancel(){
		App.mdm.Pop();
	}
	#endregion

}
