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
}
