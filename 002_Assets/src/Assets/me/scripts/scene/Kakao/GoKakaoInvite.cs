/*
 * Runs the invite tab of the chat ranking scene. Friends come from the SDK through
 * UpdateInviteList_From_SDK, and UpdateInviteList_From_Server then adds the last invite time and
 * whether each friend can be invited. The list is shown 100 friends per page in an NScrollList,
 * with extra rows acting as previous and next page buttons. UpdateRewardInfo must be called before
 * OnSetting, which fills three reward slots. send_user is set from outside and is used by the send
 * and deny requests and by UpateSendInfo.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public class GoKakaoInvite : MonoBehaviour 
{
	/// <summary>
	/// Page size: the number of friends shown per page.
	/// </summary>
	const int KAKAO_INVITE_SHOWING_CNT = 100;
	NScrollList scroll_list;
	List<KakaoFriend> invite_list = new List<KakaoFriend>();
	List<object> reward_info;

	[NonSerialized] public KakaoFriend	send_user;
	
	void Awake()
	{
		scroll_list = this.FGetComp<NScrollList>("grp_grid");
		scroll_list.Init(App.prefab.LoadPrefab("ScrollList/itm_kakao_invite_cover"), 1, true);
	}

	/// <summary>
	/// True builds the tab; false clears the list. OnDisable is also a Unity message, so the list
	/// is cleared when the object is deactivated too.
	/// </summary>
	public void SetTab(bool is_set)
	{
		if(is_set) {
			OnSetting();
		}else{
			OnDisable();
		}
	}

	void OnSetting()
	{
		//init my_info
		App.fn.UpdateKakaoMyInfo(this.GetGobj("my_rank_info"), Def.KAKAO_STATE.KAKAO_INVITE);
		// The first page is always shown when the tab opens.
		UpdateScrollListPage(0);

		// Three slots, grp_result_itm_1 to 3, map to reward_info entries 0 to 2; each entry is
		// [invites needed, reward type, card uid or item count], and a slot whose entry is null is
		// hidden.
		for(int i=0; i<3; ++i){
			List<object> reward = reward_info.Get<List<object>>(i);
			string itm_name = "grp_result_itm_"+(i+1);
			UIPanel itm_panel = this.FGetComp<UIPanel>(itm_name);
			UILabel lbl_cond = this.FGetComp<UILabel>(itm_name+"/lbl_condition");
			UILabel lbl_item = this.FGetComp<UILabel>(itm_name+"/lbl_item_name");
			UISprite spr_item = this.FGetComp<UISprite>(itm_name+"/spr_item_energy");

			if(reward != null){
				int reward_need_cnt = reward.Get<int>(0);
				string reward_type = reward.Get<string>(1);

				string lbl_cond_locale = string.Format("{0}회 초대", reward_need_cnt);
				lbl_cond.SetText(lbl_cond_locale);

				// For "card" the third element is a card uid. For any other type, the type is an
				// item key and the third element is a count, so 5 of an item shows as its locale
				// name followed by "X5".
				if(reward_type == "card")
				{
					//18.02.12 : 카드 NGUI 변경
					int card_uid = reward.Get<int>(2);
					lbl_item.SetText(App.fn.GetCardName(card_uid));
					spr_item.ChangeCardSpriteAtlas(card_uid, Def.SPRITE_SUBSET._thumbnail_image, true);
				}
				else
				{
					int item_count = reward.Get<int>(2);
					lbl_item.SetText( string.Format("{0}X{1}", App.fn.GetItemLocale(reward_type), item_count) );
					spr_item.ChangeUIThumnail(reward_type, false);
				}
			}else{
				itm_panel.SetActiveR(false);
			}
		}
	}

	void OnDisable()
	{
		if(scroll_list != null) scroll_list.Clear();
	}

	public void UpdateRewardInfo(List<object> reward)
	{
		reward_info = reward;
	}

	public void UpdateInviteList_From_SDK(List<KakaoFriend> f_list)
	{
		invite_list = f_list;
	}

	public void UpdateInviteList_From_Server(List<object> info_list)
	{
		foreach(object obj in info_list)
		{
			List<object> f_info = obj as List<object>;
			
			// Server rows are matched to SDK friends by the Kakao id at index 0; rows with no
			// match are only logged.
			KakaoFriend friend = invite_list.Find(v => v.kkuid.Equals(f_info.Get<string>(0)));
			if(friend != null)
			{
				friend.inviteitme = f_info.Get<uint>(1);
				// The comparison is strict: with invitecool_max 30, a span of 30 days gives false
				// and 31 days gives true.
				bool is_send_able = (App.clock.GetBetweenTimeSpan(friend.inviteitme)).Days > App.my.kakao_info.invitecool_max;
				friend.is_invitable = is_send_able;
			}
			else
			{
				DebugEmptyLogger.Log("unknown friend ... id : " + f_info.Get<string>(0));
			}
		}
	}

	public void UpateSendInfo(string kakao_id, uint invite_time, Dictionary<string, object> reward = null)
	{
		// Rows whose kkfriend is null are the page buttons, so they are dropped before the lookup;
		// the row is found by send_user's id.
		List<ItmKakaoInviteCover> itm_list = scroll_list.GetItems<ItmKakaoInviteCover>().FindAll(itm => itm.kkfriend != null);
		ItmKakaoInviteCover itm_result = itm_list.Find(itm => itm.kkfriend.kkuid == send_user.kkuid);
		if(itm_result != null)
		{
			ItmKakaoInviteCover itm = itm_result;
			itm.kkfriend.inviteitme = invite_time;
			itm.kkfriend.is_invitable = false;

			itm.UpdateInfo();
		}

		// A reward raises the total sent count before my-info is refreshed, so the new count is
		// shown, and then opens the result dialog with that reward.
		if(reward != null) App.my.kakao_info.total_invite_send_cnt++;
		App.fn.UpdateKakaoMyInfo(this.GetGobj("my_rank_info"), Def.KAKAO_STATE.KAKAO_INVITE);

		if(reward != null)
		{
			Dictionary<string, object> dic_ctx = new Dictionary<string, object>();
			dic_ctx["reward"] = reward;
			App.mdm.PushComp<DlgkakaoInviteResult>("dlg_select_kakao_invite_result", dic_ctx, -40f);
		}
	}

	public void SendReqInviteSendMsg()
	{
		App.lp.ReqKakaoinvite(send_user.kkuid);
	}

	public void SendReqInvitedenyMsg()
	{
		App.lp.ReqKakaoinvitedeny(send_user.kkuid);
	}

	public void UpdateScrollListPage(int page)
	{
		// For example, page 2 skips 200 friends. An out-of-range page returns without touching the
		// list; with no friends, page 0 also returns here, because 0 >= 0.
		int skip_idx = page*KAKAO_INVITE_SHOWING_CNT;

		if( (skip_idx < 0) || (skip_idx >= invite_list.Count) )
		{
			DebugEmptyLogger.Log("out of idx");
			return;
		}

		List<KakaoFriend> f_page_list = invite_list.Skip( skip_idx ).Take( KAKAO_INVITE_SHOWING_CNT ).ToList();
		// With 250 friends, page 1 covers 100 to 199, so last_cnt is 200 and a next row is added;
		// page 2 gives 250, so no next row is added.
		int last_cnt = skip_idx + f_page_list.Count;

		scroll_list.Clear();

		//지금 page가 0이면 prev버튼 안만듬
		if(skip_idx != 0){
			ItmKakaoInviteCover itm_ = scroll_list.Add().FGetComp<ItmKakaoInviteCover>();
			itm_.SetMoreBtn(page-1, this);
		}

		foreach(KakaoFriend f in f_page_list)
		{
			ItmKakaoInviteCover itm_ = scroll_list.Add().FGetComp<ItmKakaoInviteCover>();
			itm_.SetItem(f, this);
		}

		//최대페이지면 next버튼 안만듬
		if(last_cnt < invite_list.Count){
			ItmKakaoInviteCover itm_ = scroll_list.Add().FGetComp<ItmKakaoInviteCover>();
			itm_.SetMoreBtn(page+1, this);
		}

		scroll_list.MoveFront();
		scroll_list.PreOnLoad(0, 10); //grid는 콜라이더 동작 여부를 late에서 바꿈으로 제때제때 personal콜라이더 동작안함 그래서 강제로 함
	}
}
