// a card of the card book (Fn.GetAllCardListInfo)
public class CardListInfo
{
	public int card_id;
	public int rarity;
	public int card_rank;
	public string card_name;
	public bool is_obtained;
}
