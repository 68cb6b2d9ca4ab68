/*
 * Shows a met player's character, level, nickname, greeting and friend count with invite and
 * ignore buttons. During dungeon auto progress the buttons are not wired and the dialog ignores
 * itself after one second. Invite sends a friend mail, or when m_is_request is set pops every
 * dialog and opens a confirm aimed at the receiver. Ignore sends the stored message to the
 * receiver set by AddEndEvent.
 */
using System.Collections;
using UnityEngine;

public class DlgMeetFriendEvt : DlgComp 
{
	GameObject receiver;
	string receive_func;

	EUIImageButton btn_invite;
	EUIImageButton btn_ignore;

	public bool m_is_request = false;
	string _useruid;

	public DlgMeetFriendEvt ()
	{

	}

	void Awake()
	{
		// Any nonzero auto_progress counts as auto play.
		if (App.my.dungeon != null && App.my.dungeon.auto_progress != 0) {
			StartCoroutine (AutoEgnore(1.0f));
		} else {
			InitComponent ();
		}
	}

	private void InitComponent() 
	{
		btn_invite = btn_invite.AddEvent (this, "btn_invite", "Invite");
		btn_ignore = btn_ignore.AddEvent (this, "btn_ignore", "Ignore");
	}

	private IEnumerator AutoEgnore (float time)
	{
		yield return new WaitForSeconds (time);
		Ignore ();
	}

	public void PlayMeetFriend (string uid, string user_nick, int user_level, int character, string greeting, int user_count_now, int user_count_max, bool is_request = false)
	{
		_useruid = uid;

		UISprite dspr_character = this.GetComp<UISprite>(new string[]{"dspr_character"});
		AppTools.ChangeCardSpriteAtlas (dspr_character, character, Def.SPRITE_SUBSET._character_image, suffix: true);
		// Friend count is shown as two labels, e.g. "12" and "/50".
		this.GetComp<UILabel>(new string[]{"lbl_friend_now"}).SetText(user_count_now);
		this.GetComp<UILabel>(new string[]{"lbl_total_friend"}).SetText("/" + user_count_max);
		this.GetComp<UILabel>(new string[]{"lbl_hello"}).SetText(greeting);
		this.GetComp<UILabel>(new string[]{"lbl_level"}).SetText("Lv. " + user_level);
		this.GetComp<UILabel>(new string[]{"lbl_user_nick"}).SetText(user_nick);


		if (is_request) {
			// The ignore button is moved to z 10000 instead of being deactivated.
			btn_ignore.transform.position = new Vector3(0f, 0f, 10000f);
		}

	}

	/// <summary>
	/// The receiver and method name serve both Ignore and the confirm after a request; until set,
	/// Ignore does nothing.
	/// </summary>
	public void AddEndEvent(GameObject receiver, string fn_str)
	{
		this.receiver = receiver;
		this.receive_func = fn_str;
	}


	private void Invite()
	{
		if (!m_is_request) {
			App.lp.ReqWriteFriendMail(_useruid, true);
		}
		else {
			ShowConfirmDlg (App.db.GetLocale (LOCALE_DB.UI_LOCALE.FREIND_REQUEST));
		}
	}

	public void ShowConfirmDlg(string msg)
	{
		App.mdm.PopAll ();
		App.mdm.Confirm (msg, receiver, receive_func);
	}

	private void Ignore()
	{
		HideMeetFriend ();
	}

	private void HideMeetFriend()
	{
		// DontRequireReceiver lets the message go out with no error when the receiver lacks that
		// method.
		if (receiver != null)
			receiver.SendMessage(receive_func, SendMessageOptions.DontRequireReceiver);
	}

}
