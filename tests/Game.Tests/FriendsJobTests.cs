using Xunit;

// friends: find a player, ask to be friends (the made-up players accept at once), see the friend list and the friend's profile, test-battle him
public class FriendsJobTests : IClassFixture<ServerFixture>
{
	readonly ServerFixture server;

	public FriendsJobTests(ServerFixture server)
	{
		this.server = server;
	}

	[Fact]
	public void PlayerAddsAFriendFoundBySearchAndOpensTheirProfile()
	{
		using (PlayerSession p = new PlayerSession(server))
		{
			p.StartToLobby();
			p.Tap("btn_menu");
			p.WaitFor("screen", "pnl_menu");
			p.Tap("btn_search_user");
			// Waiting for the third row means the list is complete before Ren is looked for.
			Assert.Contains("\"Ren\"", p.WaitFor("dump grp_search_list", "itm_friend_2"));
			p.Tap("grp_search_list/itm_friend_1");
			p.Tap("btn_add_friend");
			p.WaitFor("dump dlg_confirm", "Freind request");
			p.Tap("dlg_confirm");
			p.Tap("btn_friend_list");
			Assert.Contains("\"Ren\"", p.WaitFor("dump grp_friend_list", "itm_friend_1"));
			// The count is read after the list shows Ren, so it includes him.
			Assert.Contains("lbl_friend_now [UILabel] \"2\"", p.Run("dump grp_friend_total"));
			p.Tap("grp_friend_list/itm_friend_1");
			p.Tap("grp_friend_list/itm_friend_1");
			string info = p.WaitFor("dump pnl_user_info/grp_detail_info_top", "\"Ren\"");
			Assert.Contains("lbl_level [UILabel] \"Lv.25\"", info);
			Assert.Contains("lbl_rank_info [UILabel] \"1500\"", p.Run("dump grp_arena_info"));	// Ren's own rating, as the arena ranking has it
			// a test battle: Ren's leader on top, the player's own at the bottom
			p.Tap("pnl_user_info/pnl_bottom/grp_button/btn_test_battle");
			p.WaitFor("screen", "dlg_select");
			p.Tap("dlg_select/btn_ok");
			string start = p.WaitFor("dump pnl_battle_start_arena_replay", "ani_touch_screen");
			Assert.Contains("dspr_user_top [UISprite] (2_character_image)", start);
			Assert.Contains("dspr_user_bot [UISprite] (1_character_image)", start);
		}
	}

