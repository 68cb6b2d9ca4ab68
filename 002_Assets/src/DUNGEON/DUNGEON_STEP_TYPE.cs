namespace DUNGEON
{
	// what a dungeon step turned up (Fn.ConvertStringToStepType reads the server's step letter)
	public enum DUNGEON_STEP_TYPE { NOTHING, BATTLE, BOSS_BATTLE, FRIEND, LOOTING, DISCOVER, REVENGE, COP_BATTLE, PVP_BATTLE, GUILD_PVP_SUHO, GUILD_PVP_MEMBER }
}
