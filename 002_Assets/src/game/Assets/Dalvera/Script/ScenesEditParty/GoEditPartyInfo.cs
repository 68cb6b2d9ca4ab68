/*
 * Draws one slot of the party being edited and reports taps on it to the ScEditParty scene.
 * UpdateEditPartyInfo stores the card and slot index and hides the card panel when the slot is
 * empty. is_showing mirrors that panel state, so OnSelected can tell a tap on an empty slot, which
 * asks the scene to pick a card for it, from a tap on a filled one.
 */
using UnityEngine;

public class GoEditPartyInfo : MonoBehaviour
{
    private bool is_showing = false;
    private UIPanel grp_card_battle_normal;
    public UISlicedSprite card_selected;

    //public
    public Card card;
    public int party_idx;

    void Awake()
    {
        InitComponent();
        // The panel stays hidden until UpdateEditPartyInfo gives this slot a card.
        grp_card_battle_normal.enabled = false;
    }

    void InitComponent()
    {
        this.FGetComp<UIButtonMessage>().AddEvent(gameObject, "OnSelected");
        grp_card_battle_normal = this.GetComp<UIPanel>("grp_card");

        card_selected = this.GetComp<UISlicedSprite>("grp_card/card_selected");
        card_selected.enabled = false;
    }

    public void UpdateEditPartyInfo(Card card, int party_idx)
    {
        this.party_idx = party_idx;
        this.card = card;
        if (card == null)
        {
            grp_card_battle_normal.enabled = is_showing = false;
            return;
        }

        grp_card_battle_normal.enabled = is_showing = true;
        GoCard goCard = gameObject.FGetComp<GoCard>("grp_card");
        goCard.SetCard(card, Def.SPRITE_SUBSET._battle_image);
    }

    void OnSelected()
    {
        if (!is_showing)
            App.sm.PeekComp<ScEditParty>().ChangeCard(null, party_idx);
        else
            App.sm.PeekComp<ScEditParty>().OnSelected(this);
    }

    public void JpnFrameRemove()
    {
        GameObject grp_jpn_frame = this.GetGobj("grp_card/grp_jpn_frame");
        if (grp_jpn_frame != null)
            App.hom.Hide(grp_jpn_frame);
    }
}
