// One line of a patch file list: "filename|bytes|md5".
public class PatchInfo
{
	public string fname;
	public string bytes;
	public string md5;
}
