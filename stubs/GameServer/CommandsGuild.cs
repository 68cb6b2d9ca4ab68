// Stand-in for the game's server and patch server: the guild (crew) commands: search, create, join, members and management, guardian cards, the crew battlefield.
using System;
using System.Collections.Generic;
using System.Linq;

public partial class Commands
{
	class Guardian
	{
		public int uid, id, exp, ap, dp, hp, status;
		public int[] skills = new int[3];
		public int[] opts = new int[5];
	}

	class Crew
	{
		public int uid, kind, level = 1, apply = 1, semileader, coin, up, fm, pvp_area;
		public string name, greeting = string.Empty;
		public readonly List<object> members = new List<object>();	// UserState or a made-up player (UserState.others row); [0] leads
		public readonly List<UserState> applicants = new List<UserState>();
		public readonly List<Guardian> guardians = new List<Guardian>();
	}

	const int NO_CREW = -1727, GUARDIANS_PER_CREW = 3;
	readonly Dictionary<int, Crew> crews = new Dictionary<int, Crew>();
	int next_crew_uid = 100, next_guardian_uid = 1;

	void AddGuild()
	{
		// two guilds of the made-up players; their leaders take every application at once
		NewCrew("Night Owls", 1, UserState.others[1]).members.Add(UserState.others[0]);
		NewCrew("Moonlight", 2, UserState.others[2]);
		Fn[] fns = {
			Qcrewcreate, Qcrewjoin, Qcrewlist, Qcrewsearch, Qcrewexplore, Qcrewinfo, Qcrewacceptjoin, Qcrewrefusejoin,
			Qcrewwithdraw, Qcrewgreeting, Qcrewswitch, Qcrewrename, Qcrewrekind, Qcrewdonation, Qcrewlevelup, Qcrewdropout,
			Qcrewentrust, Qcrewgexplore, Qcrewpartyselect, Qcrewcardlevelup, Qcrewbattlefield, Qcrewbattleenter,
			Qcrewpointgacha,
		};
		foreach (Fn f in fns) map[f.Method.Name] = f;
		map["Qcrewcheck"] = (u, q) => R("Rcrewcheck", "crewuid", u.crew_uid, "crewname", u.crew_name);
		map["Qcrewbonusupgrade"] = (u, q) => MyCrew(u) == null ? Err(q, NO_CREW) : Ok(u, q, "c_wallet", CrewWallet(MyCrew(u)),
			"crew_bonus", Json.List(Json.I(q, "bonus_id"), Json.I(q, "next_level")));
	}

	Crew NewCrew(string name, int kind, object leader)
	{
		Crew c = new Crew { uid = next_crew_uid++, name = name, kind = kind };
		c.members.Add(leader);
		// its guardian cards: card ids of the game data picked by the guild's number, base stats from CARD_BIRTH; the first leads
		for (int i = 0; i < GUARDIANS_PER_CREW; i++)
		{
			int id = data.card_ids[(c.uid * GUARDIANS_PER_CREW + i) % data.card_ids.Count];
			Guardian g = new Guardian { uid = next_guardian_uid++, id = id, status = i == 0 ? UserState.IN_PARTY : 0,
				ap = data.Int("CARD_BIRTH", id, GameData.CARD_AP_MIN, 100), dp = data.Int("CARD_BIRTH", id, GameData.CARD_DP_MIN, 100),
				hp = data.Int("CARD_BIRTH", id, GameData.CARD_HP_MIN, 1000) };
			List<string> skills = data.Ids("CARD_SKILL");
			for (int s = 0; s < 3 && skills.Count > 0; s++) g.skills[s] = int.Parse(skills[(id + s) % skills.Count]);
			c.guardians.Add(g);
		}
		crews[c.uid] = c;
		return c;
	}

	Crew MyCrew(UserState u)
	{
		Crew c;
		return crews.TryGetValue(u.crew_uid, out c) ? c : null;
	}

	static string MemberUid(object m)
	{
		UserState s = m as UserState;
		return s != null ? s.uid : (string)((object[])m)[0];
	}

	int MemberCard(object m)
	{
		UserState s = m as UserState;
		if (s != null) return s.profile_card;
		return data.card_ids[(int)((object[])m)[3] % data.card_ids.Count];
	}

