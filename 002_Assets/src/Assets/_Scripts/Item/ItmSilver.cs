/*
 * Scroll-list cell that sets its item sprite to the thumbnail for a type.
 */
using UnityEngine;

public class ItmSilver : NScrollItem
{
	public void InvalidateItemIcon(string type)
	{
		UISprite _dspr = this.FGetComp<UISprite>("dspr_item");

		AppTools.ChangeThumbnailIconAtlas(_dspr, type, false);
	}
}
