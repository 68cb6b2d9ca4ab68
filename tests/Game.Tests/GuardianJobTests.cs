using System.Text.RegularExpressions;
using Xunit;

// J13 guild guardian devils: a guild member looks at the guild's guardian cards and the one that leads
public class GuardianJobTests : IClassFixture<ServerFixture>
{
	readonly ServerFixture server;

	public GuardianJobTests(ServerFixture server)
	{
		this.server = server;
	}

	[Fact]
	public void MemberSeesTheGuildsGuardiansAndTheLeader()
	{
		using (PlayerSession p = new PlayerSession(server))
		{
			p.StartToLobby();
			GuildJobTests.JoinGuild(p, "itm_guild_list_1");
			GuildJobTests.Tap(p, "pnl_guild/pnl_bottom/grp_button/btn_guardian_devil");
			p.WaitFor("dump pnl_guild_guardian_devil/pnl_mid/grp_guild_card", "lbl_card_now [UILabel] \"3\"");
			GuildJobTests.Tap(p, "pnl_guild_guardian_devil/pnl_mid/btn_guardian_devil_edit");
			string list = p.WaitFor("dump pnl_guild_guardian_devil_edit/pnl_mid/grp_grid", "itm_guild_guardian_devil_2");
			Assert.Single(Regex.Matches(list, "spr_leader"));
			Assert.Contains("lbl_level [UILabel] \"Lv.1\"", list);
		}
	}
}
