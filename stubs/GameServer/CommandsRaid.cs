// Stand-in for the game's server and patch server: the raid commands (finder raid, global boss raid, guild raid); bosses are made from the game data and lose the HP that fights take.
using System;
using System.Collections.Generic;
using System.Linq;

public partial class Commands
{
	const int NO_RAID_BOSS = -10051;

	// a raid boss: the card of its level of the raid's kind (finder raid: RAID_BOSS_DATA, ids 100000 + level, as the client reads them,
	// class R; global and guild raid: class RD), its stats from CARD_BIRTH scaled by the kind of raid
	class Boss
	{
		public int uid, id, level, ap, dp, status = 1, area;	// status 1 alive, 2 beaten; area: where a guild summoned it
		public long hp, hp_max;
		public int[] skills = new int[3];
		public object[] finder;	// finder raid: the made-up player who found it
		public uint found;
		public readonly Dictionary<string, long> damage = new Dictionary<string, long>();
		public readonly Dictionary<string, int> tries = new Dictionary<string, int>();
		public readonly Dictionary<string, int> last_hits = new Dictionary<string, int>(), top_hits = new Dictionary<string, int>();
		public readonly Dictionary<string, UserState> who = new Dictionary<string, UserState>();
	}

	int next_boss_uid = 1;
	Boss global_boss;
	readonly Dictionary<string, List<Boss>> finder_bosses = new Dictionary<string, List<Boss>>();
	readonly Dictionary<int, Boss> crew_bosses = new Dictionary<int, Boss>();
	readonly Dictionary<string, Boss> fighting = new Dictionary<string, Boss>();

	Boss NewBoss(int level, int hp_times, List<string> ids)
	{
		int id = ids.Count > 0 ? int.Parse(ids[Math.Min(level, ids.Count) - 1]) : data.card_ids[data.card_ids.Count - 1];
		Boss b = new Boss { uid = next_boss_uid++, id = id, level = level, found = UserState.Now };
		b.ap = data.Int("CARD_BIRTH", id, GameData.CARD_AP_MIN, 100) * level;
		b.dp = data.Int("CARD_BIRTH", id, GameData.CARD_DP_MIN, 100) * level;
		b.hp = b.hp_max = (long)data.Int("CARD_BIRTH", id, GameData.CARD_HP_MIN + 1, 1000) * level * hp_times;
		List<string> skills = data.Ids("CARD_SKILL");
		for (int i = 0; i < 3 && skills.Count > 0; i++) b.skills[i] = int.Parse(skills[(id + i) % skills.Count]);
		return b;
	}

	void AddRaid()
	{
		map["QraidBosslist"] = (u, q) => R("RraidBosslist", "boss_list", FinderBosses(u).Select(b => (object)FinderRow(b)).ToList(),
			"echo", Json.B(q, "echo"));
		map["QentraidBoss"] = QentraidBoss;
		map["QresultraidBoss"] = QresultraidBoss;
		map["Qglobalraidinfo"] = (u, q) => Ok(u, q, "grb", GlobalBoss() == null ? new List<object>() : Json.List(global_boss.id, global_boss.level,
			global_boss.hp, global_boss.hp_max, global_boss.found, global_boss.status == 1 ? 1 : 0), "my_rank", MyRank(u, global_boss),
			"ranker_list", Rankers(global_boss, 1, Json.I(q, "ranker_count", 20)), "remain_piece", u.pieces, "piece", u.piece_ids.OrderBy(x => x).Cast<object>().ToList(),
			"next", NextRank(global_boss, 1, Json.I(q, "ranker_count", 20)),
			"friend_rank", FriendRank(u, global_boss));
		map["Qglobalranker"] = (u, q) => Ok(u, q, "echo", Json.I(q, "start", 1), "ranker_list", Rankers(GlobalBoss(), Json.I(q, "start", 1),
			Json.I(q, "end", 20)), "next", NextRank(GlobalBoss(), Json.I(q, "start", 1), Json.I(q, "end", 20)));
		map["Qentglobalraid"] = (u, q) => EnterRaid(u, q, GlobalBoss());
		map["Qresultglobalraid"] = (u, q) => RaidResult(u, q, "grb");
		map["Qcrewraidinfo"] = (u, q) =>
		{
			if (u.crew_uid == 0) return Err(q, -1727);
			Boss b = CrewBoss(u);
			if (b == null) return Ok(u, q, "crb", new List<object>(), "my_crb_info", Json.List(0, 0, 0, 0), "crewraid_ranking", new List<object>(), "next", 0);
			List<object> ranking = b.damage.OrderByDescending(kv => kv.Value).Select(kv => (object)Json.List(0, data.card_ids[0], "c",
				b.who[kv.Key].nickname, b.who[kv.Key].level, b.tries[kv.Key], kv.Value)).ToList();
			long mine;
			int hits;
			b.damage.TryGetValue(u.uid, out mine);
			b.last_hits.TryGetValue(u.uid, out hits);
			// as Rcrewraidinfo hands them to RaidInfo.Init: damage rank, damage, last hits, tries
			return Ok(u, q, "crb", Json.List(b.id, b.level, b.hp_max, b.hp, b.found, b.status == 1 ? 1 : 0),
				"my_crb_info", Json.List(mine == 0 ? 0 : 1 + b.damage.Values.Count(x => x > mine), mine, hits, Tries(b, u)), "crewraid_ranking", ranking, "next", 0);
		};
		map["Qcrewraident"] = (u, q) => u.crew_uid == 0 ? Err(q, -1727) : CrewBoss(u) == null ? Err(q, NO_RAID_BOSS) : EnterRaid(u, q, CrewBoss(u));
		map["Qcrewraidresult"] = (u, q) => RaidResult(u, q, "crb");
		// DlgGuildRaid's rows: an area of the dungeons, the guild's boss there (0: none summoned)
		map["Qcrewraidlist"] = (u, q) => u.crew_uid == 0 ? Err(q, -1727) : Ok(u, q, "crewraidlist", data.Ids("DUNGEON_DATA")
			.Select(id => data.Int("DUNGEON_DATA", id, GameData.DUNGEON_AREA)).Distinct().Take(5)
			.Select(a => (object)Json.List(a, CrewBoss(u) != null && CrewBoss(u).area == a ? CrewBoss(u).id : 0)).ToList());
		map["Qcrewraidsummon"] = QcrewraidSummon;
	}