	// Aki's test battle against Bo's own party of five; a trade between two players: Aki offers a card to Bo, Bo answers with coins, Aki
	// accepts and takes them, Bo accepts and takes the card (his coins and card count show it); Bo's profile then counts one card more
	[Fact]
	public void OnePlayerTradesACardForTheOthersCoins()
	{
		// Both sessions share one server, so Aki's offer reaches Bo's trade box.
		using (PlayerSession aki = new PlayerSession(server, 0, "Aki"))
		using (PlayerSession bo = new PlayerSession(server, 0, "Bo"))
		{
			aki.StartToLobby();
			bo.StartToLobby();
			aki.Tap("btn_gift");	// the gift box's card is one outside the party, free to trade
			aki.WaitFor("dump pnl_gift_list/pnl_mid/grp_grid", "itm_gift_list_1");
			aki.Tap("btn_accept_all");
			aki.WaitFor("screen", "dlg_select");
			aki.Tap("dlg_select/btn_ok");
			aki.WaitFor("dump dlg_confirm", "Gift all receive");
			aki.Tap("dlg_confirm");
			aki.Tap("btn_back");
			aki.WaitFor("screen", "pnl_main_explore");
			MailJobTests.OpenProfile(aki, "Bo");
			// Bo holds 5 cards before the trade; 6 is checked at the end.
			Assert.Contains("lbl_card_info_now [UILabel] \"5\"", aki.Run("dump pnl_user_info/pnl_mid/grp_user_info/grp_asset_info"));
			aki.Tap("pnl_user_info/pnl_bottom/grp_button/btn_test_battle");
			aki.WaitFor("screen", "dlg_select");
			aki.Tap("dlg_select/btn_ok");
			aki.WaitFor("dump pnl_battle_start_arena_replay", "ani_touch_screen");
			aki.Tap("pnl_battle_start_arena_replay");
			// The battle must show Bo's fifth card before it is skipped.
			aki.WaitFor("dump pnl_battle_normal/grp_anc/E_5", "grp_card_battle_normal");	// his fifth card
			// Skip is clicked until the profile is back, at most 60 rounds. The newline matches
			// only a screen line ending in pnl_user_info.
			for (int i = 0; i < 60 && !aki.Run("screen").Contains("pnl_user_info\n"); i++)
			{
				aki.Run("wait 2");
				aki.Run("click btn_skip");
			}
			aki.Tap("pnl_user_info/pnl_bottom/grp_button/btn_trade");
			aki.Tap("dlg_trade_select/btn_card");
			aki.WaitFor("screen", "pnl_trade_user");
			aki.Tap("pnl_mid/btn_card_back_my");
			aki.WaitFor("screen", "pnl_own_card_list");
			aki.Tap("itm_own_card_list_0");
			// This waits until the chosen card sits in Aki's trade slot before sending.
			aki.WaitFor("dump pnl_trade_user/pnl_mid/grp_my_trade_card", "lbl_card_level [UILabel] \"Lv. 1\"");
			aki.Tap("pnl_trade_user/pnl_bottom/btn_send");
			aki.WaitFor("dump dlg_confirm", "Trade send btn");
			aki.Tap("dlg_confirm");

			bo.Tap("btn_phone");
			bo.WaitFor("screen", "pnl_mail_list");
			bo.Tap("btn_trade_box");
			bo.WaitFor("dump pnl_mail_list/pnl_mid/grp_grid", "lbl_user_name [UILabel] \"Aki\"");
			bo.Tap("itm_trade_box_0");
			bo.Tap("grp_button_get_2/btn_decision");
			bo.WaitFor("screen", "pnl_trade_user");
			bo.Tap("pnl_mid/grp_my_trade_coin/grp_coin");
			bo.WaitFor("screen", "dlg_input_coin");
			bo.Tap("dlg_input_coin/btn_ok");	// an empty field offers no coins
			bo.Tap("pnl_trade_user/pnl_bottom/btn_send");
			// Sending with no coins is refused with this message; the second try types 500.
			bo.WaitFor("dump dlg_confirm", "Select trade coin");
			bo.Tap("dlg_confirm");
			bo.Tap("pnl_mid/grp_my_trade_coin/grp_coin");
			MailJobTests.Type(bo, "dlg_input_coin/ipt_coin", "500");
			bo.Tap("dlg_input_coin/btn_ok");
			bo.Tap("pnl_trade_user/pnl_bottom/btn_send");
			bo.WaitFor("dump dlg_confirm", "Trade send btn");

			// Aki is still on Bo's profile from the offer and walks back to the lobby to reach the
			// mail.
			aki.WaitFor("screen", "pnl_user_info");
			aki.Tap("pnl_user_info/pnl_bottom/grp_button/btn_back");
			aki.Tap("pnl_friend_search/pnl_bottom/grp_button/btn_back");
			aki.Tap("btn_exit");
			aki.WaitFor("screen", "pnl_main_explore");
			aki.Tap("btn_phone");
			aki.WaitFor("screen", "pnl_mail_list");
			aki.Tap("btn_trade_box");
			// This waits until the trade box shows Bo's 500 before opening it.
			aki.WaitFor("dump pnl_mail_list/pnl_mid/grp_grid", "lbl_item_right [UILabel] \"500\"");
			aki.Tap("itm_trade_box_0");
			aki.Tap("grp_button_get_2/btn_decision");
			aki.WaitFor("dump pnl_trade_user/pnl_mid/grp_user_trade_coin", "lbl_coin [UILabel] \"500\"");
			aki.Tap("pnl_trade_user/pnl_bottom/btn_ok");
			aki.WaitFor("screen", "dlg_select");
			aki.Tap("dlg_select/btn_ok");
			aki.WaitFor("dump dlg_confirm", "Trade accept");	// Aki has Bo's coins; Bo still takes the card
			aki.Tap("dlg_confirm");
			aki.Tap("pnl_mail_list/pnl_bottom/btn_back");
			aki.WaitFor("screen", "pnl_main_explore");

			// Bo first dismisses the confirm left open since his own send.
			bo.Tap("dlg_confirm");
			bo.Tap("btn_trade_box");
			string box = bo.WaitFor("dump pnl_mail_list/pnl_mid/grp_grid", "lbl_user_name [UILabel] \"Aki\"");
			Assert.Contains("dspr_card_thumbnail_me [UISprite] (thumbnail_icon_coin)", box);	// Bo's side is coins
			bo.Tap("itm_trade_box_0");
			bo.Tap("grp_button_get_2/btn_decision");
			bo.WaitFor("dump pnl_trade_user/pnl_mid/grp_user_trade_card", "lbl_card_level");
			bo.Tap("pnl_trade_user/pnl_bottom/btn_ok");
			bo.WaitFor("screen", "dlg_select");
			bo.Tap("dlg_select/btn_ok");
			bo.WaitFor("dump dlg_confirm", "Trade complete");
			Assert.Contains("lbl_coin [UILabel] \"10000\"", bo.Run("dump pnl_info"));
			bo.Tap("dlg_confirm");
			bo.Tap("pnl_mail_list/pnl_bottom/btn_back");
			// Bo's 5 cards plus Aki's one make 6.
			bo.WaitFor("dump pnl_main_management/pnl_mid/btn_card_total", "lbl_card_now [UILabel] \"6\"");
			// Aki opens Bo's profile again: the count the server gives others agrees with Bo's own
			// screen.
			MailJobTests.OpenProfile(aki, "Bo");
			Assert.Contains("lbl_card_info_now [UILabel] \"6\"", aki.Run("dump pnl_user_info/pnl_mid/grp_user_info/grp_asset_info"));
		}
	}
}
