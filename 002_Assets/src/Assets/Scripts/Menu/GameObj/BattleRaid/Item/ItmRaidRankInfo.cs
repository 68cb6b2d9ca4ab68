/*
 * Displays one user's raid ranking row, or turns into a previous or next page button. Awake caches
 * the widgets and hides both buttons, and UpdateData fills the info group. SetEnablePrevBtn or
 * SetEnableNextBtn hides the info group, shows one button and marks the item hidden, which IsHide
 * reports. Button clicks are forwarded to m_go_perent.
 */
using UnityEngine;

public class ItmRaidRankInfo : NScrollItem
{
	UISprite dspr_card_thumbnail;	
	UISprite dspr_rank;

	UILabel lbl_damage_num;
	UILabel	lbl_level;
	UILabel lbl_name;
    UILabel lbl_join_num;
	EUIImageButton m_btn_prev;
	EUIImageButton m_btn_next;
	UISprite spr_selected;
    UISprite spr_icon_user_vip;
	
	GameObject m_go_control;
	GameObject user_rank;

	/// <summary>
	/// Becomes true once the row is turned into a page button; nothing here sets it back.
	/// </summary>
	bool m_hide;
	public ScBRaidMain m_go_perent {get; set;}
	/// <summary>
	/// Id of the user last shown by UpdateData.
	/// </summary>
	public int user_id;

	void Awake()
	{
		m_hide = false;
		this.InitComponent();
	}
	
	private void InitComponent()
	{
		this.dspr_card_thumbnail = this.FGetComp<UISprite>("grp_user_rank_info/dspr_card_thumbnail");
		this.dspr_rank = this.FGetComp<UISprite>("grp_user_rank_info/dspr_rank");
		this.lbl_damage_num = this.FGetComp<UILabel>("grp_user_rank_info/lbl_damage_num");
		this.lbl_level = this.FGetComp<UILabel>("grp_user_rank_info/lbl_level");
        this.lbl_name = this.FGetComp<UILabel>("grp_user_rank_info/lbl_name");
        this.lbl_join_num = this.FGetComp<UILabel>("grp_user_rank_info/lbl_join_num");
		this.user_rank = this.GetGobj("grp_user_rank_info/grp_rank");
		m_go_control = this.GetGobj("grp_user_rank_info");
		m_btn_prev = m_btn_prev.AddEvent(this, "grp_user_rank_top_btn/btn_rank_see", "OnBtnPrev");
		// Both page buttons start hidden until a SetEnable call shows one.
		m_btn_prev.gameObject.SetActive(false);
		m_btn_next = m_btn_next.AddEvent(this, "grp_user_rank_bottom_btn/btn_rank_see", "OnBtnNext");
		m_btn_next.gameObject.SetActive(false);

        this.spr_selected = this.FGetComp<UISprite>("grp_user_rank_info/spr_selected");
		this.spr_selected.enabled = false;

        spr_icon_user_vip = this.FGetComp<UISprite>("grp_user_rank_info/spr_icon_user_vip");
	}
	
	public void UpdateData(int _user_id,string _name,int _profile,string _party_rank,int rank , int level ,long damage, int _try_count,int _is_vip)
	{
		user_id = _user_id;
		AppTools.ChangeCardSpriteAtlas(dspr_card_thumbnail, _profile, Def.SPRITE_SUBSET._thumbnail_image);
		lbl_name.SetText(_name);
		lbl_join_num.SetText(_try_count);
		
		App.fn.SetRankNum(user_rank,rank);

		lbl_level.SetText("Lv."+level);
		lbl_damage_num.SetText(damage);

        // The sprite name appends the party rank to a fixed prefix; "S" gives "text_image_rank_S".
        AppTools.ChangeUISpriteAtlas(this.dspr_rank, "Gstar/text_image/text_party_rank_image_text", "text_image_rank_" + _party_rank);

        // The VIP icon is shown only when _is_vip is exactly 1.
        this.spr_icon_user_vip.SetActiveR(_is_vip == 1);
	}
	
	public void SetEnablePrevBtn()
	{
		m_hide = true;
		m_go_control.SetActive(false);
		m_btn_prev.gameObject.SetActive(true);
	}
	
	public void SetEnableNextBtn()
	{
		m_hide = true;
		m_go_control.SetActive(false);
		m_btn_next.gameObject.SetActive(true);
	}
	
	public bool IsHide()
	{
		return m_hide;
	}
	
	void OnBtnPrev()
	{
		// With no parent assigned, the click does nothing.
		if(m_go_perent != null) m_go_perent.ShowPrevRank();
	}
	
	void OnBtnNext()
	{
		if(m_go_perent != null) m_go_perent.ShowNextRank();
	}


    public override void OnFocused(bool is_focused)
    {
        // foucs 상태 변화
        base.OnFocused(is_focused);
        this.spr_selected.enabled = is_focused;
    }
}
