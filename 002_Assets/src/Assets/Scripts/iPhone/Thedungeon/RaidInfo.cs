/*
 * Holds a player's raid statistics: season damage and hits, damage rank, daily damage, last hit,
 * try count, combo time, season rank and last damage. Two Init overloads fill it, one from typed
 * arguments and one from a positional server list. Both scale the season rank by 0.1.
 */
using System.Collections.Generic;

public class RaidInfo
{
	private long _season_dmg;
	private int _season_hit;
	private int _dmg_rank;
	private long _dmg_daily;
	private int _last_hit;
	private int _try_count;
	private uint _combo_time;
	private float _season_rank;
	private long _last_dmg;
	
	public long Get_season_dmg() { return _season_dmg; }
	public int Get_season_hit() { return _season_hit; }
	public int Get_dmg_rank() { return _dmg_rank; }
	public long Get_dmg_daily() { return _dmg_daily; }
	public int Get_last_hit() { return _last_hit; }
	public int Get_try_count() { return _try_count; }
	public uint Get_combo_time() { return _combo_time; }
	public float Get_season_rank() { return _season_rank; }
	public long Get_last_dmg() { return _last_dmg; }
	public void Set_last_dmg(long last_dmg) { _last_dmg = last_dmg; }
	public void Init (long season_dmg, int season_hit, int dmg_rank, long dmg_daily, int last_hit, int try_count, uint combo_time, float season_rank)
	{
		_season_dmg = season_dmg;
		_season_hit = season_hit;
		_dmg_rank = dmg_rank;
		_dmg_daily = dmg_daily;
		_last_hit = last_hit;
		_try_count = try_count;
		_combo_time = combo_time;
		// The stored rank is one tenth of the given value; for example, 125 becomes 12.5.
		_season_rank = season_rank * 0.1f;
	}

	/// <summary>
	/// Reads exactly four entries, in this order: season damage, season hits, season rank, try
	/// count. The list needs at least four entries or the indexer throws, and the other fields keep
	/// their previous values.
	/// </summary>
	public void Init (List<object> raid_info)
	{
		int count = 0;
		_season_dmg = System.Convert.ToInt64(raid_info[count++]);
		_season_hit = System.Convert.ToInt32(raid_info[count++]);
		_season_rank = System.Convert.ToSingle(raid_info[count++]) * 0.1f;
		_try_count = System.Convert.ToInt32(raid_info[count++]);
	}
}
