/// <summary>
/// Holds a watchpoint count that starts at zero; every Dungeon creates its own.
/// </summary>
public class Explorer {
	
	public int watchpoint=0;

}
