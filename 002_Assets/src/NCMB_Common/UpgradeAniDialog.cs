/*
 * Evolution animation dialog that sets the four thumbnails in each of its normal and seven-star
 * groups to fixed card ids when it wakes and closes on the first click. The ids are written into
 * the sprites once in Awake and not changed afterwards.
 */
using UnityEngine;

//進化アニメ修正用コンポーネント
public class DlgUpgradeEvolution : DlgComp
{
    /// <summary>
    /// Set on the first click so that repeated clicks during the close cannot pop the dialog stack
    /// a second time.
    /// </summary>
    private bool m_click = false;
    void Awake ()
    {
        InitComponent();
    }

    void InitComponent()
    {
        string normal_label = "grp_normal_evolution/";
        UISprite add_sprite_1 = this.FGetComp<UISprite>(normal_label + "grp_up_2/grp_card_1/spr_card_thumbnail");
        UISprite add_sprite_2 = this.FGetComp<UISprite>(normal_label + "grp_up_2/grp_card_2/spr_card_thumbnail");
        UISprite add_sprite_3 = this.FGetComp<UISprite>(normal_label + "grp_up_2/grp_card_3/spr_card_thumbnail");
        UISprite add_sprite_4 = this.FGetComp<UISprite>(normal_label + "grp_up_2/grp_card_4/spr_card_thumbnail");

        // Each call loads the thumbnail subset for the given card id into the sprite; the last
        // argument is passed as true on every call here.
        AppTools.ChangeCardSpriteAtlas(add_sprite_1, 506, Def.SPRITE_SUBSET._thumbnail_image, true);
        AppTools.ChangeCardSpriteAtlas(add_sprite_2, 507, Def.SPRITE_SUBSET._thumbnail_image, true);
        AppTools.ChangeCardSpriteAtlas(add_sprite_3, 508, Def.SPRITE_SUBSET._thumbnail_image, true);
        AppTools.ChangeCardSpriteAtlas(add_sprite_4, 530, Def.SPRITE_SUBSET._thumbnail_image, true);


        string seven_star_label = "grp_7star_evolution/";
        UISprite add_sprite_7star_1 = this.FGetComp<UISprite>(seven_star_label + "grp_up_2/grp_card_1/spr_card_thumbnail");
        UISprite add_sprite_7star_2 = this.FGetComp<UISprite>(seven_star_label + "grp_up_2/grp_card_2/spr_card_thumbnail");
        UISprite add_sprite_7star_3 = this.FGetComp<UISprite>(seven_star_label + "grp_up_2/grp_card_3/spr_card_thumbnail");
        UISprite add_sprite_7star_4 = this.FGetComp<UISprite>(seven_star_label + "grp_up_2/grp_card_4/spr_card_thumbnail");

        // The seven-star group uses its own four ids under the same child paths as the normal
        // group.
        AppTools.ChangeCardSpriteAtlas(add_sprite_7star_1, 585, Def.SPRITE_SUBSET._thumbnail_image, true);
        AppTools.ChangeCardSpriteAtlas(add_sprite_7star_2, 588, Def.SPRITE_SUBSET._thumbnail_image, true);
        AppTools.ChangeCardSpriteAtlas(add_sprite_7star_3, 10030, Def.SPRITE_SUBSET._thumbnail_image, true);
        AppTools.ChangeCardSpriteAtlas(add_sprite_7star_4, 978, Def.SPRITE_SUBSET._thumbnail_image, true);
    }

    void OnClick()
    {
        // Only the first click closes the dialog; later clicks return here.
        if(m_click) return;

        m_click = true;

        App.mdm.Pop();
    }
}
