/// <summary>
/// Holds the protocol enums; a res of 0 (ERROR.NONE) is a reply without an error.
/// </summary>
public class PROTOCOL
{
	// "res" of the server replies (CheckError)
	public enum ERROR { NONE = 0 }
}
