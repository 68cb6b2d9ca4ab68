// whether the dungeon runs on auto progress (compared with Dungeon.auto_progress)
public static class AUTO_MODE_STATUS
{
	public const DUNGEON.AutoProgress AUTO_UNABLE = DUNGEON.AutoProgress.NONE;
}
