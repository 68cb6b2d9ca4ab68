/*
 * Draws one fusion recipe row: the key selects both the material list and the coin cost row, while
 * the result card id comes in separately.
 */
using System.Collections.Generic;
using UnityEngine;

// One 7-star fusion formula: three material cards (with the level they need), the result card and the coin cost.
public class ItmFusionTable : NScrollItem
{
	public void SetFusionList(string key, int result_id)
	{
		List<CardUpgradeManager.FUSION_CARD> materials = App.um.GetFusionCardList(key);
		for (int i = 0; i < materials.Count; i++)
		{
			// Material i goes to group grp_material_(i+1), so three materials fill groups 1 to 3;
			// groups past the list's count keep their old content.
			string path = "grp_material_" + (i + 1) + "/";
			AppTools.ChangeCardSpriteAtlas(this.FGetComp<UISprite>(path + "dspr_card_thumnail"), materials[i].card_id, Def.SPRITE_SUBSET._thumbnail_image, true);
			this.FGetComp<UILabel>(path + "lbl_level").SetText("Lv." + materials[i].need_level);
		}
		AppTools.ChangeCardSpriteAtlas(this.FGetComp<UISprite>("grp_result/dspr_card_thumnail"), result_id, Def.SPRITE_SUBSET._thumbnail_image, true);
		this.FGetComp<UILabel>("grp_result/lbl_card_name").SetText(App.fn.GetCardName(result_id));
		this.FGetComp<UILabel>("lbl_coin").SetText(App.db.Get<int>(DATA_DB.DT.CARD_FUSION, DATA_DB.CARD_FUSION.need_coin, key));
	}
}
