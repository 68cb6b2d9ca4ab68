using Xunit;

// raids: the finder raid from the lobby, as a player runs it
public class RaidJobTests : IClassFixture<ServerFixture>
{
	readonly ServerFixture server;

	public RaidJobTests(ServerFixture server)
	{
		this.server = server;
	}

	// the found boss is listed, a fight against it plays to its result (skipped) and is reported to the server, the list comes back with
	// the fight counted
	[Fact]
	public void FinderRaidListFightAndResult()
	{
		using (PlayerSession p = new PlayerSession(server))
		{
			p.StartToLobby();
			p.Run("click grp_raid");
			// The first boss row is awaited before its labels are read; a fresh boss shows full
			// health, 100%, and no hits.
			string list = p.WaitFor("dump pnl_raid_main_list", "itm_battle_raid_boss_0");
			Assert.Contains("lbl_percent [UILabel] \"100%\"", list);
			Assert.Contains("lbl_hit [UILabel] \"0\"", list);
			p.Run("click itm_battle_raid_boss_0");
			p.WaitFor("screen", "dlg_select");
			p.Run("wait 1");
			p.Run("click dlg_select/btn_ok");
			p.WaitFor("screen", "pnl_battle_raid_boss");
			p.Run("click btn_skip");
			p.WaitFor("screen", "pnl_battle_result_", 120);	// the fight's own end
			p.Run("wait 2");
			p.Run("click grp_button_battle_raid/btn_request_explore_stop");
			// The trailing newline matches the panel's own line only, not a longer name that
			// starts with it.
			p.WaitFor("screen", "pnl_raid_main_list\n");
			// The hit count goes from 0 to 1 only once the fight's result has been reported to the
			// server.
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
			// The try count is read before joining so that the later count of 1 is this fight's
			// alone.
			Assert.Contains("\"Raid try count 0\"", p.WaitFor("dump pnl_raid_boss/pnl_mid/grp_my_info", "lbl_try_count"));
			p.Tap("btn_join");
			p.WaitFor("screen", "dlg_raid_boss_join_yuki");
			p.Tap("dlg_raid_boss_join_yuki/btn_ok");
			// GoPlayBattleSequence in the dump shows the fight is playing on the big panel.
			p.WaitFor("dump pnl_battle_raid_boss_big", "GoPlayBattleSequence");
			p.Tap("btn_result_check");
			// The fight ends on the lose result, and that panel shows both damage and hits.
			Assert.Contains("lbl_hit_num", p.WaitFor("dump pnl_battle_result_lose/pnl_mid/grp_battle_raid_boss", "lbl_damage_num"));
			p.Tap("grp_button_battle_raid/btn_request_explore_stop");
			// This waits for the count to read 1 rather than reading it once, since the raid
			// screen refills after the report.
			string info = p.WaitFor("dump pnl_raid_boss/pnl_mid/grp_my_info", "\"Raid try count 1\"");
			Assert.Contains("lbl_rank [UILabel] \"1\"", info);
			Assert.Contains("lbl_name [UILabel] \"Mika\"", p.Run("dump pnl_raid_boss/pnl_mid/grp_friend_rank"));	// the player's friend
		}
	}

	// a guild member opens the guild raid before any boss: no boss to name; his dungeon entry fills the guild's raid gauge; the boss is
	// summoned from the explore map and fought: its damage counts, and so does the try count
	[Fact]
	public void GuildMemberSummonsTheGuildBossAndDamagesIt()
	{
		using (PlayerSession p = new PlayerSession(server))
		{
			p.StartToLobby();
			GuildJobTests.JoinGuild(p, "itm_guild_list_0");
			GuildJobTests.Tap(p, "pnl_guild/pnl_bottom/grp_button/btn_guild_raid");
			p.WaitFor("screen", "pnl_guild_raid");
			p.Run("wait 1");
			// With no boss yet there is no boss to name, so no confirm dialog opens.
			Assert.DoesNotContain("dlg_confirm", p.Run("screen"));
			GuildJobTests.Tap(p, "pnl_guild_raid/pnl_bottom/grp_button/btn_back");
			// The newline keeps this from matching pnl_guild_raid, which starts with the same
			// text.
			p.WaitFor("screen", "pnl_guild\n");
			GuildJobTests.Tap(p, "pnl_guild/pnl_bottom/grp_button/btn_back");
			DungeonJobTests.EnterFirstDungeonFromLobby(p);
			// Exit is retried up to ten times, a second apart, until its confirm dialog is shown.
			for (int i = 0; i < 10 && !p.Run("screen").Contains("dlg_select"); i++)
			{
				p.Run("wait 1");
				p.Run("click pnl_dungeon/pnl_bottom/grp_button/btn_exit");
			}
			p.Tap("dlg_select/btn_ok");
			p.WaitFor("dump pnl_explore/pnl_bottom/grp_button", "grp_crew_raid_neon");
			p.Tap("pnl_explore/pnl_bottom/grp_button/btn_crew_raid");
			// The dungeon entry has filled the guild gauge to 5000, which the summon needs.
			p.WaitFor("dump dlg_guild_raid", "lbl_gauge [UILabel] \"5000\"");
			p.Tap("dlg_guild_raid/grp_raid_1/btn_raid");
			p.Tap("pnl_explore/pnl_bottom/grp_button/btn_back");
			GuildJobTests.Tap(p, "pnl_main_community/pnl_bottom/grp_button/btn_guild");
			GuildJobTests.Tap(p, "pnl_guild/pnl_bottom/grp_button/btn_guild_raid");
			// The boss's name on the guild raid panel shows the summon went through.
			p.WaitFor("dump pnl_guild_raid", "\"Labyrinth Keeper\"");
			p.Tap("pnl_guild_raid/pnl_bottom/grp_button/btn_join");
			p.Tap("dlg_raid_boss_join_yuki/btn_ok");
			p.WaitFor("screen", "pnl_battle_raid_boss_big");
			p.Run("click btn_skip");
			p.Run("click btn_result_check");
			p.WaitFor("screen", "pnl_battle_result_");
			p.Run("wait 2");
			p.Run("click grp_button_battle_raid/btn_request_explore_stop");
			// The result may be a win, so its ok is tapped as well as the explore stop.
			p.Run("click pnl_battle_result_win/pnl_bottom/grp_button/btn_ok");
			string raid = p.WaitFor("dump pnl_guild_raid", "itm_raid_rank_info_0", 120);
			// The damage must start with a digit from 1 to 9, so a zero damage fails.
			Assert.Matches("lbl_damage_num \\[UILabel\\] \"[1-9]", raid);
			Assert.Contains("\"Raid try count 1\"", raid);
		}
	}
}
