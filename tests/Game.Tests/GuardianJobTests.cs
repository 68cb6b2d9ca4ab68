using System.Text.RegularExpressions;
using Xunit;

// guild guardian devils: a guild member looks at the guild's guardian cards and the one that leads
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
			// The guild in row 1 is expected to hold three guardians.
			GuildJobTests.JoinGuild(p, "itm_guild_list_1");
			GuildJobTests.Tap(p, "pnl_guild/pnl_bottom/grp_button/btn_guardian_devil");
			p.WaitFor("dump pnl_guild_guardian_devil/pnl_mid/grp_guild_card", "lbl_card_now [UILabel] \"3\"");
			GuildJobTests.Tap(p, "pnl_guild_guardian_devil/pnl_mid/btn_guardian_devil_edit");
			string list = p.WaitFor("dump pnl_guild_guardian_devil_edit/pnl_mid/grp_grid", "itm_guild_guardian_devil_2");
			// Exactly one guardian in the edit list carries the leader mark.
			Assert.Single(Regex.Matches(list, "spr_leader"));
			Assert.Contains("lbl_level [UILabel] \"Lv.1\"", list);
		}
	}

	// a level-15 leader (the server's 3800-3849 range: 1000 upgrade points) makes a guild, donates and draws a guardian with the
	// guild's points at the price Rcrewgachacost gives, then levels the leading guardian up with the guild's exp
	[Fact]
	public void LeaderDrawsAGuardian()
	{
		using (PlayerSession p = new PlayerSession(server, 3803))
		{
			p.StartToLobby();
			GuildJobTests.Tap(p, "pnl_main_community/pnl_bottom/grp_button/btn_guild");
			GuildJobTests.Tap(p, "dlg_guild_join_check/btn_crew_create");
			// The name field takes typing only once input is on.
			p.WaitFor("screen", "input on");
			p.Run("type dlg_guild_set_up/grp_guild_name/ipt_guild_name Larks");
			GuildJobTests.Tap(p, "dlg_guild_set_up/grp_guild_simbol/btn_simbol_devil");
			GuildJobTests.Tap(p, "dlg_guild_set_up/btn_ok");
			GuildJobTests.Tap(p, "dlg_confirm");
			GuildJobTests.Tap(p, "pnl_main_community/pnl_bottom/grp_button/btn_guild");
			GuildJobTests.Tap(p, "pnl_guild/pnl_bottom/grp_button/btn_guild_management");
			GuildJobTests.Tap(p, "pnl_guild_management/pnl_mid/btn_crew_user_information");
			GuildJobTests.Tap(p, "pnl_guild_management/pnl_bottom/grp_button/grp_tab_2/btn_guild_donate");
			p.WaitFor("screen", "input on");
			// The donation uses all 1000 upgrade points the range starts with.
			p.Run("type dlg_guild_donate/grp_guild_up 1000");
			p.Run("type dlg_guild_donate/grp_guild_coin 2000");
			GuildJobTests.Tap(p, "dlg_guild_donate/btn_ok");
			GuildJobTests.Tap(p, "dlg_confirm");
			GuildJobTests.Tap(p, "pnl_guild_management/pnl_bottom/grp_button/btn_back");
			GuildJobTests.Tap(p, "pnl_guild/pnl_bottom/grp_button/btn_guardian_devil");
			GuildJobTests.Tap(p, "pnl_guild_guardian_devil/pnl_bottom/btn_gacha");
			// 100 is the guild-point price shown before drawing.
			Assert.Contains("lbl_guild_up [UILabel] \"100\"", p.WaitFor("dump pnl_gacha_guardian_devil", "lbl_guild_up"));
			GuildJobTests.Tap(p, "pnl_gacha_guardian_devil/pnl_mid/grp_normal/btn_gacha");
			p.WaitFor("screen", "pnl_card_get_result [ScGuardianGetResult]");
			GuildJobTests.Tap(p, "pnl_card_get_result");
			GuildJobTests.Tap(p, "pnl_guardian_result_gacha/pnl_bottom/grp_button/btn_back");
			// The drawn guardian makes the count 4.
			p.WaitFor("dump pnl_guild_guardian_devil/pnl_mid/grp_guild_card", "lbl_card_now [UILabel] \"4\"");
			// the donation's 300 guild exp levels the leading guardian (Lucifer, AP 760) up: it gains the AP the level-up dialog promises
			GuildJobTests.Tap(p, "pnl_guild_guardian_devil/pnl_bottom/btn_merge_devil");
			GuildJobTests.Tap(p, "pnl_guild_guardian_devil_work/pnl_bottom/grp_button/btn_guardian_level_up");
			Assert.Contains("lbl_ap [UILabel] \"190\"", p.WaitFor("dump dlg_guardian_level_up/grp_result", "lbl_ap"));
			GuildJobTests.Tap(p, "dlg_guardian_level_up/btn_guardian_level_up");
			// 760 plus the promised 190 gives 950 at Lv.2.
			Assert.Contains("lbl_ap [UILabel] \"950\"", p.WaitFor("dump pnl_guild_guardian_devil_work/pnl_mid/pnl_card_info", "\"Lv.2\""));
		}
	}
}
