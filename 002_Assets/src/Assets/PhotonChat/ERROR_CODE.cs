// "res" of the server replies (CheckError)
public static class ERROR_CODE
{
	public const int SUCCESS = 0;
}
