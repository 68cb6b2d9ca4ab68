/*
 * A lobby panel that switches among three content groups: friend ranking, total ranking and
 * invite. Awake plays the lobby music and wires every button and the tab control, ending on the
 * friend-ranking tab. Start then requests friend ratings and refreshes the gift badge. SetTab
 * keeps facebook_state, the shared tab control and each group's own SetTab in agreement. The gift
 * and dungeon buttons set App.kakao.is_kakao_special before sending their requests, and Close pops
 * screens until pnl_main_slide is on top.
 */
using UnityEngine;
using System.Collections.Generic;


public class ScFacebook : MonoBehaviour
{
	private UITabControl2 tab_control = new UITabControl2();
	[System.NonSerialized] public GoFacebookFriendRank grp_friends_rank;	
	[System.NonSerialized] public GoFacebookAllRank grp_all_rank;
	[System.NonSerialized] public GoFacebookInvite grp_facebook_invite;
	private EUIImageButton btn_all_rank_tab;
	private EUIImageButton btn_friends_rank_tab;
	private EUIImageButton btn_kakao_invite_tab;

	private EUIImageButton btn_gift;	
	private EUIImageButton btn_darkness_dungeon;
	private EUIImageButton btn_close;

	private UISprite			dspr_icon_new_gift;
	private UILabel				lbl_int_gift;	


	/// <summary>
	/// Holds the tab last chosen by SetTab. It stays NONE only until InitElements selects friend
	/// ranking during Awake.
	/// </summary>
	[System.NonSerialized] public Def.FACEBOOK_UI_STATE	facebook_state = Def.FACEBOOK_UI_STATE.NONE;




	private void Awake()
	{
		App.sound.Play("bg_lobby");
		InitElements();
	}

	// Use this for initialization
	void Start()
	{
		// Runs in Start, so all groups and buttons were already wired by Awake when the request
		// and the badge refresh happen.
		App.lp.Reqfriendrating( );
		Invalidate( );
	}

	private void InitElements()
	{
		// Both badge parts are looked up here because Invalidate shows or hides them together.
		dspr_icon_new_gift		= this.FGetComp<UISprite>	(new string[] { "grp_gift/btn_gift/grp_z/dspr_icon_new_gift" });
		lbl_int_gift			= this.FGetComp<UILabel>	(new string[] { "grp_gift/btn_gift/grp_z/lbl_int_gift" });


		grp_friends_rank	= this.FGetComp<GoFacebookFriendRank>	(new string[] { "grp_friends_rank" });
		grp_all_rank		= this.FGetComp<GoFacebookAllRank>		(new string[] { "grp_all_rank" });
		grp_facebook_invite	= this.FGetComp<GoFacebookInvite>		(new string[] { "grp_invite" });
		
		// AddEvent is called on each still-unassigned field, and its return value is what gets
		// stored back into that field.
		string grp_path = "grp_tap_btn/";
		// 탭버튼 등록
		btn_all_rank_tab		= btn_all_rank_tab.AddEvent(this, grp_path+"btn_all_rank_tab",			"OnAllRankTab");
		btn_friends_rank_tab	= btn_friends_rank_tab.AddEvent(this, grp_path+"btn_friends_rank_tab",	"OnFriendRankTab");
		btn_kakao_invite_tab	= btn_kakao_invite_tab.AddEvent(this, grp_path+"btn_facebook_invite_tab",	"OnKakaoInviteTab");
		
		grp_path = "grp_tap_btn/";
		// 탭버튼 선택 표시
		GameObject grp_all_rank_select		= this.GetGobj( new string[] { grp_path+"grp_all_rank_select" } );
		GameObject grp_friends_rank_select	= this.GetGobj( new string[] { grp_path+"grp_friends_rank_select" } );
		GameObject grp_facebook_invite_select = this.GetGobj( new string[] { grp_path+"grp_facebook_invite_select" } );
		
		
		
		btn_gift				= btn_gift.AddEvent(this, "grp_gift/btn_gift",	"OnGift");		
		btn_darkness_dungeon	= btn_darkness_dungeon.AddEvent(this, "btn_darkness_dungeon",	"OnDarknessDungeon");
		btn_close				= btn_close.AddEvent(this, "btn_close", 		"OnClose");	


		
		
		// Each state's list holds its content group and its selection marker plus the buttons of
		// the other two tabs. The state's own tab button is not in its list.
		tab_control.JoinTab(Def.FACEBOOK_UI_STATE.FRIEND_RANKING,	new GameObject[] { grp_friends_rank.gameObject, 	grp_friends_rank_select, 	btn_all_rank_tab.gameObject,		btn_kakao_invite_tab.gameObject	} );			
		tab_control.JoinTab(Def.FACEBOOK_UI_STATE.TOTAL_RANKING,	new GameObject[] { grp_all_rank.gameObject,			grp_all_rank_select,		btn_friends_rank_tab.gameObject,	btn_kakao_invite_tab.gameObject	} );			
		tab_control.JoinTab(Def.FACEBOOK_UI_STATE.FACEBOOK_INVITE,	new GameObject[] { grp_facebook_invite.gameObject,	grp_facebook_invite_select,	btn_all_rank_tab.gameObject,		btn_friends_rank_tab.gameObject	} );			
		
		// Must follow all three JoinTab calls so the tab control already knows every state when
		// the first tab is selected.
		OnFriendRankTab( );
	}

