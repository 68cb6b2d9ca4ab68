using System.Linq;
using Xunit;

// dungeon exploration: world map, an area's dungeon list, entering (energy paid), steps through the cells
public class DungeonJobTests : IClassFixture<ServerFixture>
{
	readonly ServerFixture server;

	public DungeonJobTests(ServerFixture server)
	{
		this.server = server;
	}

	// from the lobby into the first dungeon of the first area, past its mission note
	internal static void EnterFirstDungeon(PlayerSession p)
	{
		p.StartToLobby();
		EnterFirstDungeonFromLobby(p);
	}

	// the same from the lobby already reached
	internal static void EnterFirstDungeonFromLobby(PlayerSession p)
	{
		p.Tap("pnl_main_explore/pnl_bottom/grp_button/btn_explore");
		p.WaitFor("screen", "pnl_explore");
		p.WaitFor("dump pnl_explore", "pnl_explore(Clone) [ScExplore]");	// the screen's script, which binds the area buttons, comes once it has loaded
		p.Tap("btn_dungeon_1");
		// The dungeon list fills in after the area tap; waiting for the dungeon's name first keeps
		// the cost check from reading a half-built list.
		Assert.Contains("lbl_cost [UILabel] \"4\"", p.WaitFor("dump grp_dungeon_list", "Forest Gate"));
		// The row is tapped twice, and the wait below expects dlg_dungeon_num_result only after
		// the second tap.
		p.Tap("itm_dungeon_0");
		p.Tap("itm_dungeon_0");
		p.WaitFor("screen", "dlg_dungeon_num_result");
		p.Tap("dlg_dungeon_num_result/dlg_select_yuki/btn_set");
		p.WaitFor("screen", "dlg_dungeon_mission");
		p.Tap("dlg_dungeon_mission");
	}

	[Fact]
	public void EntersADungeonAndStepsThroughItsCells()
	{
		using (PlayerSession p = new PlayerSession(server))
		{
			EnterFirstDungeon(p);
			Assert.Contains("lbl_progress [UILabel] \"0%\"", p.Run("dump pnl_dungeon/pnl_mid/pgb_dungeon_progress"));
			p.Tap("btn_card_0");
			// This is a fixed wait rather than a WaitFor because the step can end on either of two
			// screens, both checked below.
			p.Run("wait 6");
			// a step of the ten: the progress shows it, unless the cell turned up a battle, which takes the screen
			string progress = p.Run("dump pgb_dungeon_progress");
			Assert.True(progress.Contains("lbl_progress [UILabel] \"10%\"") || p.Run("screen").Contains("pnl_battle_normal"), progress);
		}
	}

	// every cell to the boss at the end (a friend's support chosen when asked), the clear: first-clear reward, fame, retry offer declined
	[Fact]
	public void ADungeonIsWalkedToItsBossClearedAndLeft()
	{
		using (PlayerSession p = new PlayerSession(server))
		{
			EnterFirstDungeon(p);
			string[][] taps = {	// what is on the screen, what to tap: a dialog before the screen under it
				new[] { "dlg_boss_support", "itm_friend_card_0" }, new[] { "dlg_level_up", "dlg_level_up" }, new[] { "dlg_select", "dlg_select/btn_cancel" },
				new[] { "dlg_meet_friend", "btn_ignore" }, new[] { "dlg_dungeon_mission", "dlg_dungeon_mission" }, new[] { "pnl_result_getcard", "btn_decision" },
				new[] { "pnl_battle_start_boss", "pnl_battle_start_boss" }, new[] { "pnl_battle_result_win", "pnl_battle_result_win/pnl_bottom/grp_button/btn_ok" },
				new[] { "pnl_battle_", "btn_quickly" }, new[] { "\"100%\"", null }, new[] { "pnl_dungeon", "btn_card_0" } };
			// The walk is capped at 80 rounds so a stuck screen ends the test. It stops once the
			// dungeon shows its touch-screen prompt after the boss.
			for (int i = 0; i < 80 && !p.Run("dump pnl_dungeon").Contains("ani_touch_screen"); i++)
			{
				// The boss start panel is found only by dump, so its dump is added. Its "no such
				// object" answer is removed because it names pnl_battle_start_boss and would match
				// that entry every round.
				string screen = p.Run("screen") + p.Run("dump pnl_battle_start_boss").Replace("no such object: pnl_battle_start_boss", "") + p.Run("dump pgb_dungeon_progress");
				// The first match wins, so the table's order matters. Dialogs come before the
				// screen under them, the boss start before the generic "pnl_battle_" prefix, and a
				// full "100%" (tap nothing, let the boss come) before the plain dungeon entry.
				string[] tap = taps.First(t => screen.Contains(t[0]));
				// A null tap means only wait for what comes next.
				if (tap[1] != null) p.Tap(tap[1]);
				// The support dialog needs a friend card chosen and then its OK.
				if (tap[0] == "dlg_boss_support")
					p.Tap("dlg_boss_support/btn_ok");
				p.Run("wait 3");
			}
			p.Tap("ani_container");
			Assert.Contains("lbl_coin [UILabel] \"500\"", p.WaitFor("dump dlg_dungeon_clear", "lbl_item_name [UILabel] \"Imp\""));
			p.Tap("dlg_dungeon_clear");
			Assert.Contains("Claer fame point msg 10", p.WaitFor("dump dlg_confirm", "lbl_content"));
			p.Tap("dlg_confirm");
			p.Run("wait 3");
			if (p.Run("screen").Contains("dlg_select"))	// the retry is offered only on the day of the login (CheckRetry)
				p.Tap("dlg_select/btn_cancel");
			// The trailing newline makes the match end at this name, not at a longer one that
			// starts with it.
			p.WaitFor("screen", "pnl_explore [ScExplore]\n");
		}
	}
}
