using Xunit;

// J21 SNS ranking: the friend ranking lists the player's friends and the player; the all ranking lists another player whose darkness
// dungeon walk set a record; a heart sent from the all ranking gives its fp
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
		using (PlayerSession dina = new PlayerSession(server, 0, "Dina"))
		using (PlayerSession p = new PlayerSession(server))
		{
			dina.StartToLobby();
			dina.Tap("btn_cacao");
			dina.Tap("btn_darkness_dungeon");
			for (int i = 0; i < 10 && !dina.Run("screen").Contains("dlg_dungeon_mission"); i++)
			{
				dina.Run("wait 2");
				dina.Run("click grp_darkness/btn_start");
			}
			dina.Tap("dlg_dungeon_mission");
			dina.Tap("btn_card_0");	// 10 m down: her record
			p.StartToLobby();
			p.Tap("btn_cacao");
			string friends = p.WaitFor("dump pnl_facebook/grp_friends_rank", "itm_facebook_rank_cover_1");
			Assert.Contains("lbl_name [UILabel] \"Mika\"", friends);
			Assert.Contains("lbl_name [UILabel] \"tester\"", friends);
			p.Tap("btn_all_rank_tab");
			Assert.Contains("lbl_name [UILabel] \"Dina\"", p.WaitFor("dump pnl_facebook/grp_all_rank", "itm_facebook_all_rank_4"));
			p.Tap("itm_facebook_all_rank_0");
			p.Tap("btn_sns_yuki_allsend");
			p.WaitFor("screen", "dlg_select");
			p.Tap("dlg_select/btn_ok");
			p.WaitFor("dump dlg_confirm", "send heart success 10");
			Assert.Contains("lbl_heart_now [UILabel] \"10\"", p.Run("dump pnl_facebook/grp_all_rank/grp_on_off"));
		}
	}
}
