// The user's push notification settings (App.my.push_info): on/off/detail, detail flags, and the quiet time window.
public class PushInfo
{
	public Def.PUSH_TYPE push_type = Def.PUSH_TYPE.ON;
	public Def.PUSH_DETAIL push_detail = Def.PUSH_DETAIL.NONE;
	public bool switch_on;

	int[] times = new int[4];	// indexed by Def.PUSH_TIME_TYPE

	public int GetPushTimeInfo(Def.PUSH_TIME_TYPE type)
	{
		return times[(int)type];
	}

	public void SetPushTimeInfo(Def.PUSH_TIME_TYPE type, int value)
	{
		times[(int)type] = value;
	}

	// start and end as "HH:MM[:SS]" from the server
	public void SetPushTimeInfo(string start_time, string end_time, bool switch_on)
	{
		string[] s = start_time.Split(':');
		string[] e = end_time.Split(':');
		times[(int)Def.PUSH_TIME_TYPE.START_TIME_HOUR] = int.Parse(s[0]);
		times[(int)Def.PUSH_TIME_TYPE.START_TIME_MINUTE] = int.Parse(s[1]);
		times[(int)Def.PUSH_TIME_TYPE.END_TIME_HOUR] = int.Parse(e[0]);
		times[(int)Def.PUSH_TIME_TYPE.END_TIME_MINUTE] = int.Parse(e[1]);
		this.switch_on = switch_on;
	}

	public string GetPushTimeInfoString()
	{
		return string.Format("{0:00}:{1:00} ~ {2:00}:{3:00}", times[0], times[1], times[2], times[3]);
	}
}
