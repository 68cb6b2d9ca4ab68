// Stand-in for the game's server and patch server: the raid commands (finder raid, global boss raid, guild raid); bosses are made from the game data and lose the HP that fights take.
using System;
using System.Collections.Generic;
using System.Linq;

public partial class Commands
{
	const int NO_RAID_BOSS = -10051;

	// a raid boss: the card of RAID_BOSS_DATA's first id, its stats from CARD_BIRTH scaled by the kind of raid
	class Boss
	{
		public int uid, id, level, ap, dp, status = 1;	// status 1 alive, 2 beaten
		public long hp, hp_max;
		public int[] skills = new int[3];
		public object[] finder;	// finder raid: the made-up player who found it
		public uint found;
		public readonly Dictionary<string, long> damage = new Dictionary<string, long>();
		public readonly Dictionary<string, int> tries = new Dictionary<string, int>();
	}

	int next_boss_uid = 1;
	Boss global_boss;
	readonly Dictionary<string, List<Boss>> finder_bosses = new Dictionary<string, List<Boss>>();
	readonly Dictionary<int, Boss> crew_bosses = new Dictionary<int, Boss>();
	readonly Dictionary<string, Boss> fighting = new Dictionary<string, Boss>();

	Boss NewBoss(int level, int hp_times)
	{
		List<string> ids = data.Ids("RAID_BOSS_DATA");
		int id = ids.Count > 0 ? int.Parse(ids[0]) : data.card_ids[data.card_ids.Count - 1];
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
			"ranker_list", Rankers(global_boss, Json.I(q, "ranker_count", 20)), "remain_piece", 0, "piece", new List<object>(), "next", 0,
			"friend_rank", new List<object>());
		map["Qglobalranker"] = (u, q) => Ok(u, q, "echo", Json.I(q, "start_rank", 1), "ranker_list", Rankers(GlobalBoss(), Json.I(q, "ranker_count", 20)),
			"next", 0);
		map["Qentglobalraid"] = (u, q) => EnterRaid(u, q, GlobalBoss());
		map["Qresultglobalraid"] = (u, q) => RaidResult(u, q, "grb");
		map["Qcrewraidinfo"] = (u, q) =>
		{
			if (u.crew_uid == 0) return Err(q, -1727);
			Boss b = CrewBoss(u);
			List<object> ranking = b.damage.OrderByDescending(kv => kv.Value).Select(kv => (object)Json.List(0, data.card_ids[0], "c",
				kv.Key == u.uid ? u.nickname : kv.Key, kv.Key == u.uid ? u.level : 1, b.tries[kv.Key], kv.Value)).ToList();
			long mine;
			b.damage.TryGetValue(u.uid, out mine);
			return Ok(u, q, "crb", Json.List(b.id, b.level, b.hp_max, b.hp, b.found, b.status == 1 ? 1 : 0),
				"my_crb_info", Json.List(0, mine, Tries(b, u), 0), "crewraid_ranking", ranking, "next", 0);
		};
		map["Qcrewraident"] = (u, q) => u.crew_uid == 0 ? Err(q, -1727) : EnterRaid(u, q, CrewBoss(u));
		map["Qcrewraidresult"] = (u, q) => RaidResult(u, q, "crb");
		map["Qcrewraidlist"] = (u, q) => Ok(u, q, "crewraidlist", u.crew_uid == 0 || CrewBoss(u).status != 1 ? new List<object>()
			: Json.List(Json.List(CrewBoss(u).uid, CrewBoss(u).id, CrewBoss(u).level, CrewBoss(u).hp_max, CrewBoss(u).hp)));
	}

	// every player finds one raid boss of a made-up player; a beaten one is followed by a stronger one
	List<Boss> FinderBosses(UserState u)
	{
		List<Boss> l;
		if (!finder_bosses.TryGetValue(u.uid, out l))
			finder_bosses[u.uid] = l = new List<Boss>();
		if (l.All(b => b.status != 1))
		{
			Boss b = NewBoss(l.Count + 1, 1);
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
		return Ok(u, q, "dst_party", Json.List(UserState.CardRow(c)));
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

	Boss GlobalBoss()
	{
		if (global_boss == null || global_boss.status != 1) global_boss = NewBoss(global_boss == null ? 1 : global_boss.level + 1, 10);
		return global_boss;
	}

	Boss CrewBoss(UserState u)
	{
		Boss b;
		if (!crew_bosses.TryGetValue(u.crew_uid, out b) || b.status != 1) crew_bosses[u.crew_uid] = b = NewBoss(b == null ? 1 : b.level + 1, 5);
		return b;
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
	}

	// Rglobalraidinfo's my_rank: damage, rank, last rank, record, tries, date, server time, average
	List<object> MyRank(UserState u, Boss b)
	{
		long d;
		b.damage.TryGetValue(u.uid, out d);
		int rank = d == 0 ? 0 : 1 + b.damage.Values.Count(x => x > d);
		int n = Tries(b, u);
		return Json.List(d, rank, 0, d, n, 0, UserState.Now, n == 0 ? 0 : (int)(d / n));
	}

	// ranker rows: uid, name, level, leader card, party rank, damage, tries, vip
	List<object> Rankers(Boss b, int count)
	{
		return b.damage.OrderByDescending(kv => kv.Value).Take(Math.Max(1, count)).Select(kv => (object)Json.List(int.Parse(kv.Key),
			kv.Key, 1, data.card_ids[0], "c", kv.Value, b.tries[kv.Key], 0)).ToList();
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
		int level = u.level;
		u.Add("coin", 100 * b.level);
		u.Add("exp", 10 * b.level);
		u.Add("fp", 10 * b.level);
		return Ok(u, q, "echo", Json.Get(q, "echo"), "levelup", u.level > level, "complete_piece", 0, "piece_id", 0, "event_reward", 0);
	}
}
