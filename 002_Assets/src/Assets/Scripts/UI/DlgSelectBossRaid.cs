/*
 * Init stores the callbacks and fills in the try count, the combo group and the first cost entry.
 * OK only calls ok_fn and leaves the dialog open; Cancel calls cancel_fn and then pops the dialog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// 보스 레이드 참가 확인 (dlg_raid_boss_join_yuki): 참가 횟수, 콤보 남은 시간, 히트, 비용
public class DlgSelectBossRaid : DlgComp
{
	public delegate void VoidFn();
	public delegate void CancelFn();

	EUIImageButton btn_ok;
	EUIImageButton btn_cancel;
	VoidFn ok_fn;
	CancelFn cancel_fn;

	void Awake()
	{
		btn_ok.AddEvent(this, "btn_ok", "OnBtnOk");
		btn_cancel.AddEvent(this, "btn_cancel", "OnBtnCancel");
	}

	public void Init(int try_count, uint combo_time, int hit, Dictionary<string, object> cost, VoidFn ok_fn, CancelFn cancel_fn = null)
	{
		this.ok_fn = ok_fn;
		this.cancel_fn = cancel_fn;

		this.FGetComp<UILabel>("lbl_try_count").SetText(string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.RAID_TRY_COUNT), try_count));

		// 콤보 시간 안에 다시 들어가면 히트 보너스가 이어진다
		TimeSpan rest = App.clock.GetDateTimeFromUnixTime(combo_time) - App.clock.GetSyncUtcTime();
		// A combo_time of 0 means there is no combo. Otherwise the group shows only while time is
		// left, and 125 seconds left shows "02:05".
		bool is_combo = combo_time != 0 && rest.TotalSeconds > 0;
		this.GetGobj("grp_combo").SetActiveR(is_combo);
		if (is_combo)
		{
			this.FGetComp<UILabel>("grp_combo/lbl_time").SetText(string.Format("{0:00}:{1:00}", (int)rest.TotalMinutes, rest.Seconds));
			this.FGetComp<UILabel>("grp_combo/lbl_hit").SetText(string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.RAID_HIT_BONUS), hit));
		}

		// The loop breaks after the first entry, so only one cost is shown.
		foreach (KeyValuePair<string, object> kv in cost)
		{
			AppTools.ChangeUIThumnail(this.FGetComp<UISprite>("grp_cost/spr_icon"), kv.Key);
			this.FGetComp<UILabel>("grp_cost/lbl_sum").SetText(kv.Value);
			break;
		}
	}

	void OnBtnOk()
	{
		if (ok_fn != null)
			ok_fn();
	}

	void OnBtnCancel()
	{
		if (cancel_fn != null)
			cancel_fn();

		App.mdm.Pop();
	}
}
