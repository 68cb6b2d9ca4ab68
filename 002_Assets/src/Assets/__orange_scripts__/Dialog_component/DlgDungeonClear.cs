/*
 * Shows the dungeon clear reward from App.my.dungeon.clear_reward, a list read by position: index
 * 0 holds the coin amount, index 1 a card reward and index 2 another reward entry used when no
 * card is given. Awake caches the labels and adds a touch animation; Start fills them; a tap pops
 * the dialog.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class DlgDungeonClear : DlgComp {
	UISprite dspr_item_thumbnail;
	UILabel lbl_coin;
	UILabel lbl_fp;
	UILabel lbl_itm_num;
	UILabel lbl_item_name;
	UILabel lbl_item_msg;

	void Awake() {
		GameObject grp_jpn_frame = this.GetGobj("grp_jpn_frame");
		if (grp_jpn_frame != null)
		{
			App.hom.Hide(grp_jpn_frame);
		}
		dspr_item_thumbnail = this.FGetComp<UISprite>("dspr_item_thumbnail");
		lbl_coin = this.FGetComp<UILabel>("grp_coin/lbl_coin");
		lbl_itm_num = this.FGetComp<UILabel>("lbl_itm_num");
		lbl_item_name = this.FGetComp<UILabel>("lbl_item_name");
		lbl_item_msg = this.FGetComp<UILabel>("lbl_item_msg");
		lbl_item_msg.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GET_GIFT_REWARD));

		GameObject go_ani = App.prefab.InstantiatePrefab("Motion/ani_touch_screen");
		gameObject.AddChild(go_ani);
		go_ani.transform.localPosition = new Vector3(0, -580.0f, -20.0f);
	}

	void Start() {
		List<object>				clear_reward = App.my.dungeon.clear_reward;
		int coin = clear_reward.Get<System.Collections.Generic.Dictionary<string, object>>(0).Get<int>("coin");
		System.Collections.Generic.Dictionary<string, object>	reward_item = clear_reward.Get<System.Collections.Generic.Dictionary<string, object>>(1);
		System.Collections.Generic.Dictionary<string, object>	reward_fp = clear_reward.Get<System.Collections.Generic.Dictionary<string, object>>(2);

		lbl_coin.SetText(coin);

		// A missing or empty card entry falls back to the index-2 reward, whose first key names
		// its type.
		if (reward_item != null && reward_item.Count > 0)
		{
			List<object>	card = reward_item.Get<List<object>>("card");
			// The card number is element 1 of the card list, and the count is always shown as one.
			int	card_num = (int)card[1];
			AppTools.ChangeCardSpriteAtlas(dspr_item_thumbnail, card_num, Def.SPRITE_SUBSET._thumbnail_image, true);
			lbl_itm_num.SetText("X1");
			lbl_item_name.SetText(App.fn.GetCardName(card_num));
		}
		else
		{
			App.fn.InvalidateItemIconByType(reward_fp, dspr_item_thumbnail, lbl_itm_num, lbl_item_name);
			string		reward_type = reward_fp.Keys.First();
			// A parts reward replaces the default gift message set in Awake.
			if (reward_type == "parts")
			{
				lbl_item_msg.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GET_RAID_BOSS_PIECE));
			}
		}
	}

	void OnClick() {
		App.mdm.Pop();
	}
}
