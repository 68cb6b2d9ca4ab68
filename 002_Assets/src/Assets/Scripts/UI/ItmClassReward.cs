/*
 * Shows one arena season class reward: how many games it requires, whether the player has reached
 * that count, and the reward card and items. UpdateData reads one reward row and builds a Card for
 * the reward card, exposed through the public card field. It then adds the item rewards to the
 * same name label.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItmClassReward : NScrollItem
{
	private UILabel lbl_msg;
	private UILabel lbl_my_rank;
	private UILabel lbl_item_name;
	private UISprite dspr_card_thumbnail;
	private UISprite spr_selected;
	private UISprite spr_icon_get;

	/// <summary>
	/// card is cleared at the start of each UpdateData and set again only when the row has a reward
	/// card.
	/// </summary>
	public Card card = null;
	
	/// <summary>
	/// has_card starts false and only UpdateData sets it true. It decides whether item rewards
	/// start the name label or are appended to it.
	/// </summary>
	bool has_card = false;


	void Awake()
	{
		this.InitComponent();
	}
	
	private void InitComponent()
	{
		lbl_msg				        = this.FGetComp<UILabel>("lbl_msg");
		lbl_my_rank		            = this.FGetComp<UILabel>("lbl_my_rank");
		lbl_item_name		        = this.FGetComp<UILabel>("lbl_item_name");
		dspr_card_thumbnail			= this.FGetComp<UISprite>("dspr_card_thumbnail");
		spr_selected				= this.FGetComp<UISprite>("spr_selected");

		// The thumbnail atlas is cleared so nothing draws until a reward sets it.
		dspr_card_thumbnail.atlas	= null;
		spr_selected.enabled		= false;
	
		spr_icon_get = this.FGetComp<UISprite>("spr_icon_get");
		this.spr_icon_get.SetActiveR(false);
	}
	
	
	/////////////////////////////////////////////////////////////////////////////
	// override	
	public override void OnFocused(bool is_focused)
	{
		spr_selected.enabled = is_focused;
	}



	public void UpdateData(List<object> jlst)
	{
		// The message receives the current season id. It is applied only when a card or item
		// reward exists.
		string msg = string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ARENA_SEASON_CLASS_REWARD), App.my.arena_info.Get_seasonid());
		this.card = null;
		// The name label is emptied so the reward text below is built from scratch.
		this.lbl_item_name.SetText(string.Empty);

		string game_count = App.db.GetLocale(LOCALE_DB.UI_LOCALE.GAME_COUNT);
		int my_arena_cnt = jlst.Get<int>(DATA_DB.ARENA_CLASS_REWARD.arena_cnt);
		this.lbl_my_rank.SetText(string.Format(game_count, my_arena_cnt));

		// 게임을 한만큼 이상이면 체크.
		{
			int my_total_arena_cnt = App.my.arena_info.Get_win() + App.my.arena_info.Get_lose();
			// The check icon appears when the required count is at most wins plus losses. For
			// example, a requirement of 50 with 30 wins and 25 losses shows it.
			if (my_arena_cnt <= my_total_arena_cnt)
				this.spr_icon_get.SetActiveR(true);
		}


		Dictionary<string, object> reward_card = 
			jlst.Get<Dictionary<string, object>>(DATA_DB.ARENA_CLASS_REWARD.arena_class_reward_card);		
			int reward_qty = jlst.Get<int>(DATA_DB.ARENA_CLASS_REWARD.card_cnt);

		if (reward_card != null)
		{
			int idx = 0;
			// The card list is read in order: type, card id and level, then for type 2 the stats,
			// skills, awakenings and item fields. idx tracks the read position.
			List<object> card_lst = reward_card["card"] as List<object>;
			int tp = card_lst.Get<int>(idx++);
			int cid = card_lst.Get<int>(idx++);
			int lv = card_lst.Get<int>(idx++);
			
			int exp = 0;
			int ap = 0;
			int dp = 0;
			int hp = 0;
			int[] skills = new int[3] { 200000, 0, 0 };
			int[] awakes = new int[4] { 0, 0, 0, 0 };
			Card.CardItem item = new Card.CardItem (0, 0);
			Def.POWER pow = Def.POWER.S;
			
			// Type 1 takes the card's maximum ap, dp and hp from CARD_BIRTH and keeps the default
			// skills, empty awakenings, empty item and power S. Type 2 reads ap, dp and hp at
			// positions 3 to 5, three skills at 6 to 8, four awakenings at 9 to 12, and the item
			// id and upgrade at 13 and 14, with power A. Any other type keeps all stats at 0.
			if (tp == 1)
			{
				ap = App.db.Get<int>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.ap_max, cid.ToString());
				dp = App.db.Get<int>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.dp_max, cid.ToString());
				hp = App.db.Get<int>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.hp_max, cid.ToString());
			}
			else if (tp == 2)
			{
				ap = card_lst.Get<int>(idx++);
				dp = card_lst.Get<int>(idx++);
				hp = card_lst.Get<int>(idx++);

				skills[0] = card_lst.Get<int>(idx++);
				skills[1] = card_lst.Get<int>(idx++);
				skills[2] = card_lst.Get<int>(idx++);

				awakes[0] = card_lst.Get<int>(idx++);
				awakes[1] = card_lst.Get<int>(idx++);
				awakes[2] = card_lst.Get<int>(idx++);
				awakes[3] = card_lst.Get<int>(idx++);

				item.id = card_lst.Get<int>(idx++);
				item.upgrade = card_lst.Get<int>(idx++);
				pow = Def.POWER.A;
			}

			this.card = new Card(0, cid, 0, ap, dp, hp, skills, awakes, Def.CARD_STATE.NORMAL, pow, null, item, null, Def.CARD_STATE_DETAIL.NONE, 0);
			// The level is set after construction, since the constructor call passes no level.
			this.card.level = lv;
				
			AppTools.ChangeCardSpriteAtlas(dspr_card_thumbnail, cid, 
            	Def.SPRITE_SUBSET._thumbnail_image, true);
			this.lbl_msg.SetText(msg);
			// The name shows the card name, then the card_cnt quantity in parentheses; a quantity
			// of 2 adds (2).
			this.lbl_item_name.SetText(App.fn.GetCardName(cid) + " (" + reward_qty + ")");

			this.has_card = true;
		}
		
		
		Dictionary<string, object> reward_item = 
			jlst.Get<Dictionary<string, object>>(DATA_DB.ARENA_CLASS_REWARD.arena_class_reward_item);

		if (reward_item != null)
		{
			// 1.  카드가 보상에 먼저 나왔을 경우.
			// 2. 이미 보상에 카드가 설정되었을 경우.
			bool hasColumn = false;

			// Each entry maps an item key to a quantity. When no card was shown, the first entry
			// supplies the thumbnail and starts the label. Every later entry, or every entry after
			// a card, is appended with a plus sign, giving text such as card name (1) + item name
			// (500).
			foreach (var item in reward_item)
			{
				object val = item.Value;
				string key = item.Key;
				string current_reward = string.Empty;

				// current_reward holds the label as built so far, so each entry appends to it.
				if (lbl_item_name.text != null)
					current_reward = lbl_item_name.text;
				
				// 이 아이템의 첫번재 시작인디
				if (this.has_card == false && hasColumn == false)
				{
					hasColumn = true;
					AppTools.ChangeUIThumnail(this.dspr_card_thumbnail, key, false);
					lbl_item_name.SetText(current_reward + App.fn.GetItemLocale(key) + " (" + val + ")");
					this.lbl_msg.SetText(msg);
				}
				else
				{
					lbl_item_name.SetText(current_reward + " + " + App.fn.GetItemLocale(key) + " (" + val + ")");
				}
			}
		}
	}	
}
