using Xunit;

// lobby: the day's login reward, the navigator of things to do, the menu and back to the lobby
public class LobbyJobTests : IClassFixture<ServerFixture>
{
	readonly ServerFixture server;

	public LobbyJobTests(ServerFixture server)
	{
		this.server = server;
	}

	[Fact]
	public void LoginRewardThenNavigatorThenMenuAndBack()
	{
		using (PlayerSession p = new PlayerSession(server))
		{
			// The patch dialog is tapped as usual, but the login reward is left open for this test
			// to check.
			p.StartToLobby(false, false);
			Assert.Contains("lbl_cnt [UILabel] \"x500\"", p.WaitFor("dump dlg_login_event", "pnl_btn"));
			p.Run("wait 3");
			p.Run("click grp_date/pnl_btn");
			Assert.Contains("lbl_get [UILabel] \"Silver\"", p.WaitFor("dump dlg_login_event_sub", "lbl_get"));
			p.Run("wait 2");
			p.Run("click dlg_login_event_sub");
			string navigator = p.WaitFor("dump dlg_navigator", "itm_navigator_0");
			Assert.Contains("lbl_title [UILabel] \"Use your FP\"", navigator);
			Assert.Contains("lbl_title [UILabel] \"New mail\"", navigator);	// the server's flag: the starting letter waits
			p.Run("wait 2");
			p.Run("click dlg_navigator/btn_cancel");
			p.Run("wait 2");
			p.Run("click btn_menu");
			p.WaitFor("screen", "pnl_menu");
			p.Run("wait 2");
			p.Run("click pnl_menu/pnl_bottom/grp_button/btn_exit");
			// The lobby is listed first again once the menu has closed.
			p.WaitFor("screen", "screens:\n  pnl_main_explore");
			Assert.Contains("lbl_nickname [UILabel] \"tester\"", p.Run("dump pnl_info"));
		}
	}

	// the card cap bought with cash shows at once, with the cash left in the top bar; a boost bought in the shop runs its timer in the lobby
	[Fact]
	public void CardCapAndBoostBoughtWithCash()
	{
		using (PlayerSession p = new PlayerSession(server))
		{
			p.StartToLobby();
			p.Tap("pnl_main_management/pnl_mid/btn_card_plus");
			p.WaitFor("screen", "dlg_select_card_num");
			p.Tap("dlg_select_card_num/btn_ok");
			p.WaitFor("screen", "dlg_confirm");
			// The new cap is shown at once, and the cash left is the new member's cash less the
			// cap's price.
			Assert.Contains("lbl_card_total [UILabel] \"/55\"", p.Run("dump pnl_main_management/pnl_mid/btn_card_total"));
			Assert.Contains("lbl_cash [UILabel] \"290\"", p.Run("dump grp_cash"));
			p.Tap("dlg_confirm");
			p.Tap("btn_devil_contest");
			p.WaitFor("dump pnl_shop_list/itm_shop_4", "\"EXP Boost\"");
			// A first tap may only select the shop row, so the row is tapped twice.
			p.Tap("pnl_shop_list/itm_shop_4");
			p.Tap("pnl_shop_list/itm_shop_4");
			p.WaitFor("screen", "dlg_select");
			p.Tap("dlg_select/btn_ok");
			p.WaitFor("dump dlg_confirm", "Bought EXP Boost x1.");
			p.Tap("dlg_confirm");
			p.Tap("pnl_shop/pnl_bottom/grp_button/btn_back");
			// The boost's timer label in the lobby counts down from the purchase.
			Assert.Contains("\"00:59\" (time_limited_item_1)", p.WaitFor("dump pnl_main_explore", "grp_time_limited_buff"));
			p.Tap("grp_time_limited_buff(Clone)");
			Assert.Contains("\"Boost buff exp 0.5\"", p.WaitFor("dump dlg_aura_check", "lbl_item_name"));
		}
	}
}
