/*
 * Drives a player session through card enhancement on the devil work screen. The first test takes
 * a card out of the party and chooses it as the victim, then chooses a party card as the base. It
 * checks the preview's cost and exp share, confirms the merge and reads the result screen. The
 * second test upgrades an Imp with three Slimes into a Pixie for a level-15 member, checking the
 * upgrade points before and after.
 */
using Xunit;

// card enhancement (Devil Work): merge a card out of the party into a party card; the server's result matches the preview
public class EnhancementJobTests : IClassFixture<ServerFixture>
{
	readonly ServerFixture server;

	public EnhancementJobTests(ServerFixture server)
	{
		this.server = server;
	}

	[Fact]
	public void MergeFeedsTheVictimIntoTheBaseCard()
	{
		using (PlayerSession p = new PlayerSession(server))
		{
			p.StartToLobby();
			// The card taken out of the party is the one the victim list then offers first; the
			// dump wait on the victim slot checks that Valkyrie was the one taken.
			PartyJobTests.TakeFifthCardOut(p);
			p.Run("wait 2");
			p.Run("click pnl_main_management/pnl_bottom/grp_button/btn_merge_devil");
			p.WaitFor("screen", "pnl_devil_work [ScDevilWork]");
			p.Run("wait 2");
			p.Run("click btn_victim_select");
			p.WaitFor("screen", "pnl_own_card_list [ScPnlOwnCardList]");
			p.Run("wait 2");
			p.Run("click itm_own_card_list_0");
			p.Run("click pnl_own_card_list/pnl_bottom/grp_button/btn_decision");
			p.WaitFor("dump pnl_devil_work/pnl_mid/grp_merge_devil/grp_victim_card", "\"Valkyrie\"");
			p.Run("wait 2");
			p.Run("click btn_base_select");
			p.WaitFor("screen", "pnl_own_card_list [ScPnlOwnCardList]");
			p.Run("wait 2");
			p.Run("click itm_own_card_list_0");
			// Waiting until Lilith shows in the base slot makes sure the preview labels are filled
			// before the cost and exp share are read from the returned dump.
			string preview = p.WaitFor("dump pnl_devil_work/pnl_mid/grp_merge_devil/grp_base_card", "\"Lilith\"");
			Assert.Contains("lbl_need_amount_info [UILabel] \"1000\"", preview);
			Assert.Contains("lbl_exp [UILabel] \"50%\"", preview);
			p.Run("wait 2");
			p.Run("click pnl_devil_work/pnl_bottom/grp_merge_devil_btn/grp_button/btn_decision");
			p.WaitFor("dump dlg_select", "\"Confirm rank3 in card list\"");
			p.Run("wait 2");
			p.Run("click dlg_select/btn_ok");
			// The result group is read only once lbl_level_after exists, so the three assertions
			// see the server's answer rather than a half-built screen.
			string result = p.WaitFor("dump pnl_merge_devil_result/pnl_mid/grp_result", "lbl_level_after");
			Assert.Contains("lbl_level_after [UILabel] \"Lv.2\"", result);
			Assert.Contains("lbl_exp [UILabel] \"50%\"", result);
			Assert.Contains("lbl_ap_after [UILabel] \"40\"", result);
		}
	}

	// members 3800-3849 begin at level 15 with spare cards (server rule): an Imp and three Slimes become a Pixie, for 300 points
	[Fact]
	public void UpgradeTurnsTheBaseCardIntoTheNextRank()
	{
		using (PlayerSession p = new PlayerSession(server, 3800))
		{
			p.StartToLobby();
			p.Run("click pnl_main_management/pnl_bottom/grp_button/btn_merge_devil");
			p.WaitFor("screen", "pnl_devil_work [ScDevilWork]");
			p.Run("wait 2");
			p.Run("click btn_upgrade");
			p.Run("wait 2");
			p.Run("click grp_upgrade_1/grp_card/grp_btn_card_back_1");
			p.WaitFor("dump pnl_own_card_list/pnl_mid/pnl_list/itm_own_card_list_3", "\"Imp\"");
			p.Run("click itm_own_card_list_3");
			p.Run("click itm_own_card_list_3");
			string preview = p.WaitFor("dump pnl_devil_work/pnl_mid/grp_upgrade/grp_upgrade_1", "\"Slime\"");
			Assert.Contains("lbl_point [UILabel] \"300\"", preview);
			p.Run("wait 2");
			p.Run("click grp_upgrade_1/grp_upgrade_btn/grp_button/btn_upgrade");
			p.WaitFor("screen", "dlg_upgrade");
			p.Run("wait 2");
			p.Run("click dlg_upgrade/grp_down/btn_ok");
			p.WaitFor("dump pnl_card_get_result/pnl_mid/grp_card/dlg_card_front", "\"Pixie\"");
			p.Run("wait 2");
			p.Run("click pnl_card_get_result");
			// The 700 is the member's 1000 upgrade points less the 300 the preview priced, read
			// only after the Pixie has taken the base slot.
			Assert.Contains("lbl_point [UILabel] \"700\"", p.WaitFor("dump pnl_devil_work/pnl_mid/grp_upgrade/grp_upgrade_1", "\"Pixie\""));
		}
	}
}
