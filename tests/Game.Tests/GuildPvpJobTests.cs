using Xunit;

// J14 guild PvP (crew battlefield): a guild leader asks for an area on a request day, and takes the rank reward
public class GuildPvpJobTests : IClassFixture<RequestDayServerFixture>
{
	readonly ServerFixture server;

	public GuildPvpJobTests(RequestDayServerFixture server)
	{
		this.server = server;
	}

	[Fact]
	public void LeaderAsksForAnAreaAndReceivesTheRankReward()
	{
		using (PlayerSession p = new PlayerSession(server, 3761))
		{
			p.StartToLobby();
			GuildJobTests.CreateGuild(p, "Herons");
			GuildJobTests.Tap(p, "pnl_guild/pnl_bottom/grp_button/btn_guild_pvp");
			Assert.Contains("\"Tuesday ~ Wednesday\"", p.WaitFor("dump pnl_guild_pvp/pnl_mid/pnl_occupied_request_list", "itm_guild_pvp_1"));
			GuildJobTests.Tap(p, "itm_guild_pvp_0");
			GuildJobTests.Tap(p, "pnl_guild_pvp/pnl_bottom/grp_button/btn_guild_occupy");
			GuildJobTests.Tap(p, "dlg_guild_leave/btn_ok");
			p.WaitFor("dump dlg_confirm", "Guild occupied req complete Forest of Beginnings");
			GuildJobTests.Tap(p, "dlg_confirm");
			Assert.Contains("spr_ready", p.Run("dump pnl_occupied_request_list/grp_grid/itm_guild_pvp_0"));
			GuildJobTests.Tap(p, "pnl_guild_pvp/pnl_bottom/grp_button/btn_reward");
			string rewards = p.WaitFor("dump pnl_guild_pvp_reward/pnl_mid/pnl_rank_reward", "itm_guild_pvp_reward_1");
			Assert.Contains("\"Guardian (1) + Silver (10000)\"", rewards);
			Assert.Contains("spr_get", rewards);
			GuildJobTests.Tap(p, "pnl_guild_pvp_reward/pnl_bottom/grp_button/btn_receive");
			GuildJobTests.Tap(p, "dlg_guild_leave/btn_ok");
			p.WaitFor("dump dlg_confirm", "Guild reward complete");
			Assert.DoesNotContain("spr_get", p.Run("dump pnl_guild_pvp_reward/pnl_mid/pnl_rank_reward"));
		}
	}
}
