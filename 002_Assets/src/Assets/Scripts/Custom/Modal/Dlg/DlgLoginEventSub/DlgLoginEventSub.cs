/*
 * Shows the reward the player got today: on start it finds the daily reward whose day equals the
 * attendance count. It then fills the message, icon and name. Both display groups start hidden,
 * and only the item group is shown when a reward exists. A click requests navigation, clears the
 * hidden-object handler and pops every dialog.
 */
using UnityEngine;
public class DlgLoginEventSub : DlgComp
{
	private UILabel			lbl_msg;
	private UILabel			lbl_get;

	private UISprite dspr_thumnail;
	private UISprite dspr_item;

	private GameObject grp_get_item;
	private GameObject grp_wanted_alarm;

	public DlgLoginEventSub()
	{
	}

	void Awake()
	{
		GameObject grp_jpn_frame = this.GetGobj(new string[]{"grp_get_item/grp_jpn_frame"});
		// The frame group may be absent, so it is hidden only when found.
		if (grp_jpn_frame != null) App.hom.Hide(grp_jpn_frame);
		InitComponent();
	}

	private void InitComponent()
	{
		dspr_thumnail	= this.FGetComp<UISprite>(new string[]{"grp_wanted_alarm/dspr_thumnail"});
		lbl_msg			= this.FGetComp<UILabel>(new string[]{"lbl_msg"});
		lbl_get			= this.FGetComp<UILabel>(new string[]{"lbl_get"});
		dspr_item		= this.FGetComp<UISprite>(new string[]{"grp_get_item/dspr_item"});
		grp_get_item	= this.GetGobj(new string[]{"grp_get_item"});
		grp_wanted_alarm= this.GetGobj(new string[]{"grp_wanted_alarm"});

		App.hom.Hide(grp_get_item);
		App.hom.Hide(grp_wanted_alarm);
	}

	void Start()
	{
		CheckDailyEventReward();
	}

	private void CheckDailyEventReward()
	{
		DailyEvent evt = App.my.daily_event;
		DailyEvent.DailyEventReward reward = evt.daily_evt_rewards.Find(i => i.day == evt.daily_evt_check_cnt);
		ShowEventReward(reward);
	}

	private void ShowEventReward(DailyEvent.DailyEventReward reward)
	{
		// With no reward for today both groups stay hidden and the labels keep their prefab text.
		if ( reward == null ) return;

		lbl_msg.SetText (App.db.GetLocale (LOCALE_DB.UI_LOCALE.GOT_TODAY_REWARD_SEEYOU_LATER));

		App.hom.Show(grp_get_item);

		// 아이템
		if ( reward.item_type == Def.ITEM_KEYS.NONE )
		{
			// item_type NONE means the reward is a card, shown by its thumbnail and card name.
			AppTools.ChangeCardSpriteAtlas(dspr_item, reward.card_id, Def.SPRITE_SUBSET._thumbnail_image, suffix: true);
			lbl_get.SetText (App.fn.GetCardName(reward.card_id));
		}
		else
		{
			// The item type's numeric value is cast to the icon enum, whose member name becomes
			// the sprite name, so both enums must line up by value.
			Def.ITEM_ICON_FILE_NAME item_icon = (Def.ITEM_ICON_FILE_NAME)reward.item_type;
			dspr_item.spriteName = item_icon.ToString();

			string item_name = App.fn.GetItemLocale(reward.item_type.ToString());
			lbl_get.SetText (item_name);
		}
	}

	/// <summary>
	/// Replaces the item display with the wanted group, showing the thumbnail and name of
	/// daily_wanted_devil_id and its own message.
	/// </summary>
	private void CheckDailyWantedDevil()
	{
		int devil_id = App.my.daily_event.daily_wanted_devil_id;

		App.hom.Hide(grp_get_item);
		App.hom.Show(grp_wanted_alarm);

		AppTools.ChangeCardSpriteAtlas(dspr_thumnail, devil_id, Def.SPRITE_SUBSET._thumbnail_image, suffix: true);

		lbl_get.SetText (App.fn.GetCardName(devil_id));
		lbl_msg.SetText (App.db.GetLocale (LOCALE_DB.UI_LOCALE.APPEAR_STREET_DEVIL));
	}

	private void OnClick()
	{
		Exit();
	}

	private void Exit()
	{
		App.lp.ReqNavigation();
		App.hom.Clear();
		App.mdm.PopAll();
	}
}
