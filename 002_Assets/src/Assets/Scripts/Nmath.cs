// Math helpers of the game rules (App.math).
public class Nmath
{
	public int FloorToInt(float f)
	{
		return (int)System.Math.Floor(f);
	}
}
