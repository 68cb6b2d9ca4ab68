using Xunit;

// J08 dungeon exploration: world map, an area's dungeon list, entering (energy paid), steps through the cells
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
		p.Tap("pnl_main_explore/pnl_bottom/grp_button/btn_explore");
		p.WaitFor("screen", "pnl_explore");
		p.Tap("btn_dungeon_1");
		Assert.Contains("lbl_cost [UILabel] \"4\"", p.WaitFor("dump grp_dungeon_list", "Forest Gate"));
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
			p.Run("wait 6");
			// a step of the ten: the progress shows it, unless the cell turned up a battle, which takes the screen
			string progress = p.Run("dump pgb_dungeon_progress");
			Assert.True(progress.Contains("lbl_progress [UILabel] \"10%\"") || p.Run("screen").Contains("pnl_battle_normal"), progress);
		}
	}
}
