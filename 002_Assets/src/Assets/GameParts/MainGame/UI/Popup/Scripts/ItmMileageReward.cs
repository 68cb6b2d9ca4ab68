/*
 * Shows one mileage reward row built from a list-shaped table row: the reward's name and
 * thumbnail, plus goal and message texts. Both texts state the reward's point threshold as a
 * percentage of a 500-point maximum. Awake caches the labels and sprites and hides the selection
 * highlight, which OnFocused later toggles.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class ItmMileageReward : NScrollItem
{
    #region components
    UILabel lbl_item_name;
    UILabel lbl_goal;
    UILabel lbl_msg;
    UISprite dspr_card_thumbnail;
    UISprite spr_selected;
    #endregion

    #region Definition Value
    /// <summary>
    /// Divisor for the percentage; a point value of 250 gives 250 / 500 * 100 = 50.
    /// </summary>
    const float mileage_max = 500f;
    #endregion
    
    #region MonoBehaviour Functions
    void Awake() {
        InitComponent();
    }
    #endregion
    
    #region Initialize
    void InitComponent()
    {
        lbl_item_name         = this.FGetComp<UILabel>("lbl_item_name");
        lbl_goal              = this.FGetComp<UILabel>("lbl_goal");
        lbl_msg               = this.FGetComp<UILabel>("lbl_msg");
        dspr_card_thumbnail   = this.FGetComp<UISprite>("dspr_card_thumbnail");
        spr_selected          = this.FGetComp<UISprite>("spr_selected");
        
        App.hom.Hide(spr_selected.gameObject);
    }

	public void UpdateItm(List<object> info)
	{
        var reward_item = info.Get<Dictionary<string, object>>(DATA_DB.MILEAGE_REWARD.mile_reward_item);
        // Only the first key of the reward dictionary is read, and it picks the branch: a card
        // reward or a counted item.
        var item_type = reward_item.Keys.First();
		if(item_type == "card"){
			var card_info = reward_item["card"] as List<object>;
			// Index 1 of the card entry holds the card id used for both the name and the
			// thumbnail.
			var card_uId = card_info.Get<int>(1);

            lbl_item_name.SetText(App.fn.GetCardName(card_uId));
            AppTools.ChangeCardSpriteAtlas(dspr_card_thumbnail, card_uId, Def.SPRITE_SUBSET._thumbnail_image);
		} else {
            var cnt = reward_item.Get<int>(item_type);
            lbl_item_name.SetText(App.fn.GetItemLocale(item_type) + " " + cnt);
            AppTools.ChangeUIThumnail(dspr_card_thumbnail, item_type, false);
        }
        // An int point divided by the float constant is float division, so 125 points gives 25
        // rather than 0.
        lbl_goal.SetText(string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.MILEAGE_COPLETE)
            , (info.Get<int>(DATA_DB.MILEAGE_REWARD.point) / mileage_max) * 100f));
        lbl_msg.SetText(string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.MILEAGE_COPLETE_REWARD)
            , (info.Get<int>(DATA_DB.MILEAGE_REWARD.point) / mileage_max) * 100f));
	}
    #endregion

    //Callback functions (called by NCommonScrollList)
    public override void OnFocused(bool is_focused) {
        App.hom.SetVisible(spr_selected.gameObject, is_focused);
    }
}
