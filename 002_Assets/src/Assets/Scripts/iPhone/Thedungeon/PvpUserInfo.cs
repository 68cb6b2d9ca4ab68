/*
 * Describes a PVP participant: level, party leader, nickname, greeting, crew name, and the crew
 * PVP rating and tier for both sides. Init sets every field in one call. The crew PVP arguments
 * are optional, so callers can pass only the first five.
 */
using UnityEngine;

public class PvpUserInfo
{
	private int _lvl;
	private int _party_leader;
	/// <summary>
	/// The strings start empty rather than null, so the getters return a usable value before Init.
	/// </summary>
	private string _nickname = string.Empty;
	private string _greeting = string.Empty;
	private string _crew_name = string.Empty;
	private int _crew_enemy_pvp_rate;
	private Def.CREW_PVP_TIER _crew_enemy_pvp_tier;
	private int _crew_my_pvp_rate;
	private Def.CREW_PVP_TIER _crew_my_pvp_tier;
	private bool _is_show_crew_pvp_rate;
	
	
	public int Get_lvl () { return _lvl; }
	public int Get_party_leader () { return _party_leader; }
	public string Get_nickname () { return _nickname; }
	public string Get_greeting () { return _greeting; }
	public string Get_crewname () { return _crew_name; }
	public int Get_crew_enemy_pvp_rate() { return _crew_enemy_pvp_rate;}
	public Def.CREW_PVP_TIER Get_crew_enemy_pvp_tier () { return _crew_enemy_pvp_tier; }
	public int Get_crew_my_pvp_rate() { return _crew_my_pvp_rate;}
	public Def.CREW_PVP_TIER Get_crew_my_pvp_tier () { return _crew_my_pvp_tier; }	
	public bool Get_is_crew_pvp_rate_show() { return _is_show_crew_pvp_rate;}
	/// <summary>
	/// Omitted crew values default to -1 for ratings, enum value 0 for tiers, and a hidden rate.
	/// </summary>
	public void Init (int lvl, int party_leader, string nickname, string greeting, string crew_name, int crew_enemy_pvp_rate = -1, Def.CREW_PVP_TIER crew_enemy_pvp_tier = 0, int crew_my_pvp_rate = -1, Def.CREW_PVP_TIER crew_my_pvp_tier = 0, bool is_show_crew_pvp_rate = false)
	{
		_lvl = lvl;
		_party_leader = party_leader;
		_nickname = nickname;
		_greeting = greeting;
		_crew_name = crew_name;
		_crew_enemy_pvp_rate = crew_enemy_pvp_rate;
		_crew_enemy_pvp_tier = crew_enemy_pvp_tier;
		_crew_my_pvp_rate = crew_my_pvp_rate;
		_crew_my_pvp_tier = crew_my_pvp_tier;
		_is_show_crew_pvp_rate = is_show_crew_pvp_rate;
	}
}
