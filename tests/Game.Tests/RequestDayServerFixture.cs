// The server stand-in with its clock on a Tuesday, a request day of the guild battlefield (DATA_CONST crew_occupied_request_period)
public class RequestDayServerFixture : ServerFixture
{
	/// <summary>
	/// A fixed clock makes the request-day rules hold on every run.
	/// </summary>
	public RequestDayServerFixture() : base("--clock 2026-12-08T12:00")
	{
	}
}
