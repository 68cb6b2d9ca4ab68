using Xunit;

// chat: the ticker opens the chat window, which joins a channel of the chat server; a line said there comes back to it;
// leaving the chat (disconnect) and opening it again joins anew
public class ChatJobTests : IClassFixture<ServerFixture>
{
	readonly ServerFixture server;

	public ChatJobTests(ServerFixture server)
	{
		this.server = server;
	}

	[Fact]
	public void PlayerJoinsAChannelSpeaksLeavesAndComesBack()
	{
		using (PlayerSession p = new PlayerSession(server))
		{
			p.StartToLobby();
			p.Tap("pnl_noti/anc_noti/offset/pnl_flow");
			p.WaitFor("screen", "dlg_chat");
			p.WaitFor("dump dlg_chat/grp_grid", "[System] Chat join success 1");
			Assert.Contains("lbl_channel [UILabel] \"1\"", p.Run("dump dlg_chat/btn_channel"));
			p.Run("type dlg_chat/grp_chat/ipt_chat hello everyone");
			p.Tap("dlg_chat/btn_enter");
			p.WaitFor("dump dlg_chat/grp_grid", "tester: hello everyone");
			p.Tap("dlg_chat/btn_close");
			p.Tap("dlg_chat_close_select/btn_chat_close");
			p.Run("wait 2");
			// The wait lets the window finish closing before the screen is read.
			Assert.DoesNotContain("dlg_chat", p.Run("screen"));
			p.Tap("pnl_noti/anc_noti/offset/pnl_flow");
			// The earlier line is kept above the new join message; the dump shows the line break
			// as the two characters backslash and n.
			p.WaitFor("dump dlg_chat/grp_grid", "tester: hello everyone\\n[System] Chat join success 1");
			p.Run("type dlg_chat/grp_chat/ipt_chat back again");
			p.Tap("dlg_chat/btn_enter");
			p.WaitFor("dump dlg_chat/grp_grid", "tester: back again");
		}
	}
}
