/*
 * Result dialog that shows one reward item from its push context and closes on click. A null or
 * empty context closes it at once and shows a server error instead.
 */
using System.Collections.Generic;

using UnityEngine;

public class DlgSilverGacha : DlgComp 
{
	UISprite
		dspr_item;
	UILabel
		lbl_item_name;
	
	void Start()
	{
		dspr_item = this.FGetComp<UISprite>("dspr_item");
		lbl_item_name = this.FGetComp<UILabel>("lbl_item_name");

		Dictionary<string, object> item = App.mdm.PeekCTX();
		
		if (item == null || item.Count == 0)
		{
			App.mdm.Pop();
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_ERROR));
			return;
		}

		App.fn.InvalidateItemIconByType(item, dspr_item, null, lbl_item_name);
	}
	
	void OnClick()
	{
		App.mdm.Pop();
	}
	
}