	int MemberLimit(Crew c)
	{
		return data.Int("CREW_LEVEL", c.level, 4, 15);
	}

	void Enter(Crew c, UserState u)
	{
		c.members.Add(u);
		u.crew_uid = c.uid;
		u.crew_name = c.name;
	}

	// ScGuildManagement's userlist row: uid, grade, name, level, card, party rank, exp, point, week point, leader card, world, floor, last login, emblem
	List<object> MemberRows(Crew c)
	{
		List<object> l = new List<object>();
		foreach (object m in c.members)
		{
			UserState s = m as UserState;
			string uid = MemberUid(m);
			int grade = m == c.members[0] ? 1 : uid == c.semileader.ToString() ? 2 : 9;
			l.Add(Json.List(int.Parse(uid), grade, s != null ? s.nickname : ((object[])m)[1], s != null ? s.level : ((object[])m)[2],
				MemberCard(m), "c", 0, 0, 0, MemberCard(m), 0, 0, UserState.Now, 0));
		}
		return l;
	}

	// ScGuildSearch's row: uid, kind, name, greeting, level, members, limit, leader card, leader uid, leader name
	List<object> CrewRows(string name)
	{
		List<object> l = new List<object>();
		foreach (Crew c in crews.Values)
		{
			if (name != null && c.name.IndexOf(name, StringComparison.OrdinalIgnoreCase) < 0) continue;
			object lead = c.members[0];
			l.Add(Json.List(c.uid, c.kind, c.name, c.greeting, c.level, c.members.Count, MemberLimit(c), MemberCard(lead),
				int.Parse(MemberUid(lead)), lead is UserState ? ((UserState)lead).nickname : ((object[])lead)[1]));
		}
		return l;
	}

	Dictionary<string, object> CrewWallet(Crew c)
	{
		return new Dictionary<string, object> { { "c_coin", c.coin }, { "c_up", c.up }, { "c_fm", c.fm } };
	}

	Dictionary<string, object> Qcrewlist(UserState u, Dictionary<string, object> q)
	{
		return Ok(u, q, "list", CrewRows(null));
	}

	Dictionary<string, object> Qcrewsearch(UserState u, Dictionary<string, object> q)
	{
		return Ok(u, q, "list", CrewRows(Json.S(q, "name") ?? string.Empty));
	}

	Dictionary<string, object> Qcrewcreate(UserState u, Dictionary<string, object> q)
	{
		string name = Json.S(q, "crewname") ?? string.Empty;
		if (u.crew_uid != 0 || name.Length == 0 || crews.Values.Any(c => c.name == name)) return Err(q, SERVER_ERROR);
		if (u.level < data.Int("DATA_CONST", "crew_creation_level", 0) || !u.Pay(Json.Dic(q, "cost"))) return Err(q, NOT_ENOUGH_CASH);
		Crew crew = NewCrew(name, Json.I(q, "kind"), u);
		u.crew_uid = crew.uid;
		u.crew_name = name;
		return Ok(u, q, "crewuid", crew.uid);
	}

	// an application: a made-up leader takes it at once; a player's guild lists it for its leader
	Dictionary<string, object> Qcrewjoin(UserState u, Dictionary<string, object> q)
	{
		Crew c;
		if (u.crew_uid != 0 || !crews.TryGetValue(Json.I(q, "crewuid"), out c) || c.apply == 0 || c.members.Count >= MemberLimit(c))
			return Err(q, SERVER_ERROR);
		if (c.members[0] is UserState)
		{
			if (!c.applicants.Contains(u)) c.applicants.Add(u);
		}
		else Enter(c, u);
		return Ok(u, q);
	}

	// Rcrewexplore hands crewinfo's values to GuildInfo.SetInfo in this order: name, kind, greeting, notice, -, members,
	// level, semileader, leader, leading guardian card, exp, fame, upgrade points, coin
	Dictionary<string, object> Qcrewexplore(UserState u, Dictionary<string, object> q)
	{
		Crew c = MyCrew(u);
		if (c == null) return Err(q, NO_CREW);
		Guardian lead = c.guardians.Find(g => g.status == UserState.IN_PARTY);
		return Ok(u, q, "crewinfo", Json.List(c.name, c.kind, c.greeting, string.Empty, c.apply, c.members.Count, c.level,
			c.semileader, int.Parse(MemberUid(c.members[0])), lead != null ? lead.id : 0, 0, c.fm, c.up, c.coin),
			"crew_bonus", new List<object>(), "disuse_crew_bonus", new List<object>(), "lastweek_count", 0);
	}

