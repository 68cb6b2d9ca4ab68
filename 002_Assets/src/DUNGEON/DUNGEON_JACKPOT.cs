namespace DUNGEON
{
	// jackpot flags of a step (StepReward.jackpot_type) that force the explore cards
	public static class DUNGEON_JACKPOT
	{
		/// <summary>
		/// These are consts, so they can serve as case labels when switching on
		/// StepReward.jackpot_type.
		/// </summary>
		public const Def.JACKPOT_TYPE SELECT_FORCE = Def.JACKPOT_TYPE.EVTJACKPOT;		// the drawn event on the other cards too
		public const Def.JACKPOT_TYPE SELECT_FORCE_ALL = Def.JACKPOT_TYPE.BOSS_BATTLE;	// the boss on every card
	}
}
