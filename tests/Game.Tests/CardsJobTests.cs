using Xunit;

// J03 card collection: own card list, card detail, move to the storage
public class CardsJobTests : IClassFixture<ServerFixture>
{
	readonly ServerFixture server;

	public CardsJobTests(ServerFixture server)
	{
		this.server = server;
	}

	[Fact]
	public void CardOutOfThePartyIsShownAndMovedToTheStorage()
	{
		using (PlayerSession p = new PlayerSession(server))
		{
			p.StartToLobby();
			PartyJobTests.TakeFifthCardOut(p);
			PartyJobTests.Tap(p, "btn_card_storage");
			p.WaitFor("dump pnl_storage/pnl_mid/grp_storage", "lbl_now [UILabel] \"0\"");
			PartyJobTests.Tap(p, "btn_card_save");
			p.WaitFor("screen", "pnl_own_card_list");
			PartyJobTests.Tap(p, "itm_own_card_list_0");
			PartyJobTests.Tap(p, "pnl_own_card_list/grp_card_select/grp_card_front");
			PartyJobTests.Tap(p, "dlg_card_detail/pnl_bottom/grp_button/btn_story");
			p.WaitFor("dump dlg_card_detail/pnl_mid/dlg_history", "\"A devil bound by contract: Valkyrie.\"");
			PartyJobTests.Tap(p, "dlg_card_detail/pnl_bottom/grp_button/btn_close");
			p.Run("wait 1");
			PartyJobTests.Tap(p, "pnl_own_card_list/pnl_bottom/grp_button/btn_decision");
			p.WaitFor("dump dlg_select", "\"Move select card\"");
			PartyJobTests.Tap(p, "dlg_select/btn_ok");
			p.WaitFor("dump dlg_confirm", "\"Save card\"");
			PartyJobTests.Tap(p, "dlg_confirm");
			string storage = p.WaitFor("dump pnl_storage/pnl_mid", "lbl_name [UILabel] \"Valkyrie\"");
			Assert.Contains("lbl_now [UILabel] \"1\"", storage);
		}
	}
}
