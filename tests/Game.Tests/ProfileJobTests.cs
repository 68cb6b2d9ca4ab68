/*
 * Runs two rounds of Player processes as the same member to show that profile edits outlive a
 * fresh sign-in. The first session types a greeting, picks the support and profile cards, and
 * edits the start of the push quiet hours and switches them on. Its asserts read the request
 * bodies that the type and click commands print. The second round signs the member in again beside
 * another player, who opens the member's profile through the friend search and checks the chosen
 * cards.
 */
using Xunit;

// profile and options: the greeting is saved on the server, forbidden words hidden; the support and profile cards are chosen; the quiet hours of the push
// notices are edited, switched on and saved
public class ProfileJobTests : IClassFixture<ServerFixture>
{
	readonly ServerFixture server;

	public ProfileJobTests(ServerFixture server)
	{
		this.server = server;
	}

	[Fact]
	public void GreetingAndPushTimesAreSaved()
	{
		// The number is drawn once here so the second session can sign in as the same member. The
		// nickname is set only on the first sign-in.
		long member = server.NewMember();
		using (PlayerSession p = new PlayerSession(server, member, "Yuna"))
		{
			p.StartToLobby();
			p.Run("click btn_myinfo");
			Assert.Contains("lbl_party_point_info_now [UILabel] \"31\"", p.WaitFor("dump pnl_my_info/pnl_mid", "lbl_party_point_info_now"));
			p.Run("wait 2");
			// The typed greeting comes back with the forbidden word as four asterisks, and the
			// later session must read back exactly this masked text.
			Assert.Contains("\"greeting\":\"Hello **** test\"", p.Run("type ipt_msg Hello fuck test"));
			p.Run("wait 2");
			p.Tap("btn_edit_support_card");
			p.WaitFor("screen", "pnl_own_card_list");
			p.Tap("itm_own_card_list_1");
			// The first tap may only focus the row. The second picks it, and the request it prints
			// must carry settype 2.
			Assert.Contains("\"settype\":2", p.Tap("itm_own_card_list_1"));
			p.WaitFor("dump dlg_confirm", "\"Change complete\"");
			p.Tap("dlg_confirm");
			p.Tap("btn_edit_profile_card");
			p.WaitFor("screen", "pnl_all_card_list");
			// The row picked here later shows as the 5 thumbnail to the other player, while the
			// support row above shows as 4.
			p.Tap("itm_all_card_list_4");
			p.Tap("pnl_all_card_list/pnl_bottom/grp_button/btn_decision");
			p.WaitFor("screen", "dlg_edit_profile");
			p.Tap("dlg_edit_profile/btn_ok");
			p.WaitFor("dump dlg_confirm", "\"Change complete\"");
			p.Tap("dlg_confirm");
			p.Tap("pnl_my_info/pnl_bottom/grp_button/btn_back");
			p.WaitFor("screen", "screens:\n  pnl_main_explore");

			p.Run("wait 2");
			p.Run("click btn_menu");
			p.WaitFor("screen", "screens:\n  pnl_menu");
			p.Run("wait 2");
			p.Run("click btn_game_option");
			// The quiet hours start out at 22:00 ~ 08:00.
			Assert.Contains("\"22:00 ~ 08:00\"", p.WaitFor("dump pnl_option", "lbl_time"));
			p.Run("wait 2");
			p.Run("click btn_push_edit");
			p.WaitFor("screen", "dlg_push_edit");
			p.Run("wait 2");
			p.Run("click grp_start/btn_time");
			p.WaitFor("dump dlg_wheeling_list", "itm_wheeling_list(Clone)_20");
			p.Run("wait 2");
			// Row 20 of the hour wheel becomes the 20:00 start. It is clicked twice because the
			// first click may only focus it.
			p.Run("click itm_wheeling_list(Clone)_20");
			p.Run("click itm_wheeling_list(Clone)_20");
			p.Run("wait 2");
			p.Run("click dlg_push_edit/btn_ok");
			Assert.Contains("\"20:00 ~ 08:00\"", p.WaitFor("dump pnl_option", "20:00"));
			p.Tap("pnl_option_push/btn_push_on");
			p.Run("wait 2");
			// Leaving the option panel is what sends the push settings, so the back click prints
			// them: start 20:00:00, end 08:00:00, switch on.
			Assert.Contains("\"starttime\":\"20:00:00\",\"endtime\":\"08:00:00\",\"switch\":true", p.Run("click pnl_option/pnl_bottom/grp_button/btn_back"));
			p.WaitFor("screen", "screens:\n  pnl_menu");
		}
		// signed in again, the member finds the greeting and the times the server kept; another player sees his chosen cards
		using (PlayerSession p = new PlayerSession(server, member))
		using (PlayerSession other = new PlayerSession(server))
		{
			p.StartToLobby();
			other.StartToLobby();
			// The other player's view proves the cards were stored on the server, not only on the
			// member's screen.
			MailJobTests.OpenProfile(other, "Yuna");
			Assert.Contains("(5_thumbnail_image)", other.Run("dump pnl_user_info/btn_edit_profile_card"));
			Assert.Contains("(4_thumbnail_image)", other.Run("dump pnl_user_info/btn_edit_support_card"));
			p.Run("click btn_myinfo");
			Assert.Contains("lbl_msg [UILabel] \"Hello **** test\"", p.WaitFor("dump pnl_my_info/pnl_msg", "lbl_msg"));
			Assert.Contains("(4_thumbnail_image)", p.Run("dump pnl_my_info/btn_edit_support_card"));
			p.Run("wait 2");
			p.Run("click pnl_my_info/pnl_bottom/grp_button/btn_back");
			p.WaitFor("screen", "screens:\n  pnl_main_explore");
			p.Run("wait 2");
			p.Run("click btn_menu");
			p.WaitFor("screen", "screens:\n  pnl_menu");
			p.Run("wait 2");
			p.Run("click btn_game_option");
			// Each session has its own new data directory, so these times can only come from the
			// server.
			Assert.Contains("\"20:00 ~ 08:00\"", p.WaitFor("dump pnl_option", "lbl_time"));
			p.Tap("pnl_push/btn_push_on");
			p.Run("wait 2");
			Assert.Contains("\"switch\":true", p.Run("click pnl_option/pnl_bottom/grp_button/btn_back"));
		}
	}
}
