// The server stand-in drawing its chances from a fixed seed: the same dungeon cells each run
public class SeededServerFixture : ServerFixture
{
	/// <summary>
	/// A fixed seed gives the same draws on every run.
	/// </summary>
	public SeededServerFixture() : base("--seed 1")
	{
	}
}
