/*
 * Fills one gift row from a mail entry and lets the player tick several rows. SetItem stores the
 * mail id, card id and gift type in public fields for the list's owner to read back, then draws
 * the icon, name, message and age. SetReceiptState later marks the row as taken and locks it,
 * after which FixedOnClick ignores taps and the check mark stays off.
 */
using System.Collections.Generic;
using UnityEngine;

// 선물함 한 줄 (itm_gift_list): 선물 아이콘/이름/수량, 메시지, 받은 날; 눌러서 여럿 고른다
public class ItmGiftList : NScrollItem
{
	public int gift_index;
	public string gift_type;
	public int card_id;

	UISprite spr_check;
	bool is_received;

	void Awake()
	{
		spr_check = this.FGetComp<UISprite>("spr_check");
		spr_check.enabled = false;
	}

	// items: [종류, 수량] (카드는 card_id)
	public void SetItem(int mailuid, string message, int card_id, List<object> items, uint unix_timestamp, Def.GIFT_TYPE box, int kind)
	{
		gift_index = mailuid;
		this.card_id = card_id;
		// Missing or empty items give an empty type, so neither branch below runs and the icon and
		// name keep what they showed before.
		gift_type = items != null && items.Count > 0 ? items.Get<string>(0) : string.Empty;
		int qty = items != null && items.Count > 1 ? items.Get<int>(1) : 0;

		UISprite icon = this.FGetComp<UISprite>("dspr_card_thumbnail");
		UILabel lbl_name = this.FGetComp<UILabel>("lbl_name");
		if (gift_type == "card")
		{
			AppTools.ChangeCardSpriteAtlas(icon, card_id, Def.SPRITE_SUBSET._thumbnail_image);
			lbl_name.SetText(App.fn.GetCardName(card_id));
		}
		else if (gift_type.Length > 0)
		{
			AppTools.ChangeUIThumnail(icon, gift_type);
			// e.g. items ["coin", 500] shows the item's localized name followed by " x500".
			lbl_name.SetText(App.fn.GetItemLocale(gift_type) + " x" + qty);
		}
		this.FGetComp<UILabel>("lbl_msg").SetText(message);
		this.FGetComp<UILabel>("lbl_days").SetText(App.fn.GetDaysAgoMsg(App.clock.GetBetweenDays(unix_timestamp)));
		this.FGetComp<UISprite>("spr_receipt").SetActiveR(false);
	}

	// 받은 선물: 받음 표시를 하고 더 고를 수 없게 한다
	public void SetReceiptState()
	{
		this.FGetComp<UISprite>("spr_receipt").SetActiveR(true);
		// The selection is cleared before is_received is set, so the check mark goes off together
		// with is_selected.
		SetSelected(false);
		is_received = true;
	}

	public override void FixedOnClick()
	{
		if (is_received)
			return;
		base.FixedOnClick();
		spr_check.enabled = is_selected;
	}

	public override void SetSelected(bool is_selected)
	{
		base.SetSelected(is_selected);
		spr_check.enabled = is_selected;
	}
}
