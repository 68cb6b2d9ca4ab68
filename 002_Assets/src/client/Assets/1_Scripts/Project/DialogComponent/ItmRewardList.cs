/*
 * Shows one selectable reward row in a multi-choice list. reward_index ties the row back to its
 * slot in the caller's reward list, and the check sprite mirrors the selection state kept by
 * NScrollItem.
 */
using UnityEngine;
using System.Collections.Generic;

// 어둠 탐색 보상 목록의 한 줄 (itm_reward_list): 여러 개 골라 받는다
public class ItmRewardList : NScrollItem
{
	public int reward_index;

	UISprite spr_check;

	void Awake()
	{
		spr_check = this.FGetComp<UISprite>("spr_check");
		spr_check.enabled = false;
	}

	public override void SetSelected(bool is_selected)
	{
		base.SetSelected(is_selected);
		spr_check.enabled = is_selected;
	}

	public override void FixedOnClick()
	{
		base.FixedOnClick();
		// is_selected is read after the base click handler runs, so the check follows whatever
		// state the base left.
		spr_check.enabled = this.is_selected;
	}

	// reward_info: {"card": [type, card_id, level, ...]} 또는 {"<item key>": count}
	public void SetItem(int index, Dictionary<string, object> reward_info)
	{
		reward_index = index;

		UISprite dspr_thumbnail = this.FGetComp<UISprite>("dspr_card_thumbnail");
		UILabel lbl_name = this.FGetComp<UILabel>("lbl_name");
		UILabel lbl_count = this.FGetComp<UILabel>("lbl_count");

		foreach (KeyValuePair<string, object> kv in reward_info)
		{
			if (kv.Key == "card")
			{
				int card_id = (kv.Value as List<object>).Get<int>(1);
				AppTools.ChangeCardSpriteAtlas(dspr_thumbnail, card_id, Def.SPRITE_SUBSET._thumbnail_image, true);
				lbl_name.SetText(App.fn.GetCardName(card_id));
				lbl_count.SetText(string.Empty);
			}
			else
			{
				AppTools.ChangeUIThumnail(dspr_thumbnail, kv.Key);
				lbl_name.SetText(App.fn.GetItemLocale(kv.Key));
				lbl_count.SetText("x" + kv.Value);
			}
			// Only the first entry of reward_info is shown, in the dictionary's enumeration order.
			// A card entry shows no count; an item entry shows its value as "x" plus the count.
			break;
		}
	}
}
