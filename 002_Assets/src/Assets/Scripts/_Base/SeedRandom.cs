/*
 * Wraps System.Random so it can be reseeded from a given value or from the synced clock. Call a
 * ResetSeed method before Range.
 */
using System;

public class SeedRandom
{
	private Random rand;

	public SeedRandom() {}
	
	// reset seed
	public void ResetSeed(int seed)
	{
		rand = new Random(seed);
	}

	public void ResetSeed_Time()
	{
		int seed = (int)App.clock.GetSyncUtcTime().Ticks;
		rand = new Random(seed);
	}

	public int Range(int min, int max) 
	{
		return rand.Next(min, max);
	}
	
	public float Range(float min, float max) 
	{
		// The int Range excludes max. The float Range scales NextDouble, so for 2 to 4 a draw of
		// 0.5 gives 3.
		return (float)NextDouble(rand, min, max);
	}
	
	private double NextDouble(Random rng, double min, double max)
	{
		return min + (rng.NextDouble() * (max-min));
	}
}
