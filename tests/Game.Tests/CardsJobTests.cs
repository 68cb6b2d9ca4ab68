using Xunit;

// card collection: own card list, card detail, move to the storage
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
			// The storage starts empty (checked next), and the card moved is first taken out of
			// the party.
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

	// the lobby's card count opens the card list to lock: two cards locked, then unlocked
	[Fact]
	public void TwoCardsLockedAndUnlocked()
	{
		using (PlayerSession p = new PlayerSession(server))
		{
			p.StartToLobby();
			p.Tap("pnl_main_management/pnl_mid/btn_card_total");
			p.WaitFor("screen", "pnl_own_card_list");
			// Runs with locking 1, then 0: the same two cards are locked, then unlocked.
			for (int locking = 1; locking >= 0; locking--)
			{
				p.Tap("itm_own_card_list_0");
				p.Tap("itm_own_card_list_1");
				// Rows 0 and 1 are the cards with uids 5 and 4, in that order.
				Assert.Contains("\"islock\":" + locking + ",\"cards\":[5,4]", p.Tap("pnl_own_card_list/pnl_bottom/grp_button/btn_card_seal"));
				p.Run("wait 1");
				// The lock icon shows on the row only while it is locked.
				Assert.Equal(locking == 1, p.Run("dump pnl_own_card_list/pnl_mid/pnl_list/itm_own_card_list_1").Contains("spr_icon_card_lock"));
			}
		}
	}

	// at level 40 (members 3850-3899), on the lobby's management page: a unique card's own item equipped on a party card, a card absorbed into
	// it and taken out (the back key closes the detail), a skill preview paid
	[Fact]
	public void ItemEquippedAndCardAbsorbedAtLevel40()
	{
		// 3870 lies within 3850-3899, so the player starts at level 40.
		using (PlayerSession p = new PlayerSession(server, 3870))
		{
			p.StartToLobby();
			// A 400-pixel swipe brings up the management page.
			p.Run("drag pnl_main_slide/grid 400 0");
			p.WaitFor("screen", "screens:\n  pnl_main_management");
			p.Tap("grp_card_party_image_1");
			p.WaitFor("screen", "dlg_card_detail");
			p.Tap("dlg_card_detail/pnl_bottom/grp_button/btn_back");
			p.Tap("grp_card_itm_equip_1");
			p.WaitFor("screen", "pnl_own_card_list");
			p.Tap("itm_own_card_list_0");
			p.WaitFor("screen", "dlg_select");
			p.Tap("dlg_select/btn_ok");
			p.WaitFor("dump dlg_card_detail/pnl_mid/grp_grid", "lbl_item_name [UILabel] \"Devil Ring\"");
			Assert.Contains("lbl_coin [UILabel] \"9100\"", p.Run("dump grp_coin"));

			p.Tap("grp_card_absorb/spr_thumnail_bg_1");
			p.WaitFor("screen", "dlg_select_nana_absorb");
			p.Tap("dlg_select_nana_absorb/btn_ok");
			p.WaitFor("screen", "pnl_own_card_list");
			p.Tap("itm_own_card_list_0");
			Assert.Contains("lbl_ap [UILabel] \"172\"", p.WaitFor("dump dlg_select_absorb_add/grp_rank_2", "lbl_ap"));
			p.Tap("dlg_select_absorb_add/btn_ok");
			Assert.Contains("lbl_ap [UILabel] \"76\"", p.WaitFor("dump grp_card_absorb", "(7_thumbnail_image)"));
			p.Tap("grp_card_absorb/spr_thumnail_bg_1");
			p.WaitFor("screen", "dlg_select_absorb_del");
			p.Tap("dlg_select_absorb_del/btn_ok");
			// With the absorbed card taken out, its AP bonus falls back to 0.
			p.WaitFor("dump grp_card_absorb", "lbl_ap [UILabel] \"0\"");
			// Input must be back on before the back key is sent, or the key is sent while input is
			// still off.
			p.WaitFor("screen", "input on");
			p.Run("back");	// the phone's back key closes the reopened detail, whose bottom bar stays hidden; the lobby goes on
			// "dialogs:" followed directly by the input line means no dialog is left open.
			p.WaitFor("screen", "dialogs:\ninput on");
			p.Tap("grp_card_party_image_1");
			p.Tap("dlg_card_detail/pnl_bottom/grp_button/btn_back");

			p.Tap("grp_card_skill_box/dspr_skill_icon_2");
			p.WaitFor("screen", "dlg_select");
			p.Tap("dlg_select/btn_ok");
			p.WaitFor("dump grp_cash", "lbl_cash [UILabel] \"295\"");
		}
	}
}
