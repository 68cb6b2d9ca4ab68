/*
 * Confirm dialog for an invite. Start reads an optional kakao_info friend from the dialog context
 * to pick the Kakao or Facebook message. OK closes the dialog, then sends the matching invite.
 */
using System.Collections.Generic;

// 초대 확인 (dlg_select_kakao_invite): 카카오 친구(ctx kakao_info)에게 초대 메시지, 또는 페이스북 초대 피드
public class DlgSelectInvite : DlgComp
{
	EUIImageButton btn_ok, btn_cancel;
	KakaoFriend kakao_info;

	void Awake()
	{
		btn_ok.AddEvent(this, "btn_ok", "OnBtnOk");
		btn_cancel.AddEvent(this, "btn_cancel", "OnBtnCancel");
	}

	void Start()
	{
		Dictionary<string, object> ctx = App.mdm.PeekCTX();
		// A null context gives a null kakao_info, which chooses the Facebook path in both Start
		// and OnBtnOk.
		kakao_info = ctx == null ? null : ctx.TryGetValueEx<KakaoFriend>("kakao_info");
		this.FGetComp<UILabel>("lbl_text").SetText(kakao_info != null
			? string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.KAKAO_INVITE_MSG), kakao_info.kknick)
			: App.db.GetLocale(LOCALE_DB.UI_LOCALE.FACEBOOK_SEND_INVITE));
	}

	void OnBtnOk()
	{
		App.mdm.Pop();
		if (kakao_info != null)
		{
			// Only the sender's nickname goes into the tag info; the template id and execute url
			// are empty strings.
			App.pc.SendKakaoInvite(kakao_info.kkuid, new Dictionary<string, string> { { "sender_name", App.my.user_info.Get_nickname() } }, string.Empty, string.Empty);
			App.sm.PeekComp<ScKakaoTalk>().grp_kakao_invite.SendReqInviteSendMsg();
		}
		else
		{
			App.sm.PeekComp<ScFacebook>().grp_facebook_invite.GoFeed();
		}
	}

	void OnBtnCancel()
	{
		App.mdm.Pop();
	}
}
