/*
 * Offers two ways out of chat: disconnect logs out and leaves a plain notice, while close keeps a
 * chat notice. Both then pop every dialog.
 */
using UnityEngine;

public class DlgChatClose : DlgComp {
	


	private void Awake(){
		EUIImageButton btn_cancel = null;
		btn_cancel = btn_cancel.AddEvent(this, "btn_chat_close", "OnDisconnect");
		EUIImageButton btn_close = null;
		btn_close = btn_close.AddEvent(this, "btn_dlg_close","OnClose");
	}


	private void OnDisconnect() {
		Close(GoPnlNoti.NOTI_TYPE.NOTI);
		App.cpp.Logout();
		App.mdm.PopAll();
	}

	private void OnClose() {
		Close(GoPnlNoti.NOTI_TYPE.CHAT);
		App.mdm.PopAll();
	}

	public void Close(GoPnlNoti.NOTI_TYPE type) {
		App.cm.SetWindowOpen (false);
		App.cm.SetNoticeType(type);

		// Clears the view that DlgChat.Awake registered.
		App.cm.m_chat_uI = null;
	}
	
}
