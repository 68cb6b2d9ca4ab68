/*
 * Lists the crew's raid areas from the dialog context's "crewraidlist", one row per area up to
 * five, each naming the area and, once summoned, its boss. Start fills the rows and binds each
 * row's button to a fixed handler that passes its index to SelectRaid. SelectRaid closes the
 * dialog first. It then requests the raid's info if a boss exists, or a summon with the current
 * user id when the crew gauge is above zero.
 */
using System.Collections.Generic;
using UnityEngine;

// 크루 레이드 목록 (dlg_guild_raid, Rcrewraidlist "crewraidlist"): 지역별 크루 보스; 없는 곳은 게이지로 소환, 있는 곳은 도전
public class DlgGuildRaid : DlgComp
{
	const int MAX_RAID = 5;

	EUIImageButton btn_close;
	List<object> raid_list;

	void Awake()
	{
		btn_close.AddEvent(this, "btn_close", "OnBtnClose");
	}

	// 한 줄: [area_id, boss_id (0: 소환 전)]
	void Start()
	{
		raid_list = App.mdm.PeekCTX().Get<List<object>>("crewraidlist");
		this.FGetComp<UILabel>("lbl_gauge").SetText(App.gm.m_GuildInfo.crewRaidGauge);
		for (int i = 0; i < MAX_RAID; i++)
		{
			string path = "grp_raid_" + (i + 1);
			// Rows beyond the list are hidden; entries past the fifth are never shown.
			this.GetGobj(path).SetActiveR(i < raid_list.Count);
			if (i >= raid_list.Count)
				continue;
			List<object> raid = raid_list.Get<List<object>>(i);
			this.FGetComp<UILabel>(path + "/lbl_area").SetText(App.db.GetLocale(LOCALE_DB.LT.AREA_LOCALE, raid.Get<int>(0)));
			// A boss id of 0 means nothing is summoned yet, so the boss label stays empty.
			this.FGetComp<UILabel>(path + "/lbl_boss").SetText(raid.Get<int>(1) != 0 ? App.fn.GetCardName(raid.Get<int>(1)) : string.Empty);
			this.FGetComp<UIButtonMessage>(path + "/btn_raid").AddEvent(gameObject, "OnBtnRaid" + (i + 1));
		}
	}

	void OnBtnRaid1() { SelectRaid(0); }
	void OnBtnRaid2() { SelectRaid(1); }
	void OnBtnRaid3() { SelectRaid(2); }
	void OnBtnRaid4() { SelectRaid(3); }
	void OnBtnRaid5() { SelectRaid(4); }

	void SelectRaid(int idx)
	{
		List<object> raid = raid_list.Get<List<object>>(idx);
		App.mdm.Pop();
		// A summoned boss goes straight to its info. Otherwise a gauge of zero or less shows a
		// warning instead of sending a summon request.
		if (raid.Get<int>(1) != 0)
			App.lp.ReqCrewRaidInfo();
		else if (App.gm.m_GuildInfo.crewRaidGauge <= 0)
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_RAID_NOT_ENOUGH_GAUGE));
		else
			App.lp.ReqCrewRaidSummon(int.Parse(App.my.Get_useruid()), raid.Get<int>(0));
	}

	void OnBtnClose()
	{
		App.mdm.Pop();
	}
}
