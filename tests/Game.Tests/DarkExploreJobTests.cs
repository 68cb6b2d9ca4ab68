using Xunit;

// dark explore: a card away on a timed expedition, skipped with gold, its rewards sent to the gift box
public class DarkExploreJobTests : IClassFixture<ServerFixture>
{
	readonly ServerFixture server;

	public DarkExploreJobTests(ServerFixture server)
	{
		this.server = server;
	}

	// a tap once the screen has settled, then what the command shows when it holds the text
	static string Tap(PlayerSession p, string path, string cmd, string text)
	{
		p.Run("wait 2");
		p.Run("click " + path);
		return p.WaitFor(cmd, text);
	}

	// the start's dialogs over the lobby (login reward, its note, things to do), closed when they show
	static void CloseStartDialogs(PlayerSession p)
	{
		// The start dialogs take time to appear; each is closed only if it shows, since not every
		// start brings all three.
		p.Run("wait 4");
		// The trailing space keeps "dlg_login_event " from matching dlg_login_event_sub.
		foreach (string[] dlg in new[] { new[] { "dlg_login_event ", "dlg_login_event/grp_date/pnl_btn" },
			new[] { "dlg_login_event_sub ", "dlg_login_event_sub" }, new[] { "dlg_navigator ", "dlg_navigator/btn_cancel" } })
			if (p.Run("screen").Contains(dlg[0]))
			{
				p.Run("click " + dlg[1]);
				p.Run("wait 2");
			}
	}

	[Fact]
	public void CardExploresSkipsWithGoldAndRewardsReachTheGiftBox()
	{
		using (PlayerSession p = new PlayerSession(server))
		{
			p.StartToLobby();
			CloseStartDialogs(p);
			Tap(p, "grp_dark_explore", "screen", "pnl_dark_explore");
			// every card is in the party: none to send
			Assert.Contains("Select card list empty", Tap(p, "btn_dark_explore_start", "dump dlg_confirm", "lbl_content"));
			Tap(p, "dlg_confirm", "screen", "dialogs:\ninput");
			Tap(p, "btn_back", "screen", "pnl_main_explore");
			Tap(p, "btn_edit_party", "screen", "pnl_edit_party");
			Tap(p, "card_5", "dump pnl_card_select_action", "btn_change_btn_3");
			Tap(p, "btn_change_btn_3", "screen", "pnl_edit_party");
			Tap(p, "btn_decision", "screen", "dlg_confirm_party_info");
			Assert.Contains("Save party", Tap(p, "btn_ok", "dump dlg_confirm", "lbl_content"));
			Tap(p, "dlg_confirm", "screen", "dialogs:\ninput");
			Tap(p, "btn_back", "screen", "pnl_main_explore");
			Tap(p, "grp_dark_explore", "screen", "pnl_dark_explore");
			Tap(p, "btn_dark_explore_start", "screen", "pnl_own_card_list");
			Tap(p, "itm_own_card_list_0", "screen", "DlgDarkExploreSelectDungeon");
			p.Run("wait 2");
			p.Run("click itm_dark_explore_dungeon_0");	// the first tap picks the row, the second confirms it
			// The closing bracket matches the DlgDarkExplore class alone, not
			// DlgDarkExploreSelectDungeon shown before it.
			Tap(p, "itm_dark_explore_dungeon_0", "screen", "DlgDarkExplore]");
			string explore = Tap(p, "grp_1/btn_start", "dump pnl_dark_explore", "btn_dark_explore_skip");
			Assert.Contains("\"Valkyrie is exploring\"", explore);
			// A second may pass before the dump, so 00 : 59 : xx is accepted as well as the full
			// hour.
			Assert.Matches("lbl_time \\[UILabel\\] \"(00 : 59 : \\d\\d|01 : 00 : 00)\"", explore);	// an hour to go
			// back in the lobby and in again: the running expedition shows
			Tap(p, "btn_back", "screen", "pnl_main_explore");
			Assert.Contains("\"Valkyrie is exploring\"", Tap(p, "grp_dark_explore", "dump pnl_dark_explore", "btn_dark_explore_skip"));
			Tap(p, "btn_dark_explore_skip", "screen", "dlg_select_card_num");
			Assert.Contains("\"x500\"", Tap(p, "dlg_select_card_num/btn_ok", "dump dlg_dark_explore_select_drag", "itm_reward_list_1"));
			// The trailing space keeps longer names such as dlg_select_card_num from matching.
			Tap(p, "btn_get_all", "screen", "dlg_select ");
			Assert.Contains("Get gift", Tap(p, "dlg_select/btn_ok", "dump dlg_confirm", "lbl_content"));
			Tap(p, "dlg_confirm", "dump pnl_dark_explore", "btn_dark_explore_start");
			Tap(p, "btn_back", "screen", "pnl_main_explore");
			// in again once it is over: ready for the next one
			Tap(p, "grp_dark_explore", "dump pnl_dark_explore", "btn_dark_explore_start");
			Tap(p, "btn_back", "screen", "pnl_main_explore");
			Assert.Contains("\"Silver x500\"", Tap(p, "btn_gift", "dump pnl_gift_list", "itm_gift_list_3"));
		}
	}
}
