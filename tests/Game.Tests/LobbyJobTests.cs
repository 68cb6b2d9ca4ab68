using Xunit;

// J02 lobby: the day's login reward, the navigator of things to do, the menu and back to the lobby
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
			p.StartToLobby(false, false);
			Assert.Contains("lbl_cnt [UILabel] \"x500\"", p.WaitFor("dump dlg_login_event", "pnl_btn"));
			p.Run("wait 3");
			p.Run("click grp_date/pnl_btn");
			Assert.Contains("lbl_get [UILabel] \"Silver\"", p.WaitFor("dump dlg_login_event_sub", "lbl_get"));
			p.Run("wait 2");
			p.Run("click dlg_login_event_sub");
			Assert.Contains("lbl_title [UILabel] \"Use your FP\"", p.WaitFor("dump dlg_navigator", "itm_navigator_0"));
			p.Run("wait 2");
			p.Run("click dlg_navigator/btn_cancel");
			p.Run("wait 2");
			p.Run("click btn_menu");
			p.WaitFor("screen", "pnl_menu");
			p.Run("wait 2");
			p.Run("click pnl_menu/pnl_bottom/grp_button/btn_exit");
			p.WaitFor("screen", "screens:\n  pnl_main_explore");
			Assert.Contains("lbl_nickname [UILabel] \"tester\"", p.Run("dump pnl_info"));
		}
	}
}
