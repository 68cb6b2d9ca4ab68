// Debug output of the user data, through the game's log.
public static class DebugUtil
{
	public static void Log(object msg)
	{
		DebugEmptyLogger.Log(msg);
	}
}
