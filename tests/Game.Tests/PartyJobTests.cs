using Xunit;

// party editing, as a player runs it from the lobby
public class PartyJobTests : IClassFixture<ServerFixture>
{
	readonly ServerFixture server;

	public PartyJobTests(ServerFixture server)
	{
		this.server = server;
	}

	// a tap as a person makes it: once the object is on screen and input is on
	internal static void Tap(PlayerSession p, string path)
	{
		// This tap retries the click once a game second, up to 30 times, until it reports
		// "clicked", and then asserts it. PlayerSession.Tap only waits for input and does not
		// check the result.
		string output = p.Run("click " + path);
		for (int i = 0; i < 30 && !output.Contains("clicked "); i++)
		{
			p.Run("wait 1");
			output = p.Run("click " + path);
		}
		Assert.Contains("clicked ", output);
	}

	// lobby -> edit party: take the fifth card out, save (Qsetparty), back to the lobby (Qselectparty)
	internal static void TakeFifthCardOut(PlayerSession p)
	{
		Tap(p, "btn_edit_party");
		p.WaitFor("screen", "pnl_edit_party");
		Tap(p, "card_5");
		Tap(p, "btn_change_btn_3");
		// Taking the fifth card out drops the party points from 31 to 21, removing its 10.
		p.WaitFor("dump pnl_edit_party/pnl_mid/grp_top/btn_pp_point", "lbl_pp_now [UILabel] \"21\"");
		Tap(p, "pnl_edit_party/pnl_bottom/grp_button/btn_decision");
		p.WaitFor("screen", "dlg_confirm_party_info");
		Tap(p, "dlg_confirm_party_info/btn_ok");
		p.WaitFor("dump dlg_confirm", "\"Save party\"");
		Tap(p, "dlg_confirm");
		Tap(p, "pnl_edit_party/pnl_bottom/grp_button/btn_back");
		// Run joins lines with AppendLine, which uses Environment.NewLine, so the expected text
		// must use it too.
		p.WaitFor("screen", "screens:\n  pnl_main_explore".Replace("\n", System.Environment.NewLine));
	}

	[Fact]
	public void RemovedCardLeavesThePartyAfterSaving()
	{
		using (PlayerSession p = new PlayerSession(server))
		{
			p.StartToLobby();
			p.WaitFor("dump pnl_main_management/pnl_mid/btn_pp_point", "lbl_pp_now [UILabel] \"31\"");
			TakeFifthCardOut(p);
			p.WaitFor("dump pnl_main_management/pnl_mid/btn_pp_point", "lbl_pp_now [UILabel] \"21\"");
			Tap(p, "btn_edit_party");
			string party = p.WaitFor("dump pnl_edit_party/pnl_mid/grp_top/grp_card", "\"Lilith\"");
			Assert.DoesNotContain("\"Valkyrie\"", party);
			Tap(p, "btn_deck_3");	// a locked deck slot: buy it with cash
			Tap(p, "pnl_edit_party/pnl_mid/grp_top/grp_lock");
			// The slot costs 20 cash, leaving 280.
			Assert.Contains("lbl_price [UILabel] \"20\"", p.WaitFor("dump dlg_retry", "lbl_price"));
			Tap(p, "dlg_retry/btn_ok");
			p.WaitFor("dump pnl_info", "lbl_cash [UILabel] \"280\"");
		}
	}

	// the second deck is empty: a card put in its second slot, with the leader's slot left empty, is saved
	[Fact]
	public void CardInTheSecondSlotOfAnEmptyDeckIsSaved()
	{
		using (PlayerSession p = new PlayerSession(server))
		{
			p.StartToLobby();
			Tap(p, "btn_edit_party");
			Tap(p, "btn_deck_2");
			// The second slot is filled while the leader's slot stays empty.
			Tap(p, "pnl_edit_party/pnl_mid/grp_top/grp_card/card_2");
			p.WaitFor("screen", "pnl_own_card_list [ScPnlOwnCardList]");
			p.Tap("itm_own_card_list_0");
			p.WaitFor("screen", "screens:\n  pnl_edit_party".Replace("\n", System.Environment.NewLine));
			Tap(p, "pnl_edit_party/pnl_bottom/grp_button/btn_decision");
			Tap(p, "dlg_confirm_party_info/btn_ok");
			p.WaitFor("dump dlg_confirm", "\"Save party\"");
		}
	}
}
