// The server stand-in with its clock on a Sunday evening, in the fight window of the occupied dungeons (DATA_CONST crew_occupied_pvp_time)
public class FightWindowServerFixture : ServerFixture
{
	/// <summary>
	/// The clock option fixes the server's time, so these tests do not depend on when they run.
	/// </summary>
	public FightWindowServerFixture() : base("--clock 2026-12-13T20:30")
	{
	}
}
