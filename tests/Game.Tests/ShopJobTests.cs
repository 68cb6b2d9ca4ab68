using Xunit;

// shop: an item bought with cash is paid from the wallet, one bought with fame from PvP in the honor shop; a real-money
// purchase that the store did not pay is cancelled
public class ShopJobTests : IClassFixture<ServerFixture>
{
	readonly ServerFixture server;

	public ShopJobTests(ServerFixture server)
	{
		this.server = server;
	}

	/// <summary>
	/// The starting cash is 300 and the potion costs 10, which leaves 290.
	/// </summary>
	[Fact]
	public void ItemBoughtInTheShopIsPaidWithCash()
	{
		using (PlayerSession p = new PlayerSession(server))
		{
			p.StartToLobby();
			Assert.Contains("lbl_cash [UILabel] \"300\"", p.Run("dump grp_cash"));
			p.Tap("btn_devil_contest");
			Assert.Contains("lbl_cost [UILabel] \"10\"", p.WaitFor("dump pnl_shop_list/itm_shop_0", "\"HP Potion\""));
			p.Tap("pnl_shop_list/itm_shop_0");
			p.Tap("pnl_shop_list/itm_shop_0");
			p.WaitFor("screen", "dlg_select");
			p.Tap("dlg_select/btn_ok");
			p.WaitFor("dump dlg_confirm", "Bought HP Potion x1.");
			Assert.Contains("lbl_cash [UILabel] \"290\"", p.Run("dump grp_cash"));
			Assert.Contains("lbl_have [UILabel] \"1\"", p.Run("dump pnl_shop_list/itm_shop_0"));
		}
	}

	// fame won in a PvP fight buys in the honor shop of the PvP list
	[Fact]
	public void FameWonInPvpBuysInTheHonorShop()
	{
		using (PlayerSession p = new PlayerSession(server))
		{
			p.StartToLobby();
			p.Tap("btn_pvp");
			p.WaitFor("dump pnl_pvp_main", "itm_pvp_list_2");
			p.Tap("itm_pvp_list_2");
			p.Tap("itm_pvp_list_2");
			p.WaitFor("screen", "pnl_battle_normal");
			p.Tap("btn_skip");
			// The skipped PvP fight still plays to its end, hence the long wait.
			p.WaitFor("dump dlg_pvp_result", "Gain fame point 10", 300);
			p.Tap("dlg_pvp_result");
			p.Tap("pnl_mid/grp_info/btn_honor_shop");
			// The 10 fame won in the fight shows as honor.
			Assert.Contains("lbl_honor [UILabel] \"10\"", p.WaitFor("dump pnl_honor_shop", "itm_honor_shop_0"));
			p.Tap("itm_honor_shop_0");
			p.Tap("itm_honor_shop_0");
			p.WaitFor("screen", "dlg_select");
			p.Tap("dlg_select/btn_ok");
			p.WaitFor("dump dlg_confirm", "Bought HP Potion x3.");
			// The x3 potion costs all 10 honor.
			Assert.Contains("lbl_honor [UILabel] \"0\"", p.Run("dump pnl_honor_shop/pnl_mid/grp_honor"));
		}
	}

	[Fact]
	public void UnpaidCashPurchaseIsCancelled()
	{
		using (PlayerSession p = new PlayerSession(server))
		{
			p.StartToLobby();
			p.Tap("btn_devil_contest");
			p.WaitFor("screen", "pnl_shop");
			p.Tap("btn_charge");
			p.WaitFor("dump pnl_cash_shop", "\"gold_100\"");
			p.Tap("pnl_cash_shop/pnl_bottom/grp_button/btn_accept");
			// The store did not pay, so the purchase is cancelled.
			p.WaitFor("dump dlg_confirm", "Palmple billing cancelled");
			// The cash is unchanged at its starting 300.
			Assert.Contains("lbl_cash [UILabel] \"300\"", p.Run("dump grp_cash"));
		}
	}
}
