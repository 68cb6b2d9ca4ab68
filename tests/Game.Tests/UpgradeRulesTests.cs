/*
 * Checks which upgrade row a card maps to and which checks gate an upgrade request. It works on
 * the shared App state, so it runs in the App collection.
 */
using System.Collections.Generic;
using Xunit;

// CardUpgradeManager: which CARD_UPGRADE row a card uses, and the checks before an upgrade is asked for
[Collection("App")]
public class UpgradeRulesTests
{
	/// <summary>
	/// Builds a card with a fixed id and stats, then sets the three fields that choose the upgrade
	/// row.
	/// </summary>
	static Card NewCard(int uid, int id, int rank, Def.RARITY rarity, Def.KIND kind)
	{
		Card c = BattleRulesTests.NewCard(uid, id, 100, 100, 1000);
		c.rank = rank;
		c.rarity = rarity;
		c.kind = kind;
		return c;
	}

	/// <summary>
	/// A row of 0 means the card has no upgrade.
	/// </summary>
	[Theory]
	[InlineData(1, Def.RARITY.common, false, 3)]		// (rank - 1) * 9 + rarity * 3 + kind + 1
	[InlineData(5, Def.RARITY.rare, false, 0)]		// 6 stars not open: no upgrade
	[InlineData(6, Def.RARITY.rare, true, 0)]		// 6 and 7 stars rare: the end
	public void Upgrade_row_follows_rank_rarity_and_kind(int rank, Def.RARITY rarity, bool six_star, int row)
	{
		// The flag only needs to hold while the card is selected, so the row is expected to be
		// fixed then; the old value is put back for other tests.
		Def.CONTROL_FLAG keep = App.sv.control_flag;
		App.sv.control_flag = six_star ? Def.CONTROL_FLAG.SIXSTAR : Def.CONTROL_FLAG.NONE;
		// An empty card list means no materials are counted.
		App.my.cardlist = new List<Card>();
		CardUpgradeManager um = new CardUpgradeManager();
		um.SetSelectedSlotCard(NewCard(1, 1, rank, rarity, Def.KIND.devildom));
		App.sv.control_flag = keep;

		Assert.Equal(row, um.GetUpgradeInfo().table_id);
		if (row == 3)
		{
			Assert.Equal(10, um.GetUpgradeInfo().meterial_id);	// CARD_UPGRADE 3: [300, 1500, 10, 3]
			Assert.Equal(3, um.GetUpgradeInfo().meterial_cnt);
			Assert.Equal(1500, um.GetUpgradeInfo().cost);
			Assert.Equal(300, um.GetUpgradeInfo().upgrade_point);
		}
	}

	[Fact]
	public void Upgrade_needs_a_card_its_materials_the_points_and_the_coins()
	{
		// Clears old dialogs so the dialog check below sees only this refusal.
		App.mdm.PopAll();
		CardUpgradeManager um = new CardUpgradeManager();
		App.my.cardlist = new List<Card>();
		// Exactly the points and coins row 3 asks for; later steps drop each by one to show the
		// refusal.
		App.my.wallet_info.Set_upgradepoint(300);
		App.my.wallet_info.Set_coin(1500);

		Assert.False(um.CheckEnableUpgade());		// no card chosen
		Assert.Equal("dlg_confirm", App.mdm.CurDlgName);
		um.SetSelectedSlotCard(NewCard(1, 1, 1, Def.RARITY.common, Def.KIND.devildom));
		Assert.False(um.CheckEnableUpgade());		// none of the 3 materials
		// Three cards of id 10 match the row's material and count.
		for (int i = 0; i < 3; i++) App.my.cardlist.Add(NewCard(10 + i, 10, 1, Def.RARITY.common, Def.KIND.outer));
		App.my.cardlist[0].status = Def.CARD_STATE.IN_PARTY;	// a party card is not given up as a material
		// Selecting the base card again makes the materials be counted again after the card list
		// changed.
		um.SetSelectedSlotCard(um.base_card);
		Assert.False(um.CheckEnableUpgade());
		App.my.cardlist[0].status = Def.CARD_STATE.NORMAL;
		um.SetSelectedSlotCard(um.base_card);
		Assert.True(um.CheckEnableUpgade());
		App.my.wallet_info.Set_upgradepoint(299);
		Assert.False(um.CheckEnableUpgade());
		App.my.wallet_info.Set_upgradepoint(300);
		App.my.wallet_info.Set_coin(1499);
		Assert.False(um.CheckEnableUpgade());
		// Clears the dialogs that the refused checks left open.
		App.mdm.PopAll();
	}
}
