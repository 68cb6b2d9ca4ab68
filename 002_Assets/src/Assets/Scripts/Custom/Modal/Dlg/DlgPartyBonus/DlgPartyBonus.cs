/*
 * Shows a party bonus with its name and description and up to six card thumbnails. The name and
 * description come from the locale tables via the description id stored on the bonus's table row.
 * Party slots map by index to the six sprites.
 */
using UnityEngine;
public class DlgPartyBonus : DlgComp
{
	private UILabel lbl_bonus_info;
	private UISprite[] dspr_cards = new UISprite[6];
	private UILabel lbl_bonus_name;

	public DlgPartyBonus()
	{
	}

	void Awake()
	{		
		for(int i = 1; i <= 6; ++i)
		{
			GameObject grp_jpn_frame = this.GetGobj(new string[]{"pnl_party_view/grp_card_party_image_"+i+"/grp_jpn_frame"});
			if (grp_jpn_frame != null) App.hom.Hide(grp_jpn_frame);
			dspr_cards[i-1] = this.FGetComp<UISprite>(new string[]{"pnl_party_view/grp_card_party_image_"+i+"/dspr_card"});
			// Atlases are cleared so slots with no card stay blank.
			dspr_cards[i-1].atlas = null;
		}
		
		lbl_bonus_info = this.FGetComp<UILabel>(new string[]{"pnl_party_view/lbl_bonus_info"});
		lbl_bonus_name = this.FGetComp<UILabel>(new string[]{"pnl_party_view/lbl_bonus_name"});
	}
	
	public void UpdateInfo(string bonus_id, Card[] party)
	{
		// The bonus id keys the PARTY_BONUS row; the description id from it picks both the name
		// and description locale entries.
		int party_desc_Id = App.db.Get<int>(DATA_DB.DT.PARTY_BONUS, DATA_DB.PARTY_BONUS.party_bonus_desc, bonus_id);

		lbl_bonus_name.SetText(App.db.GetLocale(LOCALE_DB.LT.PARTY_BNAME_LOCALE, party_desc_Id));

		lbl_bonus_info.SetText(App.db.GetLocale(LOCALE_DB.LT.PARTY_BDESC_LOCALE, party_desc_Id));
		
		for(int i = 0; i < party.Length; ++i)
		{
			Card card = party[i];
			// Null entries are skipped, leaving that slot blank; a party longer than six would
			// overrun dspr_cards.
			if (card == null) continue;
			AppTools.ChangeCardSpriteAtlas(dspr_cards[i], card.id, Def.SPRITE_SUBSET._thumbnail_image, suffix: true);
		}
	}

	private void OnClick()
	{
		App.mdm.Pop();
	}
}
