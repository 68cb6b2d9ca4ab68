/**
 * @brief
 *  레이인 보스 전투 전 선택 아이템 스크립트.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Plain data record for one raid entry. UpdateItm copies its fields into the row's labels, and
/// utime starts the row's countdown.
/// </summary>
public class Finder
{
	public int leader_id;
	public uint utime;
	public int lvl;
	public int uid;
	public string name;
	public int join_cnt;
	public int raid_boss_lvl;
	public int raid_boss_id;
	public int raid_boss_uid;
	public int raid_boss_hp_cur;
	public int raid_boss_hp_max;
	public int profile;
	public int status;

	public List<object> reward_cards;
};



/// <summary>
/// Raid list row that shows the boss, its owner and the hit count. It counts down a one-hour window
/// from the entry's utime and refreshes the timer label once a second until the window runs out.
/// </summary>
public class ItmBattleRaidBoss : NScrollItem
{
	/////////////////////////////////////////////////////////////////////////////
	// component
	private UILabel lbl_boss_name;
	private UILabel lbl_percent;
	private UILabel lbl_boss_level;
	private UILabel lbl_hit;
	private UILabel lbl_user_level;
	private UILabel lbl_date;
	private UILabel lbl_user_name;
	private UISprite dspr_card_thumbnail;
	private UISprite dspr_raid_end;
	private UISlicedSprite spr_selected;
	
	/////////////////////////////////////////////////////////////////////////////
	// member

	
	/////////////////////////////////////////////////////////////////////////////
	// serialize
	public Finder f;
	/////////////////////////////////////////////////////////////////////////////
	// functions

	private float total_time = 0;

	/// <summary>
	/// 총시간.
	/// </summary>
	const uint COOLTIME_MAX = 3600;
	
	uint start_time = 0;
	uint rest_unix_time = 0;

	/// <summary>
	/// is_cooldown starts true, and only InvalidateCooltime sets it false; after that Update does
	/// nothing.
	/// </summary>
	bool is_cooldown = true;

	void Awake()
	{
		lbl_boss_name = this.FGetComp<UILabel>("lbl_boss_name");
		lbl_percent = this.FGetComp<UILabel>("lbl_percent");
		lbl_boss_level = this.FGetComp<UILabel>("lbl_boss_level");
		lbl_hit = this.FGetComp<UILabel>("lbl_hit");
		lbl_user_level = this.FGetComp<UILabel>("lbl_user_level");
		lbl_user_name = this.FGetComp<UILabel>("lbl_user_name");
		dspr_card_thumbnail = this.FGetComp<UISprite>("dspr_card_thumbnail");
		dspr_raid_end = this.FGetComp<UISprite>("dspr_raid_end");
		// The result stamp and the selection frame start hidden.
		dspr_raid_end.SetActiveR(false);
		spr_selected = this.FGetComp<UISlicedSprite>("spr_selected");
		spr_selected.SetActiveR(false);
		
		lbl_date = this.FGetComp<UILabel>("lbl_date");
	}
	
	void Update()
	{
		if (is_cooldown == false)
			return;

		// Time is accumulated and 1 is subtracted rather than reset, so leftover fractions carry
		// over. With 0.4 s frames, the refresh happens at 1.2 s, leaving 0.2 toward the next one.
		total_time += Time.deltaTime;
		if (total_time > 1f)
		{
			InvalidateCooltime();
			total_time -= 1f;
		}
	}
	
	void InvalidateCooltime()
	{
		// Elapsed time is the synced UTC now minus the stored start, truncated to whole seconds.
		DateTime start = App.clock.GetDateTimeFromUnixTime(this.start_time);
		DateTime now = App.clock.GetSyncUtcTime();
		TimeSpan ts = now - start;

		uint rest_sec = (uint)ts.TotalSeconds;
		// Past COOLTIME_MAX (3600 seconds) the countdown stops and the timer label is hidden.
		if (rest_sec > COOLTIME_MAX)
		{
			is_cooldown = false;
			lbl_date.SetActiveR(false);
		}
		else
		{
			// Remaining seconds are shown as minutes and seconds. 600 s elapsed leaves 3000, a
			// TimeSpan of 50 min 0 s, shown as 50:00.
			this.rest_unix_time = COOLTIME_MAX - rest_sec;
			TimeSpan t = new TimeSpan(0,0,(int)rest_unix_time);
			lbl_date.SetText(string.Format("{0:00}:{1:00}", t.Minutes, t.Seconds));
		}
	}
	
	void ShowResultSprite(bool is_clear)
	{
		// A finished raid swaps the timer for a clear or failed stamp. is_cooldown is left alone,
		// so Update keeps refreshing the hidden label until the hour runs out.
		string sprite_name = is_clear ? "text_image_clear" : "text_image_failed_2";
		dspr_raid_end.spriteName = sprite_name;
		dspr_raid_end.SetActiveR(true);
		lbl_date.SetActiveR(false);
	}
	
	/////////////////////////////////////////////////////////////////////////////
	// override	
	public override void OnFocused(bool is_focused)
	{
		base.OnFocused(is_focused);
		
		spr_selected.SetActiveR(is_focused);
	}


	public void UpdateItm(Finder f)
	{
		this.f = f;

		lbl_boss_name.SetText(App.fn.GetCardName(f.raid_boss_id));
		// Boss HP is shown as a rounded percentage: 450 of 1000 gives 45.0 and shows 45%.
		lbl_percent.SetText(string.Format("{0}%", Mathf.RoundToInt((float)f.raid_boss_hp_cur / (float)f.raid_boss_hp_max * 100f)));
		// The level shown is the boss id minus 100000; for example, id 100035 shows Lv.35.
		lbl_boss_level.SetText(string.Format("Lv.{0}", f.raid_boss_id - 100000));
		lbl_hit.SetText(string.Format("{0}", f.join_cnt));
		lbl_user_level.SetText(string.Format("Lv.{0}", f.lvl));
		lbl_user_name.SetText(f.name);
		
		// The thumbnail is the finder's profile card, not the boss.
		AppTools.ChangeCardSpriteAtlas(dspr_card_thumbnail, f.profile, Def.SPRITE_SUBSET._thumbnail_image, true);
		
		start_time = f.utime;
		// start_time must be set before this call, which reads it to fill the timer right away
		// instead of waiting for the first Update tick.
		InvalidateCooltime();
		
		// Status 1, or any value other than 2 and 3, leaves the result stamp hidden.
		switch (f.status)
		{
		case 1:
			break;
		case 2:	//  success
			ShowResultSprite(true);
			break;
		case 3:	//  failed
			ShowResultSprite(false);
			break;
		}
		
	}
}
