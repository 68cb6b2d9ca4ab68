using Xunit;

// J18 chat: the ticker opens the chat window, which joins a channel of the chat server; a line said there comes back to it
public class ChatJobTests : IClassFixture<ServerFixture>
{
	readonly ServerFixture server;

	public ChatJobTests(ServerFixture server)
	{
		this.server = server;
	}

	[Fact]
	public void PlayerJoinsAChannelSpeaksAndSeesTheLine()
	{
		using (PlayerSession p = new PlayerSession(server))
		{
			p.StartToLobby();
			p.Tap("pnl_noti/anc_noti/offset/pnl_flow");
			p.WaitFor("screen", "dlg_chat");
			p.Tap("dlg_chat/btn_renew");
			p.WaitFor("dump dlg_chat/grp_grid", "[System] Chat join success 1");
			Assert.Contains("lbl_channel [UILabel] \"1\"", p.Run("dump dlg_chat/btn_channel"));
			p.Run("type dlg_chat/grp_chat/ipt_chat hello everyone");
			p.Tap("dlg_chat/btn_enter");
			p.WaitFor("dump dlg_chat/grp_grid", "tester: hello everyone");
		}
	}
}
