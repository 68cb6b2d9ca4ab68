// Row of the storage screen: an own-card row, multi-select.
public class ItmStorage : ItmOwnCardList
{
	public void InvalidateCardInfo(Card c)
	{
		UpdateItmOwnCard(c, false);
	}
}
