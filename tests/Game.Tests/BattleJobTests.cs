using Xunit;

// battle: a dungeon's battle cell, simulated by the client and played back, won: its rewards and the recruited devil, in the card list
public class BattleJobTests : IClassFixture<SeededServerFixture>
{
	readonly ServerFixture server;

	public BattleJobTests(SeededServerFixture server)
	{
		this.server = server;
	}

	[Fact]
	public void ABattleCellIsFoughtAndItsWinShown()
	{
		using (PlayerSession p = new PlayerSession(server))
		{
			DungeonJobTests.EnterFirstDungeon(p);
			// cells are drawn on the dungeon's chances (the server's seed fixed: the same cells each run); the last of its ten is the boss
			for (int i = 0; i < 10 && !p.Run("screen").Contains("pnl_battle_normal"); i++)
			{
				p.Tap("btn_card_0");
				p.Run("wait 6");
				// a passer-by met on the way asks to be invited: passed by
				if (p.Run("screen").Contains("dlg_meet_friend")) p.Tap("dlg_meet_friend/btn_ignore");
			}
			p.Tap("btn_quickly");
			// A long wait, since the whole battle is simulated before the result shows.
			string win = p.WaitFor("dump pnl_battle_result_win", "lbl_coin", 90);
			// the cell's silver (60 a devil, 150 a rare one) and the devil that joins
			Assert.Matches("lbl_coin \\[UILabel\\] \"(60|120|180|150)\"", win);
			Assert.Contains("dlg_card_front [GoCard]", win);
			p.Tap("pnl_battle_result_win/pnl_bottom/grp_button/btn_ok");
			p.WaitFor("screen", "pnl_dungeon [ScDungeon]\n");
			// out of the dungeon, the devil is in the card list at once
			p.Tap("pnl_dungeon/pnl_bottom/grp_button/btn_exit");
			p.WaitFor("screen", "dlg_select");
			p.Tap("dlg_select/btn_ok");
			p.WaitFor("screen", "screens:\n  pnl_explore");
			p.Tap("pnl_explore/pnl_bottom/grp_button/btn_back");
			// Five starting cards plus the recruited devil gives 6.
			p.WaitFor("dump pnl_main_management/pnl_mid/btn_card_total", "lbl_card_now [UILabel] \"6\"");
		}
	}
}
