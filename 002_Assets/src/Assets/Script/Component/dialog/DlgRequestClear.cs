/*
 * Shows the reward for clearing a story, read from the story table by the story_id in the dialog
 * context. Coin and fp are always filled in, then either a card or an item is shown depending on
 * whether a card reward row exists. A click hands off to the current screen's GoRequestFuncMgr.
 */
using UnityEngine;
using System.Collections.Generic;

public class DlgRequestClear : DlgComp {

	private UISprite dspr_item_thumbnail;
	private UILabel lbl_coin;
	private UILabel lbl_fp;
	private UILabel lbl_itm_num;
	private UILabel lbl_item_name;

	private void Awake(){
		
		// The frame group is hidden only when it is found, so prefabs without it still work.
		GameObject camera_frame = this.GetGobj("grp_jpn_frame");
		
		if(camera_frame != null)
		{
			App.hom.Hide(camera_frame);
		}

		InitComponent();
	}

	void Start()
	{
		Dictionary<string, object> ctx = App.mdm.PeekCTX();
		int story_id = (int)ctx["story_id"];
		// The gift flag only chooses which message text is shown.
		bool is_gift = (bool)ctx["gift"]; 
		
		if(is_gift){
			this.FGetComp<UILabel>("lbl_item_msg").SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.OVER_CHECK_GIFT_BOX));
		}
		else{
			this.FGetComp<UILabel>("lbl_item_msg").SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SENT_REWARD));
		}
		
		var coin_dict = App.db.Get<Dictionary<string, object>>(DATA_DB.DT.STORY_INFO, DATA_DB.STORY_INFO.complete_reward_coin, story_id);
		int coin = coin_dict.Get<int>("coin");
		lbl_coin.SetText(coin);
		
		var fp_dict = App.db.Get<Dictionary<string, object>>(DATA_DB.DT.STORY_INFO, DATA_DB.STORY_INFO.complete_reward_fp, story_id);
		int fp = fp_dict.Get<int>("fp");
		lbl_fp.SetText(fp);
		
		var card_data = App.db.Get<Dictionary<string, object>>(DATA_DB.DT.STORY_INFO, DATA_DB.STORY_INFO.complete_reward_card, story_id);
		var item_data = App.db.Get<Dictionary<string, object>>(DATA_DB.DT.STORY_INFO, DATA_DB.STORY_INFO.complete_reward_item, story_id);
		
		//카드일 경우
		if(card_data != null)
		{
			var cards = card_data.Get<List<object>>("card");
			// The card id is read from index 1 of the card list, so the list needs at least two
			// entries; the count label is fixed to X1.
			int card_id = (int)cards[1];
			
			AppTools.ChangeCardSpriteAtlas(dspr_item_thumbnail, card_id, Def.SPRITE_SUBSET._thumbnail_image, true);
			
			lbl_itm_num.SetText("X1");
			lbl_item_name.SetText(App.fn.GetCardName(card_id));
			
		}
		//아이템일 경우
		else
		{
			// Tries item keys 1 through 11 in order; each key present overwrites the same labels
			// and icon, so with several items only the highest-numbered one stays visible.
			for(int i = 1; i < 12; i++)
			{
				SetItem(item_data, (Def.ITEM_KEYS)i);
			}
		}
	}

	/// <summary>
	/// The key's name is used for both the dictionary lookup and the locale text, and the same
	/// integer is cast to ITEM_ICON_FILE_NAME, so the two enums must line up by value.
	/// </summary>
	void SetItem(Dictionary<string, object> item, Def.ITEM_KEYS it)
	{
		if(item.ContainsKey(it.ToString()))
		{
			int item_count = item.Get<int>(it.ToString());
			
			lbl_itm_num.SetText("X"+item_count);
			
			string locale_name = App.fn.GetItemLocale(it.ToString());
			
			lbl_item_name.SetText(locale_name);
			
			var icon = (Def.ITEM_ICON_FILE_NAME)it;
			AppTools.ChangeUISpriteAtlas(dspr_item_thumbnail, "Gstar/UI/ui_2", icon.ToString());
		}
	}

	private void InitComponent()
	{
		dspr_item_thumbnail = this.FGetComp<UISprite>("dspr_item_thumbnail");
		lbl_coin			= this.FGetComp<UILabel>("grp_coin/lbl_coin");
		lbl_fp				= this.FGetComp<UILabel>("grp_fp/lbl_fp");
		lbl_itm_num			= this.FGetComp<UILabel>("lbl_itm_num");
		lbl_item_name		= this.FGetComp<UILabel>("lbl_item_name");
	}

	void OnClick()
	{
		App.sm.PeekComp<GoRequestFuncMgr>().ClearDlgClick();
	}
}
