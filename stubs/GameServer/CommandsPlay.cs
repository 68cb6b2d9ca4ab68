// Stand-in for the game's server and patch server: the game commands (Q... -> R...): stories, dungeons, arena, raids, dark explore, guild, SNS.
using System;
using System.Collections.Generic;
using System.Linq;

public partial class Commands
{
	void AddPlay()
	{
		Fn[] fns = {
			Qclearstory, Qdunlist, Qentdun, Qnextcell, Qresultcell, Qexitdun, Qloseaction, Qresultfromlose, Quseitem,
			QexploreCardpreview, Qtouchresult, QarenaParticipation, QarenaDuel, QarenaResult, Qpvpbattle, Qpvpresult, QpreSkillswap,
			Qskillswap, Qprecardfusion, Qcardfusion, Qitemequip, Qitemcancel, Qenterdarkexplore,
			Qcanceldarkexplore, Qlistdarkexplore, Qcompletedarkexplore, Qfriendheart,
			Qkakaofriendrating, Qfacebookinvite, Qfameshoplist, Qbuyfameshopitem,
		};
		foreach (Fn f in fns) map[f.Method.Name] = f;
		// commands whose handlers read only the result, the wallet or the echo
		foreach (string cmd in new[] { "Qcrewnotice", "Qcrewgiftbadge",
			"Qcrewsupport", "Qsetheartflag", "Qkakaoinvite", "Qkakaoinvitedeny",
			"QreviewReward", "Qcrackdungeonreward", "QtodaycardReward", "Qcrewdivision" })
			map[cmd] = (u, q) => Ok(u, q);
		// the other player's own party and title (a signed-in member's as his profile shows them)
		map["Quserbattle"] = (u, q) =>
		{
			object m = (object)Player(Json.S(q, "useruid")) ?? Other(Json.S(q, "useruid")) ?? UserState.others[0];
			return Ok(u, q, "dst_party", MemberParty(m), "src_party", PartyRows(u), "title", m is UserState ? ((UserState)m).title : 0,
				"enemy_crew_bonus", new List<object>(), "enemy_crew_name", "");
		};
		map["QarenaMyinfo"] = (u, q) => R("RarenaMyinfo", "myinfo", Json.List(u.uid, u.nickname, u.level, 0, ArenaRank(u), 0, u.arena_win,
			u.arena_lose, ArenaClass(u.arena_point), u.arena_point), "resulttime", ArenaUntil(u), "dailycount", u.arena_count);
		map["QarenaRanker"] = (u, q) => Ok(u, q, "ranker", Ranking(u).Skip(Json.I(q, "start", 1) - 1).Take(Json.I(q, "end", 30) -
			Json.I(q, "start", 1) + 1).ToList(), "next", Ranking(u).Count > Json.I(q, "end", 30) ? 1 : 0);
		map["QdarknessRanker"] = (u, q) => DarknessRanker(u, q);
		map["Qpvplist"] = (u, q) => R("Rpvplist", "pvp_last_value", PvpLeft(u), "pvp_last_update", UserState.Now, "pvp_end_time", UserState.Now + 86400,
			"user_fame_point", u.fm, "pvp_userlist", UserState.others.Concat(srv.users.Values.Where(m => m != u).Select(m => Person(m.uid))).Select(o => (object)Json.List(int.Parse((string)o[0]), 0, o[1],
				data.card_ids[(int)o[3] % data.card_ids.Count], o[2])).ToList(),
			"echo", Json.B(q, "echo"));
		map["Qdarkexploreinfo"] = (u, q) => R("Rdarkexploreinfo", "complete_time", u.dark_end, "explore_time", u.dark_card == 0 ? 0 : u.dark_hours,
			"cardid", u.Card(u.dark_card) == null ? 0 : u.Card(u.dark_card).id);
		// the player's friends, as GoFacebookFriendRank reads a row: uid, name, darkness record, when the player last sent them a heart,
		// profile card, Facebook id (the client adds the player itself)
		map["Qfriendrating"] = (u, q) => Ok(u, q, "userratinglist", u.friends.Select(x => (object)Player(x) ?? Other(x)).Where(m => m != null).Select(m => (object)Json.List(MemberUid(m),
				MemberName(m), m is UserState ? ((UserState)m).darkness_record : DarknessRecord((object[])m), HeartTime(u, MemberUid(m)), MemberCard(m), "")).ToList(),
			"heartcooltime", HEART_COOL, "invitecooltime", INVITE_COOL, "heartcnt", u.heart_count, "totalinvitecnt", u.invite_count,
			"invitereward", new List<object>(), "seasonovertime", UserState.Now + 86400, "invite_time", u.invite_time, "gift_cnt", u.gifts.Count);
		// guild extras, guild raid, global raid: state-less answers with the fields their handlers read
		List<object> none = new List<object>();
		Dictionary<string, object> nothing = new Dictionary<string, object>();
		map["Qcrewpreskillswap"] = map["Qcrewskillswap"] =
			(u, q) => Ok(u, q);
		map["Qcrewgiftbadgemulty"] = (u, q) => Ok(u, q, "badge_count", 0, "badge_userlist", none);
		map["Qkakaoheart"] = (u, q) => Ok(u, q, "heartcnt", u.heart_count);
		map["QbonusGacha"] = QbonusGacha;
		map["Qpiecegacha"] = Qpiecegacha;
		map["Qabsorb"] = Qabsorb;
		map["QcancelAbsorb"] = QcancelAbsorb;
		map["Qskillpreview"] = Qskillpreview;
		// raid boss cells do not come up here: the run goes on with a looting cell
		map["QselectraidBoss"] = (u, q) => Ok(u, q, "cell", u.dun_cell_data ?? nothing, "select", Json.B(q, "select"));
		AddDungeon();
		AddGuild();
	}

	// ---- stories ----------------------------------------------------------------------------------------

