/*
 * Controls the Kakao chat ranking scene, which has three tabs: friend ranking, total ranking and
 * invites. Awake plays the lobby music and wires the buttons and tabs. Start asks App.pc for the
 * friend lists and then calls Invalidate, which updates the gift badge. The public methods
 * SendReqFriendratingMsg and UpdateExceptFriendInfo take friend lists and pass them to the child
 * groups. SetTab records the state, switches tab_control and tells each child group whether it is
 * the active tab.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 카카오 채팅방 랭킹 Scene
/// </summary>
public class ScKakaoTalk : MonoBehaviour 
{
	[System.NonSerialized] public GoKakaoFriendRank grp_friends_rank;
	[System.NonSerialized] public GoKakaoAllRank grp_all_rank;
	[System.NonSerialized] public GoKakaoInvite grp_kakao_invite;
	/// <summary>
	/// Stays NONE until a tab handler calls SetTab.
	/// </summary>
	[System.NonSerialized] public Def.KAKAO_STATE kakao_state = Def.KAKAO_STATE.NONE;
	UITabControl2 tab_control = new UITabControl2();

	EUIImageButton btn_all_rank_tab;
	EUIImageButton btn_friends_rank_tab;
	EUIImageButton btn_kakao_invite_tab;

	EUIImageButton btn_gift;
	EUIImageButton btn_darkness_dungeon;
	EUIImageButton btn_close;
	UISprite dspr_icon_new_gift;
	UILabel lbl_int_gift;

	void Awake()
	{
		App.sound.Play("bg_lobby");
		InitElements();
	}

	void Start()
	{
		GetFriendinfo_from_SDK();
		Invalidate();
	}
	/// <summary>
	/// GoComponent + 버튼이벤트 초기화
	/// </summary>
	void InitElements()
	{
		dspr_icon_new_gift = this.FGetComp<UISprite>("grp_gift/btn_gift/grp_z/dspr_icon_new_gift");
		lbl_int_gift    = this.FGetComp<UILabel>("grp_gift/btn_gift/grp_z/lbl_int_gift");

		grp_friends_rank = this.FGetComp<GoKakaoFriendRank>("grp_friends_rank");
		grp_all_rank = this.FGetComp<GoKakaoAllRank>("grp_all_rank");
		grp_kakao_invite = this.FGetComp<GoKakaoInvite>("grp_kakao_invite");
		//tab ------------------------------------
		string tab = "grp_tap_btn/";

		btn_all_rank_tab     = Extensions.AddEvent(btn_all_rank_tab, this, tab+"btn_all_rank_tab",     "OnAllRankTab");
		btn_friends_rank_tab = Extensions.AddEvent(btn_friends_rank_tab, this, tab+"btn_friends_rank_tab", "OnFriendRankTab");
		btn_kakao_invite_tab = Extensions.AddEvent(btn_kakao_invite_tab, this, tab+"btn_kakao_invite_tab", "OnKakaoInviteTab");

		//-----------------------------------------
		tab = "grp_tap_btn/";
		GameObject go_all_rank          = this.GetGobj(tab + "grp_all_rank_select");
		GameObject go_friends_rank      = this.GetGobj(tab + "grp_friends_rank_select");
		GameObject go_kakao_invite      = this.GetGobj(tab + "grp_kakao_invite_select");

		btn_gift  = Extensions.AddEvent(btn_gift, this, "grp_gift/btn_gift", "OnGift");
		btn_darkness_dungeon = Extensions.AddEvent(btn_darkness_dungeon, this, "btn_darkness_dungeon", "OnDarknessDungeon");
		btn_close = Extensions.AddEvent(btn_close, this, "btn_close", "OnClose");

		// Each state is registered with its content group, its selection marker and the buttons of
		// the other two tabs.
		tab_control.JoinTab(Def.KAKAO_STATE.FRIEND_RANKING, new GameObject[] {grp_friends_rank.gameObject, go_friends_rank, btn_all_rank_tab.gameObject, btn_kakao_invite_tab.gameObject});
		tab_control.JoinTab(Def.KAKAO_STATE.TOTAL_RANKING, new GameObject[] {grp_all_rank.gameObject, go_all_rank, btn_friends_rank_tab.gameObject, btn_kakao_invite_tab.gameObject});
		tab_control.JoinTab(Def.KAKAO_STATE.KAKAO_INVITE, new GameObject[] {grp_kakao_invite.gameObject, go_kakao_invite, btn_all_rank_tab.gameObject, btn_friends_rank_tab.gameObject});
	}

	public void OnFriendRankTab()
	{
		SetTab(Def.KAKAO_STATE.FRIEND_RANKING);
	}

	void OnAllRankTab()
	{
		SetTab(Def.KAKAO_STATE.TOTAL_RANKING);
	}

	void OnKakaoInviteTab()
	{
		SetTab(Def.KAKAO_STATE.KAKAO_INVITE);
	}

	void OnGift()
	{
		// If the gift control flag is off, a server-off notice is shown and no request is sent.
		if(App.sv.CheckControlFlag(Def.CONTROL_FLAG.GIFT) == false){
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_OFF));
			return;
		}

		// is_kakao_special is set before the request, both here and in OnDarknessDungeon.
		App.kakao.is_kakao_special = true;
		App.lp.ReqKakaoGiftList();
	}

	void OnDarknessDungeon()
	{
		App.kakao.is_kakao_special = true;
		App.lp.ReqDungunList(1,0);
	}


	void OnClose()
	{
		// Pops scenes until pnl_main_slide is on top.
		App.sm.PopUntil("pnl_main_slide");
	}

	/// <summary>
	/// 탭전환
	/// </summary>
	void SetTab(Def.KAKAO_STATE stat)
	{
		kakao_state = stat;

		tab_control.SetTab(stat);
		// Only the child matching stat gets true; the invite group clears its list when it gets
		// false.
		grp_friends_rank.SetTab(stat == Def.KAKAO_STATE.FRIEND_RANKING);
		grp_all_rank.SetTab(stat == Def.KAKAO_STATE.TOTAL_RANKING);
		grp_kakao_invite.SetTab(stat == Def.KAKAO_STATE.KAKAO_INVITE);
	}

	public void GetFriendinfo_from_SDK()
	{
		App.pc.GetExceptFriendList ();
		App.pc.GetGameFriendList ();
	}

	public void SendReqFriendratingMsg(List<KakaoFriend> f_list)
	{
		List<long> kakao_id_list = f_list.Select(f_info => f_info.MemberNo).ToList();
		// The string is built only for logging; members 10 and 20 give "[10, 20, ]".
		string str_dd = "[";
		foreach (long d in kakao_id_list)
		{
			str_dd = str_dd + d + ", ";
		}
		str_dd += "]";
		
		DebugEmptyLogger.Log(str_dd);

		// The friend-rank group receives the SDK list before the rating request is sent.
		grp_friends_rank.UpdateFriendRank_from_SDK(f_list);
		App.lp.ReqKakaofriendrating(kakao_id_list);
	}

	public void UpdateExceptFriendInfo(List<KakaoFriend> f_list)
	{
		grp_kakao_invite.UpdateInviteList_From_SDK(f_list);
	}

	public void Invalidate()
	{
		int gift_cnt = App.my.com_info.GetGiftCnt();

		// A nonzero gift count shows the badge and the count; zero hides both.
		if(gift_cnt != 0)
		{
			App.hom.Show(dspr_icon_new_gift.gameObject, lbl_int_gift.gameObject);
			lbl_int_gift.SetText(gift_cnt);
		}
		else
		{
			App.hom.Hide(dspr_icon_new_gift.gameObject, lbl_int_gift.gameObject);
		}
	}
}
