/*
 * Shows one album story line as a speech row on either the left or the right. Invalidate reads the
 * story row and hides the unused side. It then binds the thumbnail and labels of the side that
 * remains. It fills them with the card's thumbnail and name and the localized talk text.
 */
using UnityEngine;

public class ItmMiniAlbumTalk : NScrollItem
{
    UISprite dspr_card_thumbnail;
    UILabel lbl_msg;
    UILabel lbl_devil_name;
    
    #region Public Function
    public void Invalidate(int story_id)
    {
        var data = App.db.GetRow(DATA_DB.DT.ALBUM_STORY, story_id.ToString());
        int location = data.Get<int>(DATA_DB.ALBUM_STORY.location); // 0 right 1 left
        int card_id = data.Get<int>(DATA_DB.ALBUM_STORY.card_id);
        int talk_id = data.Get<int>(DATA_DB.ALBUM_STORY.talk_id);
        
        // Only a location of 1 selects the left layout; every other value falls through to the
        // right layout.
        if (location == 1)
        {
            this.SetActiveR(this.GetGobj("grp_right"), false);
            dspr_card_thumbnail = this.FGetComp<UISprite>("grp_left/dspr_card_thumbnail");
            lbl_msg             = this.FGetComp<UILabel> ("grp_left/lbl_msg");
            lbl_devil_name      = this.FGetComp<UILabel> ("grp_left/lbl_devil_name");
        }
        else
        {
            this.SetActiveR(this.GetGobj("grp_left"), false);
            dspr_card_thumbnail = this.FGetComp<UISprite>("grp_right/dspr_card_thumbnail");
            lbl_devil_name      = this.FGetComp<UILabel>("grp_right/lbl_devil_name");
            lbl_msg             = this.FGetComp<UILabel> ("grp_right/lbl_msg");
        }
        
		AppTools.ChangeCardSpriteAtlas(dspr_card_thumbnail, card_id, Def.SPRITE_SUBSET._thumbnail_image);
        
        lbl_devil_name.SetText(App.fn.GetCardName(card_id));
        lbl_msg.SetText(App.db.GetLocale(LOCALE_DB.LT.ALBUM_TALK_LOCALE, talk_id));
    }
    #endregion
}
