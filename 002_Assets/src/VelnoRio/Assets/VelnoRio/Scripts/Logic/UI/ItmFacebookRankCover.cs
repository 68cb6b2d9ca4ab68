/*
 * A row is either a player row, set by SetItem, or the list's "more" button, set by SetMoreBtn. A
 * player row draws through UpdateChild and lets a tap toggle the heart check only when a heart can
 * be sent. A more row hides the player info and, when its button is pressed, asks the friend
 * ranking to load the stored page; subclasses override OnBtnMore.
 */
using System;
using UnityEngine;

// 친구 랭킹 한 줄 (itm_facebook_rank_cover): 순위, 이름, 프로필 카드, 어둠 미궁 기록; 하트를 보낼 수 있으면 눌러서 체크.
// 목록 끝에서는 "더 보기" 버튼이 된다.
public class ItmFacebookRankCover : NScrollItem
{
	[NonSerialized] public UserInfo user_info;
	[NonSerialized] public UISprite spr_check;

	protected int rank;
	/// <summary>
	/// -1 until ShowMore stores a page.
	/// </summary>
	protected int page = -1;
	GoFacebookFriendRank parent;
	EUIImageButton btn_more;

	void Awake()
	{
		spr_check = this.FGetComp<UISprite>("grp_frank_info/spr_check");
		spr_check.enabled = false;
	}

	public void SetItem(UserInfo ui, int rank, GoFacebookFriendRank parent)
	{
		// Hides the more button so a player row shows only its info.
		this.GetGobj("grp_frank_bottom_btn").SetActiveR(false);
		user_info = ui;
		this.rank = rank;
		this.parent = parent;
		UpdateChild();
	}

	public void UpdateChild()
	{
		GameObject info = this.GetGobj("grp_frank_info");
		App.fn.SetRankNum(info, rank);
		info.FGetComp<UILabel>("lbl_name").SetText(user_info.Get_nickname());
		info.FGetComp<UILabel>("lbl_score").SetText(user_info.Get_dungeon_record());
		AppTools.ChangeCardSpriteAtlas(info.FGetComp<UISprite>("dspr_user_thumbnail"), user_info.Get_UserProfileuID(), Def.SPRITE_SUBSET._thumbnail_image);
		info.FGetComp<UISprite>("spr_heart").SetActiveR(CanSendHeart());
	}

	bool CanSendHeart()
	{
		// Never for the player's own row; otherwise once the cool time since the last heart has
		// passed, e.g. received at 1000 with a cool time of 3600 allows a heart from 4600.
		return !user_info._useruid.Equals(App.my.user_info._useruid)
			&& App.clock.GetSyncUtcUnixTime() >= user_info._heart_receive_time + App.my.facebook_info.heart_cool_time;
	}

	public override void FixedOnClick()
	{
		base.FixedOnClick();
		// The check only toggles on rows that can get a heart.
		if (user_info != null && CanSendHeart())
			spr_check.enabled = !spr_check.enabled;
	}

	public void SetMoreBtn(int page, GoFacebookFriendRank parent)
	{
		this.parent = parent;
		ShowMore(page);
	}

	protected void ShowMore(int page)
	{
		this.page = page;
		this.GetGobj("grp_frank_info").SetActiveR(false);
		btn_more.AddEvent(this, "grp_frank_bottom_btn/btn_frank_more", "OnBtnMore");
	}

	/// <summary>
	/// Falls back to the nearest GoFacebookFriendRank above this row when no parent was stored.
	/// </summary>
	protected virtual void OnBtnMore()
	{
		(parent != null ? parent : NGUITools.FindInParents<GoFacebookFriendRank>(gameObject)).UpdateScrollListPage(page);
	}
}
