namespace DUNGEON
{
	// the dungeon's auto progress mode (Option "auto_type")
	public enum AutoProgress { NONE, FULLAUTO, SEMIAUTO }
}
