/*
 * Drives a signed-in player through the card-sell screens against the shared server by taps and
 * panel dumps. Each test starts in the lobby and waits on the text a dump shows before it goes on.
 * Two tests first take the fifth card out of the party: one sells it for coins and one trades it
 * for upgrade points. A third test shows that with every card in the party there is nothing to
 * pick.
 */
using Xunit;

// card sell: pick cards in the own card list, sell them for coins
public class SellJobTests : IClassFixture<ServerFixture>
{
	/// <summary>
	/// One server serves every test here, so each test opens its own player session.
	/// </summary>
	readonly ServerFixture server;

	public SellJobTests(ServerFixture server)
	{
		this.server = server;
	}

	[Fact]
	public void CardOutOfThePartyIsSoldForCoins()
	{
		using (PlayerSession p = new PlayerSession(server))
		{
			p.StartToLobby();
			// Only a card out of the party shows in the sell list, so the fifth one is freed
			// first.
			PartyJobTests.TakeFifthCardOut(p);
			PartyJobTests.Tap(p, "btn_sale_devil");
			p.WaitFor("screen", "pnl_card_sell");
			PartyJobTests.Tap(p, "btn_sell_card_select");
			p.WaitFor("screen", "pnl_own_card_list");
			PartyJobTests.Tap(p, "itm_own_card_list_0");
			PartyJobTests.Tap(p, "pnl_own_card_list/pnl_bottom/grp_button/btn_decision");
			// The sale price is shown before anything is confirmed.
			p.WaitFor("dump pnl_card_sell/pnl_mid/grp_bot_info_text", "lbl_coin [UILabel] \"500\"");
			PartyJobTests.Tap(p, "pnl_card_sell/pnl_bottom/grp_button/btn_decision");
			p.WaitFor("dump dlg_select", "\"Confirm rank3 in card list\"");
			PartyJobTests.Tap(p, "dlg_select/btn_ok");
			p.WaitFor("dump dlg_confirm", "\"Card sold\"");
			Assert.Contains("lbl_coin [UILabel] \"11000\"", p.Run("dump pnl_info"));
			PartyJobTests.Tap(p, "dlg_confirm");
			PartyJobTests.Tap(p, "pnl_card_sell/pnl_bottom/grp_button/btn_back");
			// The own card count drops from the five a new player starts with to four.
			p.WaitFor("dump pnl_main_management/pnl_mid/btn_card_total", "lbl_card_now [UILabel] \"4\"");
		}
	}

	[Fact]
	public void CardOutOfThePartyIsExchangedForUpgradePoints()
	{
		using (PlayerSession p = new PlayerSession(server))
		{
			p.StartToLobby();
			PartyJobTests.TakeFifthCardOut(p);
			PartyJobTests.Tap(p, "btn_merge_devil");
			PartyJobTests.Tap(p, "grp_tap_btn/btn_upgrade");
			PartyJobTests.Tap(p, "btn_upgrade_point_get");
			PartyJobTests.Tap(p, "pnl_upgrade_point_get/pnl_mid/grp_sell_card/btn_sell_card_select");
			PartyJobTests.Tap(p, "itm_own_card_list_0");
			PartyJobTests.Tap(p, "pnl_own_card_list/pnl_bottom/grp_button/btn_decision");
			// The same freed card is priced in upgrade points on this screen.
			p.WaitFor("dump pnl_upgrade_point_get/pnl_mid/grp_bot_info_text", "lbl_coin [UILabel] \"25\"");
			PartyJobTests.Tap(p, "pnl_upgrade_point_get/pnl_bottom/grp_button/btn_decision");
			PartyJobTests.Tap(p, "dlg_select/btn_ok");
			p.WaitFor("dump dlg_confirm", "\"Exchange complete\"");
			Assert.Contains("lbl_point [UILabel] \"25\"", p.Run("dump pnl_upgrade_point_get/pnl_mid/grp_own_point"));
			Assert.Contains("lbl_coin [UILabel] \"9500\"", p.Run("dump pnl_info"));
		}
	}

	[Fact]
	public void PartyCardsCannotBeSold()
	{
		using (PlayerSession p = new PlayerSession(server))
		{
			p.StartToLobby();
			PartyJobTests.Tap(p, "btn_sale_devil");
			p.WaitFor("screen", "pnl_card_sell");
			PartyJobTests.Tap(p, "btn_sell_card_select");
			// With no free card the picker is refused with a dialog, and the card list never
			// opens.
			p.WaitFor("dump dlg_confirm", "\"Select card list empty\"");
			Assert.DoesNotContain("pnl_own_card_list", p.Run("screen"));
		}
	}
}
