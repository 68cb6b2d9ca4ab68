using UnityEngine;

// The leader card's bonus: leader thumbnail, bonus name and description; a tap closes it.
public class DlgLeaderBonus : DlgComp
{
	public void UpdateInfo(int card_id, int bonus_id)
	{
		int desc_id = App.db.Get<int>(DATA_DB.DT.PARTY_BONUS, DATA_DB.PARTY_BONUS.party_bonus_desc, bonus_id);
		AppTools.ChangeCardSpriteAtlas(this.FGetComp<UISprite>("dspr_card"), card_id, Def.SPRITE_SUBSET._thumbnail_image, suffix: true);
		this.FGetComp<UILabel>("lbl_bonus_name").SetText(App.db.GetLocale(LOCALE_DB.LT.PARTY_BNAME_LOCALE, desc_id));
		this.FGetComp<UILabel>("lbl_bonus_info").SetText(App.db.GetLocale(LOCALE_DB.LT.PARTY_BDESC_LOCALE, desc_id));
	}

	private void OnClick()
	{
		App.mdm.Pop();
	}
}