	// every player finds one raid boss of a made-up player; a beaten one is followed by a stronger one
	List<Boss> FinderBosses(UserState u)
	{
		List<Boss> l;
		if (!finder_bosses.TryGetValue(u.uid, out l))
			finder_bosses[u.uid] = l = new List<Boss>();
		if (l.All(b => b.status != 1))
		{
			Boss b = NewBoss(l.Count + 1, 1, data.Ids("RAID_BOSS_DATA"));
			b.finder = UserState.others[l.Count % UserState.others.Length];
			l.Insert(0, b);
		}
		return l;
	}

	public int RaidBossCount(UserState u)
	{
		return FinderBosses(u).Count(b => b.status == 1);
	}

	// RraidBosslist's row: finder uid, name, leader, found time, boss uid, boss id, boss level, max hp, hp, joins, finder level,
	// status, profile card, reward cards
	List<object> FinderRow(Boss b)
	{
		int leader = data.card_ids[(int)b.finder[3] % data.card_ids.Count];
		return Json.List(int.Parse((string)b.finder[0]), b.finder[1], leader, b.found, b.uid, b.id, b.level, b.hp_max, b.hp,
			b.tries.Values.Sum(), b.finder[2], b.status, leader, Json.List(data.card_ids[0]));
	}

	Dictionary<string, object> QentraidBoss(UserState u, Dictionary<string, object> q)
	{
		Boss b = FinderBosses(u).Find(x => x.uid == Json.I(q, "raidbossuid"));
		if (b == null || b.status != 1) return Err(q, NO_RAID_BOSS);
		if (!u.Pay(Json.Dic(q, "cost"))) return Err(q, -1908);
		fighting[u.uid] = b;
		UserState.CardRec c = new UserState.CardRec { uid = b.uid, id = b.id, ap = b.ap, dp = b.dp, hp = (int)b.hp, skills = b.skills };
		return Ok(u, q, "dst_party", Json.List(UserState.CardRow(c)), "w_reward", new Dictionary<string, object> { { "coin", 500 * b.level },
			{ "exp", 50 * b.level }, { "fp", 0 } });
	}

	// cres {"bres": "win"} or {"bres": "lose", "dst_party": [[card id, hp left], ...]}
	Dictionary<string, object> QresultraidBoss(UserState u, Dictionary<string, object> q)
	{
		Boss b;
		if (!fighting.TryGetValue(u.uid, out b)) return Err(q, NO_RAID_BOSS);
		fighting.Remove(u.uid);
		Dictionary<string, object> cres = Json.Dic(q, "cres");
		long before = b.hp;
		if (Json.S(cres, "bres") == "win") b.hp = 0;
		else
			foreach (object o in Json.Lst(cres, "dst_party"))
			{
				List<object> l = o as List<object>;
				if (l != null && l.Count > 1) b.hp = Math.Max(0, Math.Min(b.hp, Convert.ToInt64(l[1])));
			}
		Hit(u, b, before - b.hp);
		int level = u.level;
		if (b.hp == 0)
		{
			b.status = 2;
			u.Add("coin", 500 * b.level);
			u.Add("exp", 50 * b.level);
		}
		return Ok(u, q, "echo", Json.B(q, "echo"), "levelup", u.level > level);
	}

