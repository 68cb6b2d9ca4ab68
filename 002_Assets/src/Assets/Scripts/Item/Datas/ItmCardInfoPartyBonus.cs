/*
 * Shows a party bonus row with its name, its description and up to six card thumbnails. Awake
 * prepares the six slots, and SetPartyBonus fills them from the PARTY_BONUS table.
 */
using UnityEngine;
using System.Collections.Generic;


public class ItmCardInfoPartyBonus : NScrollItem
{
	/////////////////////////////////////////////////////////////////////////////
	// component
	
	private UILabel lbl_bonus_info;
	private UILabel lbl_bonus_name;
	private UISprite[] dspr_cards = new UISprite[6];	

	/////////////////////////////////////////////////////////////////////////////
	// member
	
	/////////////////////////////////////////////////////////////////////////////
	// functions
	void Awake()
	{
		// Slots are named 1 to 6 but stored at index i-1. Each frame object is hidden when
		// present, and each card sprite's atlas is cleared so an unused slot draws nothing.
		for (int i=1; i<=6; ++i)
		{
			GameObject gb = this.GetGobj(string.Format("grp_card_party_image_{0}/grp_jpn_frame", i));
			if (gb != null)
				App.hom.Hide(gb);

			dspr_cards[i-1] = this.FGetComp<UISprite>(string.Format("grp_card_party_image_{0}/dspr_card", i));
			dspr_cards[i-1].atlas = null;
		}
		
		lbl_bonus_info = this.FGetComp<UILabel>("lbl_bonus_info");
		lbl_bonus_name = this.FGetComp<UILabel>("lbl_bonus_name");
	}
	
	public void SetPartyBonus(int bonus_id)
	{
		// The name and the description both come from the same party_bonus_desc number, looked up
		// in two different locale tables.
		int bdesc = App.db.Get<int>(DATA_DB.DT.PARTY_BONUS, DATA_DB.PARTY_BONUS.party_bonus_desc, bonus_id);
		lbl_bonus_name.SetText(App.db.GetLocale(LOCALE_DB.LT.PARTY_BNAME_LOCALE, bdesc));
		lbl_bonus_info.SetText(App.db.GetLocale(LOCALE_DB.LT.PARTY_BDESC_LOCALE, bdesc));
		
		// cond_val holds card ids as boxed objects. Each id fills the slot with the same index,
		// and slots past the list's length are left as they were.
		List<int> clist = App.db.Get<List<object>>(DATA_DB.DT.PARTY_BONUS, DATA_DB.PARTY_BONUS.cond_val, bonus_id)
			.ConvertAll<int>(i => (int)i);
		for (int i=0; i<clist.Count; ++i)
		{
			AppTools.ChangeCardSpriteAtlas(dspr_cards[i], clist[i], Def.SPRITE_SUBSET._thumbnail_image, true);
		}
	}
}
