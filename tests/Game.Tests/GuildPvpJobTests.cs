using Xunit;

// J14 guild PvP (crew battlefield): the areas to ask for, the request days, and the battle-point gacha
public class GuildPvpJobTests : IClassFixture<ServerFixture>
{
	readonly ServerFixture server;

	public GuildPvpJobTests(ServerFixture server)
	{
		this.server = server;
	}

	[Fact]
	public void MemberSeesTheAreasAndCannotPullWithoutBattlePoints()
	{
		using (PlayerSession p = new PlayerSession(server))
		{
			p.StartToLobby();
			GuildJobTests.JoinGuild(p, "itm_guild_list_1");
			GuildJobTests.Tap(p, "pnl_guild/pnl_bottom/grp_button/btn_guild_pvp");
			string areas = p.WaitFor("dump pnl_guild_pvp/pnl_mid/pnl_occupied_request_list", "itm_guild_pvp_1");
			Assert.Contains("\"Forest of Beginnings\"", areas);
			Assert.Contains("\"Tuesday ~ Wednesday\"", areas);
			GuildJobTests.Tap(p, "pnl_guild_pvp/pnl_mid/btn_occupied_point_gacha");
			Assert.Contains("lbl_point [UILabel] \"0\"", p.Run("dump pnl_guild_pvp/pnl_mid/pnl_occupied_point_gacha_list/grp_info"));
			GuildJobTests.Tap(p, "pnl_guild_pvp/pnl_bottom/grp_button/btn_pull");
			p.WaitFor("screen", "dlg_guild_point_gacha");
			GuildJobTests.Tap(p, "dlg_guild_point_gacha/btn_item_gacha");
			p.WaitFor("dump dlg_confirm", "\"Crew pvp point not enough\"");
		}
	}
}
