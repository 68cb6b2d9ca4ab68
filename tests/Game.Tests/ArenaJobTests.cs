using Xunit;

// arena and PvP, as a player runs them from the lobby's community page
public class ArenaJobTests : IClassFixture<ServerFixture>
{
	readonly ServerFixture server;

	public ArenaJobTests(ServerFixture server)
	{
		this.server = server;
	}

	[Fact]
	public void ArenaIsLockedBelowLevelTen()
	{
		using (PlayerSession p = new PlayerSession(server))
		{
			p.StartToLobby();
			p.Run("click btn_user_pvp");
			// Below level ten the help dialog opens instead of the arena.
			Assert.DoesNotContain("pnl_arena_main", p.WaitFor("screen", "dlg_help_yuki"));
		}
	}

	// members 3750-3799 begin at level 10 (server rule): the merge and arena tutorials offered on arrival are played first
	// (the arena one waits for a swipe to the community page, then for the arena button); then queue for a 15-minute duel,
	// the result comes, the rating moves
	[Fact]
	public void LevelTenPlayerQueuesDuelsAndGetsTheResult()
	{
		using (PlayerSession p = new PlayerSession(server, 3750))
		{
			p.StartToLobby();
			p.PlayLevelTenTutorials();
			p.Run("click btn_user_pvp");
			Assert.Contains("lbl_rating [UILabel] \"1000\"", p.WaitFor("dump pnl_arena_main", "lbl_rating"));
			p.Run("click btn_battle");
			p.WaitFor("screen", "dlg_arena_select");
			p.Run("wait 1");
			p.Run("click pnl_fifteen_min/btn_start");
			// Forty seconds, since the three duels are fought before the result shows.
			p.WaitFor("screen", "dlg_rank_result", 40);
			string duels = p.Run("dump dlg_rank_result");
			Assert.Contains("itm_arena_rank_2", duels);
			// Split gives one piece more than there are marks; each of the three duels shows
			// exactly one win or lose mark.
			int wins = duels.Split("text_image_win").Length - 1;
			Assert.Equal(3, wins + duels.Split("text_image_lose").Length - 1);
			Assert.InRange(wins, 0, 2);	// Ren, three times as strong as the party, wins
			string info = p.Run("dump pnl_arena_main");
			Assert.Contains("lbl_count [UILabel] \"3/24\"", info);
			// Plus 20 a win, minus 10 a loss: one win gives 1000 + 20 - 20 = 1000, none gives 970.
			Assert.Contains("lbl_rating [UILabel] \"" + (1000 + 20 * wins - 10 * (3 - wins)) + "\"", info);
			Assert.Contains("itm_rank_reward_1", info);	// the rank rewards of the data, under the player's info
			// the ranking: the player among the arena's rivals, by rating
			p.Tap("dlg_rank_result/btn_close");
			p.Tap("dlg_confirm");	// the "wait for the result" note under it
			p.WaitFor("screen", "dialogs:\ninput");
			p.Tap("pnl_arena_main/pnl_bottom/grp_button/btn_rank");
			string rank = p.WaitFor("dump pnl_rank_info", "itm_arena_ranker_3");
			Assert.Contains("lbl_name [UILabel] \"Ren\"", rank);
			Assert.Contains("lbl_rating [UILabel] \"1500\"", rank);
		}
	}

	// PvP: the rivals are listed, a tap fights one: the fight is counted and played
	[Fact]
	public void PvpListFight()
	{
		using (PlayerSession p = new PlayerSession(server))
		{
			p.StartToLobby();
			p.Run("click btn_pvp");
			Assert.Contains("lbl_count [UILabel] \"5\"", p.WaitFor("dump pnl_pvp_main", "itm_pvp_list_2"));
			p.Run("click itm_pvp_list_0");
			p.WaitFor("screen", "pnl_battle_normal");
		}
	}
}
