using Xunit;

// J20 friends: find a player, ask to be friends (the made-up players accept at once), see the friend list and the friend's profile
public class FriendsJobTests : IClassFixture<ServerFixture>
{
	readonly ServerFixture server;

	public FriendsJobTests(ServerFixture server)
	{
		this.server = server;
	}

	[Fact]
	public void PlayerAddsAFriendFoundBySearchAndOpensTheirProfile()
	{
		using (PlayerSession p = new PlayerSession(server))
		{
			p.StartToLobby();
			p.Tap("btn_menu");
			p.WaitFor("screen", "pnl_menu");
			p.Tap("btn_search_user");
			Assert.Contains("\"Ren\"", p.WaitFor("dump grp_search_list", "itm_friend_2"));
			p.Tap("grp_search_list/itm_friend_1");
			p.Tap("btn_add_friend");
			p.WaitFor("dump dlg_confirm", "Freind request");
			p.Tap("dlg_confirm");
			p.Tap("btn_friend_list");
			Assert.Contains("\"Ren\"", p.WaitFor("dump grp_friend_list", "itm_friend_1"));
			Assert.Contains("lbl_friend_now [UILabel] \"2\"", p.Run("dump grp_friend_total"));
			p.Tap("grp_friend_list/itm_friend_1");
			p.Tap("grp_friend_list/itm_friend_1");
			string info = p.WaitFor("dump pnl_user_info/grp_detail_info_top", "\"Ren\"");
			Assert.Contains("lbl_level [UILabel] \"Lv.25\"", info);
		}
	}
}
