public class Def_Tools
{
	// sounds of the tool scripts, as Def.SOUND ids
	public enum UI_SOUND { se_list = (int)Def.SOUND.se_list }
}
