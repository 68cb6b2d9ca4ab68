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
		{
			Crew c = Occupier(a);
			if (c != null) d[a.ToString()] = c.name;
		}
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

	// the fight's start shows each guild's rank among the guilds by battle points as a top percentage (class_info: tier, rank)
	int RankPercent(Crew c)
	{
		return (crews.Values.Count(x => x.pvp_point > c.pvp_point) + 1) * 100 / crews.Count;
	}

	// a guild member as a fight shows it: name, level, party (made-up players: their PvP party)
	string MemberName(object m)
	{
		return m is UserState ? ((UserState)m).nickname : (string)((object[])m)[1];
	}

	int MemberLevel(object m)
	{
		return m is UserState ? ((UserState)m).level : (int)((object[])m)[2];
	}

	List<object> MemberParty(object m)
	{
		UserState s = m as UserState;
		return s == null ? RivalParty((object[])m) : s.parties[s.select_party].Select(s.Card).Where(c => c != null).Select(c => (object)UserState.CardRow(c)).ToList();
	}

	// the cells of an occupied dungeon: the occupying guild's member nearest the player's level, and on the last cell its leading
	// guardian (dst_user_info: -, name, level, leader card, greeting, as SetCellData hands them to PvpUserInfo.Init); the member's
	// own guild's other members may help in a member fight (crew_support: [[uid, -, name, level, cooldown], card])
	Dictionary<string, object> CrewPvpCell(UserState u)
	{
		int area = data.Int("DUNGEON_DATA", u.dun_id, GameData.DUNGEON_AREA);
		Crew c = MyCrew(u), foe = CrewPvpFoe(u, area);
		if (foe == null) return Err(new Dictionary<string, object> { { "cmd", "Qnextcell" } }, CREW_PVP_NOT_AREA);
		if (!CrewPvpTime()) return Err(new Dictionary<string, object> { { "cmd", "Qnextcell" } }, CREW_PVP_NOT_TIME);
		u.dun_cell++;
		bool suho = u.dun_cell >= u.dun_length;
		Guardian g = Lead(foe);
		object m = suho ? foe.members[0] : foe.members.OrderBy(x => Math.Abs(MemberLevel(x) - u.level)).First();
		int points = suho ? (g.ap + g.dp + g.hp) / 100 : MemberLevel(m);
		Dictionary<string, object> cell = new Dictionary<string, object> { { "type", suho ? "cp_suho" : "cp_member" }, { "src_party", RunParty(u) },
			{ "dst_user_info", Json.List(0, MemberName(m), MemberLevel(m), MemberCard(m), m is UserState ? ((UserState)m).greeting : string.Empty) },
			{ "title", 0 }, { "enemy_crew_name", foe.name }, { "enemy_crew_bonus", foe.bonus.Select(b => (object)Json.List(b.Key, b.Value)).ToList() },
			{ "enemy_class_info", Json.List(0, RankPercent(foe)) }, { "my_class_info", Json.List(0, RankPercent(c)) }, { "is_show_rate", 1 },
			{ "w_reward", CrewPvpReward(points, true) }, { "l_reward", CrewPvpReward(points, false) } };
		if (suho)
		{
			cell["my_suho"] = GuardianRow(Lead(c));
			cell["enemy_suho"] = GuardianRow(g);
			cell["enemy_hp"] = (long)g.hp;
		}
		else
		{
			cell["dst_party"] = MemberParty(m);
			cell["crew_support"] = c.members.Where(x => x != (object)u).Select(x => (object)Json.List(Json.List(int.Parse(MemberUid(x)), 0, MemberName(x),
				MemberLevel(x), 0), x is UserState ? MemberParty(x)[0] : UserState.CardRow(HelperCard((object[])x, 0)))).ToList();
		}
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
