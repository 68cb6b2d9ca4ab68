/*
 * Plays two reward flows in a game client, each test through its own PlayerSession, which the
 * using block disposes. Both tests share one ServerFixture, which xUnit creates once for the
 * class. Each step is a text command sent by Run or WaitFor: click a UI path, wait some seconds,
 * dump an object or list the screen. The asserts search the text these calls return, and the short
 * waits let a screen settle before the next click.
 */
using Xunit;

// achievements and titles: the start achievement's reward is a title, which the player then wears
public class AchievementJobTests : IClassFixture<ServerFixture>
{
	readonly ServerFixture server;

	public AchievementJobTests(ServerFixture server)
	{
		this.server = server;
	}

	[Fact]
	public void ClaimTitleRewardAndWearIt()
	{
		using (PlayerSession p = new PlayerSession(server))
		{
			p.StartToLobby();
			p.Run("click btn_myinfo");
			p.WaitFor("screen", "screens:\n  pnl_my_info");
			p.Run("wait 2");
			p.Run("click pnl_my_info/pnl_bottom/grp_button/btn_quest");
			// The third row (index 2) is awaited so the whole list is drawn before the first row's
			// text is checked.
			Assert.Contains("lbl_msg [UILabel] \"A contract begins\"", p.WaitFor("dump pnl_achievement_list", "itm_achievement_list_2"));
			p.Run("wait 2");
			p.Run("click itm_achievement_list_0");
			p.Run("click itm_achievement_list_0");
			Assert.Contains("Start the game ( 1 / 1 )", p.WaitFor("dump dlg_achievement_info", "btn_complete"));
			p.Run("wait 2");
			p.Run("click grp_reward/btn_complete");
			p.WaitFor("screen", "dlg_select");
			p.Run("wait 2");
			p.Run("click dlg_select/btn_ok");
			Assert.Contains("Novice Contractor", p.WaitFor("dump dlg_confirm", "lbl_content"));
			p.Run("wait 2");
			p.Run("click dlg_confirm");
			// Run rather than WaitFor: as soon as the confirm is closed, the claimed achievement
			// must be gone, leaving no third row.
			Assert.DoesNotContain("itm_achievement_list_2", p.Run("dump pnl_achievement_list"));

			p.Run("wait 2");
			p.Run("click pnl_achievement_list/grp_button/btn_back");
			p.WaitFor("screen", "screens:\n  pnl_my_info");
			p.Run("wait 2");
			p.Run("click pnl_my_info/pnl_bottom/grp_button/btn_title");
			// The second row (index 1) is awaited and then chosen; the last assert shows that the
			// title saved from it is the reward.
			p.WaitFor("dump pnl_title_list", "itm_title_list_1");
			p.Run("wait 2");
			p.Run("click itm_title_list_1");
			p.Run("wait 2");
			p.Run("click pnl_title_list/pnl_bottom/grp_button/btn_save");
			// The label holds a colour tag before the name, so the whole string, tag included, is
			// matched.
			Assert.Contains("lbl_title [UILabel] \"[FFFFFF]Novice Contractor\"", p.WaitFor("dump pnl_title_list/pnl_mid/lbl_title", "Novice"));
		}
	}

	// the mini album of the starting cards is complete: its reward raises the coins on the top bar and adds its card
	[Fact]
	public void MiniAlbumReward()
	{
		using (PlayerSession p = new PlayerSession(server))
		{
			p.StartToLobby();
			p.Run("click btn_menu");
			p.WaitFor("screen", "screens:\n  pnl_menu");
			p.Run("wait 2");
			p.Run("click btn_mini_album");
			p.WaitFor("screen", "screens:\n  pnl_mini_album");
			p.Run("wait 2");
			p.Run("click pnl_mini_album/pnl_mid/btn_complete");
			Assert.Contains("\"Friends of the Forest\"", p.WaitFor("dump pnl_mini_album", "itm_mini_cover_0"));
			p.Run("click itm_mini_cover_0");
			p.WaitFor("screen", "dlg_album_complete");
			p.Run("wait 2");
			p.Run("click dlg_album_complete/btn_get");
			p.WaitFor("screen", "dlg_confirm");
			// Read with Run while the confirm is still open, so 11500 must already be on the top
			// bar.
			Assert.Contains("lbl_coin [UILabel] \"11500\"", p.Run("dump pnl_info"));
			p.Tap("dlg_confirm");	// the reward card, too, is in the card list
			p.Tap("pnl_mini_album/pnl_bottom/grp_button/btn_back");
			p.Tap("btn_exit");
			p.WaitFor("dump pnl_main_management/pnl_mid/btn_card_total", "lbl_card_now [UILabel] \"6\"");
		}
	}
}
