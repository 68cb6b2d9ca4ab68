/*
 * Drives a player session through the gacha screen and checks the counters it shows after each
 * draw. The first test spends friend points on one draw, then starts an event draw and stops at
 * the one-more question. The second buys a premium group draw and counts its cards in the
 * all-cards list.
 */
using System.Text.RegularExpressions;
using Xunit;

// card gacha: a friend-point draw, an event draw and its one-more question, and a premium group draw, their result screens, the new counts and the full luck gauge on pnl_gacha
public class GachaJobTests : IClassFixture<ServerFixture>
{
	readonly ServerFixture server;

	public GachaJobTests(ServerFixture server)
	{
		this.server = server;
	}

	[Fact]
	public void FriendPointDrawShowsTheCardAndSpendsFriendPoints()
	{
		using (PlayerSession p = new PlayerSession(server))
		{
			p.StartToLobby();
			p.Run("click btn_gacha");
			p.Run("wait 2");
			// Reading the 500 first pins the balance before the draw, so the later 400 shows that
			// one friend-point draw costs 100 here.
			p.WaitFor("dump pnl_gacha/pnl_mid/btn_fp_point", "lbl_friend_now [UILabel] \"500\"");
			p.Run("click btn_normal_gachax1");
			p.WaitFor("screen", "pnl_card_get_result [ScCardGetResult1]");
			p.Run("wait 2");
			Assert.Contains("lbl_name [UILabel]", p.Run("dump pnl_card_get_result/pnl_mid/grp_card/dlg_card_front"));
			p.Run("click pnl_card_get_result");
			p.WaitFor("screen", "pnl_result_gacha");
			p.Run("wait 2");
			p.Run("click pnl_result_gacha/pnl_bottom/grp_button/btn_back");
			p.WaitFor("dump pnl_gacha/pnl_mid/btn_fp_point", "lbl_friend_now [UILabel] \"400\"");
			Assert.Contains("lbl_card_now [UILabel] \"6\"", p.Run("dump pnl_gacha/pnl_mid/btn_card_total"));
			p.Tap("grp_event_banner/btn_event_gacha");	// the event gacha, and its one-more question
			p.WaitFor("screen", "dlg_select");
			p.Tap("dlg_select/btn_ok");
			p.WaitFor("screen", "pnl_card_get_result");
			p.Tap("pnl_card_get_result");
			p.WaitFor("screen", "pnl_result_gacha");
			p.Tap("pnl_result_gacha/pnl_bottom/grp_button/btn_onemore");
			p.WaitFor("dump dlg_select", "\"Draw the event gacha once more?\"");
		}
	}

	[Fact]
	public void PremiumGroupDrawShowsEightCardsInTheGachaAllList()
	{
		using (PlayerSession p = new PlayerSession(server))
		{
			p.StartToLobby();
			p.Run("click btn_gacha");
			p.WaitFor("screen", "pnl_gacha");
			p.Run("wait 2");
			p.Run("click btn_premium_gachax10");
			p.WaitFor("screen", "dlg_select");
			p.Run("wait 2");
			p.Run("click dlg_select/btn_ok");
			// The group draw opens the result screen with the ScCardGetResult10 class, where the
			// single draw got ScCardGetResult1.
			p.WaitFor("screen", "pnl_card_get_result [ScCardGetResult10]");
			p.Run("wait 2");
			p.Run("click pnl_card_get_result");
			string all = p.WaitFor("dump pnl_gacha_all/pnl_mid/drag_pnl/grid", "itm_gacha_all");
			// Counting the (Clone) rows gives the number of card items the list built, and it must
			// be eight.
			Assert.Equal(8, Regex.Matches(all, @"itm_gacha_all\(Clone\)").Count);
			p.Run("wait 2");
			p.Run("click pnl_gacha_all/pnl_bottom/grp_button/btn_back");
			// 13 is the 5 cards a new player starts with plus the 8 drawn, as 6 was after the
			// single draw.
			p.WaitFor("dump pnl_gacha/pnl_mid/btn_card_total", "lbl_card_now [UILabel] \"13\"");
			p.WaitFor("dump pnl_gacha", "jacpot(Clone)");	// eight cash cards fill the luck gauge
		}
	}
}
