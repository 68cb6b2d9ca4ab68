/*
 * A mercenary entry in a scroll list. UpdateItem stores the id, card and cost and shows the card
 * and price. Focus toggles the highlight sprite. A click sets is_selected through select_pred,
 * shows the mark and then calls select_cb. Unlike the friend item, it has no cooldown.
 */
using UnityEngine;

public class GoItmMercenary : NScrollItem
{

	public Card m_card;
	public int m_id;
	public int m_cost;
	private UISprite spr_selected;
	private UISprite spr_select_mark;

	void Awake() {
		spr_selected = this.FGetComp<UISprite> ("spr_selected");
		spr_selected.SetActiveR (false);
		
		spr_select_mark = this.FGetComp<UISprite> ("spr_select_mark");
		spr_select_mark.SetActiveR (false);
	}

	public void UpdateItem (Mercenary mercenary) {
		m_id   = mercenary.id;
		m_card = mercenary.card;
		m_cost = mercenary.cost;

		UpdateItem (m_card, m_cost);
	}
	
	public override void OnFocused (bool is_focused)
	{
		base.OnFocused (is_focused);

		if (spr_selected) {
			spr_selected.SetActiveR (is_focused);
		}
	}

	public override void FixedOnClick ()
	{
		// Without a predicate, every click selects the item.
		this.is_selected = select_pred != null ? select_pred(this) : true;
		if (spr_select_mark) {
			spr_select_mark.SetActiveR (this.is_selected);
		}

		if (select_cb != null) {
			select_cb(this);
		}
	}
	
	private void UpdateItem (Card card, int cost ) {
		
		this.FGetComp<GoCard>().SetCard(card, Def.SPRITE_SUBSET._card, false);
		this.FGetComp<UILabel>("lbl_price").SetText(cost);
		
	}

}