	Dictionary<string, object> Qclearstory(UserState u, Dictionary<string, object> q)
	{
		int id = Json.I(q, "storyid");
		Dictionary<string, object> reward = new Dictionary<string, object>();
		if (!u.stories.Contains(id))
		{
			u.stories.Add(id);
			u.Add("coin", Json.I(data.Cell("STORY_INFO", id, GameData.STORY_COIN), "coin"));
			u.Add("fp", Json.I(data.Cell("STORY_INFO", id, GameData.STORY_FP), "fp"));
			List<object> cards = Json.Lst(data.Cell("STORY_INFO", id, GameData.STORY_CARD), "card");
			if (cards.Count > 0) reward["card"] = UserState.CardRow(u.NewCard(Convert.ToInt32(cards[cards.Count - 1])));	// [count, card id]
		}
		return Ok(u, q, "immediately", 1, "reward", reward, "echo", id);
	}

	// ---- dungeons ---------------------------------------------------------------------------------------

	Dictionary<string, object> Qdunlist(UserState u, Dictionary<string, object> q)
	{
		int world = Math.Max(1, Json.I(q, "world_id", 1));
		List<object> rows = new List<object>();
		foreach (string id in data.Ids("DUNGEON_DATA"))
		{
			if (data.Int("DUNGEON_DATA", id, GameData.DUNGEON_WORLD, 1) != world) continue;
			if (CrewPvpDungeon(int.Parse(id)) && Occupier(data.Int("DUNGEON_DATA", id, GameData.DUNGEON_AREA)) == null) continue;
			// DungeonData's order: id, name id, area, cleared, event, energy, fp, ec, silver, min/max level, clears, entries, limit,
			// clear point, hidden, type
			int clears;
			u.dun_clears.TryGetValue(int.Parse(id), out clears);
			rows.Add(Json.List(int.Parse(id), data.Int("DUNGEON_DATA", id, GameData.DUNGEON_NAME), data.Int("DUNGEON_DATA", id, GameData.DUNGEON_AREA),
				clears > 0 ? 1 : 0, 0, data.Int("DUNGEON_DATA", id, GameData.DUNGEON_ENERGY), 0, 0, 0,
				data.Int("DUNGEON_DATA", id, GameData.DUNGEON_MIN_LEVEL, 1), data.Int("DUNGEON_DATA", id, GameData.DUNGEON_MIN_LEVEL + 1, 99),
				clears, 0, 0, new Dictionary<string, object>(), 0, CrewPvpDungeon(int.Parse(id)) ? CREW_PVP_TYPE : 0));
		}
		return R("Rdunlist", "crew_raid_gauge", CrewRaidGauge(u, 0), "dungeon", rows, "echo", Json.I(q, "echo"), "world_id", world,
			"area_leader", AreaLeaders(), "event_area", new Dictionary<string, object>(), "boost_item", new List<object>(),
			"relay_cost", null, "root_of_darkness", u.darkness_record, "root_of_darkness_relay", 0, "crack_reward", 0,
			"crack_retry", 0, "time_dungeon_flag", false, "time_dungeon_end_time", 0);
	}

	Dictionary<string, object> Qentdun(UserState u, Dictionary<string, object> q)
	{
		int id = Json.I(q, "dungeonid");
		if (data.Row("DUNGEON_DATA", id) == null) return Err(q, SERVER_ERROR);
		if (!u.Pay(Json.Dic(q, "cost"))) return Err(q, -1908);
		CrewRaidGauge(u, Json.I(Json.Dic(q, "cost"), "en"));
		u.dun_id = id;
		u.dun_cell = 0;
		u.dun_length = Math.Max(1, data.Int("DUNGEON_DATA", id, GameData.DUNGEON_LENGTH, 10));
		u.dun_cell_data = null;
		u.dun_hp = new Dictionary<int, int>();
		u.dun_wins = u.dun_loots = 0;
		u.dun_mission_done = false;
		return R("Rentdun", "echo", Json.Get(q, "echo") ?? Json.List(id, 0, 1, 1, 0), "wallet", u.Wallet(), "duntype", CrewPvpDungeon(id) ? CREW_PVP_TYPE : 0,
			"cellnum", 0, "cellmeter", 0, "missionid", 1);
	}

	// a cell's reward with every key SetCellData reads
	static Dictionary<string, object> CellReward(int coin, int exp)
	{
		Dictionary<string, object> r = new Dictionary<string, object> { { "coin", coin }, { "exp", exp }, { "card", null } };
		foreach (string k in new[] { "wp", "fp", "ec", "pp", "en", "cash", "hpo", "phpo", "wppo", "epo", "lpo", "c_p" }) r[k] = 0;
		return r;
	}

	// the party in the run: carduid, card id, level, ap, dp, hp left (User.UpdatePartyCard's order)
	List<object> RunParty(UserState u)
	{
		List<object> rows = new List<object>();
		foreach (int cuid in u.parties[u.select_party])
		{
			UserState.CardRec c = u.Card(cuid);
			if (c == null) continue;
			int hp;
			if (!u.dun_hp.TryGetValue(c.uid, out hp)) hp = c.hp;
			rows.Add(Json.List(c.uid, c.id, 1, c.ap, c.dp, hp));
		}
		return rows;
	}