	// =================================================================================
	#region 버튼 이벤트
	public void OnFriendRankTab( )
	{
		SetTab(Def.FACEBOOK_UI_STATE.FRIEND_RANKING );
	}

	private void OnAllRankTab( )
	{
		SetTab(Def.FACEBOOK_UI_STATE.TOTAL_RANKING );
	}

	private void OnKakaoInviteTab( )
	{
		SetTab(Def.FACEBOOK_UI_STATE.FACEBOOK_INVITE );
	}
	
	private void OnGift( )
	{
		// The flag is set before each request, so whatever handles the response can see it.
		App.kakao.is_kakao_special = true;
		App.lp.ReqKakaoGiftList();
	}
	
	private void OnDarknessDungeon( )
	{
		App.kakao.is_kakao_special = true;
		App.lp.ReqDungunList(1, 0);
	}

	private void OnClose( )
	{
		// Closing pops the screen stack back to pnl_main_slide.
		App.sm.PopUntil("pnl_main_slide");
	}
	#endregion
	// =================================================================================

	// =================================================================================
	#region Actions
	private void SetTab( Def.FACEBOOK_UI_STATE stat )
	{
		facebook_state	= stat;
		// The shared tab control switches its joined objects first, and then each group is told
		// separately whether it is the active one.
		tab_control.SetTab(stat);
		
		// Each group receives true only when the state matches its own tab, so for any of the
		// three known states exactly one group gets true.
		grp_friends_rank.	SetTab( (stat == Def.FACEBOOK_UI_STATE.FRIEND_RANKING));
		grp_all_rank.		SetTab( (stat == Def.FACEBOOK_UI_STATE.TOTAL_RANKING));
		grp_facebook_invite.SetTab( (stat == Def.FACEBOOK_UI_STATE.FACEBOOK_INVITE));
	}
	

	//! 초대/랭킹 가능 여부(게임에 반응 있는 사람들)를 알아내려 카카오 플랫폼으로 보낸다.
	public void GetFriendinfo_from_SDK( )
	{
		// Both the excluded-friend list and the game-friend list are requested, one after the
		// other.
		App.pc.GetExceptFriendList( );
		App.pc.GetGameFriendList( );
	}

	public void SendReqFriendratingMsg( List<KakaoFriend> f_list )
	{
	}


	public void UpdateExceptFriendInfo( List<KakaoFriend> f_list )
	{
	}
	#endregion
	// =================================================================================




	// =================================================================================
	#region Invalidate
	public void Invalidate( )
	{
		// A nonzero gift count shows the badge and writes the count into it, and zero hides both
		// parts. For example, cnt 3 shows the badge with "3", while cnt 0 hides it and leaves the
		// label text unchanged.
		int cnt = App.my.com_info.GetGiftCnt();
		bool b = (cnt!=0);
		
		if(b)
		{
			App.hom.Show(new GameObject[]
			{ 
				dspr_icon_new_gift.gameObject, 
				lbl_int_gift.gameObject
			});
			lbl_int_gift.SetText( cnt );
		}
		
		if(!b)
		{
			App.hom.Hide(new GameObject[]
			{ 
				dspr_icon_new_gift.gameObject, 
				lbl_int_gift.gameObject
			});
		}
	}
	#endregion
	// =================================================================================	
}
