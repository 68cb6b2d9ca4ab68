using UnityEngine;

// Picker footer for choosing an item card: the item's info (GoCardItemInfo) and the equip cost.
public class GoOwnCardListSub3 : GoCardItemInfo
{
	public void SetCostInfo(int cost)
	{
		this.FGetComp<UILabel>("lbl_cost").SetText(cost);
	}
}
