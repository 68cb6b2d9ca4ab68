// An int kept masked in memory (against memory editors); read and written through Get/Set.
public class SafeInt
{
	static readonly System.Random rand = new System.Random();

	int mask = rand.Next();
	int masked;

	public SafeInt()
	{
		masked = mask;
	}

	public int Get()
	{
		return masked ^ mask;
	}

	public void Set(int value)
	{
		mask = rand.Next();
		masked = value ^ mask;
	}
}
