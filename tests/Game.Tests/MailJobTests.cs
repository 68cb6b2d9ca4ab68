using System.Text.RegularExpressions;
using Xunit;

// mail: the gift box (accept one, accept all: the wallet grows) and the letters' mail box
public class MailJobTests : IClassFixture<ServerFixture>
{
	readonly ServerFixture server;

	public MailJobTests(ServerFixture server)
	{
		this.server = server;
	}

	static int Coin(PlayerSession p)
	{
		// If the coin label is missing, the group is empty and int.Parse throws, failing the test.
		return int.Parse(Regex.Match(p.Run("dump grp_coin"), "lbl_coin \\[UILabel\\] \"(\\d+)\"").Groups[1].Value);
	}

	[Fact]
	public void GiftsAreAcceptedIntoTheWalletAndLettersAreListed()
	{
		using (PlayerSession p = new PlayerSession(server))
		{
			p.StartToLobby();
			int coin = Coin(p);
			p.Tap("btn_gift");
			// The wait is for the second gift so the list is complete, with two gifts in all.
			Assert.Contains("\"Silver x1000\"", p.WaitFor("dump pnl_gift_list/pnl_mid/grp_grid", "itm_gift_list_1"));
			p.Tap("itm_gift_list_0");
			p.Tap("btn_accept");
			p.WaitFor("screen", "dlg_select");
			p.Tap("dlg_select/btn_ok");
			p.WaitFor("dump dlg_confirm", "Get gift");
			// the reply's wallet also holds what the day's login reward added, which the label did not show yet
			Assert.True(Coin(p) >= coin + 1000);
			// lbl_now counts the gifts still waiting: two before, one after accepting one, and
			// none after accepting all.
			Assert.Contains("lbl_now [UILabel] \"1\"", p.Run("dump pnl_gift_list/pnl_mid/grp_gift"));
			p.Tap("dlg_confirm");
			p.Tap("btn_accept_all");
			p.WaitFor("screen", "dlg_select");
			p.Tap("dlg_select/btn_ok");
			p.WaitFor("dump dlg_confirm", "Gift all receive");
			Assert.Contains("lbl_now [UILabel] \"0\"", p.Run("dump pnl_gift_list/pnl_mid/grp_gift"));
			p.Tap("dlg_confirm");
			p.Tap("btn_back");
			p.WaitFor("screen", "pnl_main_explore");
			p.Tap("btn_phone");
			p.WaitFor("screen", "pnl_mail_list");
			p.Tap("btn_mail_box");
			string box = p.WaitFor("dump pnl_mail_list/pnl_mid/grp_grid", "Hello, let's explore together.");
			Assert.Contains("lbl_user_name [UILabel] \"Sora\"", box);
		}
	}

	// typing is refused while the game holds input off, as during a dialog's opening or a request
	internal static void Type(PlayerSession p, string path, string text)
	{
		// The reply must hold "typed", else the text never reached the field.
		p.WaitFor("screen", "input on");
		Assert.Contains("typed", p.Run("type " + path + " " + text));
	}

	// from the lobby: the friend search finds the player of that name (the only row once it answered); his profile opens
	// (a first tap on a row may only focus it)
	internal static void OpenProfile(PlayerSession p, string name)
	{
		p.Tap("btn_menu");
		p.Tap("btn_search_user");
		p.WaitFor("dump grp_search_list", "itm_friend_0");
		Type(p, "grp_id/ipt_id", name);
		p.Tap("btn_basic_search");
		string found = "";
		// Polls for up to 30 game seconds until the list holds the name as its only row; before
		// the search answers, it shows other rows.
		for (int i = 0; i < 30 && !(found.Contains("\"" + name + "\"") && !found.Contains("itm_friend_1")); i++)
		{
			p.Run("wait 1");
			found = p.Run("dump grp_search_list");
		}
		// Up to three taps, 2 seconds apart, until the profile opens.
		for (int i = 0; i < 3 && !p.Run("screen").Contains("pnl_user_info"); i++)
		{
			p.Tap("grp_search_list/itm_friend_0");
			p.Run("wait 2");
		}
		p.WaitFor("dump pnl_user_info/grp_detail_info_top", "\"" + name + "\"");
	}

	// one player finds the other, writes him a letter from his profile (and backs out of a card letter's card picker); the other reads it in his letters
	[Fact]
	public void ALetterWrittenToAnotherPlayerArrivesInHisLetters()
	{
		// Member 0 gives each of them a new member number under the given nickname.
		using (PlayerSession aki = new PlayerSession(server, 0, "Aki"))
		using (PlayerSession bo = new PlayerSession(server, 0, "Bo"))
		{
			aki.StartToLobby();
			bo.StartToLobby();
			OpenProfile(aki, "Bo");
			aki.Tap("pnl_user_info/pnl_bottom/grp_button/btn_mail");
			aki.WaitFor("screen", "dlg_send_letter_eng");
			Type(aki, "dlg_send_letter_eng/grp_send_letter/ipt_msg", "Shall we explore together?");
			aki.Tap("dlg_send_letter_eng/grp_send_letter/btn_send");
			aki.WaitFor("dump dlg_confirm", "Send mail");
			aki.Tap("dlg_confirm");	// a card letter: back out of its card picker to the search as it was
			aki.Tap("pnl_user_info/pnl_bottom/grp_button/btn_back");
			aki.Tap("btn_send_gift");
			aki.Tap("dlg_send_letter_card/grp_send_letter/btn_card");
			aki.WaitFor("screen", "pnl_own_card_list");
			aki.Tap("pnl_own_card_list/pnl_bottom/grp_button/btn_back");
			// Backing out of the card picker returns to the search list with Bo still listed.
			aki.WaitFor("dump grp_search_list", "\"Bo\"");
			bo.Tap("btn_phone");
			bo.WaitFor("screen", "pnl_mail_list");
			bo.Tap("btn_mail_box");
			string box = bo.WaitFor("dump pnl_mail_list/pnl_mid/grp_grid", "Shall we explore together?");
			Assert.Contains("lbl_user_name [UILabel] \"Aki\"", box);
		}
	}
}
