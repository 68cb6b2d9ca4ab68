using System.IO;
using Xunit;

// J01 start-up, patch and login, as a new player runs it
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
			p.Run("click dlg_confirm");
			Assert.Contains("1.1.5", p.WaitFor("dump pnl_title", "lbl_version"));
			p.StartToLobby(true);
			Assert.True(File.Exists(Path.Combine(p.DataDir, "client_data", "db", "CARD_BIRTH.bytes")));
			Assert.Contains("lbl_card_now [UILabel] \"5\"", p.Run("dump pnl_main_management"));
		}
	}
}