	// cells are drawn on the dungeon's DUNGEON_ANOTHER_EVENTVIEW chances: nothing, looting coin/exp, healing, battles
	// (normal "n": 1-3 devils, rare "r": one stronger devil, boss "b"), meeting a friend; the last cell is always the boss
	Dictionary<string, object> Qnextcell(UserState u, Dictionary<string, object> q)
	{
		if (u.dun_id == 0) return R("Rnextcell", "res", -1702);
		if (CrewPvpDungeon(u.dun_id)) return CrewPvpCell(u);
		u.dun_cell++;
		if (u.dun_id == DARKNESS_DUNGEON) u.darkness_record = Math.Max(u.darkness_record, u.dun_cell * 10);	// the darkness ranking's score: meters gone down
		List<object> chances = data.Row("DUNGEON_ANOTHER_EVENTVIEW", u.dun_id) ?? data.Row("DUNGEON_ANOTHER_EVENTVIEW", 1) ?? new List<object>();
		int col = 1;
		double roll = rnd.NextDouble(), acc = 0;
		for (int i = 1; i < chances.Count; i++)
		{
			acc += Convert.ToDouble(chances[i]);
			if (roll < acc) { col = i; break; }
		}
		if (u.dun_cell >= u.dun_length) col = 16;
		int level = data.Int("DUNGEON_DATA", u.dun_id, GameData.DUNGEON_MIN_LEVEL, 1);
		Dictionary<string, object> cell = new Dictionary<string, object> { { "dst_user_info", null } };
		switch (col)
		{
		case 2: case 3:	// looting: Def.LOOTING_TYPE coin 1, user_exp 2
			cell["type"] = "l";
			cell["l_info"] = Json.List(col == 2 ? 1 : 2);
			cell["reward"] = col == 2 ? CellReward(50 + rnd.Next(100), 0) : CellReward(0, 10 + rnd.Next(20));
			break;
		case 6:	// discovery: Def.DISCOVERY_TYPE.hp_heal_all, all the party's hp back
			cell["type"] = "d";
			cell["d_info"] = Json.List(2, 100);
			cell["reward"] = CellReward(0, 0);
			break;
		case 18:	// nothing_friend: one of the made-up players passes by; "user" as NextCell_Find_Friend hands it to UserInfo.Init:
			// uid, nickname, greeting, -, level, friends, friends max, -, leader card
			object[] f = UserState.others[rnd.Next(UserState.others.Length)];
			cell["type"] = "f";
			cell["user"] = Json.List(f[0], f[1], "Hello!", 0, f[2], 1, 25, string.Empty, data.card_ids[(int)f[3] % data.card_ids.Count]);
			cell["reward"] = CellReward(0, 0);
			break;
		case 14: case 15: case 16:
			bool boss = col == 16, rare = col != 14;
			int n = rare ? 1 : 1 + rnd.Next(3);
			List<object> enemies = new List<object>();
			for (int i = 0; i < n; i++)
			{
				// the dungeon's devils: weaker cards in the first dungeons, growing with the dungeon's level
				int id = data.card_ids[(u.dun_id - 1 + i + (boss ? 5 : rare ? 3 : 0)) % data.card_ids.Count];
				int pct = (boss ? 80 : rare ? 100 : 60) + 10 * (level - 1);
				UserState.CardRec e = new UserState.CardRec { uid = i + 1, id = id, ap = pct * data.Int("CARD_BIRTH", id, GameData.CARD_AP_MIN, 100) / 100,
					dp = pct * data.Int("CARD_BIRTH", id, GameData.CARD_DP_MIN, 100) / 100, hp = pct * data.Int("CARD_BIRTH", id, GameData.CARD_HP_MIN, 1000) / 400 };
				List<object> row = UserState.CardRow(e);
				row.Add(e.hp);	// hp left, read on a retry
				enemies.Add(row);
			}
			cell["type"] = boss ? "b" : rare ? "r" : "n";
			cell["src_party"] = RunParty(u);
			cell["dst_party"] = enemies;
			cell["reward"] = CellReward((boss ? 300 : rare ? 150 : 60) * n, (boss ? 80 : rare ? 40 : 15) * n);
			if (boss) BossCell(u, cell, Convert.ToInt32(((List<object>)enemies[0])[1]));
			// a won battle recruits the first devil: its card is made (uid kept) and given on the win
			u.dun_drop = u.NewCard(Convert.ToInt32(((List<object>)enemies[0])[1]));
			u.cards.Remove(u.dun_drop);
			((Dictionary<string, object>)cell["reward"])["card"] = UserState.CardRow(u.dun_drop);
			break;
		default:
			cell["type"] = "e";
			cell["reward"] = CellReward(0, 0);
			break;
		}
		u.dun_cell_data = cell;
		return R("Rnextcell", "cellnum", u.dun_cell, "cellmeter", u.dun_cell * 10, "cell", cell, "is_jackpot", 0);
	}

	// cres: {type, bres "win"/"lose", src_party [[carduid, hp]] on a win, dst_party [[enemy card id, hp]] on a loss}
	Dictionary<string, object> Qresultcell(UserState u, Dictionary<string, object> q)
	{
		if (u.dun_id == 0 || u.dun_cell_data == null) return R("Rresultcell", "res", -1702);
		if (CrewPvpDungeon(u.dun_id)) return CrewPvpResult(u, q);
		Dictionary<string, object> cres = Json.Dic(q, "cres");
		bool battle = u.dun_cell_data.ContainsKey("dst_party");
		bool won = !battle || Json.S(cres, "bres") == "win";
		int level = u.level;
		if (battle)
		{
			foreach (object o in Json.Lst(cres, won ? "src_party" : "dst_party"))
			{
				List<object> l = o as List<object>;
				if (l == null || l.Count < 2) continue;
				if (won) u.dun_hp[Convert.ToInt32(l[0])] = Convert.ToInt32(l[1]);
				else
					foreach (List<object> e in Json.Lst(u.dun_cell_data, "dst_party"))
						if (Convert.ToInt32(e[1]) == Convert.ToInt32(l[0])) e[26] = Convert.ToInt32(l[1]);
			}
		}
		else if (Json.S(u.dun_cell_data, "type") == "d") u.dun_hp.Clear();
		bool clear = won && u.dun_cell >= u.dun_length;
		if (won) WinCell(u, battle);
		else LoseShare(u);	// a lost battle still gives a quarter of its silver and exp (Fn.GetLost)
		bool mission = MissionMet(u);
		List<object> party = RunParty(u);
		Dictionary<string, object> point = new Dictionary<string, object>();
		if (clear) CrewClearPoint(u, point);
		List<object> first = clear ? ClearDungeon(u, point) : null;
		return R("Rresultcell", "wallet", u.Wallet(won && battle ? u.dun_drop : null), "missionclear", mission, "clear", clear, "levelup", u.level > level,
			"boost_item", new List<object>(), "clear_point", point, "first_clear", first != null, "clear_reward", first,
			"src_party", party);
	}

