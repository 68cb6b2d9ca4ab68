/*
 * Fills a dialog that shows a dungeon's entry cost, its clear count and up to four rewards granted
 * at clear-count thresholds of 1, 5, 10 and 100. Awake caches the labels, sprites and panels of
 * the four tier slots and hides them, so UpdateData must run afterwards to show the tiers that
 * have reward rows and to mark those already reached. The caller hands in the confirm and cancel
 * callbacks through AddEvent; the buttons only forward to them, and cancel also pops the dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DlgDungeonRewardInfo : DlgComp
{
	public enum CLEAR_REWARD
	{
		FIRST_REWARD = 1,
		SECOND_REWARD = 5,
		THIRD_REWARD = 10,
		FOURTH_REWARD = 100
	}

	public delegate void CancelFn();

	public delegate void Fn_factor(object ob, bool bo);

	/// <summary>
	/// Clear counts needed for each tier, indexed like the slot arrays; a tier counts as reached
	/// once clear_count is at least its entry.
	/// </summary>
	private readonly int[] REWARD_TIME = new int[4]
	{
		1,
		5,
		10,
		100
	};

	private UISprite[] dspr_reward_thumbnail = new UISprite[4];

	private UIPanel[] grp_clear = new UIPanel[4];

	private UILabel[] lbl_msg = new UILabel[4];

	private GameObject[] spr_normal = new GameObject[4];

	private GameObject[] pnl_clear = new GameObject[4];

	private CancelFn cancel_fn;

	private Fn_factor ok_fn_fac;

	private object obj;

	/// <summary>
	/// Card built for each tier slot from its card reward row; InitComponent sets every slot to
	/// null and UpdateData fills only tiers that have such a row.
	/// </summary>
	public Card[] card = new Card[4];

	private EUIImageButton btn_cancel;

	private EUIImageButton btn_ok;

	private UILabel lbl_cost;

	private UILabel lbl_clear_num;

	private UILabel lbl_option_point_get;

	private UILabel lbl_option_now;

	private UILabel lbl_option_total;

	private UISprite spr_icon;

	private const int CLEAR_REWARD_CNT = 4;

	private void Awake()
	{
		InitComponent();
		CheckFlag2JpnVersion();
	}

	private void CheckFlag2JpnVersion()
	{
		// The option-point group and its backing sprite stay visible unless the locale is Japan
		// and the control flag ORPVIEW is off.
		if (App.conf.country_code == Conf.LOCALE_COUNTRY.Japan && !App.sv.CheckControlFlag(Def.CONTROL_FLAG.ORPVIEW))
		{
			App.hom.Hide(this.GetGobj("grp_option_point"));
			App.hom.Hide(this.GetGobj("spr_text_bg_2"));
		}
	}

	private void InitComponent()
	{
		lbl_clear_num = this.FGetComp<UILabel>("lbl_clear_num");
		lbl_option_point_get = this.FGetComp<UILabel>("lbl_option_point_get_1");
		lbl_option_now = this.FGetComp<UILabel>("grp_option_point/lbl_option_now");
		lbl_option_total = this.FGetComp<UILabel>("grp_option_point/lbl_option_total");
		lbl_cost = this.FGetComp<UILabel>("dlg_select_yuki/lbl_sum");
		spr_icon = this.FGetComp<UISprite>("dlg_select_yuki/spr_icon");
		// Child object names of the four tier slots, in the same order as REWARD_TIME; every
		// per-slot path below is built from them.
		string[] array = new string[4] { "pnl_first_clear", "pnl_five_clear", "pnl_ten_clear", "pnl_hundred_clear" };
		for (int i = 0; i < 4; i++)
		{
			GameObject gobj = this.GetGobj(array[i] + "/grp_jpn_frame");
			if (gobj != null)
			{
				App.hom.Hide(gobj);
			}
			card[i] = null;
			dspr_reward_thumbnail[i] = this.FGetComp<UISprite>(array[i] + "/dspr_card_thumbnail");
			lbl_msg[i] = this.FGetComp<UILabel>(array[i] + "/lbl_msg");
			grp_clear[i] = this.FGetComp<UIPanel>(array[i] + "/grp_clear");
			spr_normal[i] = this.GetGobj(array[i] + "/spr_normal");
			pnl_clear[i] = this.GetGobj(array[i]);
			// All slots start hidden; UpdateData shows only those with reward rows.
			App.hom.Hide(pnl_clear[i]);
			lbl_msg[i].SetActiveR(is_visible: false);
			grp_clear[i].SetActiveR(is_visible: false);
			// The slot index is appended to the button name so OnClickThumbnail can parse it back
			// into a card index.
			this.FGetComp<EUIImageButton>(array[i] + "/btn_card_thumbnail_" + i).AddEvent(this, array[i] + "/btn_card_thumbnail_" + i, "OnClickThumbnail");
		}
		btn_ok.AddEvent(this, "dlg_select_yuki/btn_set", "OnBtnOk");
		btn_cancel.AddEvent(this, "dlg_select_yuki/btn_cancel", "OnBtnCancel");
	}

	public void UpdateData(ItmDungeon itm)
	{
		int id = itm.id;
		int num = 0;
		// The cost label shows the field matching the entry cost type, with a matching icon; any
		// other type leaves num at 0 and the icon unchanged.
		if (itm.cost_type == DungeonData.ENTERANCE_COST.AP)
		{
			num = itm.energy;
			spr_icon.spriteName = "Icon_Explore_Gauge_PB";
		}
		else if (itm.cost_type == DungeonData.ENTERANCE_COST.FP)
		{
			num = itm.fp;
			spr_icon.spriteName = "icon_friend_point_mini_size";
		}
		else if (itm.cost_type == DungeonData.ENTERANCE_COST.EVENT_COIN)
		{
			num = itm.coin;
			AppTools.ChangeUISpriteAtlas(spr_icon, "Gstar/event/event_assets", "icon_event");
		}
		else if (itm.cost_type == DungeonData.ENTERANCE_COST.SILVER)
		{
			num = itm.silver;
			spr_icon.spriteName = "Icon_Coin";
		}
		lbl_cost.SetText(num);
		string txt = string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NUMBER_OF_CLEAR), itm.clear_count);
		lbl_clear_num.SetText(txt);
		// Row keys interleave per tier in steps of three: card rows are 2, 5, 8, 11 (i + k*3) and
		// item rows are 3, 6, 9, 12 (j + k*3) for k = 0 to 3.
		int i = 2;
		int j = 3;
		for (int k = 0; k < 4; k++)
		{
			Dictionary<string, object> dictionary = App.db.Get<Dictionary<string, object>>(DATA_DB.DT.CLEAR_CNT_REWARD, (DATA_DB.CLEAR_CNT_REWARD)(i + k * 3), id);
			if (dictionary != null)
			{
				int num2 = 0;
				// The card list starts with a type, a card id and a level; type 1 takes base stats
				// from CARD_BIRTH for that id, type 2 reads ten more entries in order (power,
				// defense, HP, three skill_lv, four aw_skill_lv), and any other type leaves them
				// at zero.
				List<object> list = dictionary["card"] as List<object>;
				int num3 = list.Get<int>(num2++);
				int num4 = list.Get<int>(num2++);
				int num5 = list.Get<int>(num2++);
				int birth_power = 0;
				int birth_defense = 0;
				int hp_max = 0;
				int[] skill_lv = new int[3];
				int[] aw_skill_lv = new int[4];
				if (num3 == 1)
				{
					birth_power = App.db.Get<int>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.ap_max, num4.ToString());
					birth_defense = App.db.Get<int>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.dp_max, num4.ToString());
					hp_max = App.db.Get<int>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.hp_max, num4.ToString());
				}
				else if (num3 == 2)
				{
					birth_power = list.Get<int>(num2++);
					birth_defense = list.Get<int>(num2++);
					hp_max = list.Get<int>(num2++);
					skill_lv[0] = list.Get<int>(num2++);
					skill_lv[1] = list.Get<int>(num2++);
					skill_lv[2] = list.Get<int>(num2++);
					aw_skill_lv[0] = list.Get<int>(num2++);
					aw_skill_lv[1] = list.Get<int>(num2++);
					aw_skill_lv[2] = list.Get<int>(num2++);
					aw_skill_lv[3] = list.Get<int>(num2++);
				}
				Card.CardItem[] equips = new Card.CardItem[3]
				{
					new Card.CardItem(0, 0),
					new Card.CardItem(0, 0),
					new Card.CardItem(0, 0)
				};
				Card.CardItem award = new Card.CardItem(0, 0);
				card[k] = new Card(0, num4, 0, birth_power, birth_defense, hp_max, skill_lv, aw_skill_lv, Def.CARD_STATE.NORMAL, Def.POWER.S, equips, award);
				card[k].level = num5;
				string cardName = App.fn.GetCardName(num4);
				AppTools.ChangeCardSpriteAtlas(dspr_reward_thumbnail[k], num4, Def.SPRITE_SUBSET._thumbnail_image);
				lbl_msg[k].SetText(cardName);
				App.hom.Show(pnl_clear[k]);
				dspr_reward_thumbnail[k].SetActiveR(is_visible: true);
				lbl_msg[k].SetActiveR(is_visible: true);
			}
			// An item row for the same tier runs after the card row, so when both exist the item
			// thumbnail and text overwrite the card's.
			Dictionary<string, object> dictionary2 = App.db.Get<Dictionary<string, object>>(DATA_DB.DT.CLEAR_CNT_REWARD, (DATA_DB.CLEAR_CNT_REWARD)(j + k * 3), id);
			if (dictionary2 != null)
			{
				// Only the first key of the row is used, both as the item name and to read its
				// amount.
				string key = dictionary2.Keys.First();
				int num6 = App.my.item_info.Get_item_count(Def.ITEM_ID._PARTS);
				if (id == 150 && num6 >= 9 && key == "parts")
				{
					// The continue also skips the reached-tier marking below for this slot.
					continue;
				}
				int item_num = dictionary2.Get<int>(key);
				string itemLocale = App.fn.GetItemLocale(key);
				string txt2;
				if (itemLocale.Equals("FP"))
				{
					txt2 = itemLocale + " +" + item_num;
				}
				else
				{
					txt2 = itemLocale + " X" + item_num;
				}
				AppTools.ChangeUIThumnail(dspr_reward_thumbnail[k], key);
				lbl_msg[k].SetText(txt2);
				App.hom.Show(pnl_clear[k]);
				dspr_reward_thumbnail[k].SetActiveR(is_visible: true);
				lbl_msg[k].SetActiveR(is_visible: true);
			}
			// Example: with clear_count 7, tiers 0 and 1 (thresholds 1 and 5) swap their normal
			// sprite for the cleared group, while tiers 2 and 3 do not.
			if (REWARD_TIME[k] <= itm.clear_count)
			{
				spr_normal[k].SetActiveR(is_visible: false);
				grp_clear[k].SetActiveR(is_visible: true);
			}
		}
		Dictionary<string, object> clear_point = itm.clear_point;
		// The point label hides when clear_point is missing or empty or its first value is 0; a
		// key other than orp or fm leaves the label with its existing text.
		if (clear_point == null || (clear_point != null && clear_point.Keys.Count == 0))
		{
			App.hom.Hide(lbl_option_point_get.gameObject);
		}
		else
		{
			string key2 = clear_point.Keys.First();
			int num7 = clear_point.Get<int>(key2);
			if (num7 == 0)
			{
				App.hom.Hide(lbl_option_point_get.gameObject);
			}
			else
			{
				switch (key2)
				{
				case "orp":
					lbl_option_point_get.SetText(string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.OP_GET), num7));
					break;
				case "fm":
					lbl_option_point_get.SetText(string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.DUNLIST_FAME_POINT_MSG), num7));
					break;
				}
			}
		}
		lbl_option_now.SetText(App.my.wallet_info.Get_op());
		lbl_option_total.SetText("/" + 30000);
	}

	private void OnBtnOk()
	{
		// Passes the object stored by AddEvent together with false; does nothing if no callback
		// was registered.
		ok_fn_fac?.Invoke(obj, false);
	}

	private void OnBtnCancel()
	{
		cancel_fn?.Invoke();
		// The cancel callback runs before the dialog is popped.
		App.mdm.Pop();
	}

	public void AddEvent(Fn_factor ok_fn, object ob, CancelFn cancel_fn = null)
	{
		ok_fn_fac = ok_fn;
		obj = ob;
		this.cancel_fn = cancel_fn;
	}

	private void OnClickThumbnail(GameObject obj)
	{
		string text = obj.name;
		string value = "btn_card_thumbnail_";
		if (text.Contains(value))
		{
			// The slot index comes from the suffix added in InitComponent, e.g.
			// btn_card_thumbnail_2 gives 2.
			int num = Convert.ToInt32(text.Replace(value, string.Empty));
			if (card[num] != null)
			{
			}
		}
	}
}
