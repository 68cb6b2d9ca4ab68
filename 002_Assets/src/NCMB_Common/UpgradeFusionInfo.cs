/*
 * Upgrade notice dialog that fills four card thumbnails with fixed ids in Awake and closes on the
 * first click.
 */
using UnityEngine;

//強化通知用コンポーネント
public class DlgUpgradeFusionInfo : DlgComp
{
    /// <summary>
    /// Guards OnClick so that only one Pop is issued however often the dialog is clicked.
    /// </summary>
    private bool m_click; 
	void Awake ()
	{
        InitComponent();
    }

    void InitComponent()
    {
        string GrpCardThumb1Label = "grp_up_2/grp_card_1/spr_card_thumbnail";
        string grpCardThumb2Label = "grp_up_2/grp_card_2/spr_card_thumbnail";
        string grpCardThumb3Label = "grp_up_2/grp_card_3/spr_card_thumbnail";
        string grpCardThumb4Label = "grp_up_2/grp_card_4/spr_card_thumbnail";

        UISprite addSprite1 = this.FGetComp<UISprite>(GrpCardThumb1Label);
        UISprite addSprite2 = this.FGetComp<UISprite>(grpCardThumb2Label);
        UISprite addSprite3 = this.FGetComp<UISprite>(grpCardThumb3Label);
        UISprite addSprite4 = this.FGetComp<UISprite>(grpCardThumb4Label);

        // These are the same four ids, in the same order, as DlgUpgradeEvolution's seven-star
        // group.
        AppTools.ChangeCardSpriteAtlas(addSprite1, 585, Def.SPRITE_SUBSET._thumbnail_image, true);
        AppTools.ChangeCardSpriteAtlas(addSprite2, 588, Def.SPRITE_SUBSET._thumbnail_image, true);
        AppTools.ChangeCardSpriteAtlas(addSprite3, 10030, Def.SPRITE_SUBSET._thumbnail_image, true);
        AppTools.ChangeCardSpriteAtlas(addSprite4, 978, Def.SPRITE_SUBSET._thumbnail_image, true);
    }

    void OnClick()
    {
        if(m_click) return;

        m_click = true;

        App.mdm.Pop();
    }
}
