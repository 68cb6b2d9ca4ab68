// Stand-in for the phone's push registration plug-in (PostOffice): no push service here, so the registration id stays empty.
public class PostOffice
{
	private static PostOffice instance;

	public string regid = string.Empty;

	public static PostOffice Instance()
	{
		if (instance == null)
			instance = new PostOffice();
		return instance;
	}
}
