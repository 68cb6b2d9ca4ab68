/*
 * A lightweight scroll item that is either a friend ranking row or a paging button. SetItem or
 * SetMoreBtn chooses the mode and destroys the UI group the other mode uses. For ranking rows,
 * OnLoad instantiates the shared row prefab as a child only while the list reports the item
 * loaded, and destroys it otherwise.
 */
using UnityEngine;
using System;

public class ItmRaidFriendRankCover : NScrollItem
{
	
	
	[NonSerialized]
	public RaidFriend Rfriend;
	GameObject child;
	GoRaidFriendRank parent;
	/// <summary>
	/// Shared by all instances. The first Awake that finds it null loads it, and ItmDestroy clears
	/// it, so a later Awake loads it again.
	/// </summary>
	static GameObject pref = null;
	

	UISprite spr_selected;
	[NonSerialized]
	public bool  is_me  = false;
	public int rank;

	// btn
	EUIImageButton btn_rank_see;
	
	// 페이지 넘기기 버튼
	bool is_page_item = false;
	int  page = -1;
	 
	
	void Awake()
	{
        this.onLoaded = this.OnLoad;
		// 프리팹 로딩
		if (pref == null) {
			pref = App.prefab.LoadPrefab("ScrollList/itm_raid_boss_kakao_rank");
		}
		spr_selected = this.FGetComp<UISprite>("grp_frank_info/spr_selected");
		spr_selected.enabled = false;
	}
	
	
	public override void OnFocused (bool is_focused)
	{
		base.OnFocused(is_focused);
		spr_selected.enabled = is_focused;
	}
	
	
    public void SetItem(RaidFriend Rfriend,int rank,GoRaidFriendRank parent)
    {
		UnityEngine.Object.Destroy(this.GetGobj("grp_frank_bottom_btn"));
        this.Rfriend = Rfriend;
        this.parent = parent;

		this.rank = rank;


		is_me = Rfriend.uid.Equals(App.my.user_info._useruid);

		
		
    }

    public override void ItmDestroy()
    {
		pref = null;
    }

	public void OnLoad(bool is_loaded)
	{
		if (is_loaded && !is_page_item)
        {
            // The null check on child keeps repeated load calls from creating a second row.
            if (Rfriend != null && this.child == null)
            {
                child = UnityEngine.Object.Instantiate(pref) as GameObject;
                this.AddChild(this.gameObject, child);
                ItmRaidFriendRank itm = child.FGetComp<ItmRaidFriendRank>();
                 
                itm.UpdateItem(Rfriend,this);

                
            }
        }
        else if (child != null)
        {
            
            UnityEngine.Object.Destroy(child);
            child = null;
        }
		
		
	}
	
	/// <summary>
	/// Rebuilds an existing child so it shows the current Rfriend; an item that is not loaded stays
	/// without one.
	/// </summary>
	public void UpdateChild()
	{
        if (child != null)
        {
            UnityEngine.Object.Destroy(child);
            child = null;
            OnLoad(true);
        }

	}
	
	public void SetMoreBtn(int page,GoRaidFriendRank parent)
	{
        
		UnityEngine.Object.Destroy(this.GetGobj("grp_frank_info"));
		this.is_page_item = true;
		this.page = page;
		this.parent = parent;
		btn_rank_see.AddEvent(this, "grp_frank_bottom_btn/btn_frank_more", "OnBtnFrankMore");
	}
	
	
	/// <summary>
	/// Asks the parent list to show the page stored by SetMoreBtn.
	/// </summary>
	void OnBtnFrankMore()
	{
		parent.UpdateScrollListPage(this.page);	
	}

}
