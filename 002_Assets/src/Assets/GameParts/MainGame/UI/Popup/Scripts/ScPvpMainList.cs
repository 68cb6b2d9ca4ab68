/*
 * Runs one PvP round from the list screen. Picking an opponent checks the remaining tries and the
 * end time, then asks the server for battle data. ReqBattleStart builds both parties, computes the
 * whole fight locally and reports the result. ReqResult stores the new fame and pushes the battle
 * screen to replay it. sel_uid and battle_seq carry state between these steps, so they must run in
 * this order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// 경개산 PvP 목록 (pnl_pvp_main): 상대 선택 → 전투 계산 → 결과 전송 → 전투 재생
public class ScPvpMainList : MonoBehaviour
{
	/// <summary>
	/// Comes in through the screen context as pvp_info. userlist holds one List&lt;object&gt; per
	/// opponent row.
	/// </summary>
	public class PvpInfo
	{
		public int last_value;			// 남은 도전 횟수
		public uint last_update;
		public uint end_time;
		public int fame_point;
		public List<object> userlist;

		public PvpInfo(int last_value, uint last_update, uint end_time, int fame_point, List<object> userlist)
		{
			this.last_value = last_value;
			this.last_update = last_update;
			this.end_time = end_time;
			this.fame_point = fame_point;
			this.userlist = userlist;
		}
	}

	NScrollList scroll_list;
	EUIImageButton btn_back;
	PvpInfo pvp_info;
	BattleSequence battle_seq;
	string sel_uid;

	void Awake()
	{
		scroll_list = this.FGetComp<NScrollList>("pnl_mid/grp_grid");
		scroll_list.Init(App.prefab.LoadPrefab("ScrollList/itm_pvp_list"), 1);
		scroll_list.AddConfirmEvt(gameObject, "OnSelectUser");
		btn_back.AddEvent(this, "pnl_bottom/grp_button/btn_back", "OnBtnBack");
		btn_back.AddEvent(this, "pnl_mid/grp_info/btn_honor_shop", "OnBtnHonorShop");
	}

	void Start()
	{
		pvp_info = App.sm.PeekCTX().Get<PvpInfo>("pvp_info");

		this.FGetComp<UILabel>("pnl_mid/grp_info/lbl_fame_point").SetText(pvp_info.fame_point);
		this.FGetComp<UILabel>("pnl_mid/grp_info/lbl_count").SetText(pvp_info.last_value);
		DateTime end = App.clock.GetDateTimeFromUnixTime(pvp_info.end_time);
		this.FGetComp<UILabel>("pnl_mid/grp_info/lbl_end_time").SetText(end.ToString("MM/dd HH:mm"));

		scroll_list.Clear();
		foreach (object user in pvp_info.userlist)
		{
			scroll_list.Add().FGetComp<ItmPvpList>().InvalidateUserInfo(user as List<object>);
		}
		scroll_list.MoveFront();
	}

	void OnSelectUser(NScrollItem itm)
	{
		// Both checks run locally before any request: with zero tries, or once the synced time is
		// past end_time, a message is shown and nothing is sent.
		if (pvp_info.last_value <= 0)
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_PVP_COUNT));
			return;
		}
		if (App.clock.GetSyncUtcTime() > App.clock.GetDateTimeFromUnixTime(pvp_info.end_time))
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.PVP_NOT_OPEN_TIME));
			return;
		}
		sel_uid = itm.FGetComp<ItmPvpList>().useruid;
		App.lp.ReqPvpBattle(sel_uid);
	}

	// Rpvpbattle: 두 파티로 전투를 계산해 결과를 보낸다
	public void ReqBattleStart(Dictionary<string, object> dic)
	{
		BattleLogic.BATTLE_USER_INFO src;
		src.cards = ToBattleCards(dic.Get<List<object>>("src_party"));
		src.title_id = App.my.user_info.Get_Title();
		src.guild_bonus = App.gm.GetGuildBonus(true);
		src.guild_name = App.gm.m_GuildInfo.guildName;

		BattleLogic.BATTLE_USER_INFO dst;
		dst.cards = ToBattleCards(dic.Get<List<object>>("dst_party"));
		// The opponent's title, guild name and crew bonus are optional. enemy_crew_bonus is a list
		// of [id, value] pairs, and each id may appear only once because Dictionary.Add throws on
		// a duplicate key.
		dst.title_id = dic.TryGetValueEx<int>("title");
		dst.guild_bonus = new Dictionary<int, int>();
		dst.guild_name = dic.TryGetValueEx<string>("enemy_crew_name");
		List<object> crew_bonus = dic.TryGetValueEx<List<object>>("enemy_crew_bonus");
		if (crew_bonus != null)
		{
			foreach (object o in crew_bonus)
			{
				List<object> kv = o as List<object>;
				dst.guild_bonus.Add(kv.Get<int>(0), kv.Get<int>(1));
			}
		}

		// The seed is reset from the time, and a new Dungeon replaces App.my.dungeon before the
		// battle. StepAll runs the battle to its end and returns whether src won, and its
		// battle_seq is kept for the replay.
		App.rand.ResetSeed_Time();
		App.my.dungeon = new DUNGEON.Dungeon();
		App.my.dungeon.battle_logic.InitBattle(src, dst, false, false, true);
		bool win = App.my.dungeon.battle_logic.StepAll();
		battle_seq = App.my.dungeon.battle_logic.battle_seq;

		App.lp.ReqPvpResult(sel_uid, win ? 1 : 0);
	}

	// Rpvpresult: 명성 변화와 함께 전투 재생
	public void ReqResult(Dictionary<string, object> dic)
	{
		// The server's fame total replaces the honor points. The before value is the one in
		// pvp_info at entry.
		int after = dic.Get<int>("user_fame_point");
		App.my.wallet_info.Set_honor_point(after);

		Dictionary<string, object> ctx = new Dictionary<string, object>()
		{
			{ "battle_mode", Def.BATTLE_MODE.BATTLE },
			{ "battle_type", Def.BATTLE_TYPE.PVP },
			{ "seq", battle_seq },
			{ "dungeon_id", 5 },
			{ "bg", "pvp" },
			{ "before_fame_point", pvp_info.fame_point },
			{ "after_fame_point", after },
		};
		App.sm.Push("pnl_battle_normal", ctx);
	}

	/// <summary>
	/// Each party entry is a List&lt;object&gt; card record, turned into a BattleCard through
	/// App.fn.GetCard.
	/// </summary>
	static List<BattleCard> ToBattleCards(List<object> party)
	{
		List<BattleCard> cards = new List<BattleCard>();
		foreach (object o in party)
		{
			cards.Add(new BattleCard(App.fn.GetCard(o as List<object>)));
		}
		return cards;
	}

	// the fame won here is spent in the honor shop
	void OnBtnHonorShop()
	{
		App.sm.PushCom<ScHonorShop>("pnl_honor_shop");
	}

	void OnBtnBack()
	{
		// Back asks the server for the explore screen rather than popping.
		App.lp.ReqMainExplore();
	}
}
