// A long kept masked in memory (against memory editors); read and written through Get/Set.
public class SafeInt64
{
	static readonly System.Random rand = new System.Random();

	long mask = (long)rand.Next() << 32 | (uint)rand.Next();
	long masked;

	public SafeInt64()
	{
		masked = mask;
	}

	public long Get()
	{
		return masked ^ mask;
	}

	public void Set(long value)
	{
		mask = (long)rand.Next() << 32 | (uint)rand.Next();
		masked = value ^ mask;
	}
}