	Dictionary<string, object> Qcrewinfo(UserState u, Dictionary<string, object> q)
	{
		Crew c = MyCrew(u);
		if (c == null) return Err(q, NO_CREW);
		List<object> mails = c.applicants.Select(a => (object)Json.List(int.Parse(a.uid), int.Parse(a.uid), 0, a.nickname, a.level,
			a.profile_card, "c", UserState.Now)).ToList();
		return Ok(u, q, "switch", c.apply, "echo", Json.B(q, "echo"), "crewpush_count", 0, "userlist", MemberRows(c),
			"maillist", mails, "badge_list", new List<object>(), "badge_count", data.Int("DATA_CONST", "crew_badge_maximum", 0),
			"c_wallet", CrewWallet(c));
	}

	Dictionary<string, object> Qcrewacceptjoin(UserState u, Dictionary<string, object> q)
	{
		Crew c = MyCrew(u);
		UserState a = c == null ? null : c.applicants.Find(x => x.uid == Json.I(q, "mailuid").ToString());
		if (a == null) return Err(q, SERVER_ERROR);
		c.applicants.Remove(a);
		if (a.crew_uid == 0 && c.members.Count < MemberLimit(c)) Enter(c, a);
		return Ok(u, q, "userlist", MemberRows(c));
	}

	Dictionary<string, object> Qcrewrefusejoin(UserState u, Dictionary<string, object> q)
	{
		Crew c = MyCrew(u);
		if (c == null || c.applicants.RemoveAll(x => x.uid == Json.I(q, "mailuid").ToString()) == 0) return Err(q, SERVER_ERROR);
		return Ok(u, q);
	}

	// the leader leaves last: the guild then closes
	Dictionary<string, object> Qcrewwithdraw(UserState u, Dictionary<string, object> q)
	{
		Crew c = MyCrew(u);
		if (c == null) return Err(q, NO_CREW);
		if (c.members[0] == (object)u && c.members.Count > 1) return Err(q, SERVER_ERROR);
		c.members.Remove(u);
		if (c.members.Count == 0) crews.Remove(c.uid);
		u.crew_uid = 0;
		u.crew_name = string.Empty;
		return Ok(u, q);
	}

	bool IsLeader(UserState u, Crew c)
	{
		return c != null && (c.members[0] == (object)u || c.semileader.ToString() == u.uid);
	}

	Dictionary<string, object> Qcrewdropout(UserState u, Dictionary<string, object> q)
	{
		Crew c = MyCrew(u);
		object m = c == null ? null : c.members.Find(x => MemberUid(x) == Json.I(q, "useruid").ToString());
		if (!IsLeader(u, c) || m == null || m == c.members[0]) return Err(q, SERVER_ERROR);
		c.members.Remove(m);
		UserState s = m as UserState;
		if (s != null) { s.crew_uid = 0; s.crew_name = string.Empty; }
		return Ok(u, q, "userlist", MemberRows(c));
	}

	// position 1 hands over the lead (echo 1), 2 makes the second leader, 9 a plain member
	Dictionary<string, object> Qcrewentrust(UserState u, Dictionary<string, object> q)
	{
		Crew c = MyCrew(u);
		string to = Json.I(q, "useruid").ToString();
		object m = c == null ? null : c.members.Find(x => MemberUid(x) == to);
		if (c == null || c.members[0] != (object)u || m == null) return Err(q, SERVER_ERROR);
		int pos = Json.I(q, "position");
		if (pos == 1) { c.members.Remove(m); c.members.Insert(0, m); }
		if (pos == 1 || pos == 2) c.semileader = pos == 2 ? int.Parse(to) : c.semileader == int.Parse(to) ? 0 : c.semileader;
		else if (c.semileader == int.Parse(to)) c.semileader = 0;
		return Ok(u, q, "userlist", MemberRows(c), "echo", Json.I(q, "echo"));
	}

