// Row of the sell screen: an upgrade-point row that shows the coin price.
public class ItmSellCard : ItmUpgradePointGet
{
	public new void UpdateItmCard(Card cd)
	{
		base.UpdateItmCard(cd);
		lbl_need_amount_info.SetText(App.fm.GetCardSellPrice(cd));
	}
}
