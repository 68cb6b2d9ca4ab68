/*
 * Fills a friend row with a thumbnail image fetched from the friend's kk_URL and a nickname label
 * set from kknick.
 */
using UnityEngine;

public class ItmKakaoInvite : NScrollItem
{
	public void UpdateItem(KakaoFriend kkfriend)
	{
		UITexture Dspr_User_Thumbnail	= this.FGetComp<UITexture>("dspr_user_thumbnail");
		UILabel Lbl_Num					= this.FGetComp<UILabel>("lbl_num");
		
		GoTextureLinker.Inst.KKLinkImage(Dspr_User_Thumbnail, kkfriend.kk_URL);
		
		Lbl_Num.SetTextWithDots(400, kkfriend.kknick);
	}
}
