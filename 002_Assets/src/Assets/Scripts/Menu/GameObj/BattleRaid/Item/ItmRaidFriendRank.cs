/*
 * Fills one friend raid-ranking row from a RaidFriend and its cover item: rank badge, nickname,
 * profile thumbnail, current damage and party rank sprite.
 */
using UnityEngine;

public class ItmRaidFriendRank : MonoBehaviour {

	ItmRaidFriendRankCover parent ;
	
	public void UpdateItem(RaidFriend  Rfriend ,ItmRaidFriendRankCover parent)
	{
		this.parent = parent;
		// The rank shown comes from the cover, so SetItem must have stored it first.
		App.fn.SetRankNum(this.gameObject,this.parent.rank);

		
		UILabel lbl_name = this.FGetComp<UILabel>("lbl_name");
		lbl_name.SetText(Rfriend.nickname);
		
        UISprite dspr_user_thumbnail = this.FGetComp<UISprite>("dspr_user_thumbnail");
		AppTools.ChangeCardSpriteAtlas(dspr_user_thumbnail, Rfriend.profile, Def.SPRITE_SUBSET._thumbnail_image);

        UILabel lbl_score = this.FGetComp<UILabel>("lbl_score");
        lbl_score.SetText(Rfriend.cur_damage);

        UISprite dspr_rank = this.FGetComp<UISprite>("dspr_rank");
        
        dspr_rank.spriteName = App.fn.GetPowerSpriteName(Rfriend.party_rank);	

		
	}
	
}
