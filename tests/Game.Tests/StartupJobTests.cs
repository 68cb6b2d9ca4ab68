using System.IO;
using Xunit;

// start-up, patch and login, as a new player runs it
public class StartupJobTests : IClassFixture<ServerFixture>
{
	readonly ServerFixture server;

	public StartupJobTests(ServerFixture server)
	{
		this.server = server;
	}

	[Fact]
	public void NewPlayerPatchesSignsInAndReachesTheLobby()
	{
		using (PlayerSession p = new PlayerSession(server))
		{
			p.WaitFor("screen", "dlg_confirm");
			p.Tap("dlg_confirm");
			// A long wait is needed, because the title shows only after the patch.
			string title = p.WaitFor("dump pnl_title", "spr_icon_porn", 180);	// the age rating (15) and its content icon
			Assert.Contains("spr_icon_n_store", title);
			Assert.Contains("1.1.5", title);
			p.StartToLobby(true);
			// The patch has written the card table into the player's data directory.
			Assert.True(File.Exists(Path.Combine(p.DataDir, "client_data", "db", "CARD_BIRTH.bytes")));
			// A new player starts with 5 cards.
			Assert.Contains("lbl_card_now [UILabel] \"5\"", p.Run("dump pnl_main_management"));
		}
	}

	// logout on the SDK's profile page (from the menu): the push id is deleted, the patch check runs, a new sign-in and login
	[Fact]
	public void LogoutFromTheProfilePageGoesBackToThePatchCheck()
	{
		using (PlayerSession p = new PlayerSession(server))
		{
			p.StartToLobby();
			p.Tap("btn_menu");
			p.WaitFor("screen", "pnl_menu");
			p.Tap("btn_noti_palmple");
			p.Tap("nortator_profile_main/btn_logout");
			p.WaitFor("screen", "pnl_title");
			// This matches only when pnl_main_explore is the first screen listed under the header.
			string lobby = "screens:" + System.Environment.NewLine + "  pnl_main_explore";
			// The title is tapped up to 30 times, a second apart, until the lobby is on top.
			for (int i = 0; i < 30 && !p.Run("screen").Contains(lobby); i++)
			{
				p.Run("click pnl_title");
				p.Run("wait 1");
			}
			Assert.Contains(lobby, p.Run("screen"));
		}
	}
}
