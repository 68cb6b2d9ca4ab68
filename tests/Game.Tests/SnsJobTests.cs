using Xunit;

// SNS ranking: the friend ranking lists the player's friends, a signed-in one with his darkness dungeon record, and the player; a
// heart is sent to that friend; the all ranking lists another player whose darkness dungeon walk set a record; a heart sent from the all
// ranking gives its fp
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
		// Two players share one server, so the friendship and the record made by one can be seen
		// by the other.
		using (PlayerSession dina = new PlayerSession(server, 0, "Dina"))
		using (PlayerSession p = new PlayerSession(server))
		{
			dina.StartToLobby();
			p.StartToLobby();
			MailJobTests.OpenProfile(p, "Dina");	// he asks her to be friends, she takes it
			p.Tap("pnl_user_info/pnl_bottom/grp_button/btn_friend_request");
			p.WaitFor("dump dlg_confirm", "Freind request");
			p.Tap("dlg_confirm");
			dina.Tap("btn_menu");
			dina.Tap("btn_search_user");
			dina.Tap("btn_mate_box");
			// The friend request arrives as the second mail item, under the player's name.
			Assert.Contains("\"tester\"", dina.WaitFor("dump grp_mate_list", "itm_mail_list_1"));
			dina.Tap("grp_mate_list/itm_mail_list_1");
			dina.Tap("grp_button_get_all/btn_ok");
			dina.WaitFor("screen", "dlg_confirm");
			dina.Tap("dlg_confirm");
			dina.Tap("pnl_friend_search/pnl_bottom/grp_button/btn_back");
			dina.Tap("btn_exit");
			dina.WaitFor("screen", "pnl_main_explore");
			dina.Tap("btn_cacao");
			dina.Tap("btn_darkness_dungeon");
			// Start is retried up to ten times, two seconds apart, until the mission dialog shows.
			for (int i = 0; i < 10 && !dina.Run("screen").Contains("dlg_dungeon_mission"); i++)
			{
				dina.Run("wait 2");
				dina.Run("click grp_darkness/btn_start");
			}
			dina.Tap("dlg_dungeon_mission");
			dina.Tap("btn_card_0");	// 10 m down: her record
			p.Tap("pnl_user_info/pnl_bottom/grp_button/btn_back");
			p.Tap("pnl_friend_search/pnl_bottom/grp_button/btn_back");
			p.Tap("btn_exit");
			p.WaitFor("screen", "pnl_main_explore");
			p.Tap("btn_cacao");
			// The third row is awaited, so that Mika, Dina and the player are all listed.
			string friends = p.WaitFor("dump pnl_facebook/grp_friends_rank", "itm_facebook_rank_cover_2");
			Assert.Contains("lbl_name [UILabel] \"Mika\"", friends);
			// Name and score sit on adjacent lines, so this checks that the 10 belongs to Dina's
			// row.
			Assert.Contains("lbl_name [UILabel] \"Dina\"\n        lbl_score [UILabel] \"10\"", friends);
			Assert.Contains("lbl_name [UILabel] \"tester\"", friends);
			p.Tap("itm_facebook_rank_cover_1");
			p.Tap("grp_friends_rank/btn_sns_yuki_allsend");
			p.WaitFor("screen", "dlg_select");
			p.Tap("dlg_select/btn_ok");
			// Each heart sent gives 10.
			p.WaitFor("dump dlg_confirm", "send heart success 10");
			p.Tap("dlg_confirm");
			p.Tap("btn_all_rank_tab");
			// The all ranking is awaited down to its fifth row.
			Assert.Contains("lbl_name [UILabel] \"Dina\"", p.WaitFor("dump pnl_facebook/grp_all_rank", "itm_facebook_all_rank_4"));
			p.Tap("itm_facebook_all_rank_0");
			p.Tap("grp_all_rank/btn_sns_yuki_allsend");
			p.WaitFor("screen", "dlg_select");
			p.Tap("dlg_select/btn_ok");
			p.WaitFor("dump dlg_confirm", "send heart success 10");
			// Two hearts of 10 each make 20.
			Assert.Contains("lbl_heart_now [UILabel] \"20\"", p.Run("dump pnl_facebook/grp_all_rank/grp_on_off"));
		}
	}
}
