using UnityEngine;
using System.Collections.Generic;

// 보스 레이드 보상표 탭 (RAID_SEASONRANK_REWARD → ItmRaidSeasonReward)
public class GoPnlSeasonReward : MonoBehaviour
{
	private NScrollList scroll_lst;

	void Awake()
	{
		scroll_lst = this.FGetComp<NScrollList>("pnl_scroll_list");
		scroll_lst.Init(App.prefab.LoadPrefab("ScrollList/itm_raid_seasonrank_reward"), 1, false);
		scroll_lst.AddConfirmEvt(gameObject, "SingleConfirm");
	}

	void Start()
	{
		// One row per entry of the sorted reward table; row.v is that row's value list.
		foreach (Pair<int, List<object>> row in App.fn.GetSortTable(DATA_DB.DT.RAID_SEASONRANK_REWARD))
		{
			scroll_lst.Add().FGetComp<ItmRaidSeasonReward>().UpdateData(row.v);
		}
	}

	void SingleConfirm(NScrollItem itm)
	{
		Card card = itm.FGetComp<ItmRaidSeasonReward>().card;
		// Rows without a reward card do nothing when confirmed.
		if (card == null)
			return;

		BattleCard bc = new BattleCard(card);
		// Passives are applied before the detail dialog gets the card.
		bc.ApplyPassive();

		Dictionary<string, object> args = new Dictionary<string, object>();
		args.Add("battle_card", bc);
		args.Add("included_option", false);
		args.Add("absorb_level", 0);
		App.mdm.Push("dlg_card_detail", args, -40);
	}
}
