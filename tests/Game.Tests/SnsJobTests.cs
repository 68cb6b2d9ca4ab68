using Xunit;

// J21 SNS ranking: with no Facebook friends (the SDK has none) the friend ranking shows the player alone; the all ranking ranks the player too
public class SnsJobTests : IClassFixture<ServerFixture>
{
	readonly ServerFixture server;

	public SnsJobTests(ServerFixture server)
	{
		this.server = server;
	}

	[Fact]
	public void RankingScreensOpenAndShowThePlayer()
	{
		using (PlayerSession p = new PlayerSession(server))
		{
			p.StartToLobby();
			p.Tap("btn_cacao");
			string friends = p.WaitFor("dump pnl_facebook/grp_friends_rank", "itm_facebook_rank_cover_0");
			Assert.DoesNotContain("itm_facebook_rank_cover_1", friends);
			Assert.Contains("lbl_name [UILabel] \"tester\"", friends);
			p.Tap("btn_all_rank_tab");
			string all = p.WaitFor("dump pnl_facebook/grp_all_rank", "itm_facebook_all_rank_3");
			Assert.Contains("lbl_name [UILabel] \"tester\"", all);
			Assert.Contains("lbl_rank [UILabel] \"4", all);
		}
	}
}
