/*
 * Fills an info panel for one card item: its name, thumbnail, effect text, upgrade count, and the
 * set it belongs to. SetItemInfo looks up its labels on every call, then reads the item's row in
 * the card item table and the locale tables. An item with id 0 is an empty slot and gets
 * placeholder texts and the default thumbnail. Any other item gets its amounts formatted into its
 * option text, up to two set-partner names, and the set description, tinted green when that set
 * effect is the active one.
 */
using System;
using UnityEngine;

using System.Collections.Generic;

using static NortatorSDK;

public class GoCardItemInfo : MonoBehaviour {
	UILabel lbl_item_name;
	UILabel lbl_item_info;
	UILabel lbl_item_upgrade_num;
	// セット効果名1
	UILabel lbl_set_item_name_1;
	// セット効果名2
	UILabel lbl_set_item_name_2;
	// セット効果説明
	UILabel lbl_set_info;
	// きせきのサムネイル
	UISprite dspr_thumbnail_icon;

	#region ユニットステータスに紐づくカード情報

	/// <summary>
	/// set_item_effect is the option id of the set effect currently in force; the set text turns
	/// green only when it equals this item's set_opt_id.
	/// </summary>
	public virtual void SetItemInfo(Card.CardItem itm, int set_item_effect = 0)
	{
		// きせきの名前
		lbl_item_name = this.FGetComp<UILabel>("lbl_item_name");
		// きせきの情報
		lbl_item_info = this.FGetComp<UILabel>("lbl_item_info");
		// きせきの升華回数
		lbl_item_upgrade_num = this.FGetComp<UILabel>("lbl_item_upgrade_num");
		// セット効果名1
		lbl_set_item_name_1 = this.FGetComp<UILabel>("lbl_set_item_name_1");
		// セット効果名2
		lbl_set_item_name_2 = this.FGetComp<UILabel>("lbl_set_item_name_2");
		// セット効果説明
		lbl_set_info = this.FGetComp<UILabel>("lbl_set_info");
		// きせきのサムネイル
		dspr_thumbnail_icon = this.FGetComp<UISprite>("dspr_thumbnail_icon");

		// 装着枠のサムネイルをデフォに変更
		if (itm.id == 0)
		{
			// きせきの名前
			lbl_item_name.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.DEFAULT_CARD_ITEM_NAME));
			// きせきの情報
			lbl_item_info.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.DEFAULT_CARD_ITEM_INFO));
			// きせきの升華回数
			lbl_item_upgrade_num.SetText(string.Empty);
			// セット効果名1
			lbl_set_item_name_1.SetText(string.Empty);
			// セット効果名2
			lbl_set_item_name_2.SetText(string.Empty);
			// セット効果説明
			lbl_set_info.SetText(string.Empty);
			// きせきのサムネイル
			AppTools.ChangeCardItemThumbnailAtlas(dspr_thumbnail_icon, 0);

			return;
		}

		// きせきのサムネイル
		AppTools.ChangeCardItemThumbnailAtlas(dspr_thumbnail_icon, itm.id);

		// The amount column is chosen by upgrade level, e.g. upgrade 3 reads itm_amount_3.
		// Enum.Parse throws if no such member exists.
		DATA_DB.CARD_ITEM_LIST amount_lv = (DATA_DB.CARD_ITEM_LIST)Enum.Parse(typeof(DATA_DB.CARD_ITEM_LIST), "itm_amount_" + itm.upgrade);

		List<float> ams = App.db.Get<List<object>>(DATA_DB.DT.CARD_ITEM_LIST, amount_lv, itm.id).ConvertAll(new Converter<object ,float>(o => Convert.ToSingle(o)));
		List<float> ams_type = App.db.Get<List<object>>(DATA_DB.DT.CARD_ITEM_LIST, DATA_DB.CARD_ITEM_LIST.amount_type, itm.id).ConvertAll(new Converter<object ,float>(o => Convert.ToSingle(o)));

		// Each amount is made positive. Type-2 amounts are turned into a percentage, and anything
		// at or above 100 loses 100. For example, 0.25 becomes 25, 1.25 becomes 125 and then 25,
		// and -0.25 becomes 25. ams_type needs at least as many entries as ams.
		for( int i = 0; i < ams.Count; ++i ) {
			ams[i] = Math.Abs(ams[i]);
			if(ams_type[i] == 2) {
				ams[i] *= 100;
				if (ams[i] >= 100)
				{
					ams[i] -= 100;
				}
			}
		}
		// きせきの名前
		lbl_item_name.SetText(App.db.GetLocale(LOCALE_DB.LT.CARDITEM_NAME_LOCALE, itm.id));
		// きせきの情報
		var amss = ams.ConvertAll(o => (object)o).ToArray();
		int opt_id = App.db.Get<int>(DATA_DB.DT.CARD_ITEM_LIST, DATA_DB.CARD_ITEM_LIST.itm_opt_id, itm.id);
		string iteminfo = App.db.GetLocale(LOCALE_DB.LT.OPTION_LOCALE, opt_id);
		lbl_item_info.SetText(string.Format(iteminfo, amss));
		// きせきの升華回数
		lbl_item_upgrade_num.SetText("+" + itm.upgrade);

		// Only the first two set members are shown; any missing slot is blanked.
		List<int> ids = App.db.Get<List<object>>(DATA_DB.DT.CARD_ITEM_LIST, DATA_DB.CARD_ITEM_LIST.set_itms, itm.id).ConvertAll(id => (int)id);
		// セット効果名1
		if (ids.Count >= 1)
		{
			lbl_set_item_name_1.SetText(App.db.GetLocale(LOCALE_DB.LT.CARDITEM_NAME_LOCALE, ids[0]));
		}
		else
		{
			lbl_set_item_name_1.SetText(string.Empty);
		}
		// セット効果名2
		if (ids.Count >= 2)
		{
			lbl_set_item_name_2.SetText(App.db.GetLocale(LOCALE_DB.LT.CARDITEM_NAME_LOCALE, ids[1]));
		}
		else
		{
			lbl_set_item_name_2.SetText(string.Empty);
		}
		// セット効果説明
		int set_opt_id = App.db.Get<int>(DATA_DB.DT.CARD_ITEM_LIST, DATA_DB.CARD_ITEM_LIST.set_opt_id, itm.id);
		// A set_opt_id of 0 means the item belongs to no set, so the description is cleared.
		if (set_opt_id != 0 )
		{
			lbl_set_info.SetText(App.db.GetLocale(LOCALE_DB.LT.OPTION_LOCALE, set_opt_id));
			if (set_opt_id == set_item_effect)
			{
				lbl_set_info.color = Color.green;
			}
		}
		else
		{
			lbl_set_info.SetText(string.Empty);
		}
	}

	#endregion
}
