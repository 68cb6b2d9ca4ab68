using System.Collections.Generic;
using UnityEngine;

// Row of the shop's item list: item = [shopitemid, type, amount, cash, package].
public class ItmShop : NScrollItem
{
	public int m_item_id;
	public string m_type;
	public int m_amount;
	public int m_cash;
	public bool m_package;

	public virtual void UpdateData(List<object> item)
	{
		m_item_id = item.Get<int>(0);
		m_type = item.Get<string>(1);
		m_amount = item.Get<int>(2);
		m_cash = item.Get<int>(3);
		m_package = item.Get<int>(4) != 0;

		App.fn.InvalidateItemIconByType(new Dictionary<string, object>() { { m_type, m_amount } },
			this.FGetComp<UISprite>("dspr_item"), this.FGetComp<UILabel>("lbl_cnt"), this.FGetComp<UILabel>("lbl_name"));
		this.FGetComp<UILabel>("lbl_cost").SetText(m_cash);
		UpdateCount();
	}

	// how many of the item the user has now
	public virtual void UpdateCount()
	{
		this.FGetComp<UILabel>("lbl_have").SetText(App.my.item_info.Get_item_count(App.fn.ConvertStringToItemID(m_type)));
	}

	public override void OnFocused(bool is_focused)
	{
		this.FGetComp<UISprite>("spr_selected").enabled = is_focused;
	}
}