	Dictionary<string, object> Qcrewgreeting(UserState u, Dictionary<string, object> q)
	{
		Crew c = MyCrew(u);
		if (!IsLeader(u, c)) return Err(q, SERVER_ERROR);
		c.greeting = Json.S(q, "value") ?? string.Empty;
		return Ok(u, q);
	}

	Dictionary<string, object> Qcrewswitch(UserState u, Dictionary<string, object> q)
	{
		Crew c = MyCrew(u);
		if (!IsLeader(u, c)) return Err(q, SERVER_ERROR);
		c.apply = Json.I(q, "value");
		return Ok(u, q, "value", c.apply);
	}

	Dictionary<string, object> Qcrewrename(UserState u, Dictionary<string, object> q)
	{
		Crew c = MyCrew(u);
		string name = Json.S(q, "name") ?? string.Empty;
		if (c == null || c.members[0] != (object)u || name.Length == 0) return Err(q, SERVER_ERROR);
		if (!u.Pay(Json.Dic(q, "cost"))) return Err(q, NOT_ENOUGH_CASH);
		c.name = name;
		foreach (UserState s in c.members.OfType<UserState>()) s.crew_name = name;
		return Ok(u, q);
	}

	Dictionary<string, object> Qcrewrekind(UserState u, Dictionary<string, object> q)
	{
		Crew c = MyCrew(u);
		if (c == null || c.members[0] != (object)u) return Err(q, SERVER_ERROR);
		if (!u.Pay(Json.Dic(q, "cost"))) return Err(q, NOT_ENOUGH_CASH);
		c.kind = Json.I(q, "kind");
		return Ok(u, q);
	}

	// the member's coin and upgrade points go to the guild's wallet
	Dictionary<string, object> Qcrewdonation(UserState u, Dictionary<string, object> q)
	{
		Crew c = MyCrew(u);
		int up = Json.I(q, "up"), coin = Json.I(q, "coin");
		if (c == null || up < 0 || coin < 0) return Err(q, SERVER_ERROR);
		if (!u.Pay(new Dictionary<string, object> { { "up", up }, { "coin", coin } })) return Err(q, NOT_ENOUGH_CASH);
		c.up += up;
		c.coin += coin;
		return Ok(u, q, "c_wallet", CrewWallet(c));
	}

	// CREW_LEVEL of the next level: up_cost, coin_cost, fame_cost, paid from the guild's wallet
	Dictionary<string, object> Qcrewlevelup(UserState u, Dictionary<string, object> q)
	{
		Crew c = MyCrew(u);
		int next = c == null ? 0 : c.level + 1;
		if (!IsLeader(u, c) || data.Row("CREW_LEVEL", next) == null) return Err(q, SERVER_ERROR);
		int up = data.Int("CREW_LEVEL", next, 0), coin = data.Int("CREW_LEVEL", next, 1), fm = data.Int("CREW_LEVEL", next, 2);
		if (c.up < up || c.coin < coin || c.fm < fm) return Err(q, NOT_ENOUGH_CASH);
		c.up -= up;
		c.coin -= coin;
		c.fm -= fm;
		c.level = next;
		return Ok(u, q, "c_wallet", CrewWallet(c));
	}

	// ---- guardian cards ----------------------------------------------------------------------------------

	// Fn.GetGuardianCard's row: uid, id, exp, ap, dp, hp, 3 skills, status, fuse time, 5 options
	static List<object> GuardianRow(Guardian g)
	{
		return Json.List(g.uid, g.id, g.exp, g.ap, g.dp, g.hp, g.skills[0], g.skills[1], g.skills[2], g.status, 0,
			g.opts[0], g.opts[1], g.opts[2], g.opts[3], g.opts[4]);
	}

	Dictionary<string, object> Qcrewgexplore(UserState u, Dictionary<string, object> q)
	{
		Crew c = MyCrew(u);
		if (c == null) return Err(q, NO_CREW);
		return Ok(u, q, "guardianlist", c.guardians.Select(g => (object)GuardianRow(g)).ToList());
	}

