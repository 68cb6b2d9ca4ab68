// Stand-in for the game's server and patch server: the occupied dungeons of the crew battlefield, fought on Sundays in the
// DATA_CONST crew_occupied_pvp_time window: the occupying guild's guardian (cp_suho) and members (cp_member), for battle points.
using System;
using System.Collections.Generic;
using System.Linq;

public partial class Commands
{
	const int CREW_PVP_DUNGEON = 20000, CREW_PVP_TYPE = 5;	// area a's occupied dungeon is DUNGEON_DATA 20000 + a; DUN_TYPE.CREW_PVP
	const int CREW_PVP_NOT_TIME = -10035, CREW_PVP_NOT_AREA = -10036;

	void AddCrewPvp()
	{
		map["Qcrewbattleduninfo"] = Qcrewbattleduninfo;
	}

	static bool CrewPvpDungeon(int id)
	{
		return id > CREW_PVP_DUNGEON && id < CREW_PVP_DUNGEON + 10000;
	}

	// the area's occupying guild: the one with the most battle points of those that asked for it
	Crew Occupier(int area)
	{
		return crews.Values.Where(c => c.pvp_area == area).OrderByDescending(c => c.pvp_point).FirstOrDefault();
	}

	// the world map's names of the occupying guilds, by area
	Dictionary<string, object> AreaLeaders()
	{
		Dictionary<string, object> d = new Dictionary<string, object>();
		foreach (int a in Areas())
			if (Occupier(a) != null) d[a.ToString()] = Occupier(a).name;
		return d;
	}

	// the fight window, in the server's time (time zone 0): [day of week (0 Sunday), from hour, to hour]
	bool CrewPvpTime()
	{
		List<object> t = data.Cell("DATA_CONST", "crew_occupied_pvp_time", 0) as List<object> ?? new List<object>();
		DateTime now = DateTimeOffset.FromUnixTimeSeconds(UserState.Now).UtcDateTime;
		return t.Count == 3 && (int)now.DayOfWeek == Convert.ToInt32(t[0]) && now.Hour >= Convert.ToInt32(t[1]) && now.Hour < Convert.ToInt32(t[2]);
	}

	// a guild fights for an area it asked for, or for any while it has asked for none, and never against itself
	Crew CrewPvpFoe(UserState u, int area)
	{
		Crew c = MyCrew(u), foe = Occupier(area);
		return c == null || foe == null || foe == c || (c.pvp_area != 0 && c.pvp_area != area) ? null : foe;
	}

	// DlgGuildPvpEnter: the occupying guild, its leading guardian, its members, and both guilds' battle points
	Dictionary<string, object> Qcrewbattleduninfo(UserState u, Dictionary<string, object> q)
	{
		Crew c = MyCrew(u), foe = CrewPvpFoe(u, Json.I(q, "areaid"));
		if (c == null) return Err(q, NO_CREW);
		if (foe == null) return Err(q, CREW_PVP_NOT_AREA);
		return Ok(u, q, "crew_name", foe.name, "suho", GuardianRow(Lead(foe)), "member_count", foe.members.Count,
			"crew_pvp_point", foe.pvp_point, "my_crew_pvp_point", c.pvp_point);
	}

	Guardian Lead(Crew c)
	{
		return c.guardians.Find(g => g.status == UserState.IN_PARTY) ?? c.guardians[0];
	}

	// the fight's points: the guardian's stats (a hundredth), a member's level; a lost fight a quarter
	static Dictionary<string, object> CrewPvpReward(int points, bool won)
	{
		Dictionary<string, object> r = CellReward(0, 0);
		r["c_p"] = won ? points : points / 4;
		return r;
	}

	// the cells of an occupied dungeon: the occupying guild's members, at random, and on the last cell its leading guardian
	Dictionary<string, object> CrewPvpCell(UserState u)
	{
		int area = data.Int("DUNGEON_DATA", u.dun_id, GameData.DUNGEON_AREA);
		Crew c = MyCrew(u), foe = CrewPvpFoe(u, area);
		if (foe == null) return Err(new Dictionary<string, object> { { "cmd", "Qnextcell" } }, CREW_PVP_NOT_AREA);
		if (!CrewPvpTime()) return Err(new Dictionary<string, object> { { "cmd", "Qnextcell" } }, CREW_PVP_NOT_TIME);
		u.dun_cell++;
		Guardian g = Lead(foe);
		object lead = foe.members[0];
		int points = (g.ap + g.dp + g.hp) / 100;
		Dictionary<string, object> cell = new Dictionary<string, object> { { "type", "cp_suho" }, { "src_party", RunParty(u) },
			{ "my_suho", GuardianRow(Lead(c)) }, { "enemy_suho", GuardianRow(g) }, { "enemy_hp", (long)g.hp },
			{ "dst_user_info", Json.List(0, MemberUid(lead), MemberCard(lead), lead is UserState ? ((UserState)lead).level : ((object[])lead)[2],
				lead is UserState ? ((UserState)lead).nickname : ((object[])lead)[1]) },
			{ "title", 0 }, { "enemy_crew_name", foe.name }, { "enemy_crew_bonus", foe.bonus.Select(b => (object)Json.List(b.Key, b.Value)).ToList() },
			{ "enemy_class_info", Json.List(0, foe.pvp_point) }, { "my_class_info", Json.List(0, c.pvp_point) }, { "is_show_rate", 1 },
			{ "w_reward", CrewPvpReward(points, true) }, { "l_reward", CrewPvpReward(points, false) } };
		u.dun_cell_data = cell;
		return R("Rnextcell", "cellnum", u.dun_cell, "cellmeter", u.dun_cell * 10, "cell", cell, "is_jackpot", 0);
	}

	// the fight's points go to the guild's battle points in the area (its ranking), to the member's, and as fame to the guild
	Dictionary<string, object> CrewPvpResult(UserState u, Dictionary<string, object> q)
	{
		Crew c = MyCrew(u);
		bool won = Json.S(Json.Dic(q, "cres"), "bres") == "win";
		int points = Json.I(Json.Dic(u.dun_cell_data, won ? "w_reward" : "l_reward"), "c_p");
		c.pvp_area = data.Int("DUNGEON_DATA", u.dun_id, GameData.DUNGEON_AREA);
		c.pvp_point += points;
		u.crew_pvp_point += points;
		Earn(c, u, points);
		if (won)
			foreach (List<object> l in Json.Lst(Json.Dic(q, "cres"), "src_party").OfType<List<object>>())
				u.dun_hp[Convert.ToInt32(l[0])] = Convert.ToInt32(l[1]);
		bool clear = won && u.dun_cell >= u.dun_length;
		u.dun_cell_data = null;
		if (clear) u.dun_id = 0;
		return R("Rresultcell", "wallet", u.Wallet(), "missionclear", false, "clear", clear, "levelup", false,
			"boost_item", new List<object>(), "clear_point", new Dictionary<string, object>(), "first_clear", false, "clear_reward", null,
			"src_party", RunParty(u));
	}
}