	Dictionary<string, object> Qexitdun(UserState u, Dictionary<string, object> q)
	{
		u.dun_id = 0;
		return Ok(u, q);
	}

	Dictionary<string, object> Qloseaction(UserState u, Dictionary<string, object> q)
	{
		if (!u.Pay(Json.Dic(q, "cost"))) return Err(q, NOT_ENOUGH_CASH);
		return Ok(u, q, "act", Json.S(q, "act") ?? string.Empty, "cell", u.dun_cell_data ?? new Dictionary<string, object> { { "type", "l" } },
			"type", "l", "revengelist", RevengeList(u));
	}

	Dictionary<string, object> Qresultfromlose(UserState u, Dictionary<string, object> q)
	{
		u.dun_id = 0;
		return Ok(u, q);
	}

	Dictionary<string, object> QexploreCardpreview(UserState u, Dictionary<string, object> q)
	{
		if (!u.Pay(Json.Dic(q, "cost"))) return Err(q, NOT_ENOUGH_CASH);
		return Ok(u, q, "type_lst", Json.List("l", "l", "l"), "typeid_lst", Json.List(1, 2, 1));
	}

	Dictionary<string, object> Qtouchresult(UserState u, Dictionary<string, object> q)
	{
		int coin = Json.I(q, "touch_point") * 10;
		u.Add("coin", coin);
		return Ok(u, q, "success", 1, "reward", new Dictionary<string, object> { { "coin", coin } }, "is_gift", false);
	}

	// ---- arena and PvP (made-up opponents) --------------------------------------------------------------

	// a duel's result comes when its time is up: here one second for each minute of the chosen duel (type 1: 15, 2: 60)
	readonly Dictionary<string, uint> arena_until = new Dictionary<string, uint>();
	readonly Dictionary<string, int> arena_battles = new Dictionary<string, int>();	// the duel's battles, as the client counts them: 3 or 12
	const int ARENA_NOT_NOW = -2521;

	uint ArenaUntil(UserState u)
	{
		uint t;
		return arena_until.TryGetValue(u.uid, out t) ? t : 0;
	}

	Dictionary<string, object> QarenaParticipation(UserState u, Dictionary<string, object> q)
	{
		if (ArenaUntil(u) != 0) return Err(q, ARENA_NOT_NOW);
		if (!u.Pay(Json.Dic(q, "cost"))) return Err(q, NOT_ENOUGH_CASH);
		arena_until[u.uid] = UserState.Now + (Json.I(q, "type") == 2 ? 60u : 15u);
		arena_battles[u.uid] = Json.I(q, "type") == 2 ? 12 : 3;
		return Ok(u, q, "resulttime", ArenaUntil(u));
	}

	List<object> PartyRows(UserState u)
	{
		return u.parties[u.select_party].Select(x => u.Card(x)).Where(c => c != null).Select(c => (object)UserState.CardRow(c)).ToList();
	}

	// enemylist rows: uid, -, nickname, leader card, level, class, rating, -, -, battle seed, greeting, title, party, guild bonus, guild, profile
	Dictionary<string, object> QarenaDuel(UserState u, Dictionary<string, object> q)
	{
		if (ArenaUntil(u) == 0 || UserState.Now < ArenaUntil(u)) return Err(q, ARENA_NOT_NOW);
		List<object> enemies = new List<object>();
		for (int i = 0; i < arena_battles[u.uid]; i++)
		{
			object[] o = UserState.others[i % UserState.others.Length];
			List<object> party = RivalParty(o);
			int leader = data.card_ids[(int)o[3] % data.card_ids.Count];
			enemies.Add(Json.List(o[0], 0, o[1], leader, o[2], ArenaClass(500 + 40 * (int)o[2]), 500 + 40 * (int)o[2], 0, 0, rnd.Next(1000000), "Hi!", 0, party, new List<object>(), "", leader));
		}
		return Ok(u, q, "src_party", PartyRows(u), "enemylist", enemies);
	}

	// a made-up player's party: three cards of the game with their birth stats, stronger the higher the player's level
	List<object> RivalParty(object[] o)
	{
		List<string> skills = data.Ids("CARD_SKILL");
		return Enumerable.Range(0, 3).Select(i =>
		{
			int id = data.card_ids[(i + (int)o[3]) % data.card_ids.Count], lv = (int)o[2];
			UserState.CardRec c = new UserState.CardRec { uid = i + 1, id = id, ap = data.Int("CARD_BIRTH", id, GameData.CARD_AP_MIN, 100) * lv / 5,
				dp = data.Int("CARD_BIRTH", id, GameData.CARD_DP_MIN, 100) * lv / 5, hp = data.Int("CARD_BIRTH", id, GameData.CARD_HP_MIN, 1000) * lv / 5,
				skills = Enumerable.Range(0, 3).Select(k => int.Parse(skills[(id + k) % skills.Count])).ToArray() };
			return (object)UserState.CardRow(c);
		}).ToList();
	}

