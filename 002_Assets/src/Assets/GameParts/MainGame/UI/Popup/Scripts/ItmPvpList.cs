/*
 * Fills one PvP opponent row from a positional user list and toggles the selection highlight on
 * focus. The coin labels are filled and then hidden along with the coin sprites, so only the name,
 * message and thumbnail stay visible.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItmPvpList : NScrollItem
{
    // uid
    public string useruid;

    // ui components
    UILabel lbl_user_name;
    UILabel lbl_msg;
    UILabel lbl_coin_now;
    UILabel lbl_coin_max;
    UISprite dspr_card_thumbnail;
    UISprite spr_selected;

    void Awake() {
        spr_selected = this.FGetComp<UISprite>("spr_selected");
        spr_selected.enabled = false;
    }

    public void InvalidateUserInfo(List<object> user_list)
    {
        dspr_card_thumbnail = this.FGetComp<UISprite>("dspr_card_thumbnail");
        lbl_user_name       = this.FGetComp<UILabel>("lbl_user_name");
        lbl_msg             = this.FGetComp<UILabel>("lbl_msg");
        lbl_coin_now        = this.FGetComp<UILabel>("lbl_coin_now");
        lbl_coin_max        = this.FGetComp<UILabel>("lbl_coin_max");

        // The list is read by position: index 0 is the int user id, stored as a string; index 1 is
        // skipped; 2 is the message; 3 is the thumbnail card id; 4 is the coin count.
        var i = 0;
        useruid = user_list.Get<int>(i++).ToString();
        i++;

        lbl_user_name.SetText("???");
        lbl_msg.SetText(user_list.Get<string>(i++));
        AppTools.ChangeCardSpriteAtlas(dspr_card_thumbnail, user_list.Get<int>(i++), Def.SPRITE_SUBSET._thumbnail_image);
        
        lbl_coin_now.SetText(user_list.Get<int>(i++));
        lbl_coin_max.SetText("/"+20);
        
        this.SetActiveR(lbl_coin_now, false);
        this.SetActiveR(lbl_coin_max, false);
        
        this.GetGobj("spr_coin").SetActive(false);
        this.GetGobj("spr_coin_bg").SetActive(false);
    }

    public override void OnFocused(bool is_focused)
    {
        base.OnFocused(is_focused);
        spr_selected.enabled = is_focused;
    }
}
