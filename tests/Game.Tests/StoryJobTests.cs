using Xunit;

// requests (story quests): the request list, a story played to its clear, its rewards, the next request opened
public class StoryJobTests : IClassFixture<ServerFixture>
{
	readonly ServerFixture server;

	public StoryJobTests(ServerFixture server)
	{
		this.server = server;
	}

	[Fact]
	public void ARequestIsClearedWithItsRewardsAndOpensTheNext()
	{
		using (PlayerSession p = new PlayerSession(server))
		{
			p.StartToLobby();
			p.Tap("pnl_main_explore/pnl_bottom/grp_button/btn_request");
			// Before the clear, no fourth request is listed.
			Assert.DoesNotContain("itm_request_3", p.WaitFor("dump pnl_request_select", "Shadow of the Ruins"));
			// the newest request is the one chosen
			p.Tap("btn_decision");
			p.WaitFor("dump pnl_request", "ani_touch_screen");
			p.Tap("pnl_request");
			string clear = p.WaitFor("dump dlg_request_clear", "lbl_item_name");
			// The clear pays 600 coins and a Gremlin card.
			Assert.Contains("lbl_coin [UILabel] \"600\"", clear);
			Assert.Contains("lbl_item_name [UILabel] \"Gremlin\"", clear);
			p.Tap("dlg_request_clear");
			// The clear opens a fourth request.
			Assert.Contains("itm_request_3", p.WaitFor("dump pnl_request_select", "The Devils' Market"));
			// the next one asks for level 5: refused
			p.Tap("btn_decision");
			// The refusal arrives as a confirm dialog.
			Assert.Contains("Your level is too low.", p.WaitFor("dump dlg_confirm", "lbl_content"));
		}
	}
}