	// arena_result: [[enemy uid, 1 won / 0 lost], ...] as the client's battle came out
	Dictionary<string, object> QarenaResult(UserState u, Dictionary<string, object> q)
	{
		if (ArenaUntil(u) == 0 || UserState.Now < ArenaUntil(u)) return Err(q, ARENA_NOT_NOW);
		arena_until.Remove(u.uid);
		int wins = 0, count = 0;
		foreach (object r in Json.Lst(q, "arena_result"))
		{
			List<object> l = r as List<object>;
			if (l == null || l.Count < 2) continue;
			count++;
			if (Convert.ToInt32(l[1]) == 1) wins++;
		}
		u.arena_count += count;
		u.arena_win += wins;
		u.arena_lose += count - wins;
		u.arena_point = Math.Max(0, u.arena_point + 20 * wins - 10 * (count - wins));
		u.Add("coin", 100 * wins);
		u.Add("fp", 10 * count);
		Dictionary<string, object> wallet = u.Wallet();
		wallet["arep"] = u.arena_point;
		return R("RarenaResult", "wallet", wallet, "arenarank", ArenaRank(u), "arenaclass", ArenaClass(u.arena_point), "reward", new Dictionary<string, object> { { "coin", 100 * wins }, { "arep", 20 * wins - 10 * (count - wins) },
			{ "en", 0 }, { "fp", 10 * count } }, "dailycount", u.arena_count);
	}

	// the arena's players: everyone who opened it and the made-up players (their rating by their level)
	readonly Dictionary<string, UserState> arena_players = new Dictionary<string, UserState>();

	// RarenaRanker's rows by rating: rank, uid, rating, nickname, leader card, party rank, level, class, wins, losses, vip (u: the asker, now one of the arena's players)
	List<object> Ranking(UserState u)
	{
		if (u != null) arena_players[u.uid] = u;
		List<object[]> all = arena_players.Values.Select(p => new object[] { p.uid, p.arena_point, p.nickname, MemberCard(p), p.level, p.arena_win,
			p.arena_lose }).ToList();
		foreach (object[] o in UserState.others)
			all.Add(new object[] { o[0], 500 + 40 * (int)o[2], o[1], data.card_ids[(int)o[3] % data.card_ids.Count], o[2], (int)o[2], 10 });
		return all.OrderByDescending(r => (int)r[1]).Select((r, i) => (object)Json.List(i + 1, int.Parse((string)r[0]), r[1], r[2], r[3], "c", r[4],
			ArenaClass((int)r[1]), r[5], r[6], 0)).ToList();
	}

	int ArenaRank(UserState u)
	{
		return Ranking(u).FindIndex(r => ((List<object>)r)[1].ToString() == u.uid) + 1;
	}

	// a class for every 500 rating points
	static int ArenaClass(int rating)
	{
		return 1 + rating / 500;
	}

	const int DARKNESS_DUNGEON = 10000;

	// the made-up players' darkness records go by their level
	static int DarknessRecord(object[] o)
	{
		return (int)o[2] * 100;
	}

	// RdarknessRanker's rows (as UserInfo.Init takes them): rank, uid, darkness record, name, profile card, party rank, heart time
	Dictionary<string, object> DarknessRanker(UserState u, Dictionary<string, object> q)
	{
		List<object[]> all = UserState.others.Select(o => new object[] { o[0], DarknessRecord(o), o[1], data.card_ids[(int)o[3] % data.card_ids.Count] }).ToList();
		all.Add(new object[] { u.uid, u.darkness_record, u.nickname, u.profile_card });
		all.AddRange(srv.users.Values.Where(p => p != u && p.darkness_record > 0).Select(p => new object[] { p.uid, p.darkness_record, p.nickname, p.profile_card }));
		List<object> rows = all.OrderByDescending(r => (int)r[1]).Select((r, i) => (object)Json.List(i + 1, int.Parse((string)r[0]), r[1], r[2], r[3], "c",
			HeartTime(u, (string)r[0]))).ToList();
		int start = Math.Max(1, Json.I(q, "start", 1)), end = Json.I(q, "end", 30);
		int mine = rows.FindIndex(r => ((List<object>)r)[1].ToString() == u.uid) + 1;
		return Ok(u, q, "ranker", rows.Skip(start - 1).Take(end - start + 1).ToList(), "next", rows.Count > end ? 1 : 0, "mydarknessrank", mine);
	}

	// PvP: a few fights a day against the made-up players; a win gives fame, a loss takes some
	readonly Dictionary<string, int> pvp_fights = new Dictionary<string, int>();
	const int PVP_PER_DAY = 5;

	int PvpLeft(UserState u)
	{
		int n;
		pvp_fights.TryGetValue(u.uid + "/" + UserState.Now / 86400, out n);
		return PVP_PER_DAY - n;
	}

	Dictionary<string, object> Qpvpbattle(UserState u, Dictionary<string, object> q)
	{
		object[] o = Person(Json.S(q, "useruid"));
		if (o == null || PvpLeft(u) <= 0) return Err(q, SERVER_ERROR);
		List<object> party = Player((string)o[0]) != null ? PartyRows(Player((string)o[0])) : Enumerable.Range(0, 3).Select(i => (object)UserState.CardRow(new UserState.CardRec { uid = i + 1,
			id = data.card_ids[(i + (int)o[3]) % data.card_ids.Count], ap = 10 * (int)o[2], dp = 10 * (int)o[2], hp = 100 * (int)o[2] })).ToList();
		return Ok(u, q, "src_party", PartyRows(u), "dst_party", party, "title", 0, "enemy_crew_name", "", "enemy_crew_bonus", new List<object>());
	}

	Dictionary<string, object> Qpvpresult(UserState u, Dictionary<string, object> q)
	{
		if (Person(Json.S(q, "useruid")) == null || PvpLeft(u) <= 0) return Err(q, SERVER_ERROR);
		pvp_fights[u.uid + "/" + UserState.Now / 86400] = PVP_PER_DAY - PvpLeft(u) + 1;
		u.fm = Math.Max(0, u.fm + (Json.I(q, "result") == 1 ? 10 : -5));
		// the defender's PvP log (letters of type 6)
		UserState d = Player(Json.S(q, "useruid"));
		if (d != null) d.letters.Add(d.NewMail(6, u.uid, u.nickname, Json.I(q, "result") == 1 ? "PvP: you lost the defence" : "PvP: you won the defence", null));
		return Ok(u, q, "user_fame_point", u.fm);
	}

