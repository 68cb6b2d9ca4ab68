using System.Collections.Generic;

// Row of the exp-coin (and honor) shop: item = [shopitemid, type, amount, cost, package, buy limit, increase %].
public class ItmExpShop : ItmShop
{
	public int m_cost;
	public int m_itm_max;
	public int m_IncPer;

	public override void UpdateData(List<object> item)
	{
		m_cost = item.Get<int>(3);
		m_itm_max = item.Get<int>(5);
		m_IncPer = item.Get<int>(6);
		base.UpdateData(item);
	}

	public override void UpdateCount()
	{
		base.UpdateCount();
		this.FGetComp<UILabel>("lbl_cost").SetText(m_cost);
		this.FGetComp<UILabel>("lbl_limit").SetText(m_itm_max);
		this.FGetComp<UILabel>("lbl_inc_per").SetText(m_IncPer + "%");
	}
}
