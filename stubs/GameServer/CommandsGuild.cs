// Stand-in for the game's server and patch server: the guild (crew) commands: search, create, join, members and management, guardian cards, the crew battlefield.
using System;
using System.Collections.Generic;
using System.Linq;

public partial class Commands
{
	readonly Dictionary<string, int> pvp_rewards_taken = new Dictionary<string, int>();	// member uid -> reward types received (bit 1: rank, 2: crew)

	class Guardian
	{
		public int uid, id, exp, ap, dp, hp, status, upgrades;
		public int[] skills = new int[3];
		public int[] opts = new int[5];
	}

	class Crew
	{
		public int uid, kind, level = 1, apply = 1, semileader, coin, up, fm, exp, pvp_area, push_count = PUSHES_PER_DAY, push_day, premium_draws, pvp_point, raid_gauge;
		public string name, greeting = string.Empty;
		public readonly List<object> members = new List<object>();	// UserState or a made-up player (UserState.others row); [0] leads
		public readonly List<UserState> applicants = new List<UserState>();
		public readonly Dictionary<string, string> notes = new Dictionary<string, string>();	// applicant uid -> the message sent with the application
		public readonly Dictionary<string, int[]> points = new Dictionary<string, int[]>();	// member uid -> contribution: total, week
		public readonly List<Guardian> guardians = new List<Guardian>();
		public readonly Dictionary<int, int> bonus = new Dictionary<int, int>();	// CREW_BONUS id -> level
	}

	const int NO_CREW = -1727, GUARDIANS_PER_CREW = 3, PUSHES_PER_DAY = 3, CREW_RAID_GAUGE = 5000;
	readonly Dictionary<int, Crew> crews = new Dictionary<int, Crew>();
	int next_crew_uid = 100, next_guardian_uid = 1;
	readonly Dictionary<string, List<object>> disused_bonus = new Dictionary<string, List<object>>();	// member uid -> bonus ids turned off

	void AddGuild()
	{
		// two guilds of the made-up players; their leaders take every application at once
		// two guilds of the made-up players, each holding an area of the battlefield with the points of its past fights
		Crew owls = NewCrew("Night Owls", 1, UserState.others[1]), moon = NewCrew("Moonlight", 2, UserState.others[2]);
		owls.members.Add(UserState.others[0]);
		owls.pvp_area = 1;
		owls.pvp_point = 120;
		moon.pvp_area = 2;
		moon.pvp_point = 80;
		Fn[] fns = {
			Qcrewcreate, Qcrewjoin, Qcrewlist, Qcrewsearch, Qcrewexplore, Qcrewinfo, Qcrewacceptjoin, Qcrewrefusejoin,
			Qcrewwithdraw, Qcrewgreeting, Qcrewswitch, Qcrewrename, Qcrewrekind, Qcrewdonation, Qcrewlevelup, Qcrewdropout,
			Qcrewentrust, Qcrewgexplore, Qcrewpartyselect, Qcrewcardlevelup, Qcrewbattlefield, Qcrewbattleenter,
			Qcrewpointgacha, Qcrewcontact, Qcrewbattlefieldranking, Qcrewpvpreward, Qcrewpvprewardreceive, Qcrewgachacost, Qcrewgacha, Qcrewcardoption, Qcrewcardupgrade, Qcrewcardsell,
		};
		foreach (Fn f in fns) map[f.Method.Name] = f;
		map["Qcrewcheck"] = (u, q) => R("Rcrewcheck", "crewuid", u.crew_uid, "crewname", u.crew_name);
		map["Qcrewbonusupgrade"] = Qcrewbonusupgrade;
		map["QdisuseCrewBonus"] = QdisuseCrewBonus;
		AddCrewPvp();
	}