	// ---- card work (skill swap, fusion, items) ----------------------------------------------------------

	// pre-swap: paid (COIN_COST 2, CostInfo.GetCoinSkillSwap), the base card's row with the victim's skill in the chosen slot (the
	// luck potion's slot, else one of its open ones, Fomula.GetCardSkillCnt);
	// the swap: the base card takes it, the victim goes (with a luck potion it stays, with the base card's old skill)
	Dictionary<string, object> QpreSkillswap(UserState u, Dictionary<string, object> q)
	{
		UserState.CardRec b = u.Card(Json.I(q, "basecardid")), o = u.Card(Json.I(q, "offercardid"));
		int bs = Json.I(q, "baseskill") - 1, potion = Json.I(q, "offerskill");
		if (b == null || o == null || b == o || o.status == UserState.IN_PARTY || bs < 0 || bs > 2 || potion < 0 || potion > 3)
			return Err(q, BAD_CARD);
		if (!u.Pay(new Dictionary<string, object> { { "coin", data.Int("COIN_COST", 2, 0) } })) return Err(q, NOT_ENOUGH_CASH);
		int level = CardLevel(Rank(o.id), o.exp);
		u.swap = new[] { b.uid, bs, o.skills[potion > 0 ? potion - 1 : rnd.Next(level >= 40 ? 3 : level >= 20 ? 2 : 1)], o.uid, potion };
		return Ok(u, q, "basecard", SwappedRow(b, u.swap));
	}

	static List<object> SwappedRow(UserState.CardRec b, int[] swap)
	{
		int old = b.skills[swap[1]];
		b.skills[swap[1]] = swap[2];
		List<object> row = UserState.CardRow(b);
		b.skills[swap[1]] = old;
		return row;
	}

	Dictionary<string, object> Qskillswap(UserState u, Dictionary<string, object> q)
	{
		UserState.CardRec b = u.swap == null ? null : u.Card(u.swap[0]), o = u.swap == null ? null : u.Card(u.swap[3]);
		if (b == null || o == null) return Err(q, SERVER_ERROR);
		if (u.swap[4] > 0) o.skills[u.swap[4] - 1] = b.skills[u.swap[1]];
		else u.RemoveCards(new[] { o.uid });
		b.skills[u.swap[1]] = u.swap[2];
		u.swap = null;
		return Ok(u, q, "basecard", UserState.CardRow(b));
	}

	// pre-fusion: the CARD_FUSION row whose three cards (id, least level) the offered cards are, paid its coins; the card it makes
	// (one of its results, by their weights) is shown; the fusion takes the offered cards and gives that card
	Dictionary<string, object> Qprecardfusion(UserState u, Dictionary<string, object> q)
	{
		List<UserState.CardRec> offers = Json.Ints(q, "offers").Select(u.Card).ToList();
		if (offers.Count != 3 || offers.Any(c => c == null || c.status == UserState.IN_PARTY) || offers.Distinct().Count() != 3)
			return Err(q, BAD_CARD);
		string row = data.Ids("CARD_FUSION").FirstOrDefault(f => FusionFits(f, offers));
		if (row == null) return Err(q, BAD_CARD);
		if (!u.Pay(new Dictionary<string, object> { { "coin", data.Int("CARD_FUSION", row, 4) } })) return Err(q, NOT_ENOUGH_CASH);
		Dictionary<string, object> results = (Dictionary<string, object>)data.Cell("CARD_FUSION", row, 0);
		int pick = rnd.Next(results.Values.Sum(w => Convert.ToInt32(w)));
		string id = results.First(kv => (pick -= Convert.ToInt32(kv.Value)) < 0).Key;
		u.fusion_offers = offers.Select(c => c.uid).ToList();
		u.fusion_card = u.NewCard(int.Parse(id));
		u.cards.Remove(u.fusion_card);
		return Ok(u, q, "result", UserState.CardRow(u.fusion_card));
	}

	bool FusionFits(string row, List<UserState.CardRec> offers)
	{
		List<UserState.CardRec> left = new List<UserState.CardRec>(offers);
		for (int i = 1; i <= 3; i++)
		{
			List<object> need = (List<object>)data.Cell("CARD_FUSION", row, i);
			UserState.CardRec c = left.FirstOrDefault(x => x.id == Convert.ToInt32(need[0])
				&& CardLevel(Rank(x.id), x.exp) >= Convert.ToInt32(need[1]));
			if (!left.Remove(c)) return false;
		}
		return true;
	}

	Dictionary<string, object> Qcardfusion(UserState u, Dictionary<string, object> q)
	{
		if (u.fusion_card == null || u.fusion_offers.Any(x => u.Card(x) == null)) return Err(q, SERVER_ERROR);
		u.RemoveCards(u.fusion_offers);
		u.cards.Add(u.fusion_card);
		List<object> offers = u.fusion_offers.Cast<object>().ToList();
		Dictionary<string, object> r = Ok(u, q, "result", UserState.CardRow(u.fusion_card), "offers", offers);
		u.fusion_card = null;
		return r;
	}

	// the offered card's own item goes into the slot (upgraded when the slot holds the same item) at EQUIP_COIN_COST (Fomula.GetCardItemEquipCost)
	Dictionary<string, object> Qitemequip(UserState u, Dictionary<string, object> q)
	{
		UserState.CardRec b = u.Card(Json.I(q, "basecarduid")), o = u.Card(Json.I(q, "offercarduid"));
		int slot = Json.I(q, "slot") - 1;
		if (b == null || o == null || o == b || o.item_id == 0 || o.status == UserState.IN_PARTY || slot < 0 || slot > 2) return Err(q, BAD_CARD);
		int lvl = b.items[slot * 2] == o.item_id ? b.items[slot * 2 + 1] : 0;
		int price = data.Int("EQUIP_COIN_COST", data.Int("CARD_BIRTH", o.id, GameData.CARD_RANK, 1) * 100 + lvl, 0, -1);
		if (price < 0 || Json.I(Json.Dic(q, "cost"), "coin", -1) != price) return Err(q, SHOP_BAD_PARAMETER);
		if (!u.Pay(new Dictionary<string, object> { { "coin", price } })) return Err(q, NOT_ENOUGH_CASH);
		b.items[slot * 2] = o.item_id;
		b.items[slot * 2 + 1] = Math.Min(5, lvl + 1);
		u.RemoveCards(new[] { o.uid });
		return Ok(u, q, "basecard", UserState.CardRow(b), "partyrank", u.party_rank, "partypoint", PartyPoint(u));
	}

