/*
 * Lets the player switch channels, either by typing a channel number or by jumping to the guild
 * channel. Either path sends a join request over the current channel URL, and the prompt shows how
 * many channels exist.
 */
using UnityEngine;
using System.Collections.Generic;

public class DlgChatChannelSelect : DlgComp {
	UILabel lbl_edit;
	
	private void Awake(){
		EUIImageButton	btn_cancel =  null;
		btn_cancel = btn_cancel.AddEvent(this, "btn_cancel", "OnCancel");

		EUIImageButton btn_guild_ch = null;
		btn_guild_ch = btn_guild_ch.AddEvent(this, "btn_crew_chat", "OnGuildChat");

		EUIImageButton btn_move	= null;
		btn_move = btn_move.AddEvent(this, "btn_move", "OnMove");
		
		lbl_edit = this.FGetComp<UILabel>("grp_channel/ipt_channel/lbl_channel");

		var lbl_msg = this.FGetComp<UILabel>("lbl_msg");
		lbl_msg.SetText(string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CHAT_CHANNEL_JOIN_EXGIST),App.chm.GetChannelCnt()));
	}
	
	
	private void OnCancel() {
		App.mdm.Pop();
		
	}
	
	private void OnMove() {
		var target = lbl_edit.text;
		// Empty input skips the join entirely but still pops the dialog below.
		if (target.Length - 1 >= 0) {
			target.Remove (target.Length - 1);
			try{
				int ch = System.Convert.ToInt32 (target);
				// Only numbers from 1 to the channel count are sent, so with 5 channels, 5 joins
				// while 0 or 6 adds a join failure notice. Text that Convert cannot parse adds the
				// same notice.
				if (ch > 0 && ch <= App.chm.GetChannelCnt()) {
					App.cpp.Send_QJoinChannel (App.chm.GetCurCH_URL (), Def.JOIN_TYPE.SELECT, ch.ToString(), Def.SHOW_HISTORY.NONE, false);
				} else {
					App.cm.AddSystemMsg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CHAT_JOIN_FAIL));
				}
			}catch{
				App.cm.AddSystemMsg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CHAT_JOIN_FAIL));
			}
		}
		App.mdm.Pop();
	}

	private void OnGuildChat(){
		GoGuildChannel();
	}

	public void GoGuildChannel(){
		// Without a guild, a confirm dialog explains it and no join is sent.
		if(GuildManager.instance.IsGuildRegisted()){
			var cid = GuildManager.instance.GetGuildChID();
			App.cpp.Send_QJoinChannel (App.chm.GetCurCH_URL (), Def.JOIN_TYPE.SELECT, cid.ToString(), Def.SHOW_HISTORY.NONE, false);
		} else {
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CHAT_NOGUILD), -40);
		}
	}

	public void OnSubmit(){		
		return;
	}
}
