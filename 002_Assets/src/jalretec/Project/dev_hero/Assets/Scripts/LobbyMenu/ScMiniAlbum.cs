/*
 * Shows the mini albums in two tabs, complete and not complete, in a scroll list. Awake wires the
 * back button, the scroll list and the tab control. Start builds the album list once from App.my
 * and opens the not-complete tab. Each tab switch refilters that shared list, rebuilds the scroll
 * items and scrolls to the first album that still has a reward. Rewarded clears one album's reward
 * flag and refreshes the "new" badge. Tapping an item opens the complete or the uncomplete dialog.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ScMiniAlbum : MonoBehaviour {

	void Awake () {
		this.btn_back.AddEvent(this,
		                       "pnl_bottom/grp_button/btn_back",
		                       "OnBtnBack");
		this.lbl_card_int_now = this.FGetComp<UILabel>("pnl_mid/grp_card_int/lbl_card_int_now");
		this.dspr_new_icon = this.FGetComp<UISprite>("pnl_mid/dspr_new_icon");
		this.scroll_list = this.FGetComp<NScrollList>("pnl_mid/pnl_scroll_list");
		// Each scroll row is created from the itm_mini_cover prefab. Confirming a row calls
		// OnConfirmed on this object.
		this.scroll_list.Init(App.prefab.LoadPrefab("ScrollList/itm_mini_cover"), 1, true);
		this.scroll_list.AddConfirmEvt(gameObject, "OnConfirmed");

		tab_control = this.FGetComp<UITabControl>();

		btn_complete = btn_complete.AddEvent(this, "pnl_mid/btn_complete", "OnBtnComplete");
		GameObject complete = this.GetGobj("pnl_mid/grp_complete_select");
		// Each tab state is tied to one button and one group object. CompleteAdding runs only
		// after both tabs are registered.
		tab_control.AddTabButton((int)Def.MINI_ALBUM_STATE.COMPLETE, btn_complete);
		tab_control.AddTabObject((int)Def.MINI_ALBUM_STATE.COMPLETE, complete);

		btn_no_complete = btn_no_complete.AddEvent(this, "pnl_mid/btn_no_complete", "OnBtnNoComplete");
		GameObject no_complete = this.GetGobj("pnl_mid/grp_no_complete_select");
		tab_control.AddTabButton((int)Def.MINI_ALBUM_STATE.NO_COMPLETE, btn_no_complete);
		tab_control.AddTabObject((int)Def.MINI_ALBUM_STATE.NO_COMPLETE, no_complete);

		tab_control.CompleteAdding();
	}

	void Start()
	{
		var reward_album_ids = App.my.rewared_album_ids;
		// The list is built only while it is still null, so later calls reuse the same objects.
		// Rewarded changes those objects in place.
		if (this.mini_album_infos == null)
			this.mini_album_infos = App.fn.GetMiniAlbumInfos(App.my.collections, reward_album_ids);

		// The badge is on when at least one album, in either tab, has a reward to collect.
		var reward_exist = this.mini_album_infos.Find((MiniAlbumInfo info) => { return info.has_reward; }) != null;
		this.dspr_new_icon.enabled = reward_exist;

		TabSwitch(Def.MINI_ALBUM_STATE.NO_COMPLETE);
	}

	public void Rewarded(int reward_album_id)
	{
		// The id must be in the list. Otherwise Find returns null and the assignment throws.
		this.mini_album_infos.Find((MiniAlbumInfo info) => { return info.album_id == reward_album_id; }).has_reward = false;

		var reward_exist = this.mini_album_infos.Find((MiniAlbumInfo info) => { return info.has_reward; }) != null;
		this.dspr_new_icon.enabled = reward_exist;
	}

	void OnBtnComplete()
	{
		TabSwitch(Def.MINI_ALBUM_STATE.COMPLETE);
	}

	void OnBtnNoComplete()
	{
		TabSwitch(Def.MINI_ALBUM_STATE.NO_COMPLETE);
	}

	public void TabSwitch(Def.MINI_ALBUM_STATE stat)
	{
		this.tab_control.SetState((int)stat);

		// A tab keeps only the albums whose is_complete equals its flag. For example, with 5
		// albums of which 2 are complete, the COMPLETE tab shows 2 rows and the label reads 2.
		bool is_need_complete_lst = stat == Def.MINI_ALBUM_STATE.COMPLETE;
		var infos = this.mini_album_infos.FindAll((info) => { return is_need_complete_lst == info.is_complete; });

		lbl_card_int_now.SetText(infos.Count);
		scroll_list.Clear();
		foreach (var info in infos) {
			scroll_list.Add().FGetComp<ItmMiniAlbumCover>().UpdateItm(info);
		}

		// 자동으로 이동해야하는 항목이 있는지 계산
		scroll_list.PreOnLoad();
		var items = scroll_list.GetItems<ItmMiniAlbumCover>();
		bool moved = false;
		if (items != null)
		{
			foreach (var itm in items)
			{
				if (itm.mini_album_info.has_reward)
				{
					int idx = scroll_list.GetItmIdx(itm);
					scroll_list.MoveTo(idx);
					moved = true;
					break;
				}
			}
		}
		// If no shown album has a pending reward, or GetItems returned null, the list goes back to
		// the front.
		if (!moved)
			scroll_list.MoveFront();
	}

	void OnConfirmed(ItmMiniAlbumCover itm)
	{
		var album_id = itm.mini_album_info.album_id;
		var has_reward = itm.mini_album_info.has_reward;
		// A complete album's dialog also gets the reward flag. An incomplete album's dialog gets
		// only the id.
		if (itm.mini_album_info.is_complete)
		{
			App.mdm.Push("dlg_album_complete");
			App.mdm.Peek().FGetComp<DlgAlbumComplete>().Invalidate(album_id, has_reward);
		}
		else
		{
			App.mdm.PushComp<DlgAlbumUncomplete>("dlg_album_uncomplete").Invalidate(album_id);
		}
	}

	void OnBtnBack()
	{
		App.sm.Pop();
	}

	#region Components

		/// <summary> 나가기 버튼 </summary>
		private EUIImageButton btn_back;

		private UILabel lbl_card_int_now;
		private NScrollList scroll_list;
		private UITabControl tab_control;
		private EUIImageButton btn_complete;
		private EUIImageButton btn_no_complete;
		private UISprite dspr_new_icon;
	#endregion Components

	List<MiniAlbumInfo> mini_album_infos = null;
}
