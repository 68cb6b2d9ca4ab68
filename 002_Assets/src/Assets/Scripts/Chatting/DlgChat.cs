/*
 * Main chat window that registers itself with the chat manager as the live view, shows the current
 * channel, sends typed lines and redraws the chat and notice labels on request. Awake binds labels
 * and buttons and marks the window open. Start asks for a random channel if none is joined, then
 * pulls the current texts. The channel and close buttons push their own dialogs, and DlgChatClose
 * later clears the registration.
 */
using UnityEngine;

public class DlgChat : DlgComp {
	UILabel lbl_noti;
	UILabel lbl_chat_view;
	UILabel lbl_edit;
	UILabel lbl_channel;
	UIInput ipt_edit;
	
	private void Awake(){
		lbl_noti	= this.FGetComp<UILabel>("lbl_noti");
		lbl_chat_view       = this.FGetComp<UILabel>("grp_grid/drag_pnl/grid/grp_chat/lbl_chat");;
		lbl_edit			= this.FGetComp<UILabel>("grp_chat/ipt_chat/lbl_chat");
		lbl_channel			= this.FGetComp<UILabel>("btn_channel/lbl_channel");
		ipt_edit			= this.FGetComp<UIInput>("grp_chat/ipt_chat");
		lbl_edit.SetText(string.Empty);
		ipt_edit.text = string.Empty;

		// Numeric ids below 10000 are shown as they are and larger ones as the guild name, so 42
		// shows 42 and 10003 shows the guild. An id that Convert cannot parse throws and falls
		// back to the raw string.
		var ch_str = App.chm.GetCurCH_ID();
		try{
			int ch_id = System.Convert.ToInt32(ch_str);
			if(ch_id < 10000){
				lbl_channel.SetText(ch_str);
			} else {
				lbl_channel.SetText(App.gm.m_GuildInfo.guildName);
			}
		}catch{
			lbl_channel.SetText(ch_str);
		}

		
		EUIImageButton btn_channel = null;
		btn_channel = btn_channel.AddEvent(this, "btn_channel", "OnBtnChannelJoin");
		EUIImageButton btn_enter = null;
		btn_enter	= btn_enter.AddEvent(this, "btn_enter", "OnBtnEnter");
		EUIImageButton btn_close = null;
		btn_close	= btn_close.AddEvent(this, "btn_close", "OnBtnClose");
		EUIImageButton btn_renew = null;
		btn_renew	= btn_renew.AddEvent(this, "btn_renew", "OnBtnRenew");
		App.cm.SetWindowOpen(true);
		App.cm.m_chat_uI = this;
		// noModal makes DlgComp.Show skip adding the modal backdrop.
		noModal = true;
	}
	private void Start () {
		OnBtnRenew();
		App.cm.UpdateViewText_chat();
		App.cm.UpdateViewText_noti();
		this.Invalidate();
		this.Invalidate_noit();
	}
	
	private void OnBtnChannelJoin(){
		App.mdm.Push ("dlg_chat_channel_select", null, -40);
	}
	
	private void OnBtnClose(){
		App.mdm.Push ("dlg_chat_close_select", null , -40);
	}
	private void OnBtnEnter(){
		var chat_str = ipt_edit.text;
		if (chat_str.Length > 0) {
			// The input is cleared before the send. When CheckSpam returns false, only a spam
			// notice is added and the typed text stays.
			if(App.cm.CheckSpam()){
				lbl_edit.SetText(string.Empty);
				ipt_edit.text = string.Empty;
				var msg = new MESSAGE (Def.MSG_CATEGORY.USER_SPEAK, chat_str);

				App.cpp.Send_QWantSpeak (App.chm.GetCurCH_ID(), msg);
			} else {
				App.cm.AddSystemMsg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CHAT_SPAM_NOTICE));
			}
		}
	}
	private void OnBtnRenew(){
		var cur_channel = App.chm.GetCurrentChannel ();
		if (cur_channel == null) {
			App.cpp.SetConnectType (Def.CONNECT_TYPE.RANDOM);
			App.lp.Reqchatchannel ();
		}
	}

	public void Invalidate(){
		string text = App.cm.GetViewText();
		lbl_chat_view.SetText(text);
	}
	public void Invalidate_noit(){
		string text = App.cm.GetNotiText();
		lbl_noti.SetText(text);
	}

	public void Set_ChannelName(string name){
		this.lbl_channel.SetText(name);
	}
	public void Set_Noti(string text){

		this.lbl_noti.SetText(text);
	}
	public void OnSubmit(){		
		return;
	}
}
