/*
 * Shows up to five album card thumbnails, each with a cover sprite that stays visible until its
 * card is matched. Awake hides any frame group and caches the card and cover sprites of the slots
 * numbered 1 to 5 in the hierarchy. UpdateItm can then fill those slots by index 0 to 4.
 */
using UnityEngine;

#region Class~
public class ItmMiniAlbum : MonoBehaviour
{
    const int MAX_MINI_ALBUM_CNT = 5;
    
    #region comp
    UISprite[] dspr_cards = new UISprite[MAX_MINI_ALBUM_CNT]
    {
        null, null, null, null, null,
    };
    
    UISprite[] spr_covers = new UISprite[MAX_MINI_ALBUM_CNT]
    {
        null, null, null, null, null,
    };
    #endregion
    
    #region MonoBehaviour functions
    void Awake()
    {
        for(int i=0; i<MAX_MINI_ALBUM_CNT; i++)
        {
            var grpfrm = this.GetGobj("pnl_card_view/grp_card_image_{0}/grp_jpn_frame"
                .F(i+1));
            
            if (grpfrm != null)
            {
                App.hom.Hide(grpfrm);
            }
            
            dspr_cards[i] = this.FGetComp<UISprite>("pnl_card_view/grp_card_image_{0}/dspr_card"
                .F(i+1));
            
            // Clearing the atlas leaves the slot blank until UpdateItm assigns a card atlas.
            dspr_cards[i].atlas = null;
            
            spr_covers[i] = this.FGetComp<UISprite>("pnl_card_view/grp_card_image_{0}/spr_cover"
                .F(i+1));
        }
    }
    #endregion
    
    #region functions
    public void UpdateItm(MiniAlbumInfo info)
    {
        if (info == null)
        {
            return;
        }
        
        for(int i=0; i<MAX_MINI_ALBUM_CNT; i++)
        {
            // The loop stops at the end of album_card_ids, so with three ids, slots 4 and 5 keep
            // whatever they showed before.
            if (info.album_card_ids.Count <= i)
            {
                break;
            }
            
            var card_id = info.album_card_ids[i];

			AppTools.ChangeCardSpriteAtlas(dspr_cards[i], card_id, Def.SPRITE_SUBSET._thumbnail_image);

            // The cover is shown only for card ids that are not in matchers.
            spr_covers[i].enabled = !info.matchers.Contains(card_id);
        }
    }
    #endregion
}
#endregion