	Crew NewCrew(string name, int kind, object leader)
	{
		Crew c = new Crew { uid = next_crew_uid++, name = name, kind = kind };
		c.members.Add(leader);
		// its guardian cards: card ids of the game data picked by the guild's number, base stats from CARD_BIRTH; the first leads
		for (int i = 0; i < GUARDIANS_PER_CREW; i++)
		{
			int id = data.card_ids[((c.uid - 100) * GUARDIANS_PER_CREW + i) % data.card_ids.Count];	// from the first guild's number: the same cards whatever cards the data adds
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
				MemberCard(m), "c", 0, Points(c, uid)[0], Points(c, uid)[1], MemberCard(m), 0, 0, UserState.Now, 0));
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
		return new Dictionary<string, object> { { "c_coin", c.coin }, { "c_up", c.up }, { "c_fm", c.fm }, { "c_exp", c.exp } };
	}

	int[] Points(Crew c, string uid)
	{
		int[] p;
		if (!c.points.TryGetValue(uid, out p)) c.points[uid] = p = new int[2];
		return p;
	}

	// fame and guild exp a member earns the guild (donations, dungeon clears, guild PvP fights); it counts as the member's contribution
	void Earn(Crew c, UserState u, int fame)
	{
		c.fm += fame;
		c.exp += fame;
		Points(c, u.uid)[0] += fame;
		Points(c, u.uid)[1] += fame;
	}

	// a guild member's dungeon clear earns the guild fame, exp and coin by the dungeon's level (ScDungeon shows them in dlg_guild_dungeon_reward)
	void CrewClearPoint(UserState u, Dictionary<string, object> clear_point)
	{
		Crew c = MyCrew(u);
		if (c == null) return;
		int fame = 10 * data.Int("DUNGEON_DATA", u.dun_id, GameData.DUNGEON_MIN_LEVEL, 1);
		Earn(c, u, fame);
		c.coin += 10 * fame;
		clear_point["c_fm"] = fame;
		clear_point["c_exp"] = fame;
		clear_point["c_coin"] = 10 * fame;
	}

	// a guild member's play fills the guild's raid gauge: 1250 for each energy point spent entering a dungeon (the first dungeon's 4 fill it)
	int CrewRaidGauge(UserState u, int energy)
	{
		Crew c = MyCrew(u);
		if (c == null) return 0;
		c.raid_gauge = Math.Min(CREW_RAID_GAUGE, c.raid_gauge + 1250 * energy);
		return c.raid_gauge;
	}

	// the guild's member pushes: PUSHES_PER_DAY a day
	int PushCount(Crew c)
	{
		if (c.push_day != (int)(UserState.Now / 86400)) { c.push_day = (int)(UserState.Now / 86400); c.push_count = PUSHES_PER_DAY; }
		return c.push_count;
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
			c.notes[u.uid] = Json.S(q, "message") ?? string.Empty;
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
			c.semileader, int.Parse(MemberUid(c.members[0])), lead != null ? lead.id : 0, c.exp, c.fm, c.up, c.coin),
			"crew_bonus", BonusRows(u), "disuse_crew_bonus", DisusedBonus(u), "lastweek_count", 0);
	}

	Dictionary<string, object> Qcrewinfo(UserState u, Dictionary<string, object> q)
	{
		Crew c = MyCrew(u);
		if (c == null) return Err(q, NO_CREW);
		// UpdateJoinList's row: mail uid, -, user uid, name, card, level, message, time (as it hands them to ItmMailBox.UpdateItm)
		List<object> mails = c.applicants.Select(a => (object)Json.List(int.Parse(a.uid), int.Parse(a.uid), int.Parse(a.uid), a.nickname,
			a.profile_card, a.level, c.notes[a.uid], UserState.Now)).ToList();
		return Ok(u, q, "switch", c.apply, "echo", Json.B(q, "echo"), "crewpush_count", PushCount(c), "userlist", MemberRows(c),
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
		if (c.semileader.ToString() == u.uid) c.semileader = 0;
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
		if (c.semileader.ToString() == MemberUid(m)) c.semileader = 0;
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

	// contact type 0: a push to every member, PUSHES_PER_DAY a day; 1: a letter in every other member's mail box
	Dictionary<string, object> Qcrewcontact(UserState u, Dictionary<string, object> q)
	{
		Crew c = MyCrew(u);
		int type = Json.I(q, "contacttype");
		if (c == null) return Err(q, NO_CREW);
		if (type == 0 && PushCount(c) == 0) return Err(q, SERVER_ERROR);
		if (type == 0) c.push_count--;
		else
			foreach (UserState s in c.members.OfType<UserState>().Where(x => x != u))
				s.letters.Add(s.NewMail(0, u.uid, u.nickname, Json.S(q, "message") ?? string.Empty, null));
		return Ok(u, q, "crewpush_count", PushCount(c), "contacttype", type);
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
		Earn(c, u, (up + coin) / data.Int("DATA_CONST", "crew_fame_change_variable", 0, 10));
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

	// a CREW_BONUS bought (level 1) or upgraded at the CREW_LEVEL costs of its next level, less crew_bonus_discount
	// for a bonus of the guild's own symbol (bonus type - 1, as ScGuildBonus makes its kind)
	Dictionary<string, object> Qcrewbonusupgrade(UserState u, Dictionary<string, object> q)
	{
		Crew c = MyCrew(u);
		if (c == null) return Err(q, NO_CREW);
		int id = Json.I(q, "bonus_id"), next = Json.I(q, "next_level"), level;
		c.bonus.TryGetValue(id, out level);
		if (data.Row("CREW_BONUS", id) == null || data.Row("CREW_LEVEL", next) == null || next != level + 1) return Err(q, SERVER_ERROR);
		double discount = data.Int("CREW_BONUS", id, 0) - 1 == c.kind ? Convert.ToDouble(data.Cell("DATA_CONST", "crew_bonus_discount", 0)) : 0;
		int[] cost = new int[3];
		for (int i = 0; i < 3; i++) cost[i] = data.Int("CREW_LEVEL", next, i) - (int)(data.Int("CREW_LEVEL", next, i) * discount);
		if (c.up < cost[0] || c.coin < cost[1] || c.fm < cost[2]) return Err(q, NOT_ENOUGH_CASH);
		c.up -= cost[0];
		c.coin -= cost[1];
		c.fm -= cost[2];
		c.bonus[id] = next;
		return Ok(u, q, "c_wallet", CrewWallet(c), "crew_bonus", Json.List(id, next));
	}

	// the guild's bonuses as [id, level] rows, and the ones this member turned off
	List<object> BonusRows(UserState u)
	{
		List<object> rows = new List<object>();
		Crew c = MyCrew(u);
		if (c != null) foreach (KeyValuePair<int, int> b in c.bonus) rows.Add(Json.List(b.Key, b.Value));
		return rows;
	}

	List<object> DisusedBonus(UserState u)
	{
		List<object> ids;
		if (!disused_bonus.TryGetValue(u.uid, out ids)) disused_bonus[u.uid] = ids = new List<object>();
		return ids;
	}

	Dictionary<string, object> QdisuseCrewBonus(UserState u, Dictionary<string, object> q)
	{
		List<object> ids = DisusedBonus(u);
		foreach (int id in Json.Ints(q, "bonusids"))
		{
			ids.Remove(id);
			if (!Json.B(q, "type")) ids.Add(id);
		}
		return Ok(u, q, "disuse_crew_bonus", ids);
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

	// exp given from the guild's exp, one point a point (DlgGuardianLevelUp checks the guild's exp)
	Dictionary<string, object> Qcrewcardlevelup(UserState u, Dictionary<string, object> q)
	{
		Crew c = MyCrew(u);
		Guardian g = c == null ? null : c.guardians.Find(x => x.uid == Json.I(q, "carduid"));
		int exp = Json.I(q, "exp");
		if (!IsLeader(u, c) || g == null || exp <= 0) return Err(q, BAD_CARD);
		if (c.exp < exp) return Err(q, NOT_ENOUGH_CASH);
		c.exp -= exp;
		int level = GuardianLevel(g);
		g.exp += exp;
		// each level gained raises AP and HP as Fomula.GetGuardianLevelUpVauleAp/Hp do from the card's rank and rarity
		float r = new float[] { -99f, 1f, 1.5f, 3f, 4f, 5f, 6f, 7f }[data.Int("CARD_BIRTH", g.id, GameData.CARD_RANK, 1)];
		float s = new float[] { 0.5f, 1f, 2f, 1f }[data.Int("CARD_BIRTH", g.id, GameData.CARD_RARITY, 0)];
		for (int l = GuardianLevel(g); level < l; level++)
		{
			g.ap += (int)(20f * r + s * 50f);
			g.hp += (int)(500000f * r + 1000000f * s);
		}
		return Ok(u, q, "cardinfo", GuardianRow(g), "c_wallet", CrewWallet(c));
	}

	// the guardian's level as Fomula.GetGuardianCardLevel reads it: the highest CREW_CARD_EXP level whose exp of its rank it has
	int GuardianLevel(Guardian g)
	{
		int rank = data.Int("CARD_BIRTH", g.id, GameData.CARD_RANK, 1), level = 1;
		foreach (string id in data.Ids("CREW_CARD_EXP"))
			if (g.exp >= data.Int("CREW_CARD_EXP", id, rank - 1) && int.Parse(id) > level) level = int.Parse(id);
		return level;
	}

	// the guardian draw's price: normal from the guild's wallet (a tenth of CREW_LEVEL's up and coin costs of its level), premium
	// in cash at the price of a premium card draw; the guild's first premium draw is marked
	Dictionary<string, object> GachaCost(Crew c)
	{
		return new Dictionary<string, object> { { "premium", 30 }, { "normal", new Dictionary<string, object> {
			{ "c_up", data.Int("CREW_LEVEL", c.level, 0) / 10 }, { "c_coin", data.Int("CREW_LEVEL", c.level, 1) / 10 } } } };
	}

	Dictionary<string, object> Qcrewgachacost(UserState u, Dictionary<string, object> q)
	{
		Crew c = MyCrew(u);
		if (c == null) return Err(q, NO_CREW);
		return Ok(u, q, "cost", GachaCost(c), "first", c.premium_draws == 0 ? 1 : 0);
	}

	// gachaid normal: paid {c_up, c_coin} from the guild's wallet; premium: {cash} by the member; a guardian of the game's cards at random
	Dictionary<string, object> Qcrewgacha(UserState u, Dictionary<string, object> q)
	{
		Crew c = MyCrew(u);
		string id = Json.S(q, "gachaid");
		Dictionary<string, object> cost = Json.Dic(q, "cost"), price = c == null ? null : GachaCost(c);
		if (c == null || (id != "normal" && id != "premium")) return Err(q, BAD_CARD);
		if (id == "premium" && (Json.I(cost, "cash") != Json.I(price, "premium") || !u.Pay(cost))) return Err(q, NOT_ENOUGH_CASH);
		if (id == "normal")
		{
			int up = Json.I(Json.Dic(price, "normal"), "c_up"), coin = Json.I(Json.Dic(price, "normal"), "c_coin");
			if (Json.I(cost, "c_up") != up || Json.I(cost, "c_coin") != coin || c.up < up || c.coin < coin) return Err(q, NOT_ENOUGH_CASH);
			c.up -= up;
			c.coin -= coin;
		}
		else c.premium_draws++;
		int card = data.card_ids[rnd.Next(data.card_ids.Count)];
		Guardian g = new Guardian { uid = next_guardian_uid++, id = card, ap = data.Int("CARD_BIRTH", card, GameData.CARD_AP_MIN, 100),
			dp = data.Int("CARD_BIRTH", card, GameData.CARD_DP_MIN, 100), hp = data.Int("CARD_BIRTH", card, GameData.CARD_HP_MIN, 1000) };
		List<string> skills = data.Ids("CARD_SKILL");
		for (int i = 0; i < 3 && skills.Count > 0; i++) g.skills[i] = int.Parse(skills[(card + i) % skills.Count]);
		c.guardians.Add(g);
		return Ok(u, q, "card", GuardianRow(g), "wallet", id == "premium" ? u.Wallet() : CrewWallet(c), "echo", id);
	}

	// type 2: new options drawn for the five slots for crew_guardian_option_init_cost from the guild's wallet; type 1: the slot's option kept
	Dictionary<string, object> Qcrewcardoption(UserState u, Dictionary<string, object> q)
	{
		Crew c = MyCrew(u);
		Guardian g = c == null ? null : c.guardians.Find(x => x.uid == Json.I(q, "carduid"));
		int type = Json.I(q, "type"), tier = Json.I(q, "tier");
		List<string> options = data.Ids("CARD_OPTION");
		if (!IsLeader(u, c) || g == null || options.Count == 0) return Err(q, BAD_CARD);
		if (type == 1)
		{
			if (tier < 0 || tier >= g.opts.Length || g.opts[tier] != Json.I(q, "optionid")) return Err(q, BAD_CARD);
			return Ok(u, q, "cardinfo", GuardianRow(g), "echo", type);
		}
		Dictionary<string, object> price = (data.Cell("DATA_CONST", "crew_guardian_option_init_cost", 0) as Dictionary<string, object>) ?? new Dictionary<string, object>();
		int coin = Json.I(price, "coin"), up = Json.I(price, "up");
		if (c.coin < coin || c.up < up) return Err(q, NOT_ENOUGH_CASH);
		c.coin -= coin;
		c.up -= up;
		for (int i = 0; i < g.opts.Length; i++) g.opts[i] = int.Parse(options[rnd.Next(options.Count)]);
		return Ok(u, q, "cardinfo", GuardianRow(g), "c_wallet", CrewWallet(c), "echo", type);
	}

	// an upgrade adds a tenth of the card's birth stats, up to the crew_guardian_upgrade_limit's count, paid from the guild's wallet
	Dictionary<string, object> Qcrewcardupgrade(UserState u, Dictionary<string, object> q)
	{
		Crew c = MyCrew(u);
		Guardian g = c == null ? null : c.guardians.Find(x => x.uid == Json.I(q, "carduid"));
		List<object> limit = data.Cell("DATA_CONST", "crew_guardian_upgrade_limit", 0) as List<object> ?? new List<object>();
		Dictionary<string, object> cost = Json.Dic(q, "cost");
		int up = Json.I(cost, "c_up"), coin = Json.I(cost, "c_coin");
		if (!IsLeader(u, c) || g == null || limit.Count == 0 || g.upgrades >= Convert.ToInt32(limit[0]) || up < 0 || coin < 0) return Err(q, BAD_CARD);
		if (c.up < up || c.coin < coin) return Err(q, NOT_ENOUGH_CASH);
		c.up -= up;
		c.coin -= coin;
		g.upgrades++;
		g.ap += data.Int("CARD_BIRTH", g.id, GameData.CARD_AP_MIN, 100) / 10;
		g.dp += data.Int("CARD_BIRTH", g.id, GameData.CARD_DP_MIN, 100) / 10;
		g.hp += data.Int("CARD_BIRTH", g.id, GameData.CARD_HP_MIN, 1000) / 10;
		return Ok(u, q, "cardinfo", GuardianRow(g), "c_wallet", CrewWallet(c));
	}

	// a sold guardian (not the leading one) gives the guild crew_guardian_sell_variable coin per birth AP point
	Dictionary<string, object> Qcrewcardsell(UserState u, Dictionary<string, object> q)
	{
		Crew c = MyCrew(u);
		List<int> uids = Json.Lst(q, "cardlist").Select(Convert.ToInt32).ToList();
		List<Guardian> sold = c == null ? new List<Guardian>() : c.guardians.Where(g => uids.Contains(g.uid)).ToList();
		if (!IsLeader(u, c) || sold.Count == 0 || sold.Count != uids.Count || sold.Any(g => g.status == UserState.IN_PARTY)) return Err(q, BAD_CARD);
		foreach (Guardian g in sold)
		{
			c.guardians.Remove(g);
			c.coin += data.Int("DATA_CONST", "crew_guardian_sell_variable", 0, 10) * data.Int("CARD_BIRTH", g.id, GameData.CARD_AP_MIN, 100);
		}
		return Ok(u, q, "c_wallet", CrewWallet(c), "echo", uids.Cast<object>().ToList());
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
		int today = ((int)DateTimeOffset.FromUnixTimeSeconds(UserState.Now).DayOfWeek + 6) % 7;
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

	// the guilds that asked for the area, by their battle points, as ScGuildPvpRanking hands a row to PvpRankingUser: guild, leader,
	// symbol, rank, points, members, level, name
	Dictionary<string, object> Qcrewbattlefieldranking(UserState u, Dictionary<string, object> q)
	{
		int area = Json.I(q, "areaid");
		List<Crew> ranked = crews.Values.Where(c => c.pvp_area == area).OrderByDescending(c => c.pvp_point).ToList();
		List<object> rows = ranked.Select((c, i) => (object)Json.List(c.uid, int.Parse(MemberUid(c.members[0])), c.kind, i + 1,
			c.pvp_point, c.members.Count, c.level, c.name)).ToList();
		return Ok(u, q, "ranking", rows, "echo", area);
	}

	// a rank in per mille of those ranked: how many stand above
	static int PerMille(int above, int count)
	{
		return count == 0 ? 0 : above * 1000 / count;
	}

	// the CREW_RANK_REWARD row of the type whose rank_range (top %, or from % to %) holds the rank
	int RankReward(int type, int per_mille)
	{
		foreach (string id in data.Ids("CREW_RANK_REWARD"))
		{
			List<object> range = data.Cell("CREW_RANK_REWARD", id, 1) as List<object>;
			if (data.Int("CREW_RANK_REWARD", id, 0) != type || range == null || range.Count == 0) continue;
			double pct = per_mille / 10.0, low = range.Count > 1 ? Convert.ToDouble(range[0]) : 0, high = Convert.ToDouble(range[range.Count - 1]);
			if (pct >= low && pct < high) return int.Parse(id);
		}
		return 0;
	}

	// the member's rank among all players by battle points, the guild's among the guilds by theirs; a received reward is no longer offered
	Dictionary<string, object> PvpRewardInfo(UserState u, Dictionary<string, object> q, params object[] kv)
	{
		Crew c = MyCrew(u);
		int taken;
		pvp_rewards_taken.TryGetValue(u.uid, out taken);
		int user_rank = PerMille(srv.users.Values.Count(x => x.crew_pvp_point > u.crew_pvp_point), srv.users.Count);
		int crew_rank = PerMille(crews.Values.Count(x => x.pvp_point > c.pvp_point), crews.Count);
		Dictionary<string, object> d = Ok(u, q, "user_rank", user_rank, "crew_rank", crew_rank,
			"rank_reward_id", (taken & 1) != 0 ? 0 : RankReward(1, user_rank), "crew_reward_id", (taken & 2) != 0 ? 0 : RankReward(2, crew_rank));
		for (int i = 0; i + 1 < kv.Length; i += 2) d[(string)kv[i]] = kv[i + 1];
		return d;
	}

	Dictionary<string, object> Qcrewpvpreward(UserState u, Dictionary<string, object> q)
	{
		return MyCrew(u) == null ? Err(q, NO_CREW) : PvpRewardInfo(u, q, "echo", Json.I(q, "echo"));
	}

	// type 1: the member's rank reward, 2: the guild's; rank_reward (coin ...) and card_cnt cards of rank_reward_card's card
	Dictionary<string, object> Qcrewpvprewardreceive(UserState u, Dictionary<string, object> q)
	{
		int type = Json.I(q, "type");
		if (MyCrew(u) == null || (type != 1 && type != 2)) return Err(q, NO_CREW);
		Dictionary<string, object> info = PvpRewardInfo(u, q);
		int id = Json.I(info, type == 1 ? "rank_reward_id" : "crew_reward_id");
		if (id == 0) return Err(q, SERVER_ERROR);
		u.AddAll(data.Cell("CREW_RANK_REWARD", id, 2) as Dictionary<string, object>);
		List<object> card = Json.Lst(data.Cell("CREW_RANK_REWARD", id, 3) as Dictionary<string, object> ?? new Dictionary<string, object>(), "card");
		for (int i = 0; card.Count > 1 && i < data.Int("CREW_RANK_REWARD", id, 4, 1); i++) u.NewCard(Convert.ToInt32(card[1]));
		int taken;
		pvp_rewards_taken.TryGetValue(u.uid, out taken);
		pvp_rewards_taken[u.uid] = taken | type;
		return PvpRewardInfo(u, q, "cardlist", u.CardRows());
	}
}
