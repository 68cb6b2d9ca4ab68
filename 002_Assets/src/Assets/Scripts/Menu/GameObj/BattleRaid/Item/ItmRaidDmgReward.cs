/*
 * Shows one damage-rank raid reward as a selectable scroll-list row. Awake caches the labels and
 * sprites through InitComponent. UpdateData then fills them from one reward row: the rank range
 * goes into the contribution label, an optional reward card is rebuilt as a Card for the thumbnail
 * and name, and any reward items are appended to the name label. OnFocused only toggles the
 * selection sprite, so it relies on Awake having run.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItmRaidDmgReward : NScrollItem
{
	UILabel lbl_msg;
	UILabel lbl_contribution_num;
	UILabel lbl_item_name;

	UISprite dspr_card_thumbnail;
	UISprite spr_selected;
	
	/// <summary>
	/// Holds the Card rebuilt from the row's card data; UpdateData clears it first, so it stays
	/// null when the row has no reward card.
	/// </summary>
	public Card card = null;
	/// <summary>
	/// When true, the item loop leaves the card thumbnail and message alone and appends every item
	/// after a " + " separator.
	/// </summary>
	bool has_card = false;
	
	void Awake()
	{
		this.InitComponent();
	}
	
    public override void OnFocused(bool is_focused)
    {
        // foucs 상태 변화
        this.spr_selected.enabled = is_focused;
    }
	
	private void InitComponent()
	{
		this.lbl_msg = this.FGetComp<UILabel>("lbl_msg");
		this.lbl_contribution_num = this.FGetComp<UILabel>("lbl_contribution_num");
		this.lbl_item_name = this.FGetComp<UILabel>("lbl_name");
		this.dspr_card_thumbnail = this.FGetComp<UISprite>("dspr_card_thumbnail");
		this.spr_selected = this.FGetComp<UISprite>("spr_selected");
		
        // The thumbnail stays blank until UpdateData assigns a card or item image.
        this.dspr_card_thumbnail.atlas = null;
        this.spr_selected.enabled = false;
	}
	
	public void UpdateData(List<object> jlst)
	{
		this.card = null;
		string reward_rank_str = App.db.GetLocale(LOCALE_DB.UI_LOCALE.WHO_RANK);
		// A one-element range is a single rank: [5] shows "5" followed by the localized suffix.
		// Two elements, as in [11, 20], fill the format slots min, max and suffix to give "11",
		// suffix, "~20", suffix.
		List<object> range = jlst.Get<List<object>>(DATA_DB.RAID_RANK_REWARD.range);
		if (range.Count == 1)
		{
			int min = range.Get<int>(0);
			this.lbl_contribution_num.SetText(min.ToString() + reward_rank_str);
		}
		else
		{
			int max = range.Get<int>(1);
			int min = range.Get<int>(0);
			string reward_rank_content = string.Format("{0}{2}~{1}{2}", min, max, reward_rank_str);
			this.lbl_contribution_num.SetText(reward_rank_content);
		}

		Dictionary<string,object> card_dic = jlst.Get<Dictionary<string,object>>(DATA_DB.RAID_RANK_REWARD.reward_card);
		int count = jlst.Get<int>(DATA_DB.RAID_RANK_REWARD.card_cnt);

		if (card_dic != null)
		{
			int idx = 0;
			// The card list starts with get, card id and level. When get is 1, attack, defence and
			// hp come from the card's CARD_BIRTH maximums; when get is 2, twelve further values
			// are read in order. Any other get keeps the zero stats and the defaults below.
			List<object> stat = (List<object>)card_dic["card"];
			int get = stat.Get<int>(idx++);
			int cid = stat.Get<int>(idx++);
			int clv = stat.Get<int>(idx++);
			int attack = 0;
			int defence = 0;
			int hp = 0;
			int[] skill = new int[3] { 200000, 0, 0 };
			int[] skill_disable = new int[4];
			Def.POWER power = Def.POWER.S;
			Card.CardItem item = new Card.CardItem(0,0);

			if (get == 1)
			{
				attack = App.db.Get<int>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.ap_max, cid.ToString());
				defence = App.db.Get<int>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.dp_max, cid.ToString());
				hp = App.db.Get<int>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.hp_max, cid.ToString());
			}
			else if (get == 2)
			{
				attack = stat.Get<int>(idx++);
				defence = stat.Get<int>(idx++);
				hp = stat.Get<int>(idx++);
				skill[0] = stat.Get<int>(idx++);
				skill[1] = stat.Get<int>(idx++);
				skill[2] = stat.Get<int>(idx++);
				skill_disable[0] = stat.Get<int>(idx++);
				skill_disable[1] = stat.Get<int>(idx++);
				skill_disable[2] = stat.Get<int>(idx++);
				skill_disable[3] = stat.Get<int>(idx++);
				item.id = stat.Get<int>(idx++);
				item.upgrade = stat.Get<int>(idx++);

				power = Def.POWER.A;
			}
			// The level from the card list is applied after the Card is constructed.
			this.card = new Card(1, cid, 1, attack, defence, hp, skill, skill_disable, Def.CARD_STATE.NORMAL, power, null, item, null, Def.CARD_STATE_DETAIL.NONE);
			this.card.level = clv;
			AppTools.ChangeCardSpriteAtlas(dspr_card_thumbnail, cid, Def.SPRITE_SUBSET._thumbnail_image);
			this.lbl_msg.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.RAID_DAMAGERANK_REWARD));
			this.lbl_item_name.SetText(App.fn.GetCardName(cid) + " (" + count + ")");
			this.has_card = true;
		}

        Dictionary<string,object> item_dic = jlst.Get<Dictionary<string,object>>(DATA_DB.RAID_SEASONRANK_REWARD.reward_item);
        if (item_dic != null)
        {
            bool is_ins=false;
            foreach (KeyValuePair<string, object> kv in item_dic)
            {
                object cnt = kv.Value;
                string name = kv.Key;
                
                // The label is read again on each pass, so entries accumulate; a card "X (1)"
                // followed by two items gives "X (1) + A (2) + B (5)".
                string prev = this.lbl_item_name.text;
                // Only the first item, and only when there is no card, sets the thumbnail and
                // message; its text is appended to the label's current text with no separator.
                if (!this.has_card && !is_ins)
                {
                    is_ins = true;
	        		AppTools.ChangeUIThumnail(dspr_card_thumbnail, name);
					this.lbl_msg.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.RAID_DAMAGERANK_REWARD));
                    this.lbl_item_name.SetText(prev + App.fn.GetItemLocale(name) + " (" + cnt + ")");
                    
                }
                else
                {
                    this.lbl_item_name.SetText(prev + " + " + App.fn.GetItemLocale(name) + " (" + cnt + ")");
                }
            }
        }
	}
}
