/*
 * Fills one revenge-list entry from a positional record and runs a 30-minute cooldown countdown
 * for it. UpdateItem writes the labels and rank icons, caches the cooldown sprite and time label,
 * stores the start time and refreshes once. Update then recomputes the remaining time about every
 * second until the cooldown has passed, after which both are hidden and ticking stops.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GoItmRevenge : MonoBehaviour {

	/// <summary>
	/// Cooldown length in seconds, counted from start_time.
	/// </summary>
	private const uint COOLTIME_MAX = 1800u;
	public int	m_user_id;
	public int	m_cost;

	private float total_time = 0.0f;
	private uint start_time;
	private uint rest_unix_time = 0;
	private UISprite spr_cooldown;
	private UILabel lbl_time;
	/// <summary>
	/// Starts true so Update ticks; ticking uses the fields UpdateItem caches, so UpdateItem has to
	/// run first.
	/// </summary>
	private bool is_cooldown = true;

	public bool IsCoolDown()
	{
		return is_cooldown;
	}

	void UpdateItem ( string nickname, int level, Card card, int cost ) 
	{
		this.FGetComp<UILabel>(new[]{"lbl_user_level"}).SetText("Lv." + level);
		this.FGetComp<UILabel>(new[]{"lbl_user_name"}).SetText(nickname);
		this.FGetComp<GoCard>().SetCard(card, Def.SPRITE_SUBSET._thumbnail_image, false);
		this.FGetComp<UILabel>(new[]{"lbl_price"}).SetText("10");
	}

	/// <summary>
	/// Record layout by index: 0 user id, 1 name, 2 level, 3 party point, 4 party form, 5 cost, 6
	/// rank string, 7 card value for the thumbnail, 8 to 10 AP, DP and HP, 11 cooldown start in
	/// Unix seconds.
	/// </summary>
	public void UpdateItem( List<object>	item )
	{
		m_user_id									= item.Get<int>(0);
		m_cost										= item.Get<int>(5);
				
		this.FGetComp<UILabel>(new[]{"lbl_user_name"}).SetText(item.Get<string>(1));
		this.FGetComp<UILabel>(new[]{"lbl_user_level"}).SetText("Lv."+item.Get<int>(2));
		this.FGetComp<UILabel>(new[]{"lbl_party_point"}).SetText(item.Get<int>(3).ToString());
		this.FGetComp<UILabel>(new[]{"lbl_party_form"}).SetText(item.Get<int>(4).ToString());
		this.FGetComp<UILabel>(new[]{"lbl_price"}).SetText(((int)m_cost).ToString());

		UISprite spr_power = this.FGetComp<UISprite>(new[]{"dspr_power"});
		spr_power.spriteName = "text_image_rank_" + item.Get<string>(6);
		
		UISprite dspr_card_thumbnail = this.FGetComp<UISprite>(new[]{"dspr_card_thumbnail"});
		AppTools.ChangeCardSpriteAtlas(dspr_card_thumbnail,item.Get<int>(7),Def.SPRITE_SUBSET._thumbnail_image,true);
		
		this.FGetComp<UILabel>(new[]{"lbl_ap"}).SetText(item.Get<int>(8).ToString());
		this.FGetComp<UILabel>(new[]{"lbl_dp"}).SetText(item.Get<int>(9).ToString());
		this.FGetComp<UILabel>(new[]{"lbl_hp"}).SetText(item.Get<int>(10).ToString());

		string usurper_power_rank = item.Get<string>(6);
		string str_rank = string.Empty;

		// The rank text is upper-cased and parsed into Def.PARTY_RANK; Enum.Parse throws if it
		// matches no member, before any icon is set.
		Def.PARTY_RANK rank = (Def.PARTY_RANK)System.Enum.Parse(typeof(Def.PARTY_RANK), usurper_power_rank.ToUpper( ));
		
		str_rank = App.fn.GetIconRank(rank);
		
		UISprite dspr_icon_ap = this.FGetComp<UISprite>(new[]{"dspr_icon_ap"});
		UISprite dspr_icon_dp = this.FGetComp<UISprite>(new[]{"dspr_icon_dp"});
		UISprite dspr_icon_hp = this.FGetComp<UISprite>(new[]{"dspr_icon_hp"});
		
		AppTools.ChangeUISpriteAtlas(dspr_icon_ap,"Gstar/UI/text_dspr_image_text","text_image_ap_" + str_rank);
		AppTools.ChangeUISpriteAtlas(dspr_icon_dp,"Gstar/UI/text_dspr_image_text","text_image_dp_" + str_rank);
		AppTools.ChangeUISpriteAtlas(dspr_icon_hp,"Gstar/UI/text_dspr_image_text","text_image_hp_" + str_rank);

		spr_cooldown = this.FGetComp<UISprite>(new[]{"spr_cooldown"});
		lbl_time = this.FGetComp<UILabel>(new[]{"lbl_time"});
		start_time = item.Get<uint>(11);
		InvalidateCooltime();
	}

	void Update()
	{
		if (!is_cooldown)
			return;

		total_time += Time.deltaTime;
		// Refreshes about once a second; subtracting 1 instead of resetting keeps the leftover
		// fraction so ticks don't drift.
		if (total_time > 1.0f)
		{
			InvalidateCooltime();
			total_time -= 1;
		}
	}

	void InvalidateCooltime()
	{
		var start = App.clock.GetDateTimeFromUnixTime(start_time);
		var now = App.clock.GetSyncUtcTime();
		var rest = now - start;
		// Elapsed whole seconds since start_time, measured on the synced clock.
		var sec = (uint)rest.TotalSeconds;
		if (sec > COOLTIME_MAX)
		{
			is_cooldown = false;
			spr_cooldown.SetActiveR(false);
			lbl_time.SetActiveR(false);
		}
		else
		{
			// 600 seconds elapsed leaves 1200, shown as 20:00; minutes and seconds suffice because
			// the rest never exceeds 1800.
			rest_unix_time = COOLTIME_MAX - sec;
			TimeSpan span = new TimeSpan(0, 0, (int)rest_unix_time);
			lbl_time.SetText(string.Format("{0:00}:{1:00}", span.Minutes, span.Seconds));
		}
	}
}
