using Xunit;

// J15 raids: the finder raid from the lobby, as a player runs it
public class RaidJobTests : IClassFixture<ServerFixture>
{
	readonly ServerFixture server;

	public RaidJobTests(ServerFixture server)
	{
		this.server = server;
	}

	// the found boss is listed, a fight against it is reported to the server, the list comes back with the fight counted
	[Fact]
	public void FinderRaidListFightAndResult()
	{
		using (PlayerSession p = new PlayerSession(server))
		{
			p.StartToLobby();
			p.Run("click grp_raid");
			string list = p.WaitFor("dump pnl_raid_main_list", "itm_battle_raid_boss_0");
			Assert.Contains("lbl_percent [UILabel] \"100%\"", list);
			Assert.Contains("lbl_hit [UILabel] \"0\"", list);
			p.Run("click itm_battle_raid_boss_0");
			p.WaitFor("screen", "dlg_select");
			p.Run("wait 1");
			p.Run("click dlg_select/btn_ok");
			p.WaitFor("screen", "pnl_battle_raid_boss");
			p.Run("click btn_skip");
			p.Run("click btn_result_check");
			p.WaitFor("screen", "pnl_battle_result_");
			p.Run("wait 2");
			p.Run("click grp_button_battle_raid/btn_request_explore_stop");
			p.WaitFor("screen", "pnl_raid_main_list\n");
			Assert.Contains("lbl_hit [UILabel] \"1\"", p.WaitFor("dump pnl_raid_main_list", "lbl_hit"));
		}
	}

	// the global boss: a fight plays on the big raid panel and ends on its result; the raid screen then counts it: rank 1, one try
	[Fact]
	public void GlobalRaidFightToItsResult()
	{
		using (PlayerSession p = new PlayerSession(server))
		{
			p.StartToLobby();
			p.Tap("pnl_mid/grp_boss");
			Assert.Contains("\"Raid try count 0\"", p.WaitFor("dump pnl_raid_boss/pnl_mid/grp_my_info", "lbl_try_count"));
			p.Tap("btn_join");
			p.WaitFor("screen", "dlg_raid_boss_join_yuki");
			p.Tap("dlg_raid_boss_join_yuki/btn_ok");
			p.WaitFor("dump pnl_battle_raid_boss_big", "GoPlayBattleSequence");
			p.Tap("btn_result_check");
			Assert.Contains("lbl_hit_num", p.WaitFor("dump pnl_battle_result_lose/pnl_mid/grp_battle_raid_boss", "lbl_damage_num"));
			p.Tap("grp_button_battle_raid/btn_request_explore_stop");
			string info = p.WaitFor("dump pnl_raid_boss/pnl_mid/grp_my_info", "\"Raid try count 1\"");
			Assert.Contains("lbl_rank [UILabel] \"1\"", info);
		}
	}
}
