/*
 * Scroll-list row for an owned card, showing party and lock icons and, while loaded, a mini card
 * child built from a prefab shared by all instances. A card set in UpdateItmOwnCard is drawn at
 * once if a child exists; otherwise OnLoad draws it when the child is created. In multi-select
 * mode a select mark follows the row's selected state, separate from the focus highlight.
 */
using UnityEngine;

public class ItmOwnCardList : NScrollItem
{
    /// <summary>
    /// Loaded lazily by the first OnLoad that needs it, and cleared in ItmDestroy so the next need
    /// reloads it.
    /// </summary>
    static GameObject pref = null;

	public Card card;

    UISprite spr_selected;
    UISprite spr_select_mark;

    GameObject child = null;

    bool is_single_select = true;

    void Awake()
    {
        spr_selected		= this.GetComp<UISprite>("spr_selected");
        spr_select_mark		= this.GetComp<UISprite>("spr_select_mark");
		spr_select_mark.enabled	= false;
        spr_selected.enabled = false;
        onLoaded = OnLoad;
    }

    public void UpdateItmOwnCard( Card card, bool is_single_select)
    {
        this.card = card;
        this.is_single_select = is_single_select;
        
        if (child != null && card != null)
        {
        	child.FGetComp<GoCard>("grp_card_front").SetCard(card, Def.SPRITE_SUBSET._mini_card, false);
        }
        
        var go = this.GetGobj("spr_icon_party_choise");
        // card is read here without a null check, so callers must pass a non-null card.
        this.SetActiveR( go, card.status == Def.CARD_STATE.IN_PARTY );
        
        go = this.GetGobj("spr_icon_card_lock");
        // The lock icon shows whenever the LOCK bit is set in status_detail, whatever the other
        // bits hold.
        this.SetActiveR( go, !((card.status_detail & Def.CARD_STATE_DETAIL.LOCK) == 0) );
    }

    private void OnLoad(bool is_loaded)
    {
        if (is_loaded)
        {
            if (child == null) {
                if ( pref == null ) {
                    pref = App.prefab.LoadPrefab("ScrollList/itm_own_card_list_sub");
                }
                child = Instantiate(pref) as GameObject;
                this.AddChild(child);

				child.FGetComp<GoCard>("grp_card_front").SetCard(card,Def.SPRITE_SUBSET._mini_card,false);
            }
        }
        else {
            if (child != null) {
                Destroy(child);
                child = null;
            }
        }
    }

    public override void FixedOnClick()
    {
        base.FixedOnClick();
        if (is_single_select == false) {
            // In single-select mode the mark stays hidden; is_selected is read after the base
            // click handling has run.
            spr_select_mark.enabled = is_selected;
        }
    }

    public override void SetSelected(bool is_selected)
    {
        base.SetSelected( is_selected );
        if (is_single_select == false){
			spr_select_mark.enabled = is_selected;
        }
    }

    public override void OnFocused(bool is_focused)
    {
        spr_selected.enabled = is_focused;
    }

    public override void ItmDestroy()
    {
        pref = null;
    }
}
