/*
 * Shows a friend supporter in a scroll list. It fills in the name, level, card and price, and
 * hides the price for crew PvP and for Japan and Taiwan. It also counts down a cooldown that
 * starts at the mercenary's utime and lasts 600 seconds in crew PvP or 1800 otherwise. Update
 * refreshes the timer about once a second until the cooldown passes. A click selects the item only
 * after that, otherwise it shows a notice, and select_cb runs in both cases.
 */
using UnityEngine;

public class GoItmFriendDevil : NScrollItem
{
	public int    m_id;
	public Card   m_card;
	public int    m_cost;

	/// <summary>
	/// Starts true and becomes false only when InvalidateCooltime finds the cooldown over; once
	/// false, Update stops refreshing.
	/// </summary>
	private bool is_cooldown = true;
	private float total_time = 0.0f;
	private uint start_time;
	private uint rest_unix_time;
	private uint COOLTIME_MAX; // default: 1800, crew pvp: 600

	private UISprite spr_cooldown;
	private UISprite spr_selected;
	private UISprite spr_select_mark;

	private UILabel lbl_time;

	void Awake() {
		spr_selected = this.FGetComp<UISprite> ("spr_selected");
		spr_selected.SetActiveR (false);
		
		spr_select_mark = this.FGetComp<UISprite> ("spr_select_mark");
		spr_select_mark.SetActiveR (false);
		
		// 日本と台湾では購入物は無し
		if (App.conf.country_code == Conf.LOCALE_COUNTRY.Japan || App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan) 
		{
			App.hom.Hide (this.GetGobj("spr_fp"));
			App.hom.Hide (this.GetGobj("spr_box"));
			App.hom.Hide (this.GetGobj("lbl_price"));
		}
	}

	public bool IsCoolDown() {
		return is_cooldown;
	}

	public void UpdateItem(Mercenary mercenary, bool crew_pvp = false) {
		// This must be set before the InvalidateCooltime call at the end of the overload below.
		COOLTIME_MAX = crew_pvp ? 600u : 1800u;
		m_id   = mercenary.id;
		m_card = mercenary.card;
		m_cost = mercenary.cost;
		start_time = mercenary.utime;

		UpdateItem(mercenary.nickname, mercenary.level, m_card, m_cost, start_time, crew_pvp);
	}

	private void UpdateItem (string nickname, int level, Card card, int cost, uint time, bool crew_pvp) {
		this.FGetComp<UILabel>("lbl_user_level").SetText("Lv." + level);
		this.FGetComp<UILabel>("lbl_user_name").SetText(nickname);

		this.FGetComp<GoCard>().SetCard(card, Def.SPRITE_SUBSET._card, false);
		if (crew_pvp) {
			App.hom.Hide (this.GetGobj("lbl_price"));
			App.hom.Hide (this.GetGobj("spr_box"));
			App.hom.Hide (this.GetGobj("spr_fp"));
		} else {
			this.FGetComp<UILabel>("lbl_price").SetText(cost);
		}

		// These are looked up here, not in Awake; InvalidateCooltime uses them.
		spr_cooldown = this.FGetComp<UISprite> ("spr_cooldown");
		
		lbl_time = this.FGetComp<UILabel>("lbl_time");

		InvalidateCooltime();

	}
	
	void Update() {
		if (!is_cooldown) {
			return;
		}

		total_time += Time.deltaTime;
		if (total_time > 1.0f) {
			// 1秒経過したら一回更新
			InvalidateCooltime();
			// Subtracting one second instead of zeroing keeps the extra time; for example, 1.02
			// becomes 0.02.
			total_time -= 1;
		}

	}
	
	private void InvalidateCooltime() {
		// 再構成
		System.DateTime start_date = App.clock.GetDateTimeFromUnixTime(start_time);
		System.TimeSpan diff = App.clock.GetSyncUtcTime() - start_date;
		// Seconds since utime, measured against the synced UTC clock.
		uint unix_time = (uint)diff.TotalSeconds;
		
		// The check is strictly greater, so at exactly COOLTIME_MAX the item is still cooling and
		// shows 00:00.
		if( unix_time > COOLTIME_MAX )
		{
			is_cooldown = false;
			spr_cooldown.SetActiveR(false);
			lbl_time.SetActiveR(false);
		}
		else
		{
			// For example, crew PvP with 455 seconds elapsed leaves 145, shown as "02:25".
			rest_unix_time = COOLTIME_MAX - unix_time;
			
			var timespan = new System.TimeSpan(0, 0, (int)rest_unix_time);
			
			// Only minutes and seconds are shown, which covers the 1800-second maximum (30:00).
			lbl_time.SetText( string.Format("{0:00}:{1:00}", timespan.Minutes, timespan.Seconds));
		}
	}
	
	public override void OnFocused (bool is_focused) {
		base.OnFocused (is_focused);

		if (spr_selected) {
			spr_selected.SetActiveR (is_focused);
		}
	}

	public override void FixedOnClick () {
		if (!IsCoolDown()) {
			// select_pred decides whether the item becomes selected; without one, it always does.
			this.is_selected = select_pred != null ? select_pred(this) : true;
			if (spr_select_mark) {
				spr_select_mark.SetActiveR (this.is_selected);
			}
		} else {
			// 一様メッセージで「フレンドは現在休暇中です」
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SUPPORTOR_COOLDOWN), -40f);
		}

		// Runs even while cooling down, after the notice.
		if (select_cb != null) {
			select_cb(this);
		}
	}

}
