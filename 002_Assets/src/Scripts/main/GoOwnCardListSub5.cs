using UnityEngine;

// Picker footer for choosing a card to absorb.
public class GoOwnCardListSub5 : MonoBehaviour
{
	public void SetCard(Card c)
	{
		this.FGetComp<UILabel>("lbl_card_name").SetText(App.fn.GetCardName(c.id));
		this.FGetComp<UILabel>("lbl_level").SetText(c.level);
	}
}
