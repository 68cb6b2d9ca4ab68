/*
 * Fills a scroll list with one ItmRankReward row for each entry of the arena rank reward table.
 * When a row carrying a card is confirmed, it opens the card detail dialog for that card. Awake
 * sets up the list and its confirm handler before Start adds the rows.
 */
using UnityEngine;
using System.Collections.Generic;


public class GoPnlRankReward : MonoBehaviour
{
	
	
	private		NScrollList		scroll_lst;
	
	void Awake()
	{
		InitScrollList();
	}
	
	void Start()
	{
		UpdateScrollList();
	}
	
	void InitScrollList()
	{
		scroll_lst = this.FGetComp<NScrollList>("pnl_scroll_list");
		scroll_lst.Init( App.prefab.LoadPrefab("ScrollList/itm_rank_reward"), 1, false );
		// The list calls back by message name, so renaming SingleConfirm breaks the link.
		scroll_lst.AddConfirmEvt(gameObject, "SingleConfirm");
	}
	
	void UpdateScrollList()
	{
		List<Pair<int, List<object>>> info = App.fn.GetArenaRankRewardTable();
		for (int i = 0; i < info.Count; i++)
		{
			List<object>	reward_info = info[i].v;
			ItmRankReward	itm_reward = scroll_lst.Add().FGetComp<ItmRankReward>();
			itm_reward.UpdateData(reward_info);
		}
	}
	
	void SingleConfirm(NScrollItem itm)
	{
		ItmRankReward	itm_reward	= itm.FGetComp<ItmRankReward>();
		
		if (itm_reward.card == null)
			return;
		
		// The card is wrapped in a BattleCard with passives applied so the dialog shows those
		// effects, and is passed with included_option false and absorb level 0.
		BattleCard	bc = new BattleCard(itm_reward.card);
		bc.ApplyPassive();
		
		Dictionary<string, object>	args;
		
		args = new Dictionary<string, object>();
		args.Add( "battle_card"		, bc );
		args.Add( "included_option"	, false );
		args.Add( "absorb_level"	, 0 );
		
		App.mdm.Push( "dlg_card_detail", args, -40 );
	}
}
