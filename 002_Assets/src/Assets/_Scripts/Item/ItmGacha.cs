/*
 * Scroll-list cell that draws one gacha prize. Type "coin" shows the coin icon with the plain
 * amount, and "card" uses mount as the card number for the thumbnail. Any other type shows its
 * thumbnail with "x" plus the amount only when it is above one, so mount 3 gives "x3" and mount 1
 * leaves the cleared label empty.
 */
using UnityEngine;

public class ItmGacha : NScrollItem
{
	public void InvalidateItemIcon(int mount = 0, string type = null)
	{
		UISprite _dspr = this.FGetComp<UISprite>("dspr_item");
		UILabel _lbl_num = this.FGetComp<UILabel>("lbl_num"); _lbl_num.text = null;

		if (type == "coin")
		{
			AppTools.ChangeUIThumnail(_dspr, "coin", false);
			_lbl_num.text = mount.ToString();
		}
		else if (type == "card")
		{
			AppTools.ChangeCardSpriteAtlasWithoutUnlinker(_dspr, mount , Def.SPRITE_SUBSET._thumbnail_image);
		}
		else
		{
			AppTools.ChangeUIThumnail(_dspr, type, false);
			if (mount > 1) _lbl_num.SetText("x" + mount);
		}
	}
}