	// the guardian that leads the guild's defence
	Dictionary<string, object> Qcrewpartyselect(UserState u, Dictionary<string, object> q)
	{
		Crew c = MyCrew(u);
		Guardian g = c == null ? null : c.guardians.Find(x => x.uid == Json.I(q, "carduid"));
		if (!IsLeader(u, c) || g == null) return Err(q, BAD_CARD);
		foreach (Guardian x in c.guardians) x.status = x == g ? UserState.IN_PARTY : 0;
		return Ok(u, q, "echo", Json.I(q, "echo"));
	}

	// exp given from the guild's fame, one point a point
	Dictionary<string, object> Qcrewcardlevelup(UserState u, Dictionary<string, object> q)
	{
		Crew c = MyCrew(u);
		Guardian g = c == null ? null : c.guardians.Find(x => x.uid == Json.I(q, "carduid"));
		int exp = Json.I(q, "exp");
		if (!IsLeader(u, c) || g == null || exp <= 0) return Err(q, BAD_CARD);
		if (c.fm < exp) return Err(q, NOT_ENOUGH_CASH);
		c.fm -= exp;
		g.exp += exp;
		return Ok(u, q, "card", GuardianRow(g), "c_wallet", CrewWallet(c));
	}

	// ---- crew battlefield --------------------------------------------------------------------------------

	List<int> Areas()
	{
		List<object> l = data.Cell("DATA_CONST", "crew_occupied_area_list", 0) as List<object> ?? new List<object>();
		return l.Select(Convert.ToInt32).ToList();
	}

	// list rows: registration id, the guild holding the area, -, area; myinfo: our registration id and area
	Dictionary<string, object> Qcrewbattlefield(UserState u, Dictionary<string, object> q)
	{
		Crew c = MyCrew(u);
		if (c == null) return Err(q, NO_CREW);
		List<object> list = Areas().Select(a => (object)Json.List(a, crews.Values.Where(x => x.pvp_area == a).Select(x => x.uid).FirstOrDefault(), 0, a)).ToList();
		return Ok(u, q, "list", list, "myinfo", Json.List(c.pvp_area, c.pvp_area), "crew_pvp_point", u.crew_pvp_point);
	}

	// one area a week per guild, asked for on the request days (DATA_CONST crew_occupied_request_period, 0 = Monday)
	Dictionary<string, object> Qcrewbattleenter(UserState u, Dictionary<string, object> q)
	{
		Crew c = MyCrew(u);
		int area = Json.I(q, "areaid");
		List<object> days = data.Cell("DATA_CONST", "crew_occupied_request_period", 0) as List<object> ?? new List<object>();
		int today = ((int)DateTime.UtcNow.DayOfWeek + 6) % 7;
		if (c == null || c.pvp_area != 0 || !Areas().Contains(area) || days.Count < 2 ||
			today < Convert.ToInt32(days[0]) || today > Convert.ToInt32(days[1]))
			return Err(q, SERVER_ERROR);
		c.pvp_area = area;
		return Ok(u, q, "echo", area);
	}

	// CREW_POINT_GACHA: one row at random for crew_point_gacha_cost battle points; a card prize is [count, card id, level]
	Dictionary<string, object> Qcrewpointgacha(UserState u, Dictionary<string, object> q)
	{
		int cost = data.Int("DATA_CONST", "crew_point_gacha_cost", 0, 100);
		List<string> ids = data.Ids("CREW_POINT_GACHA");
		if (ids.Count == 0 || u.crew_pvp_point < cost) return Err(q, NOT_ENOUGH_CASH);
		u.crew_pvp_point -= cost;
		Dictionary<string, object> row = data.Cell("CREW_POINT_GACHA", ids[rnd.Next(ids.Count)], 0) as Dictionary<string, object>;
		Dictionary<string, object> reward = new Dictionary<string, object>();
		foreach (KeyValuePair<string, object> kv in row)
		{
			int n = Convert.ToInt32(kv.Value is List<object> ? ((List<object>)kv.Value)[1] : kv.Value);
			reward[kv.Key] = n;
			u.Add(kv.Key, n);
		}
		return Ok(u, q, "reward", reward, "crew_pvp_point", u.crew_pvp_point);
	}
}