	// the cost (CARD_BIRTH card_cost) of the selected party's cards
	int PartyPoint(UserState u)
	{
		return u.parties[u.select_party].Select(u.Card).Where(c => c != null).Sum(c => data.Int("CARD_BIRTH", c.id, 5));
	}

	// absorb slots open at levels 40, 60, 80 (Def.ABSORB_*_LEVEL_LIMIT); the offered card's stats times its CARD_BIRTH absorb rates join the base card's
	Dictionary<string, object> Qabsorb(UserState u, Dictionary<string, object> q)
	{
		UserState.CardRec b = u.Card(Json.I(q, "basecarduid")), o = u.Card(Json.I(q, "offercarduid"));
		int slot = Json.I(q, "slot") - 1;
		if (b == null || o == null || o == b || o.status == UserState.IN_PARTY || slot < 0 || slot > 2 || u.level < 40 + 20 * slot
			|| Convert.ToInt32(b.absorbs[slot][0]) > -1) return Err(q, BAD_CARD);
		int price = data.Int("COIN_COST", 12, 0);	// Def.COIN_COST_TYPE.ABSORB
		if (Json.I(q, "cost", -1) != price) return Err(q, SHOP_BAD_PARAMETER);
		if (!u.Pay(new Dictionary<string, object> { { "coin", price } })) return Err(q, NOT_ENOUGH_CASH);
		List<object> rates = data.Cell("CARD_BIRTH", o.id, 14) as List<object> ?? Json.List(0, 0, 0);
		int ap = (int)(o.ap * Convert.ToSingle(rates[0])), dp = (int)(o.dp * Convert.ToSingle(rates[1])), hp = (int)(o.hp * Convert.ToSingle(rates[2]));
		b.absorbs[slot] = Json.List(o.id, ap, dp, hp);
		b.ap += ap;
		b.dp += dp;
		b.hp += hp;
		u.RemoveCards(new[] { o.uid });
		return Ok(u, q, "basecard", UserState.CardRow(b), "partyrank", u.party_rank);
	}

	Dictionary<string, object> QcancelAbsorb(UserState u, Dictionary<string, object> q)
	{
		UserState.CardRec b = u.Card(Json.I(q, "basecarduid"));
		int slot = Json.I(q, "slot") - 1;
		if (b == null || slot < 0 || slot > 2 || Convert.ToInt32(b.absorbs[slot][0]) < 0) return Err(q, BAD_CARD);
		b.ap -= Convert.ToInt32(b.absorbs[slot][1]);
		b.dp -= Convert.ToInt32(b.absorbs[slot][2]);
		b.hp -= Convert.ToInt32(b.absorbs[slot][3]);
		b.absorbs[slot] = Json.List(-1);
		return Ok(u, q, "basecard", UserState.CardRow(b), "partyrank", u.party_rank, "mailcount", Json.List(u.gifts.Count, 0, u.letters.Count, 0, 0));
	}

	// a look at a skill not yet learnt, for CASH_COST 219 (Def.CASH_COST_TYPE.SKILL_PREVIEW)
	Dictionary<string, object> Qskillpreview(UserState u, Dictionary<string, object> q)
	{
		if (!u.Pay(new Dictionary<string, object> { { "cash", data.Int("CASH_COST", 219, 0) } })) return Err(q, NOT_ENOUGH_CASH);
		return Ok(u, q, "echo", Json.I(q, "echo"));
	}

	Dictionary<string, object> Qitemcancel(UserState u, Dictionary<string, object> q)
	{
		if (!u.Pay(Json.Dic(q, "cost"))) return Err(q, NOT_ENOUGH_CASH);
		return Ok(u, q);
	}

	// ---- dark explore: one card away for a while, then rewards ------------------------------------------

	Dictionary<string, object> Qenterdarkexplore(UserState u, Dictionary<string, object> q)
	{
		UserState.CardRec c = u.Card(Json.I(q, "carduid"));
		if (c == null || c.status != 0 || u.dark_card != 0) return Err(q, BAD_CARD);
		// DARK_EXPLORE row of the dungeon: [hours...], [coin cost of each]
		int hours = Json.I(q, "exploretime");
		List<object> times = data.Row("DARK_EXPLORE", Json.I(q, "dungeonid"));
		int idx = times == null ? -1 : ((List<object>)times[0]).FindIndex(h => Convert.ToInt32(h) == hours);
		if (idx < 0) return Err(q, SERVER_ERROR);
		if (!u.Pay(new Dictionary<string, object> { { "coin", ((List<object>)times[1])[idx] } })) return Err(q, NOT_ENOUGH_CASH);
		u.dark_card = c.uid;
		u.dark_dun = Json.I(q, "dungeonid");
		u.dark_hours = hours;
		u.dark_end = UserState.Now + (uint)hours * 3600;
		c.status = UserState.DARKEXPLORE;
		return Ok(u, q, "complete_time", u.dark_end, "explore_time", hours, "cardid", c.id);
	}

	Dictionary<string, object> Qcanceldarkexplore(UserState u, Dictionary<string, object> q)
	{
		int card = u.dark_card;
		if (u.Card(card) != null) u.Card(card).status = 0;
		u.dark_card = 0;
		u.dark_end = 0;
		return Ok(u, q, "carduid", card);
	}

