namespace DUNGEON
{
	// kind of dungeon, as the server's "duntype"/dungeon list sends it (0: a normal story dungeon)
	public enum DUN_TYPE { NORMAL, EVENT, DARK_ROOT, CRACK, CREW, CREW_PVP }
}
