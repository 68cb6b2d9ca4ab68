/*
 * Tests that BattleLogic plays whole battles to the right winner and that BattleCard keeps party
 * bonuses within the card's limits. Helpers build three-card sides and count opcodes in the
 * recorded BattleSequence. Each battle test reseeds App.rand before InitBattle so the random rolls
 * repeat, then runs StepAll to the end.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

// BattleLogic (a whole battle: winner, turn limit) and BattleCard's party bonus limits
[Collection("App")]
public class BattleRulesTests
{
	/// <summary>
	/// Fills the remaining Card arguments with fixed values: state NORMAL, power S, a three-slot
	/// int array and an empty one.
	/// </summary>
	public static Card NewCard(int uid, int id, int ap, int dp, long hp, int level = 1)
	{
		return new Card(uid, id, level, 0, ap, dp, hp, new int[3], new int[0], Def.CARD_STATE.NORMAL, Def.POWER.S);
	}

	static BattleLogic.BATTLE_USER_INFO Side(int uid, int ap, int dp, long hp)
	{
		BattleLogic.BATTLE_USER_INFO info = new BattleLogic.BATTLE_USER_INFO();
		info.cards = new List<BattleCard>();
		// Uids run uid to uid+2, so sides built from 1 and 11 never share one.
		for (int i = 0; i < 3; i++) info.cards.Add(new BattleCard(NewCard(uid + i, 3 + i, ap, dp, hp)));
		info.guild_bonus = new Dictionary<int, int>();
		info.guild_name = string.Empty;
		return info;
	}

	/// <summary>
	/// Compares field 0 of every entry with the opcode.
	/// </summary>
	static int Count(BattleSequence seq, BattleSequence.opcode op)
	{
		int n = 0;
		for (int i = 0; i < seq.Count(); i++) if (seq.Get<BattleSequence.opcode>(i, 0) == op) n++;
		return n;
	}

	[Fact]
	public void Battle_the_stronger_party_kills_every_enemy_and_wins()
	{
		// 5000 AP meets enemies with 0 DP and 100 HP, while the enemy's 10 AP meets 100 DP.
		App.rand.ResetSeed(1);
		BattleLogic bl = new BattleLogic();
		bl.InitBattle(Side(1, 5000, 100, 100000), Side(11, 10, 0, 100));

		Assert.True(bl.StepAll());
		Assert.Equal(BATTLE_WINNER.PLAYER, bl.Winner);
		Assert.Equal(BATTLE_WINNER.PLAYER, bl.battle_seq.winner);
		Assert.All(bl.EnemyCards, c => Assert.True(c.isDeath));
		Assert.All(bl.PlayerCards, c => Assert.False(c.isDeath));
		Assert.Equal(BattleSequence.opcode.BATTLE_END, bl.battle_seq.Get<BattleSequence.opcode>(bl.battle_seq.Count() - 1, 0));
	}

	[Theory]
	[InlineData(false, BATTLE_WINNER.PLAYER)]	// no living enemy
	[InlineData(true, BATTLE_WINNER.ENEMY)]		// no living party card
	public void Battle_with_one_side_dead_from_the_start_ends_without_an_attack(bool party_dead, BATTLE_WINNER winner)
	{
		App.rand.ResetSeed(2);
		BattleLogic bl = new BattleLogic();
		bl.InitBattle(Side(1, 100, 10, party_dead ? 0 : 1000), Side(11, 100, 10, party_dead ? 1000 : 0));

		Assert.Equal(winner == BATTLE_WINNER.PLAYER, bl.StepAll());
		Assert.Equal(winner, bl.Winner);
		// Zero STEP_FORWARD_CARD entries shows that no card acted.
		Assert.Equal(0, Count(bl.battle_seq, BattleSequence.opcode.STEP_FORWARD_CARD));
	}

	[Theory]
	[InlineData(true, BATTLE_WINNER.PLAYER)]	// pvp: for the player
	[InlineData(false, BATTLE_WINNER.ENEMY)]	// a monster that the party can't hurt: lost
	public void Battle_that_nobody_wins_ends_at_the_turn_limit(bool pvp, BATTLE_WINNER winner)
	{
		App.rand.ResetSeed(3);
		BattleLogic bl = new BattleLogic();
		bl.InitBattle(Side(1, 1, 1000, 1000000), Side(11, 1, 1000, 1000000), false, false, pvp);

		// Runs on a worker thread so a battle that never ends fails after 60 seconds instead of
		// hanging the run.
		Task<bool> battle = Task.Run(() => bl.StepAll());
		Assert.True(battle.Wait(60000), "the battle never ends");
		Assert.Equal(pvp, battle.Result);
		Assert.Equal(winner, bl.Winner);
		Assert.Equal(30, Def.BATTLE_TURN_LIMIT);
		// At 1 AP against 1000 DP and 1,000,000 HP no card dies, and the 30-turn limit is expected
		// to leave 29 RELOCATION entries.
		Assert.Equal(Def.BATTLE_TURN_LIMIT - 1, Count(bl.battle_seq, BattleSequence.opcode.RELOCATION));
		Assert.All(bl.PlayerCards.Concat(bl.EnemyCards), c => Assert.False(c.isDeath));
	}

	[Theory]
	[InlineData(1000, 200, 200, 1000)]		// raised: AP and DP at most twice the card's, HP at most its full HP
	[InlineData(-1000, 70, 0, 500)]		// lowered: AP not under 70 %, DP not under 0
	public void BattleCard_party_bonus_stays_within_the_cards_limits(int bonus, int ap, int dp, long hp)
	{
		BattleCard bc = new BattleCard(NewCard(1, 1, 100, 100, 1000));
		// The HP bonus is half the AP and DP bonus, so ±500: at +1000, AP and DP stop at 200 and
		// HP stays at 1000; at -1000, AP stops at 70, DP at 0, and HP falls from 1000 to 500.
		bc.UpdatePartyBonus(bonus, bonus, bonus / 2, null, null, null);
		bc.ApplyPartyBonus();

		Assert.Equal(ap, bc.AP);
		Assert.Equal(dp, bc.DP);
		Assert.Equal(hp, bc.HP);
	}

	[Theory]
	[InlineData(1000)]		// raised past the limits
	[InlineData(-1000)]		// lowered past them
	public void BattleCard_party_bonus_reverted_gives_the_card_its_own_AP_and_DP_back(int bonus)
	{
		BattleCard bc = new BattleCard(NewCard(1, 1, 100, 100, 1000));
		bc.UpdatePartyBonus(bonus, bonus, bonus / 2, null, null, null);
		bc.ApplyPartyBonus();
		bc.RevertPartyBonus();

		Assert.Equal(100, bc.AP);
		Assert.Equal(100, bc.DP);
	}
}