	// use_cash > 0 skips the wait at the CASH_COST price DARKSEARCH_COMPLETE (76)
	Dictionary<string, object> Qlistdarkexplore(UserState u, Dictionary<string, object> q)
	{
		if (u.dark_card == 0) return Err(q, SERVER_ERROR);
		int cash = Json.I(q, "use_cash");
		if (UserState.Now < u.dark_end)
		{
			if (cash <= 0 || cash != data.Int("CASH_COST", 76, 0, -1)) return Err(q, -905);
			if (!u.Pay(new Dictionary<string, object> { { "cash", cash } })) return Err(q, NOT_ENOUGH_CASH);
			u.dark_end = UserState.Now;
		}
		return Ok(u, q, "rewardlist", DarkRewards(u).Cast<object>().ToList());
	}

	// what the expedition brought back: more for longer ones
	static List<Dictionary<string, object>> DarkRewards(UserState u)
	{
		return new List<Dictionary<string, object>> {
			new Dictionary<string, object> { { "coin", 500 * u.dark_hours } }, new Dictionary<string, object> { { "fp", 20 * u.dark_hours } } };
	}

	Dictionary<string, object> Qcompletedarkexplore(UserState u, Dictionary<string, object> q)
	{
		int card = u.dark_card;
		if (card == 0) return Err(q, SERVER_ERROR);
		if (UserState.Now < u.dark_end) return Err(q, SERVER_ERROR);
		List<Dictionary<string, object>> rewards = DarkRewards(u);
		foreach (int i in Json.Ints(q, "indexlist").Distinct())	// the chosen rewards go to the gift box
			if (i >= 0 && i < rewards.Count) u.gifts.Add(u.NewMail(0, "0", "Dark explore", "Dark explore reward", rewards[i]));
		if (u.Card(card) != null) u.Card(card).status = 0;
		u.dark_card = 0;
		u.dark_end = 0;
		return Ok(u, q, "carduid", card);
	}

	// ---- the rest ---------------------------------------------------------------------------------------

	static readonly object[][] fame_items = {	// id, wallet key, count, fame price, buys allowed
		new object[] { 1, "hpo", 3, 10, 5 }, new object[] { 2, "epo", 1, 30, 3 }, new object[] { 3, "gti", 1, 100, 1 } };

	// what is left to buy of each item
	static List<object> FameLimits(UserState u)
	{
		return fame_items.Select(i => (object)((int)i[4] - Bought(u, "fame " + i[0]))).ToList();
	}

	// ItmExpShop's row: id, type, amount, fame, package, buy limit, increase %
	Dictionary<string, object> Qfameshoplist(UserState u, Dictionary<string, object> q)
	{
		List<object> limits = FameLimits(u);
		return Ok(u, q, "items", fame_items.Select((i, n) => (object)Json.List(i[0], i[1], i[2], i[3], 0, limits[n], 0)).ToList());
	}

	Dictionary<string, object> Qbuyfameshopitem(UserState u, Dictionary<string, object> q)
	{
		int id = Json.I(q, "itemid"), at = Array.FindIndex(fame_items, i => (int)i[0] == id);
		if (at < 0 || (int)FameLimits(u)[at] <= 0) return Err(q, SHOP_BAD_PARAMETER);
		object[] item = fame_items[at];
		if (!u.Pay(new Dictionary<string, object> { { "fm", item[3] } })) return Err(q, NOT_ENOUGH_CASH);
		u.bought["fame " + id] = Bought(u, "fame " + id) + 1;
		u.Add((string)item[1], (int)item[2]);
		return Ok(u, q, "item_type", item[1], "item_cnt", item[2], "limit", FameLimits(u));
	}

	const int HEART_COOL = 3600, INVITE_COOL = 86400;

	static uint HeartTime(UserState u, string to)
	{
		uint t;
		return u.heart_times.TryGetValue(to, out t) ? t : 0;
	}

	// hearts to the players whose cooldown has run out; each gives the sender KAKAO_REWARD's yuki_send (fp), counted up to its limit
	Dictionary<string, object> Qfriendheart(UserState u, Dictionary<string, object> q)
	{
		uint now = UserState.Now;
		List<object> to = Json.Lst(q, "useruid").Where(x => HeartTime(u, x.ToString()) + HEART_COOL <= now).ToList();
		Dictionary<string, object> reward = new Dictionary<string, object>();
		foreach (KeyValuePair<string, object> kv in data.Cell("KAKAO_REWARD", 1, 2) as Dictionary<string, object> ?? reward)
			reward[kv.Key] = Convert.ToInt32(kv.Value) * to.Count;
		foreach (object x in to) u.heart_times[x.ToString()] = now;
		foreach (KeyValuePair<string, object> kv in reward) u.Add(kv.Key, (int)kv.Value);
		u.heart_count += reward.Values.Sum(v => (int)v);
		return Ok(u, q, "useruid", to, "heart_time", now, "heartcnt", u.heart_count, "reward", reward);
	}

	// an invitation feed posted: counted, and the next one waits for the cooldown
	Dictionary<string, object> Qfacebookinvite(UserState u, Dictionary<string, object> q)
	{
		if (u.invite_time + INVITE_COOL > UserState.Now) return Err(q, SERVER_ERROR);
		u.invite_time = UserState.Now;
		u.invite_count++;
		return Ok(u, q, "invite_time", u.invite_time, "totalinvitecnt", u.invite_count, "reward", new Dictionary<string, object>());
	}

	Dictionary<string, object> Qkakaofriendrating(UserState u, Dictionary<string, object> q)
	{
		return Ok(u, q, "heartcnt", u.heart_count, "invitecnt", 0, "totalinvitecnt", 0, "flag_heart", 0, "seasonovertime", UserState.Now + 86400,
			"ranker", new List<object>());
	}
}
