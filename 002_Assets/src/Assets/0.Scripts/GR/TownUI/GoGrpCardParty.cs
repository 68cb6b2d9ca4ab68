/*
 * Displays one party card thumbnail and reacts to taps on it. The owner calls SetUserInfo and then
 * UpdateCard or UpdateUserCard, which set the thumbnail and reveal the object. Awake keeps it
 * hidden until then. A tap either asks the server for another user's party details or opens the
 * card detail dialog, depending on which panel is on top.
 */
using System.Collections.Generic;
using UnityEngine;

public class GoGrpCardParty : MonoBehaviour
{
    UISprite dspr_card_battle;

    Card card;
    int card_index;
    string uid;

    void Awake()
    {
        this.InitComponent();
        // Starts hidden, so an empty slot shows nothing until one of the Update methods turns it
        // on.
        this.gameObject.SetActive(false);
    }

    void InitComponent()
    {
        this.dspr_card_battle = this.transform.FindChild("dspr_card_battle").GetComponent<UISprite>();
    }

    public void SetUserInfo(string _uid, int _card_index)
    {
        this.card_index = _card_index;        
        this.uid = _uid;
    }

    public void UpdateCard(BattleCard bc)
    {
        this.card = bc;
        _UpdateCardImage(bc.id);
        this.gameObject.SetActive(true);
    }

    public void UpdateUserCard(int card_id)
    {
        _UpdateCardImage(card_id);
        this.gameObject.SetActive(true);
    }

    private void _UpdateCardImage(int card_id)
    {
        AppTools.ChangeCardSpriteAtlas(dspr_card_battle, card_id, Def.SPRITE_SUBSET._thumbnail_image, true);
    }

    void OnClick()
    {
        // While an arena screen is on the stack and frozen, taps are ignored.
        ScArenaMain arena = App.sm.PeekComp<ScArenaMain>();
        if (arena != null && arena.IsFreeze()) return;
        if (App.sm.Peek().pnl_name.Equals("pnl_user_info"))
        {
			// On the user info panel the slot shows someone else's party, so the uid and slot
			// index stored by SetUserInfo are sent to the server instead of opening a local
			// dialog.
			App.lp.ReqUserSelectPartyInfo(this.uid, this.card_index);
            return;
        }
        else
        {
            // The dialog receives the stored card together with the player's level under
            // "absorb_level".
            Dictionary<string, object> options = new Dictionary<string, object>()
            {
                {"card", card},
                {"absorb_level", App.my.user_info.Get_lvl() },
            };
            App.mdm.Push("dlg_card_detail", options, -40);
        }
    }
}
