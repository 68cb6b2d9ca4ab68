using System.Collections.Generic;
using System.Linq;
using Xunit;

// Fomula: levels from exp, skill slots, sell price, auto party selection, card sorting
[Collection("App")]
public class FormulaRulesTests
{
	/// <summary>
	/// Every test card gets the same three values from BattleRulesTests.NewCard; only uid, id and
	/// state vary.
	/// </summary>
	static Card NewCard(int uid, int id, Def.CARD_STATE status = Def.CARD_STATE.NORMAL)
	{
		Card c = BattleRulesTests.NewCard(uid, id, 100, 100, 1000);
		c.status = status;
		return c;
	}

	[Fact]
	public void Level_is_the_highest_whose_exp_is_reached_in_the_ranks_column()
	{
		// Rank 1 reaches level 2 at exactly 60 exp, so 59 stays at level 1.
		Assert.Equal(1, App.fm.GetCardLevel(1, 59));
		Assert.Equal(2, App.fm.GetCardLevel(1, 60));
		Assert.Equal(1, App.fm.GetCardLevel(2, 60));		// rank 2 needs 90
		// Any exp past the table caps at level 40, the last row.
		Assert.Equal(40, App.fm.GetCardLevel(1, int.MaxValue));
		Assert.Equal(1, App.fm.GetUserLevel(99));
		Assert.Equal(2, App.fm.GetUserLevel(100));
	}

	[Theory]
	[InlineData(2, 100, 0.5f)]	// halfway from 60 to 140
	[InlineData(40, 99999, 0f)]	// the last level has no next
	public void Exp_share_of_the_current_level(int lvl, int exp, float share)
	{
		// Floats are compared to 3 decimal places.
		Assert.Equal(share, App.fm.GetExpPerc(lvl, 1, exp), 3);
	}

	[Theory]
	[InlineData(19, 1)]
	[InlineData(20, 2)]
	[InlineData(40, 3)]
	public void Skill_slots_open_at_levels_20_and_40(int lvl, int slots)
	{
		Assert.Equal(slots, App.fm.GetCardSkillCnt(lvl));
	}

	[Theory]
	[InlineData(1, 100)]	// in EXCEPTION_COIN
	[InlineData(8, 515)]	// rank 3, uncommon: 50 * 2.5^2 * (1 + 1.1 * 1.5 - 1)
	public void Sell_price_is_the_exception_or_the_rank_and_rarity_formula(int id, int price)
	{
		Assert.Equal(price, App.fm.GetCardSellPrice(NewCard(1, id)));
	}

	[Fact]
	public void Auto_select_takes_the_best_cards_that_fit_the_pp_once_per_id_and_skips_busy_cards()
	{
		List<Card> cards = new List<Card>
		{
			NewCard(1, 4, Def.CARD_STATE.IN_TARDE),		// cost 8, in trade
			NewCard(2, 3),							// same id again, lower uid
			NewCard(3, 3),							// cost 6
			NewCard(4, 2),							// cost 4: no longer fits
			NewCard(5, 1, Def.CARD_STATE.DARKEXPLORE),	// cost 3, away
			NewCard(6, 10),							// cost 1
		};

		// With PP 8: uid 3 (cost 6) fits. Uid 2 shares its id and is skipped. Cost 4 would make
		// 10. Uid 6 (cost 1) makes 7. Busy uids 1 and 5 are never taken.
		Assert.Equal(new[] { 3, 6 }, App.fm.GetAutoSelectCards(cards, 8).Select(c => c.carduid));
	}

	[Fact]
	public void Heaven_and_devildom_sorts_put_their_own_kind_first()
	{
		List<Card> cards = new List<Card> { NewCard(1, 3), NewCard(2, 2), NewCard(3, 1) };	// outer, heaven, devildom

		// The order of the other two kinds is not mirrored: heaven puts devildom before outer,
		// while devildom puts outer before heaven.
		cards.Sort(App.fm.CmpHeavenSort);
		Assert.Equal(new[] { Def.KIND.heaven, Def.KIND.devildom, Def.KIND.outer }, cards.Select(c => c.kind));
		cards.Sort(App.fm.CmpDevildomSort);
		Assert.Equal(new[] { Def.KIND.devildom, Def.KIND.outer, Def.KIND.heaven }, cards.Select(c => c.kind));
	}
}
