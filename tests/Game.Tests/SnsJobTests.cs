using Xunit;

// J21 SNS ranking: the friend ranking lists the player's friends and the player; a heart sent from the all ranking gives its fp
public class SnsJobTests : IClassFixture<ServerFixture>
{
	readonly ServerFixture server;

	public SnsJobTests(ServerFixture server)
	{
		this.server = server;
	}

	[Fact]
	public void RankingsListFriendsAndAHeartIsSent()
	{
		using (PlayerSession p = new PlayerSession(server))
		{
			p.StartToLobby();
			p.Tap("btn_cacao");
			string friends = p.WaitFor("dump pnl_facebook/grp_friends_rank", "itm_facebook_rank_cover_1");
			Assert.Contains("lbl_name [UILabel] \"Mika\"", friends);
			Assert.Contains("lbl_name [UILabel] \"tester\"", friends);
			p.Tap("btn_all_rank_tab");
			p.WaitFor("dump pnl_facebook/grp_all_rank", "itm_facebook_all_rank_3");
			p.Tap("itm_facebook_all_rank_0");
			p.Tap("btn_sns_yuki_allsend");
			p.WaitFor("screen", "dlg_select");
			p.Tap("dlg_select/btn_ok");
			p.WaitFor("dump dlg_confirm", "send heart success 10");
			Assert.Contains("lbl_heart_now [UILabel] \"10\"", p.Run("dump pnl_facebook/grp_all_rank/grp_on_off"));
		}
	}
}