	// a bonus item draw (a full gauge): a potion or coin; a piece draw: a card of the game
	Dictionary<string, object> QbonusGacha(UserState u, Dictionary<string, object> q)
	{
		if (u.bonus_count == 0) return Err(q, SERVER_ERROR);
		u.bonus_count--;
		string[] kinds = { "hpo", "epo", "coin" };
		string kind = kinds[rnd.Next(kinds.Length)];
		if (kind == "coin") u.Add("coin", 1000);
		else u.items[kind] = u.Item(kind) + 1;
		return Ok(u, q, "reward", new Dictionary<string, object> { { kind, kind == "coin" ? 1000 : 1 } });
	}

	Dictionary<string, object> Qpiecegacha(UserState u, Dictionary<string, object> q)
	{
		if (u.pieces == 0) return Err(q, SERVER_ERROR);
		u.pieces--;
		int id = data.card_ids[rnd.Next(data.card_ids.Count)];
		u.NewCard(id);
		return Ok(u, q, "reward", new Dictionary<string, object> { { "card", id } }, "remain_piece", u.pieces);
	}

	// the boss raids' cards: class RD, whose damage BattleLogic counts in a boss raid
	List<string> RaidBossCards()
	{
		return data.Ids("CARD_BIRTH").FindAll(id => "RD".Equals(data.Cell("CARD_BIRTH", id, GameData.CARD_CLASSIFY)));
	}

	Boss GlobalBoss()
	{
		if (global_boss == null || global_boss.status != 1) global_boss = NewBoss(global_boss == null ? 1 : global_boss.level + 1, 10, RaidBossCards());
		return global_boss;
	}

	// the guild's summoned boss while it lives
	Boss CrewBoss(UserState u)
	{
		Boss b;
		return crew_bosses.TryGetValue(u.crew_uid, out b) && b.status == 1 ? b : null;
	}

	// a full gauge (CREW_RAID_GAUGE, as ScExplore reads it) summons the guild's boss in the area; each summon is a level stronger
	Dictionary<string, object> QcrewraidSummon(UserState u, Dictionary<string, object> q)
	{
		Crew c = MyCrew(u);
		int area = Json.I(q, "areaid");
		if (c == null) return Err(q, NO_CREW);
		if (c.raid_gauge < CREW_RAID_GAUGE || CrewBoss(u) != null) return Err(q, SERVER_ERROR);
		Boss last;
		crew_bosses.TryGetValue(c.uid, out last);
		Boss b = NewBoss(last == null ? 1 : last.level + 1, 5, RaidBossCards());
		b.area = area;
		crew_bosses[c.uid] = b;
		c.raid_gauge -= CREW_RAID_GAUGE;
		return Ok(u, q, "crew_raid_gauge", c.raid_gauge);
	}

	int Tries(Boss b, UserState u)
	{
		int n;
		b.tries.TryGetValue(u.uid, out n);
		return n;
	}

	void Hit(UserState u, Boss b, long dmg)
	{
		long d;
		b.damage.TryGetValue(u.uid, out d);
		b.damage[u.uid] = d + Math.Max(0, dmg);
		b.tries[u.uid] = Tries(b, u) + 1;
		b.who[u.uid] = u;
	}

	// Rglobalraidinfo's my_rank in RaidInfo.Init's order (Protocol_Game hands it on as it comes): season damage, top hits, rank,
	// day's damage, last hits, tries, combo end time (none), season rank in tenths of a percent
	List<object> MyRank(UserState u, Boss b)
	{
		long d;
		int last, top;
		b.damage.TryGetValue(u.uid, out d);
		b.last_hits.TryGetValue(u.uid, out last);
		b.top_hits.TryGetValue(u.uid, out top);
		int rank = d == 0 ? 0 : 1 + b.damage.Values.Count(x => x > d);
		return Json.List(d, top, rank, d, last, Tries(b, u), 0, rank == 0 ? 0 : rank * 1000 / b.damage.Count);
	}

