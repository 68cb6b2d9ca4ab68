/*
 * Shows one page of arena rankers read from the screen context: the "ranker_info" list and the
 * "next" flag. row_uids holds each row's user id in list order, so a tapped row can request that
 * user's info. start_rank keeps the first rank of the page, and the previous and next buttons ask
 * ReqArenaRanker for the neighbouring range.
 */
using UnityEngine;
using System.Collections.Generic;

// 경기장 랭킹 (pnl_rank_info): 순위 목록, 다음/이전 페이지, 유저 정보 보기
public class ScRankInfo : MonoBehaviour
{
	/// <summary>
	/// Ranks per page; ScArenaMain also requests the first page as 1..RANK_COUNT.
	/// </summary>
	public const int RANK_COUNT = 20;

	public class RankerInfo
	{
		public int _rank;
		public int _user_id;
		public int _rating;
		public string _name;
		public int _party_leader;
		public string _party_rank;
		public int _level;
		public int _class;
		public int _win;
		public int _lose;
		public int _is_vip;
	}

	NScrollList rank_list;
	EUIImageButton btn_prev;
	EUIImageButton btn_next;
	EUIImageButton btn_back;
	List<int> row_uids = new List<int>();
	int start_rank = 1;

	void Awake()
	{
		rank_list = this.FGetComp<NScrollList>("pnl_mid/grp_grid");
		rank_list.Init(App.prefab.LoadPrefab("ScrollList/itm_arena_ranker"), 1);
		rank_list.AddConfirmEvt(gameObject, "OnSelectRanker");

		// The button returned by AddEvent is kept, so InvalidateRankList can show or hide it.
		btn_prev = btn_prev.AddEvent(this, "pnl_bottom/grp_button/btn_prev", "OnBtnPrev");
		btn_next = btn_next.AddEvent(this, "pnl_bottom/grp_button/btn_next", "OnBtnNext");
		btn_back.AddEvent(this, "pnl_bottom/grp_button/btn_back", "OnBtnBack");
	}

	void Start()
	{
		InvalidateRankList();
	}

	public void InvalidateRankList()
	{
		Dictionary<string, object> ctx = App.sm.PeekCTX();
		List<RankerInfo> rankers = ctx.Get<List<RankerInfo>>("ranker_info");

		rank_list.Clear();
		// row_uids is cleared together with the list so its indexes stay aligned with the rows.
		row_uids.Clear();
		foreach (RankerInfo r in rankers)
		{
			var row = rank_list.Add();
			App.fn.SetRankNum(row.GetGobj("grp_rank"), r._rank);
			AppTools.ChangeCardSpriteAtlas(row.FGetComp<UISprite>("dspr_card_thumbnail"), r._party_leader, Def.SPRITE_SUBSET._thumbnail_image, true);
			AppTools.ChangeUISpriteAtlas(row.FGetComp<UISprite>("dspr_rank"), "Gstar/text_image/text_party_rank_image_text", "text_image_rank_" + r._party_rank);
			row.FGetComp<UISprite>("dspr_arena_level").spriteName = string.Format("arena_level_{0}", r._class);
			row.FGetComp<UILabel>("lbl_name").SetText(r._name);
			row.FGetComp<UILabel>("lbl_level").SetText("Lv." + r._level);
			row.FGetComp<UILabel>("lbl_rating").SetText(r._rating);
			row.FGetComp<UILabel>("lbl_win_lose").SetText(r._win + "/" + r._lose);
			row.FGetComp<UISprite>("spr_icon_user_vip").SetActiveR(r._is_vip == 1);
			row_uids.Add(r._user_id);
		}
		if (rankers.Count > 0)
		{
			// An empty page keeps the previous start_rank.
			start_rank = rankers[0]._rank;
		}

		btn_prev.SetActiveR(start_rank > 1);
		btn_next.SetActiveR(ctx.Get<int>("next") != 0);
		rank_list.MoveFront();
	}

	void OnSelectRanker(NScrollItem itm)
	{
		int idx = rank_list.GetItmIdx(itm);
		if (idx >= 0 && idx < row_uids.Count)
		{
			App.lp.ReqUserInfo(row_uids[idx].ToString(), 2);
		}
	}

	void OnBtnPrev()
	{
		// Clamped at 1: start_rank 11 requests 1..20, and start_rank 41 requests 21..40.
		int start = Mathf.Max(1, start_rank - RANK_COUNT);
		App.lp.ReqArenaRanker(start, start + RANK_COUNT - 1);
	}

	void OnBtnNext()
	{
		// From start_rank 21 the request is 41..60.
		int start = start_rank + RANK_COUNT;
		App.lp.ReqArenaRanker(start, start + RANK_COUNT - 1);
	}

	void OnBtnBack()
	{
		App.sm.Pop();
	}
}
