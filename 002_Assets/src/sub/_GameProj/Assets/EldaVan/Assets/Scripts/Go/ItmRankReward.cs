/*
 * Shows one row of the arena rank reward table: the rank range, a mark on the row holding the
 * player's current rank, and a reward text built from an optional card and items. A reward card is
 * turned into a Card object kept in the public card field, which stays null for rows without one.
 */
using UnityEngine;
using System.Collections.Generic;

// 경기장 순위 보상표의 한 줄 (itm_rank_reward, ARENA_RANK_REWARD)
public class ItmRankReward : NScrollItem
{
	private UILabel lbl_msg;
	private UILabel lbl_my_rank;
	private UILabel lbl_item_name;
	private UISprite dspr_card_thumbnail;
	private UISprite spr_selected;
	private UISprite spr_icon_get;

	public Card card = null;

	void Awake()
	{
		lbl_msg = this.FGetComp<UILabel>("lbl_msg");
		lbl_my_rank = this.FGetComp<UILabel>("lbl_my_rank");
		lbl_item_name = this.FGetComp<UILabel>("lbl_item_name");
		dspr_card_thumbnail = this.FGetComp<UISprite>("dspr_card_thumbnail");
		spr_selected = this.FGetComp<UISprite>("spr_selected");
		spr_icon_get = this.FGetComp<UISprite>("spr_icon_get");

		// Clears the thumbnail so a row whose reward sets no image shows none.
		dspr_card_thumbnail.atlas = null;
		spr_selected.enabled = false;
		spr_icon_get.SetActiveR(false);
	}

	public override void OnFocused(bool is_focused)
	{
		spr_selected.enabled = is_focused;
	}

	public void UpdateData(List<object> jlst)
	{
		// Reset so a reused row without a reward card does not keep the previous row's card.
		card = null;
		lbl_msg.SetText(string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ARENA_SEASON_RANK_REWARD), App.my.arena_info.Get_seasonid()));

		// 순위 범위: [min] 또는 [min, max]
		List<object> range = jlst.Get<List<object>>(DATA_DB.ARENA_RANK_REWARD.range);
		int min = range.Get<int>(0);
		// A one-element range is a single rank: [5] shows 5, and [11, 20] shows "11~20".
		int max = range.Count > 1 ? range.Get<int>(1) : min;
		lbl_my_rank.SetText(min == max ? min.ToString() : string.Format("{0}~{1}", min, max));
		int my_rank = App.my.arena_info.Get_rank();
		// Rank 0 never marks a row; a rank of 15 marks the [11, 20] row.
		spr_icon_get.SetActiveR(my_rank != 0 && min <= my_rank && my_rank <= max);

		string reward = string.Empty;
		Dictionary<string, object> reward_card = jlst.Get<Dictionary<string, object>>(DATA_DB.ARENA_RANK_REWARD.reward_card);
		if (reward_card != null)
		{
			card = MakeCard(reward_card["card"] as List<object>);
			AppTools.ChangeCardSpriteAtlas(dspr_card_thumbnail, card.id, Def.SPRITE_SUBSET._thumbnail_image, true);
			reward = App.fn.GetCardName(card.id) + " (" + jlst.Get<int>(DATA_DB.ARENA_RANK_REWARD.card_cnt) + ")";
		}

		Dictionary<string, object> reward_item = jlst.Get<Dictionary<string, object>>(DATA_DB.ARENA_RANK_REWARD.reward_item);
		if (reward_item != null)
		{
			foreach (KeyValuePair<string, object> kv in reward_item)
			{
				// The first item sets the thumbnail only when no card came before it. Each later
				// entry is joined with " + ", giving "name (count) + name (count)".
				if (reward.Length == 0)
					AppTools.ChangeUIThumnail(dspr_card_thumbnail, kv.Key, false);
				else
					reward += " + ";
				reward += App.fn.GetItemLocale(kv.Key) + " (" + kv.Value + ")";
			}
		}
		lbl_item_name.SetText(reward);
	}

	// [type, card_id, level, (ap, dp, hp, skill x3, awake x4, item id, item upgrade)]
	static Card MakeCard(List<object> lst)
	{
		int idx = 0;
		int tp = lst.Get<int>(idx++);
		int cid = lst.Get<int>(idx++);
		int lv = lst.Get<int>(idx++);
		int ap, dp, hp;
		// Defaults for types other than 2: skill slot 0 gets 200000, the other slots 0, no awakes,
		// no item and power S.
		int[] skills = new int[3] { 200000, 0, 0 };
		int[] awakes = new int[4];
		Card.CardItem item = new Card.CardItem(0, 0);
		Def.POWER pow = Def.POWER.S;

		// Type 2 carries full stats from position 3 onward: ap, dp, hp, three skills, four awakes,
		// item id and upgrade, 12 values in all. Other types take the max ap, dp and hp from
		// CARD_BIRTH.
		if (tp == 2)
		{
			ap = lst.Get<int>(idx++);
			dp = lst.Get<int>(idx++);
			hp = lst.Get<int>(idx++);
			for (int i = 0; i < 3; i++) skills[i] = lst.Get<int>(idx++);
			for (int i = 0; i < 4; i++) awakes[i] = lst.Get<int>(idx++);
			item.id = lst.Get<int>(idx++);
			item.upgrade = lst.Get<int>(idx++);
			pow = Def.POWER.A;
		}
		else
		{
			ap = App.db.Get<int>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.ap_max, cid.ToString());
			dp = App.db.Get<int>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.dp_max, cid.ToString());
			hp = App.db.Get<int>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.hp_max, cid.ToString());
		}

		Card c = new Card(0, cid, 0, ap, dp, hp, skills, awakes, Def.CARD_STATE.NORMAL, pow, null, item, null, Def.CARD_STATE_DETAIL.NONE, 0);
		c.level = lv;
		return c;
	}
}
