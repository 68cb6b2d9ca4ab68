using System.Text.RegularExpressions;
using Xunit;

// guild PvP (crew battlefield): a guild leader asks for an area on a request day, and takes the rank reward; on Sunday evening
// a member fights the guild that occupies an area in its occupied dungeon
public class GuildPvpJobTests : IClassFixture<RequestDayServerFixture>, IClassFixture<FightWindowServerFixture>
{
	/// <summary>
	/// Two servers, because asking for an area and fighting in it fall on different days of the
	/// week (see the class comment).
	/// </summary>
	readonly ServerFixture server, sunday;

	public GuildPvpJobTests(RequestDayServerFixture server, FightWindowServerFixture sunday)
	{
		this.server = server;
		this.sunday = sunday;
	}

	[Fact]
	public void LeaderAsksForAnAreaAndReceivesTheRankReward()
	{
		// A fixed member number rather than a new one, since the server begins some member ranges
		// differently.
		using (PlayerSession p = new PlayerSession(server, 3761))
		{
			p.StartToLobby();
			GuildJobTests.CreateGuild(p, "Herons");
			GuildJobTests.Tap(p, "pnl_guild/pnl_bottom/grp_button/btn_guild_pvp");
			// The wait is for the second row, so the first row's text is complete when it is
			// checked.
			Assert.Contains("\"Tuesday ~ Wednesday\"", p.WaitFor("dump pnl_guild_pvp/pnl_mid/pnl_occupied_request_list", "itm_guild_pvp_1"));
			GuildJobTests.Tap(p, "itm_guild_pvp_0");
			GuildJobTests.Tap(p, "pnl_guild_pvp/pnl_bottom/grp_button/btn_guild_occupy");
			// The request's confirmation uses the dlg_guild_leave dialog.
			GuildJobTests.Tap(p, "dlg_guild_leave/btn_ok");
			p.WaitFor("dump dlg_confirm", "Guild occupied req complete Forest of Beginnings");
			GuildJobTests.Tap(p, "dlg_confirm");
			// Once the request is accepted, the asked-for area's row shows the ready mark.
			Assert.Contains("spr_ready", p.Run("dump pnl_occupied_request_list/grp_grid/itm_guild_pvp_0"));
			GuildJobTests.Tap(p, "pnl_guild_pvp/pnl_bottom/grp_button/btn_reward");
			string rewards = p.WaitFor("dump pnl_guild_pvp_reward/pnl_mid/pnl_rank_reward", "itm_guild_pvp_reward_1");
			Assert.Contains("\"Guardian (1) + Silver (10000)\"", rewards);
			// spr_get marks a rank reward that can still be received.
			Assert.Contains("spr_get", rewards);
			GuildJobTests.Tap(p, "pnl_guild_pvp_reward/pnl_bottom/grp_button/btn_receive");
			GuildJobTests.Tap(p, "dlg_guild_leave/btn_ok");
			p.WaitFor("dump dlg_confirm", "Guild reward complete");
			// After receipt the mark is gone, so the reward is not offered a second time.
			Assert.DoesNotContain("spr_get", p.Run("dump pnl_guild_pvp_reward/pnl_mid/pnl_rank_reward"));
		}
	}

	// the occupied dungeon of area 1 (held by the made-up Night Owls): a member and the guardian fought and beaten, the points in the
	// area's ranking
	[Fact]
	public void MemberFightsTheOccupyingGuildForPoints()
	{
		using (PlayerSession p = new PlayerSession(sunday, 3763))
		{
			p.StartToLobby();
			GuildJobTests.CreateGuild(p, "Egrets");
			GuildJobTests.Tap(p, "pnl_guild/pnl_bottom/grp_button/btn_back");
			p.Tap("pnl_main_explore/pnl_bottom/grp_button/btn_explore");
			p.WaitFor("screen", "pnl_explore");
			p.WaitFor("dump pnl_explore", "pnl_explore(Clone) [ScExplore]");	// the screen's script, which binds the area buttons, comes once it has loaded
			p.Tap("btn_dungeon_1");
			p.WaitFor("dump grp_dungeon_list", "Forest Stronghold");
			// The first tap may only select the row, and the second opens the entry dialog.
			p.Tap("itm_dungeon_2");
			p.Tap("itm_dungeon_2");
			Assert.Contains("lbl_guild_name [UILabel] \"Night Owls\"", p.WaitFor("dump dlg_guild_pvp_enter", "lbl_suho"));
			p.Tap("dlg_guild_pvp_enter/btn_ok");
			p.WaitFor("screen", "dlg_dungeon_mission");
			p.Tap("dlg_dungeon_mission");
			p.Tap("btn_card_0");
			Assert.Contains("\"Mika\"", p.WaitFor("dump pnl_battle_start_arena_replay", "ani_touch_screen"));
			p.Tap("pnl_battle_start_arena_replay");
			p.WaitFor("screen", "dlg_guild_support");
			p.Tap("dlg_guild_support/btn_ok");
			// Beating the member gives 12 points.
			Assert.Contains("lbl_point [UILabel] \"12\"", p.WaitFor("dump pnl_battle_result_win", "grp_battle_guild_pvp"));
			p.Tap("pnl_battle_result_win/pnl_bottom/grp_button/btn_ok");
			// Half of the dungeon is cleared after the first of its two fights; the guardian's
			// boss fight follows.
			p.WaitFor("dump pnl_dungeon", "\"50%\"");
			p.Tap("btn_card_0");
			p.WaitFor("dump pnl_battle_start_boss", "ani_touch_screen");
			p.Tap("pnl_battle_start_boss");
			p.WaitFor("screen", "pnl_battle_result_win");
			p.Tap("pnl_battle_result_win/pnl_bottom/grp_button/btn_ok");
			p.WaitFor("dump pnl_dungeon", "ani_touch_screen");
			p.Tap("ani_container");
			p.WaitFor("screen", "dlg_select");
			p.Tap("dlg_select/btn_cancel");
			p.WaitFor("screen", "pnl_explore [ScExplore]\n");
			p.Tap("btn_back");
			p.WaitFor("screen", "pnl_main_explore\n");
			p.Tap("pnl_main_community/pnl_bottom/grp_button/btn_guild");
			p.Tap("pnl_guild/pnl_bottom/grp_button/btn_guild_pvp");
			// Tapped twice for the same reason as the dungeon row.
			p.Tap("itm_guild_pvp_0");
			p.Tap("itm_guild_pvp_0");
			// The points are read from the third quoted label after the guild's name in its
			// ranking row.
			string ranking = p.WaitFor("dump pnl_guild_pvp_ranking", "itm_guild_pvp_ranking_1");
			// the member's 12 and the guardian's points
			Assert.True(int.Parse(Regex.Match(ranking, "\"Egrets\"[^\"]*\"[^\"]*\"[^\"]*\"[^\"]*\"[^\"]*\"(\\d+)\"").Groups[1].Value) > 12, ranking);
		}
	}
}
