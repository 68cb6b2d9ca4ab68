using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// Picker footer for merge / sell / upgrade-point: the focused card's value and the selection's total.
public class GoOwnCardListSub2 : MonoBehaviour
{
	public void SetCard(Card c, ScPnlOwnCardList.LAYOUT layout)
	{
		this.FGetComp<UILabel>("lbl_card_name").SetText(App.fn.GetCardName(c.id));
		this.FGetComp<UILabel>("lbl_card_value").SetText(Value(c, layout));
	}

	public void UpdateCost(List<Card> cards, ScPnlOwnCardList.LAYOUT layout)
	{
		this.FGetComp<UILabel>("lbl_select_cnt").SetText(cards.Count);
		// An empty selection shows 0 cards and a cost of 0.
		this.FGetComp<UILabel>("lbl_cost").SetText(cards.Sum(c => Value(c, layout)));
	}

	private int Value(Card c, ScPnlOwnCardList.LAYOUT layout)
	{
		// SELL uses the sell price, UPPOINT the upgrade exchange point, and any other layout the
		// merge price; SetCard and UpdateCost both price through here, so they agree.
		if (layout == ScPnlOwnCardList.LAYOUT.SELL)
			return App.fm.GetCardSellPrice(c);
		if (layout == ScPnlOwnCardList.LAYOUT.UPPOINT)
			return App.fm.GetCardUpgradeExchangePoint(c);
		return App.fm.GetCardMergePrice(c);
	}
}
