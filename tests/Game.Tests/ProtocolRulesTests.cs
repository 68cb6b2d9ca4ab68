/*
 * Checks client rules in-process, with no server running. It covers AES through HttpCaller's
 * non-public methods, which Call reaches by reflection, the control-flag list turned into bits,
 * the group gacha price table, and Clock's day change. The class sits in the App collection
 * because the clock test writes shared App.my state.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Xunit;

// HttpCaller's AES, ServerData's control flags and gacha costs, Clock's day change
[Collection("App")]
public class ProtocolRulesTests
{
	[Fact]
	public void HttpCaller_aes_round_trip_of_non_ascii_text_between_two_parties()
	{
		byte[] key = new byte[32];
		for (int i = 0; i < key.Length; i++) key[i] = (byte)(i * 7 + 1);
		string json = "{\"cmd\":\"QChat\",\"msg\":\"안녕하세요 — ça va? 日本語\"}";

		// Two separate HttpCaller instances are used, so the round trip rests only on the shared
		// key.
		byte[] cipher = (byte[])Call(new HttpCaller(), "EncryptAes", json, key);
		string plain = (string)Call(new HttpCaller(), "Decrypt", cipher, key);

		// The cipher must be whole 16-byte blocks. The decrypted text may end in spaces or zero
		// characters, so these are trimmed before comparing.
		Assert.Equal(0, cipher.Length % 16);
		Assert.Equal(json, plain.TrimEnd(' ', '\0'));
	}

	[Fact]
	public void ServerData_control_flags_are_the_bits_set_to_1_in_the_list()
	{
		ServerData sv = new ServerData();
		List<object> info = new List<object>();
		// Entries 0, 2 and 33 of the 34 are set. Of the flags checked, only DUNGEON, SHOP and
		// CREWREWARD are expected on.
		for (int i = 0; i < 34; i++) info.Add(i == 0 || i == 2 || i == 33 ? 1 : 0);
		sv.SetControlFlag(info);

		Assert.True(sv.CheckControlFlag(Def.CONTROL_FLAG.DUNGEON));
		Assert.True(sv.CheckControlFlag(Def.CONTROL_FLAG.SHOP));
		Assert.True(sv.CheckControlFlag(Def.CONTROL_FLAG.CREWREWARD));	// bit 33: a 64-bit shift
		Assert.False(sv.CheckControlFlag(Def.CONTROL_FLAG.TRADE));
		Assert.False(sv.CheckControlFlag(Def.CONTROL_FLAG.CRACK_DUNGEON));
		Assert.False(sv.CheckControlFlag(Def.CONTROL_FLAG.CREWPVP));
	}

	[Fact]
	public void ServerData_group_gacha_cost_beyond_the_list_stays_at_the_last_price()
	{
		ServerData.GachaCost cost = new ServerData.GachaCost();
		cost.Init(300, new List<object> { 270, 250, 200 }, 200, 1000, 30, 100);

		// Index 1 takes the second price, 250. Index 7 lies beyond the three-entry list and falls
		// back to the last price, 200.
		Assert.Equal(250, cost.Get_premium_group_cost(1));
		Assert.Equal(200, cost.Get_premium_group_cost(7));
	}

	[Theory]
	[InlineData(0, false, false)]		// 22:30 -> 23:30 server time: same day
	[InlineData(3600, false, true)]	// the server's zone puts 23:30 UTC past midnight
	[InlineData(0, true, true)]		// attendance asked for: a day change whatever the time
	public void Clock_day_changes_at_the_servers_local_midnight(int zone, bool attendance, bool changed)
	{
		Clock clock = new Clock();
		// The start is 22:30 UTC, and the check below comes one hour later at 23:30. With a zone
		// of 3600 the server's local time is already 00:30 of the next day.
		uint t = clock.GetUnixTime(new DateTime(2020, 1, 1, 22, 30, 0, DateTimeKind.Utc));
		clock.SyncServerTime(t, (uint)zone);
		clock.req_attendance = attendance;
		// A day change adds one energy potion, so the count is reset first so the assert can
		// expect exactly 1.
		App.my.daily_event.today_energy_potion = 0;

		Assert.Equal(changed, clock.CheckDayChanged(t + 3600));
		Assert.Equal(changed ? 1 : 0, App.my.daily_event.today_energy_potion);
		Assert.False(clock.req_attendance);
	}

	static object Call(object target, string name, params object[] args)
	{
		// Rethrowing the inner exception lets xUnit report the invoked method's own failure.
		try { return target.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args); }
		catch (TargetInvocationException e) { throw e.InnerException; }
	}
}
