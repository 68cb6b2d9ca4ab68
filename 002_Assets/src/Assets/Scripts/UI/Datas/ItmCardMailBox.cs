/*
 * Shows one card mail in a list: sender name and level, message, leader thumbnail, age in days, a
 * new badge, and a card box whose look follows the status. UpdateItm stores the mail's keys and
 * draws the row. ReceiveCard later switches the row to the received look without another
 * UpdateItm.
 */
using UnityEngine;


public class ItmCardMailBox : NScrollItem
{
	/////////////////////////////////////////////////////////////////////////////
	// component
	private UISprite dspr_card_thumbnail;
	private UISprite dspr_icon_new;
	private UILabel lbl_days;
	private UILabel lbl_msg;
	private UILabel lbl_user_level;
	private UISprite spr_selected;
	public UILabel lbl_user_name;
	private UISprite spr_card_box;
	private UISprite spr_card_box_check;

	/////////////////////////////////////////////////////////////////////////////
	// member
	
	public int card_id;
	public int mailuid;
	public bool is_send;

	public string useruid;

	public string nickname;

	public int status;

	/////////////////////////////////////////////////////////////////////////////
	// serialize
	/////////////////////////////////////////////////////////////////////////////
	// functions
	void Awake()
	{
		InitComponent();
	}
	
	void InitComponent()
	{
		dspr_card_thumbnail = this.FGetComp<UISprite>("dspr_card_thumbnail");
		dspr_icon_new = this.GetComp<UISprite>("dspr_icon_new");
		lbl_days = this.FGetComp<UILabel>("lbl_days");
		lbl_msg = this.FGetComp<UILabel>("lbl_msg");
		lbl_user_level = this.FGetComp<UILabel>("lbl_user_level");
		lbl_user_name = this.FGetComp<UILabel>("lbl_user_name");
		spr_selected = this.FGetComp<UISprite>("spr_selected");
		// The selection frame starts hidden, and OnFocused toggles it.
		spr_selected.enabled = false;
		
		spr_card_box = this.FGetComp<UISprite>("spr_card_box");
		spr_card_box_check = this.FGetComp<UISprite>("spr_card_box_check");
	}

	
	/// <summary>
	/// Of the parameters, aqty is kept as card_id, a gift_check of 1 sets is_send, and partyleader
	/// only picks the thumbnail.
	/// </summary>
	public void UpdateItm(int mailuid, string _useruid, string nick, int lvl, string msg, uint unixTimeStamp, int partyleader, bool new_item, int status, int aqty, int gift_check)
	{
		// user ds uid key
		// 각 우편 고유의 key.
		this.card_id = aqty;
		this.mailuid = mailuid;
		this.is_send = gift_check == 1 ? true : false;
		this.status  = status;
		
		useruid = _useruid;
		
		nickname = nick;
		lbl_user_name.SetText(nickname);
		
		lbl_user_level.SetText("Lv." + lvl);
		lbl_msg.SetText(msg);
		
		AppTools.ChangeCardSpriteAtlas(dspr_card_thumbnail, partyleader, Def.SPRITE_SUBSET._thumbnail_image, true);
		
		// The timestamp becomes a day count, which GetDaysAgoMsg turns into the displayed text.
		int days = App.clock.GetBetweenDays(unixTimeStamp, false);
		string duration = App.fn.GetDaysAgoMsg(days);
		lbl_days.SetText(duration);
		
		// 숨김/ 보임.
		if (new_item == true)
			dspr_icon_new.SetActiveR(true);
		else
			dspr_icon_new.SetActiveR(false);
		
		// Status 2 shows the unopened box, 0 shows the checked box, and any other value hides
		// both.
		spr_card_box.SetActiveR(status == 2);
		spr_card_box_check.SetActiveR(status == 0);
	}
	
	/// <summary>
	/// Sets status to 0 and shows the same sprites UpdateItm would show for status 0, so the stored
	/// status and the drawn row agree.
	/// </summary>
	public void ReceiveCard()
	{
		spr_card_box.SetActiveR(false);
		spr_card_box_check.SetActiveR(true);
		status = 0;
	}

	/////////////////////////////////////////////////////////////////////////////
	// override
	public override void OnFocused(bool is_focused)
	{
		base.OnFocused(is_focused);
		
		spr_selected.enabled = is_focused;
	}
}
