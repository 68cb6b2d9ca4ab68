/*
 * Shows a wanted-card notice: the wanted card id and count come from the modal context, and the
 * reward card is looked up by today's day of the month. Awake reads the context and passes both
 * values to Invalidate, which fills sprites, labels and the mark panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class DlgWantedComplete : DlgComp 
{
	void Awake()
	{
		Dictionary<string, object> ctx = App.mdm.PeekCTX();

		// Both keys must exist and hold boxed ints, or the indexer or the cast throws.
		int want_card_id = (int)ctx["card_id"];
		int want_card_cnt = (int)ctx["wanted_num"];

		Invalidate(want_card_id, want_card_cnt);
	}

	void Invalidate (int want_card_id, int want_card_cnt)
	{

		UISprite spr_want_card = this.FGetComp<UISprite>("pnl_wanted_view/grp_card_image/dspr_card");
		UISprite spr_devil_icon = this.FGetComp<UISprite>("pnl_wanted_view/grp_icon_image/dspr_icon"); 
		
		UILabel lbl_devil_int = this.FGetComp<UILabel>("pnl_wanted_view/lbl_wanted_devil_int"); 
		UILabel lbl_devil_msg = this.FGetComp<UILabel>("pnl_wanted_view/lbl_wanted_devil_msg"); 
		UILabel lbl_reward_msg = this.FGetComp<UILabel>("pnl_wanted_view/lbl_wanted_reward_msg"); 
		UIPanel pnl_mark = this.FGetComp<UIPanel>("pnl_wanted_view/grp_icon_image/pnl_wanted_mark");

		// The reward row is found by DateTime.Now.Day, the local day of the month from 1 to 31, so
		// the reward changes at local midnight.
		var ret_today_reward =
			App.db.Get<Dictionary<string, object>>
			(
				DATA_DB.DT.TODAY_CARD_REWARD,
				DATA_DB.TODAY_CARD_REWARD.today_card_id, System.DateTime.Now.Day
			);

		int card_id = ret_today_reward.Get<int>("card");

		// The mark panel is enabled only when the wanted count is zero; any other count disables
		// it.
		bool has_no_card = (want_card_cnt == 0);

		AppTools.ChangeCardSpriteAtlas(spr_want_card, want_card_id, Def.SPRITE_SUBSET._thumbnail_image, true);
		AppTools.ChangeCardSpriteAtlas(spr_devil_icon, card_id, Def.SPRITE_SUBSET._thumbnail_image, true);
		
		lbl_devil_int.SetText("X" + want_card_cnt);

		// With a count of 3, this shows "Catch " followed by the card's name and " x 3.".
		lbl_devil_msg.SetText("Catch {0} x {1}.", App.fn.GetCardName(want_card_id), want_card_cnt);
		lbl_reward_msg.SetText(App.fn.GetCardName(card_id) + " will be rewarded.");

		pnl_mark.enabled = has_no_card;
	}

	void OnClick()
	{
		App.mdm.Pop();
	}
}
