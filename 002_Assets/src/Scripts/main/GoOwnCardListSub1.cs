// Card back (skills, options, items) under the card picker for single-choice layouts.
public class GoOwnCardListSub1 : GoCardBack
{
	public void SetCard(Card c)
	{
		SetCard(c, c.rarity == Def.RARITY.unique);
	}
}
