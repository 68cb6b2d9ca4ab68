// jackpot flag of a dungeon step (StepReward.jackpot_type)
public static class STEP_JACKPOT_TYPE
{
	public const Def.JACKPOT_TYPE JACKPOT = Def.JACKPOT_TYPE.EVTJACKPOT;
}
