// Row of pnl_gacha_all: one card of a multi-card gacha (the card image is set through its GoCard).
public class ItmGachaAll : NScrollItem
{
	public Card card;

	public void CardSet(Card card)
	{
		this.card = card;
	}
}
