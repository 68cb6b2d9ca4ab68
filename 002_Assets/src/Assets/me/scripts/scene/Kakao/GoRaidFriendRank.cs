/*
 * Builds the raid damage ranking among friends. UpdateFriendRank parses the server rows, adds the
 * player's own entry and sorts all of them by damage, highest first. UpdateScrollListPage then
 * shows a page of 30 and refreshes the own-info panel with the player's rank. UpdateFriendRank
 * must run before UpdateScrollListPage, because my_info is only set there and UpdateRaidMyInfo
 * reads it.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public class GoRaidFriendRank : MonoBehaviour 
{
	const int FRANK_SHOWING_CNT = 30;
	NScrollList scroll_list;
	List<RaidFriend> friend_Rank_list = new List<RaidFriend>();
	RaidFriend my_info;
	/// <summary>
	/// Stays at 1, or at its last value, unless the player's own row is on the page being built.
	/// </summary>
	int my_rank = 1;
	[NonSerialized] public RaidFriend send_user = new RaidFriend();

	void Awake()
	{
		scroll_list = this.FGetComp<NScrollList>("grp_list");
		scroll_list.Init(App.prefab.LoadPrefab("ScrollList/itm_raid_boss_rank_info"), 1, false);
	}


	public void UpdateFriendRank(List<object> list)
	{
		friend_Rank_list.Clear();
		if(list != null)
		{
			foreach(object obj in list)
			{
				// Each row holds nine fields in a fixed order, index 0 to 8, as read below.
				List<object> damage_info = obj as List<object>;
				RaidFriend info = new RaidFriend();
				
				info.uid            = damage_info.Get<int>(0);
				info.nickname       = damage_info.Get<string>(1);
				info.level          = damage_info.Get<int>(2);
				info.leader_id      = damage_info.Get<int>(3);
				info.party_rank     = damage_info.Get<string>(4);
				info.cur_damage     = damage_info.Get<long>(5);
				info.try_count      = damage_info.Get<int>(6);
				info.is_vip         = damage_info.Get<int>(7);
				info.profile        = damage_info.Get<int>(8);
				friend_Rank_list.Add(info);
			}
		}
		// The own entry is added even when list is null, so the list has at least one entry after
		// this call.
		my_info = new RaidFriend();
		// int.Parse throws if _useruid is not numeric; the same parse identifies the own row
		// later.
		my_info.uid            = int.Parse(App.my.user_info._useruid);
		my_info.nickname       = App.my.user_info.Get_nickname();
		my_info.cur_damage     = App.my.user_info.Get_raid_record();
		my_info.party_rank     = App.my.user_info.Get_party_rank();
		my_info.profile        = App.my.GetProfileCardID();
		my_info.level          = App.my.user_info.Get_lvl();
		my_info.try_count      = App.my.raid_info.Get_try_count();
		my_info.is_vip         = App.my.user_info.IsVip() ? 1 : 0;
		friend_Rank_list.Add(my_info);

		// OrderByDescending is a stable sort, so when damage is tied the server rows keep their
		// order ahead of the own entry.
		friend_Rank_list = friend_Rank_list.OrderByDescending(x => x.cur_damage).ToList();
	}

	public void UpdateScrollListPage(int page)
	{
		int skip_idx = page * FRANK_SHOWING_CNT;

		if ((skip_idx < 0) || (skip_idx >= friend_Rank_list.Count))
		{
			DebugEmptyLogger.Log("out of idx");
			return;
		}

		List<RaidFriend> f_page_list = friend_Rank_list.Skip(skip_idx).Take(FRANK_SHOWING_CNT).ToList();

		scroll_list.Clear();

		// Numbers the rows of the shown page from 1, in damage order.
		int rank_idx = 1;
		foreach(RaidFriend f in f_page_list)
		{
			GameObject go = scroll_list.Add();
			ItmRaidRankInfo itm_ = go.FGetComp<ItmRaidRankInfo>();

			// The own row is found by uid, and its place on the page becomes my_rank for the
			// own-info panel.
			if(f.uid == int.Parse(App.my.user_info._useruid))
			{
				my_rank = rank_idx;
			}
			itm_.UpdateData (f.uid, f.nickname, f.profile, f.party_rank, rank_idx++, f.level, f.cur_damage, f.try_count, f.is_vip);
		}

		scroll_list.MoveFront();
		UpdateRaidMyInfo(this.GetGobj("grp_my_info"));
	}


	void UpdateRaidMyInfo(GameObject base_go)
	{
		UILabel lbl_name = base_go.FGetComp<UILabel>("lbl_name");
		UILabel lbl_rank = base_go.FGetComp<UILabel>("lbl_rank");
		UILabel lbl_damage = base_go.FGetComp<UILabel>("lbl_my_damage");
		UISprite	spr_kakao_profile = base_go.FGetComp<UISprite>("spr_kakao_profile");

		//18.2.7 카드이미지 NGUI 변경으로 인한 영웅 초상화 atlas 변경
		spr_kakao_profile.ChangeCardSpriteAtlas(my_info.profile, Def.SPRITE_SUBSET._thumbnail_image, true);
		lbl_name.SetText(my_info.nickname);
		// The rank text is my_rank followed by the localized WHO_RANK suffix.
		lbl_rank.SetText(string.Format("{0}{1}", my_rank, App.db.GetLocale(LOCALE_DB.UI_LOCALE.WHO_RANK)));
		lbl_damage.SetText(string.Format("{0}", my_info.cur_damage));
	}
}
