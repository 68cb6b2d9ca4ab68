/*
 * Adds one row for each crew member in the dungeon's crew_list to a list that allows two
 * selections. OK rebuilds the dungeon's supporters from the cards of the selected rows and sends
 * their ids with ReqCrewSupport.
 */
using System.Collections.Generic;
using UnityEngine;

// 크루 단원전 지원 (dlg_guild_support): 점령 미궁의 단원 전투 전에 함께 싸울 크루 단원(최대 2)을 고른다 (ReqCrewSupport -> Rcrewsupport -> 전투)
public class DlgGuildSupport : DlgComp
{
	private EUIImageButton btn_ok;
	private NScrollList m_scroll_list;
	private ScDungeon m_dungeon;

	void Awake()
	{
		btn_ok = btn_ok.AddEvent(this, "btn_ok", "BtnOk");
		m_dungeon = App.sm.PeekComp<ScDungeon>();
		m_scroll_list = this.FGetComp<NScrollList>("grp_list");
		m_scroll_list.Init(App.prefab.LoadPrefab("ScrollList/itm_friend_card"), 2);
		foreach (Mercenary data in m_dungeon.crew_list)
		{
			m_scroll_list.Add().FGetComp<GoItmFriendDevil>().UpdateItem(data, true);
		}
		m_scroll_list.MoveFront();
	}

	void BtnOk()
	{
		List<int> items = new List<int>();
		m_dungeon.supporters = new List<BattleCard>();
		// GetSelectedItems returns null when nothing is selected. The empty fallback then sends an
		// empty request and leaves no supporters.
		foreach (GoItmFriendDevil item in m_scroll_list.GetSelectedItems<GoItmFriendDevil>() ?? new List<GoItmFriendDevil>())
		{
			m_dungeon.supporters.Add(new BattleCard(item.m_card));
			items.Add(item.m_id);
		}
		App.lp.ReqCrewSupport(items);
	}
}
