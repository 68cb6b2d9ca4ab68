/*
 * Shows a season reward: Init reads the reward card and an optional coin amount for the given
 * season from the season reward table, keyed by the season number as a string, and a click closes
 * the dialog.
 */
using UnityEngine;
using System.Collections.Generic;

public class DlgReward : DlgComp {

	private UISprite dspr_item;
	private UILabel lbl_coin;
	private UILabel lbl_text;
	private UILabel lbl_item_name;

	public void Init(int season_number){
		lbl_coin = this.GetComp<UILabel>("grp_coin/lbl_coin");
		dspr_item = this.GetComp<UISprite>("dspr_item");
		
		lbl_text = this.GetComp<UILabel>("lbl_text");
		lbl_item_name = this.GetComp<UILabel>("lbl_item_name");

		var reward = App.db.Get<Dictionary<string, object>>(DATA_DB.DT.WR_BOSS_SEASON_REWARD, DATA_DB.WR_BOSS_SEASON_REWARD.wr_reward_card, season_number.ToString());
		var card = reward["card"] as List<object>;

		// The card id is taken from index 1 of the card list.
		int card_id = card.Get<int>(1);

		var coin_temp = App.db.Get<Dictionary<string, object>>(DATA_DB.DT.WR_BOSS_SEASON_REWARD, DATA_DB.WR_BOSS_SEASON_REWARD.wr_reward_coin, season_number.ToString());
		//이벤트 코인
		if(coin_temp != null){
			string wr_reward_coin = coin_temp["coin"].ToString();
			lbl_coin.SetText(wr_reward_coin);
		
		}else{
			// Without a coin row the coin group is hidden rather than left with an empty value.
			GameObject coin_obj = this.GetGobj("grp_coin");
			App.hom.Hide(coin_obj);
		}

		// The name takes two lookups: the card table gives a locale id, which then selects the
		// card name text.
		int locale_id = App.db.Get<int>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.card_name, card_id);
		AppTools.ChangeCardSpriteAtlas(dspr_item, card_id, Def.SPRITE_SUBSET._thumbnail_image, true);
		lbl_item_name.SetText(App.db.GetLocale(LOCALE_DB.LT.CARD_NAME_LOCALE, (int)locale_id));
		lbl_text.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GET_GIFT_REWARD)); 

	}

	void OnClick(){
		App.mdm.Pop();
	}
		
}
