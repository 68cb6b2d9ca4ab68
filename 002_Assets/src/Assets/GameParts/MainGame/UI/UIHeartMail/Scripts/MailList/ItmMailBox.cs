/*
 * Shows one mail in the heart mail list: the sender's thumbnail, name, level and message, how many
 * days ago it arrived, and icons for new mail, hearts and a badge. UpdateItm stores the mail id,
 * user id and nickname in public fields and fills the UI. InvalidateSendHeart later turns the
 * badge on without a full refresh. Awake caches the components and hides the highlight that
 * OnFocused toggles.
 */
using UnityEngine;

public class ItmMailBox : NScrollItem
{
    #region mailuid
    public int mailuid;
    public string useruid;
    #endregion

    #region ui component
    UISprite dspr_card_thumbnail;
    UISprite dspr_icon_new;
    UILabel lbl_days;
    UILabel lbl_msg;
    public UILabel lbl_user_name;
    UILabel lbl_user_level;
    UISprite spr_selected;
    UISprite spr_icon_user_vip;
    #endregion
    
    #region components
    public string nickname;
    #endregion
    
    #region MonoBehaviour Functions
    void Awake()
    {
        InitComponent();
    }
    
    void Start()
    {
    }
    #endregion
    
    #region Under Inittialize functions
    void InitComponent()
    {
        dspr_card_thumbnail	= this.FGetComp<UISprite>("dspr_card_thumbnail");
        dspr_icon_new		= this.GetComp<UISprite>("dspr_icon_new");
        lbl_days			= this.FGetComp<UILabel>("lbl_days");
        lbl_msg				= this.FGetComp<UILabel>("lbl_msg");
        lbl_user_level		= this.FGetComp<UILabel>("lbl_user_level");
        lbl_user_name		= this.FGetComp<UILabel>("lbl_user_name");
        spr_selected		= this.FGetComp<UISprite>("spr_selected");
        spr_selected.enabled = false;
        spr_icon_user_vip	= this.FGetComp<UISprite>("spr_icon_user_vip");
    }
    #endregion
    
    #region Item List Fucntions
    public void UpdateItm(
        int			_mailuid,
        string      _useruid,
        string 		nick,
        int 		lvl,
        string	 	msg,
        string		atype,
        uint		unixTimeStamp,
        
        int			profile,
        bool		new_item,
        int			heart_send,
		int			heart_receive
    )
    {
        mailuid		= _mailuid;
        useruid     = _useruid;
        nickname	= nick;
        lbl_user_name.SetText(nickname);
        lbl_user_level.SetText("Lv."+lvl);
        lbl_msg.SetText(msg);

        AppTools.ChangeCardSpriteAtlas(dspr_card_thumbnail, profile, Def.SPRITE_SUBSET._thumbnail_image, true);
        
		// The timestamp becomes a whole-day difference from the clock, which GetDaysAgoMsg turns
		// into the displayed text.
		int betweenDays = App.clock.GetBetweenDays(unixTimeStamp);
	    string s			= App.fn.GetDaysAgoMsg(betweenDays);
        lbl_days.SetText(s);
        
        if(new_item)
        {
            this.SetActiveR(dspr_icon_new, true);
        }
        else
        {
            this.SetActiveR(dspr_icon_new, false);
        }
        
		// Heart icons and the badge are only switched on here, never off, so a row updated twice
		// keeps any icon turned on by the earlier call.
		if( heart_send == 1)
		{
			this.SetActiveR(this.GetGobj("spr_heart_user"), true);
		}
		
		if( heart_receive == 1)
		{
			this.SetActiveR(this.GetGobj("spr_heart_me"), true);
		}
		
		// An atype of bg shows the same badge that InvalidateSendHeart turns on.
		if( atype.Equals("bg") )
		{
			this.SetActiveR(this.GetGobj("spr_heart_badge"), true);
		}
		
		// The VIP icon is hidden on every update, whatever the arguments are.
		this.SetActiveR(spr_icon_user_vip, false);
    }
	
	public void InvalidateSendHeart()
	{
        this.SetActiveR(this.GetGobj("spr_heart_badge"), true);
	}
	
    #endregion
    
    //Callback functions (called by NCommonScrollList)
    public override void OnFocused(bool is_focused)
	{
        base.OnFocused(is_focused);
        spr_selected.enabled = is_focused;
	}
}
