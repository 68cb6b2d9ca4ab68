// Debug output of the protocol handlers, through the game's log.
public static class CDebug
{
	public static void LogWarning(object msg)
	{
		DebugEmptyLogger.LogWarning(msg);
	}

	public static void LogError(object msg)
	{
		DebugEmptyLogger.LogError(msg);
	}
}