	// GoRaidFriendRank's rows: the player's friends (members and made-up players) with their damage and tries on the boss: uid, name,
	// level, leader card, party rank, damage, tries, vip, profile card
	List<object> FriendRank(UserState u, Boss b)
	{
		return u.friends.Select(Person).Where(o => o != null).Select(o =>
		{
			int card = MemberCard((object)Player((string)o[0]) ?? o);
			long d;
			int t;
			b.damage.TryGetValue((string)o[0], out d);
			b.tries.TryGetValue((string)o[0], out t);
			return (object)Json.List(int.Parse((string)o[0]), o[1], o[2], card, "c", d, t, 0, card);
		}).ToList();
	}

	// ranker rows from rank start on: uid, name, level, leader card, party rank, damage, tries, vip
	List<object> Rankers(Boss b, int start, int count)
	{
		return b.damage.OrderByDescending(kv => kv.Value).Skip(Math.Max(0, start - 1)).Take(Math.Max(1, count)).Select(kv => (object)Json.List(
			int.Parse(kv.Key), b.who[kv.Key].nickname, b.who[kv.Key].level, MemberCard(b.who[kv.Key]), "c", kv.Value, b.tries[kv.Key], 0)).ToList();
	}

	int NextRank(Boss b, int start, int count)
	{
		return b.damage.Count >= start + count ? 1 : 0;
	}

	// Rentglobalraid / Rcrewraident: the player's party and the boss as a fighter (grb: uid, type, [ids], ap, dp, max hp, hp, 3 skills,
	// 5 skill effects; crb: id, level, uid, then the same); the client fights it out and sends the damage
	Dictionary<string, object> EnterRaid(UserState u, Dictionary<string, object> q, Boss b)
	{
		if (b.status != 1) return Err(q, NO_RAID_BOSS);
		if (!u.Pay(Json.Dic(q, "cost"))) return Err(q, NOT_ENOUGH_CASH);
		fighting[u.uid] = b;
		long last;
		b.damage.TryGetValue(u.uid, out last);
		Dictionary<string, object> reward = new Dictionary<string, object> { { "fp", 10 * b.level }, { "coin", 100 * b.level }, { "exp", 10 * b.level } };
		List<object> fighter = Json.List(b.uid, 1, Json.List(b.id), b.ap, b.dp, b.hp_max, b.hp, b.skills[0], b.skills[1], b.skills[2], 0, 0, 0, 0, 0);
		return Ok(u, q, "hit", 0, "last_one_dmg", last, "w_reward", reward, "l_reward", reward, "src_party", PartyRows(u),
			"part_d1", Json.List(0, 0), "part_d2", Json.List(0, 0), "grb", fighter, "crb", Json.List(b.id, b.level, b.uid, b.ap, b.dp, b.hp_max, b.hp,
			b.skills[0], b.skills[1], b.skills[2], 0, 0, 0, 0, 0));
	}

	// Qresultglobalraid / Qcrewraidresult: key [boss uid, damage]; the boss loses that HP, the player gets the reward
	Dictionary<string, object> RaidResult(UserState u, Dictionary<string, object> q, string key)
	{
		Boss b;
		if (!fighting.TryGetValue(u.uid, out b)) return Err(q, NO_RAID_BOSS);
		fighting.Remove(u.uid);
		List<object> hit = Json.Lst(q, key);
		long dmg = hit.Count > 1 ? Math.Min(b.hp, Math.Max(0, Convert.ToInt64(hit[1]))) : 0;
		b.hp -= dmg;
		if (b.hp == 0) b.status = 2;
		Hit(u, b, dmg);
		int hits = Json.I(q, "hits", 0), top;
		b.last_hits[u.uid] = hits;
		b.top_hits[u.uid] = Math.Max(hits, b.top_hits.TryGetValue(u.uid, out top) ? top : 0);
		int level = u.level, piece = 0;
		if (key == "grb")
		{
			u.bonus_gauge += data.Int("DATA_CONST", "bonus_gauge_max", 0, 100) / 2;
			if (u.bonus_gauge >= data.Int("DATA_CONST", "bonus_gauge_max", 0, 100))
			{
				u.bonus_gauge = 0;
				u.bonus_count = Math.Min(u.bonus_count + 1, data.Int("DATA_CONST", "bonus_get_item_max", 0, 3));
			}
			u.pieces++;
			piece = 1 + (Tries(b, u) - 1) % 4;
			if (!u.piece_ids.Contains(piece)) u.piece_ids.Add(piece);
		}
		u.Add("coin", 100 * b.level);
		u.Add("exp", 10 * b.level);
		u.Add("fp", 10 * b.level);
		return Ok(u, q, "echo", Json.Get(q, "echo"), "levelup", u.level > level, "complete_piece", 0, "piece_id", piece, "event_reward", 0);
	}
}
