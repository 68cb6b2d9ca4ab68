/*
 * Dialog that edits the player's greeting: it loads the current one into a 25-character input,
 * rejects text containing a listed word, then stores the greeting, closes, and updates the my-info
 * screen's display.
 */
using UnityEngine;

public class DlgUserSalutation : DlgComp 
{
	EUIImageButton btn_ok;
	EUIImageButton btn_cancel;
	UIInput text_input;
	
	// Use this for initialization
	void Awake () 
	{
		InitComponent();
		// InitComponent must run first because it assigns text_input, which this call writes to.
		UpdateUserGreeting();
	}

	void InitComponent()
	{
		btn_ok.AddEvent(this, "btn_ok", "OnBtnOk");
		btn_cancel.AddEvent(this, "btn_cancel", "OnBtnCancel");
		text_input = this.GetComp<UIInput>("text_input");
		text_input.maxChars = 25;
	}

	void UpdateUserGreeting()
	{
		string greeting = App.my.user_info.Get_greeting();
		text_input.text = greeting;
	}

	void OnBtnOk()
	{
		string chk_text = text_input.text;
	
		// On a match the dialog stays open with the text unchanged, so the player can edit and
		// retry.
		if(HasForbiddenWord(chk_text))
		{
			App.mdm.Confirm("dont fucking words", -40);
			
			return;
		}
		
		ApplyGreeting(chk_text);
	}
	
	void OnBtnCancel()
	{
		App.mdm.Pop();
	}
	
	//禁止用語チェック.
	bool HasForbiddenWord(string str)
	{
		string[] ban_word = new string[] {"aaa","bbb"};
		
		foreach(string s in ban_word)
		{
			// A substring match with case-sensitive comparison, so a listed word inside a longer
			// word also rejects.
			if(str.Contains(s)) return true;
		}
		
		return false;
	}
	
	void ApplyGreeting (string greeting)
	{
		// The new greeting is stored in the user info first, then shown on the screen picked by
		// PeekComp.
		App.my.user_info.Set_greeting(greeting);
		App.mdm.Pop();
		
		//挨拶をマイページ設定部分を書き換え
		ScMyInfo mypage = App.sm.PeekComp<ScMyInfo>();
		mypage.UpdateGreeting(greeting);	
	}
}
