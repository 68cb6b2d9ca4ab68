/*
 * Acts as a scroll-list row that either shows one friend to invite or, after SetMoreBtn, a button
 * that asks the parent GoKakaoInvite for another page. The friend row itself is a child built from
 * a prefab shared by all instances. That child is created only while the list reports the row as
 * loaded, and destroyed when the row unloads. SetItem or SetMoreBtn should run before loading so
 * kkfriend and is_page_item are set, and each one removes the other mode's UI group.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItmKakaoInviteCover : NScrollItem
{
    /// <summary>
    /// Shared by every instance; the first Awake loads it and ItmDestroy clears it, so the next
    /// Awake loads it again.
    /// </summary>
    static GameObject pref = null;
    [System.NonSerialized]
    public KakaoFriend kkfriend;

    GameObject child = null;
    UISprite spr_selected;

    GoKakaoInvite	parent;
    EUIImageButton	btn_rank_see;
    bool is_page_item = false;
    int page = -1;
    
    void Awake() {
        onLoaded = OnLoad;
        if ( pref == null ) {
            pref = App.prefab.LoadPrefab("ScrollList/itm_kakao_invite");
        }
        spr_selected = this.FGetComp<UISprite>("grp_invite_info/spr_selected");
        spr_selected.enabled = false;
    }

    public override void ItmDestroy()
    {
        pref = null;
    }

    public override void OnFocused(bool is_focused)
	{
        base.OnFocused(is_focused);
        spr_selected.enabled = is_focused;
	}

    /// <summary>
    /// Overridden empty so calls to FixedOnClick on this row do nothing; the OnClick event message
    /// below is what runs the base click handling.
    /// </summary>
    public override void FixedOnClick()
    {
    }

    void OnClick()
    {
        base.FixedOnClick();
    }

    public void SetItem(
		KakaoFriend kkfriend,
		GoKakaoInvite	parent
	)
	{
		GameObject gomore = this.GetGobj("grp_invite_bottom_btn");
		Object.Destroy( gomore );
		
		this.kkfriend = kkfriend;
		this.parent = parent;
		
		UpdateInfo();
	}
	
	public void UpdateInfo()
	{
		UISprite sprBtn = this.FGetComp<UISprite>("grp_invite_info/dspr_invite_icon");
		if(kkfriend.is_invitable)
		{
			sprBtn.spriteName = "icon_kakao_invite_on";
		}
		else
		{
			sprBtn.spriteName ="icon_kakao_invite_disable";
		}
		
		this.FGetComp<UIButtonMessage>("grp_invite_info/dspr_invite_icon").AddEvent(this.gameObject,"OnBtnInvite");
	}
	
	public void OnLoad(bool is_loaded)
    {
        // Page items never build a child, so for them every call takes the branch that destroys
        // any existing one.
        if (is_loaded && is_page_item == false)
        {
			if (kkfriend != null && child == null) 
			{
	            child = Instantiate(pref) as GameObject;
	            this.AddChild(child);
	            child.FGetComp<ItmKakaoInvite>().UpdateItem(kkfriend);
	        }
        }
        else {
            if (child != null) {
                Destroy(child);
                child = null;
            }
        }
    }

	void OnBtnInvite()
	{
		DebugEmptyLogger.Log("Ckick_Invite");
		// Taps on friends that cannot be invited are ignored; UpdateInfo gives those rows the
		// disabled icon.
		if(!kkfriend.is_invitable)
		{
			return;
		}
		
		// The parent is told which friend is being invited before the dialog opens, and the same
		// friend goes to the dialog under the kakao_info key.
		parent.send_user = kkfriend;
		App.sound.Play(Def.SOUND.se_click);
        var args = new Dictionary<string, object>()
        {
            {"kakao_info", kkfriend}
        };
        App.mdm.PushComp<DlgSelectInvite>("dlg_select_kakao_invite", args, -40f);
        DebugEmptyLogger.Log("dlg_open??");
	}
	
	
	public void SetMoreBtn(int page, GoKakaoInvite parent)
	{
		GameObject go = this.GetGobj("grp_invite_info");
		Object.Destroy( go );
		
		is_page_item = true;
		this.page = page;
		this.parent = parent;
		
		this.AddEvent(this.btn_rank_see, this, "grp_invite_bottom_btn/btn_invite_more", "OnBtnRankSee");
	}

    void OnBtnRankSee()
    {
		parent.UpdateScrollListPage(page);
    }
}
