// Stand-in for the game's server and patch server: the game commands (Q... -> R...): stories, dungeons, arena, raids, dark explore, guild, SNS, trade.
using System;
using System.Collections.Generic;
using System.Linq;

public partial class Commands
{
	void AddPlay()
	{
		Fn[] fns = {
			Qclearstory, Qdunlist, Qentdun, Qnextcell, Qresultcell, Qexitdun, Qloseaction, Qresultfromlose, Quseitem,
			QexploreCardpreview, Qtouchresult, QarenaParticipation, QarenaDuel, QarenaResult, Qpvpresult, QpreSkillswap,
			Qskillswap, Qprecardfusion, Qcardfusion, Qitemequip, Qitemcancel, QresultraidBoss, Qenterdarkexplore,
			Qcanceldarkexplore, Qlistdarkexplore, Qcompletedarkexplore, Qcrewcreate, Qcrewexplore, Qcrewinfo,
			Qcrewwithdraw, Qcrewgreeting, Qcrewswitch, Qcrewrename, Qcrewrekind, Qcrewdonation, Qcrewjoin, Qfriendheart,
			Qkakaofriendrating,
		};
		foreach (Fn f in fns) map[f.Method.Name] = f;
		// commands whose handlers read only the result, the wallet or the echo
		foreach (string cmd in new[] { "Qcrewacceptjoin", "Qcrewrefusejoin", "Qcrewnotice", "Qcrewgiftbadge", "Qcrewcontact",
			"Qcrewbattleenter", "Qcrewsupport", "Qcrewpvprewardreceive", "Qcrewpartyselect", "Qsetheartflag", "Qkakaoinvite",
			"Qkakaoinvitedeny", "Qfacebookinvite", "QtradeApply", "QtradeReply", "QtradeCancel", "Qbuyfameshopitem", "QentraidBoss",
			"Qpvpbattle", "Quserbattle", "QreviewReward", "Qcrackdungeonreward", "QtodaycardReward", "Qcrewdivision" })
			map[cmd] = (u, q) => Ok(u, q);
		map["QarenaMyinfo"] = (u, q) => R("RarenaMyinfo", "myinfo", Json.List(u.uid, u.nickname, u.level, 0, 100, 0, u.arena_win,
			u.arena_lose, 1, u.arena_point), "resulttime", 0, "dailycount", u.arena_count);
		map["QarenaRanker"] = (u, q) => Ok(u, q, "ranker", Ranking(u), "next", 0);
		map["QdarknessRanker"] = (u, q) => Ok(u, q, "ranker", Ranking(u), "next", 0);
		map["Qpvplist"] = (u, q) => R("Rpvplist", "pvp_last_value", 5, "pvp_last_update", UserState.Now, "pvp_end_time", UserState.Now + 86400,
			"user_fame_point", u.fm, "pvp_userlist", UserState.others.Select(o => (object)FriendRow(o)).ToList(),
			"echo", Json.B(q, "echo"));
		map["QraidBosslist"] = (u, q) => R("RraidBosslist", "boss_list", new List<object>(), "echo", Json.B(q, "echo"));
		map["Qglobalraidinfo"] = (u, q) => Ok(u, q, "grb", new List<object>(), "my_rank", Json.List(0, 0, 0), "ranker_list", new List<object>(),
			"remain_piece", 0, "piece", new List<object>(), "next", 0, "friend_rank", new List<object>());
		map["Qglobalranker"] = (u, q) => Ok(u, q, "echo", Json.I(q, "echo"), "ranker_list", new List<object>(), "next", 0);
		map["Qdarkexploreinfo"] = (u, q) => R("Rdarkexploreinfo", "complete_time", u.dark_end, "explore_time", u.dark_card == 0 ? 0 : 60,
			"cardid", u.Card(u.dark_card) == null ? 0 : u.Card(u.dark_card).id);
		map["Qcrewcheck"] = (u, q) => R("Rcrewcheck", "crewuid", u.crew_uid, "crewname", u.crew_name);
		map["Qcrewlist"] = (u, q) => Ok(u, q, "crewlist", Json.List(Json.List(2, "Night Owls", 1, 3, 1)));
		map["Qcrewsearch"] = (u, q) => Ok(u, q, "crewlist", Json.List(Json.List(2, "Night Owls", 1, 3, 1)));
		map["Qtradelist"] = (u, q) => Ok(u, q, "trade", new List<object>());
		map["Qfameshoplist"] = (u, q) => Ok(u, q, "items", new List<object>());
		map["Qfriendrating"] = (u, q) => Ok(u, q, "heartcnt", u.heart_count, "ranker", Ranking(u));
		// guild extras, guild raid, global raid: state-less answers with the fields their handlers read
		List<object> none = new List<object>();
		Dictionary<string, object> nothing = new Dictionary<string, object>();
		map["Qcrewbattlefield"] = map["Qcrewbattleduninfo"] = map["Qresultglobalraid"] = map["Qcrewpreskillswap"] = map["Qcrewskillswap"] =
			(u, q) => Ok(u, q);
		map["Qcrewbattlefieldranking"] = (u, q) => Ok(u, q, "ranking", none);
		map["Qcrewbonusupgrade"] = (u, q) => Ok(u, q, "c_wallet", CrewWallet(), "crew_bonus", none);
		map["Qcrewlevelup"] = (u, q) => Ok(u, q, "c_wallet", CrewWallet());
		map["Qcrewdropout"] = (u, q) => Ok(u, q, "userlist", CrewMembers(u));
		map["Qcrewentrust"] = (u, q) => Ok(u, q, "userlist", CrewMembers(u), "echo", Json.I(q, "echo"));
		map["Qcrewgiftbadgemulty"] = (u, q) => Ok(u, q, "badge_count", 0, "badge_userlist", none);
		map["Qcrewpointgacha"] = (u, q) => Ok(u, q, "reward", nothing, "crew_pvp_point", 0);
		map["Qcrewpvpreward"] = (u, q) => Ok(u, q, "echo", Json.I(q, "echo"));
		map["QdisuseCrewBonus"] = (u, q) => Ok(u, q, "disuse_crew_bonus", none);
		map["Qcrewgexplore"] = (u, q) => Ok(u, q, "guardianlist", none);
		map["Qcrewgachacost"] = (u, q) => Ok(u, q, "cost", new Dictionary<string, object> { { "premium", 30 },
			{ "normal", new Dictionary<string, object> { { "coin", 1000 } } }, { "c_up", 0 }, { "c_coin", 0 }, { "first", 0 } });
		// the guild has no guardian cards here
		foreach (string cmd in new[] { "Qcrewcardlevelup", "Qcrewcardoption", "Qcrewcardupgrade", "Qcrewcardsell", "Qcrewgacha" })
			map[cmd] = (u, q) => Err(q, BAD_CARD);
		map["Qcrewraidinfo"] = (u, q) => Ok(u, q, "crb", none, "my_crb_info", none, "crewraid_ranking", none, "next", 0);
		map["Qcrewraidlist"] = (u, q) => Ok(u, q, "crewraidlist", none);
		map["Qcrewraidsummon"] = (u, q) => Ok(u, q, "crew_raid_gauge", 0);
		foreach (string cmd in new[] { "Qcrewraident", "Qcrewraidresult", "Qentglobalraid" })
			map[cmd] = (u, q) => Err(q, -10051);	// no raid boss is up
		map["Qkakaoheart"] = (u, q) => Ok(u, q, "heartcnt", u.heart_count);
		map["QbonusGacha"] = (u, q) => Ok(u, q, "reward", nothing);
		map["Qpiecegacha"] = (u, q) => Ok(u, q, "reward", nothing, "remain_piece", 0);
		map["QtradeAccept"] = (u, q) => Ok(u, q, "tokenuseruid", u.uid);
		map["Qabsorb"] = map["QcancelAbsorb"] = (u, q) =>
		{
			UserState.CardRec b = u.Card(Json.I(q, "basecarduid")), o = u.Card(Json.I(q, "offercarduid"));
			bool absorb = Json.S(q, "cmd") == "Qabsorb";
			if (b == null || (absorb && (o == null || o == b))) return Err(q, BAD_CARD);
			if (absorb && !u.Pay(Json.Dic(q, "cost"))) return Err(q, NOT_ENOUGH_CASH);
			if (absorb) u.RemoveCards(new[] { o.uid });
			return Ok(u, q, "basecard", UserState.CardRow(b), "partyrank", "c", "mailcount", Json.List(0, 0, 0, 0, 0, 0, 0));
		};
		// dungeon cells of other kinds (raid boss, revenge, support) do not come up here: the run goes on with a looting cell
		map["QselectraidBoss"] = (u, q) => Ok(u, q, "cell", u.dun_cell_data ?? nothing, "select", Json.B(q, "select"));
		map["Qselectrevenge"] = (u, q) => Ok(u, q, "cell", u.dun_cell_data ?? nothing, "type", "l", "reward", nothing);
		map["Qresultrevenge"] = (u, q) => Ok(u, q, "levelup", false, "missionclear", false, "clear", false,
			"echo", Json.B(q, "echo"), "src_party", none);
		map["Qselectsupport"] = (u, q) => u.Pay(Json.Dic(q, "cost")) ? Ok(u, q, "cell", u.dun_cell_data ?? nothing, "src_party", PartyRows(u),
			"dst_party", none, "support_party", none) : Err(q, NOT_ENOUGH_CASH);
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
			if (cards.Count > 0) reward["card"] = UserState.CardRow(u.NewCard(Convert.ToInt32(cards[0])));
		}
		return Ok(u, q, "immediately", 1, "reward", reward, "echo", id);
	}

	// ---- dungeons ---------------------------------------------------------------------------------------

	Dictionary<string, object> Qdunlist(UserState u, Dictionary<string, object> q)
	{
		int world = Math.Max(1, Json.I(q, "world_id", 1));
		List<object> rows = new List<object>();
		int n = 0;
		foreach (string id in data.Ids("DUNGEON_DATA"))
		{
			if (data.Int("DUNGEON_DATA", id, GameData.DUNGEON_WORLD, 1) != world) continue;
			bool open = u.level >= data.Int("DUNGEON_DATA", id, GameData.DUNGEON_MIN_LEVEL, 1);
			rows.Add(Json.List(n++, 0, int.Parse(id), open ? 1 : 0, u.stories.Contains(-int.Parse(id)) ? 1 : 0, 0, 0, 0, 0, 0, 0, 0, 0,
				data.Int("DUNGEON_DATA", id, GameData.DUNGEON_LENGTH, 10), new Dictionary<string, object>(), 0, 0));
		}
		return R("Rdunlist", "crew_raid_gauge", 0, "dungeon", rows, "echo", Json.I(q, "echo"), "world_id", world,
			"area_leader", new Dictionary<string, object>(), "event_area", new Dictionary<string, object>(), "boost_item", new List<object>(),
			"relay_cost", new Dictionary<string, object>(), "root_of_darkness", 0, "root_of_darkness_relay", 0, "crack_reward", 0,
			"crack_retry", 0, "time_dungeon_flag", false, "time_dungeon_end_time", 0);
	}

	Dictionary<string, object> Qentdun(UserState u, Dictionary<string, object> q)
	{
		int id = Json.I(q, "dungeonid");
		if (data.Row("DUNGEON_DATA", id) == null) return Err(q, SERVER_ERROR);
		if (!u.Pay(Json.Dic(q, "cost"))) return Err(q, -1908);
		u.dun_id = id;
		u.dun_cell = 0;
		u.dun_length = Math.Max(1, data.Int("DUNGEON_DATA", id, GameData.DUNGEON_LENGTH, 10));
		u.dun_cell_data = null;
		return R("Rentdun", "echo", Json.Get(q, "echo") ?? Json.List(id, 0, 1, 1, 0), "wallet", u.Wallet(), "duntype", 0,
			"cellnum", 0, "cellmeter", 0, "missionid", 1);
	}

	// cells: looting of coins or exp (Def.LOOTING_TYPE coin 1, user_exp 2), paid by Qresultcell
	Dictionary<string, object> Qnextcell(UserState u, Dictionary<string, object> q)
	{
		if (u.dun_id == 0) return R("Rnextcell", "res", -1702);
		u.dun_cell++;
		bool coin = rnd.Next(2) == 0;
		Dictionary<string, object> reward = new Dictionary<string, object> { { coin ? "coin" : "exp", coin ? 50 + rnd.Next(100) : 10 + rnd.Next(20) } };
		u.dun_cell_data = new Dictionary<string, object> { { "type", "l" }, { "l_info", Json.List(coin ? 1 : 2) }, { "reward", reward } };
		return R("Rnextcell", "cellnum", u.dun_cell, "cellmeter", u.dun_cell * 10, "cell", u.dun_cell_data, "is_jackpot", 0);
	}

	Dictionary<string, object> Qresultcell(UserState u, Dictionary<string, object> q)
	{
		if (u.dun_id == 0 || u.dun_cell_data == null) return R("Rresultcell", "res", -1702);
		int level = u.level;
		u.AddAll(Json.Dic(u.dun_cell_data, "reward"));
		u.dun_cell_data = null;
		bool clear = u.dun_cell >= u.dun_length;
		bool first = clear && !u.stories.Contains(-u.dun_id);
		if (clear)
		{
			if (first) u.stories.Add(-u.dun_id);	// cleared dungeons are kept as negative ids
			u.Add("coin", 500);
			u.dun_id = 0;
		}
		return R("Rresultcell", "wallet", u.Wallet(), "missionclear", false, "clear", clear, "levelup", u.level > level,
			"boost_item", new List<object>(), "clear_point", new Dictionary<string, object> { { "coin", 500 } }, "first_clear", false,
			"src_party", new List<object>());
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
			"type", "l", "revengelist", new List<object>());
	}

	Dictionary<string, object> Qresultfromlose(UserState u, Dictionary<string, object> q)
	{
		u.dun_id = 0;
		return Ok(u, q);
	}

	// items: hpo, phpo, epo (energy), wppo, lpo ...
	Dictionary<string, object> Quseitem(UserState u, Dictionary<string, object> q)
	{
		Dictionary<string, object> cost = Json.Dic(q, "cost");
		if (cost.ContainsKey("epo")) u.Add("en", 10);
		return Ok(u, q, "cell", u.dun_cell_data ?? new Dictionary<string, object>(), "target", Json.I(q, "target"));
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

	Dictionary<string, object> QarenaParticipation(UserState u, Dictionary<string, object> q)
	{
		if (!u.Pay(Json.Dic(q, "cost"))) return Err(q, NOT_ENOUGH_CASH);
		return Ok(u, q, "resulttime", (int)UserState.Now + 15 * 60);
	}

	List<object> PartyRows(UserState u)
	{
		return u.parties[u.select_party].Select(x => u.Card(x)).Where(c => c != null).Select(c => (object)UserState.CardRow(c)).ToList();
	}

	// enemylist rows: uid, -, nickname, leader card, level, class, rating, -, -, battle seed, greeting, title, party, guild bonus, guild, profile
	Dictionary<string, object> QarenaDuel(UserState u, Dictionary<string, object> q)
	{
		List<object> enemies = new List<object>();
		foreach (object[] o in UserState.others)
		{
			List<object> party = Enumerable.Range(0, 3).Select(i => (object)UserState.CardRow(new UserState.CardRec { uid = i + 1,
				id = data.card_ids[(i + (int)o[3]) % data.card_ids.Count], ap = 50, dp = 50, hp = 500 })).ToList();
			int leader = data.card_ids[(int)o[3] % data.card_ids.Count];
			enemies.Add(Json.List(o[0], 0, o[1], leader, o[2], 1, 1000, 0, 0, rnd.Next(1000000), "Hi!", 0, party, new List<object>(), "", leader));
		}
		return Ok(u, q, "src_party", PartyRows(u), "enemylist", enemies);
	}

	// arena_result: [[enemy uid, 1 won / 0 lost], ...] as the client's battle came out
	Dictionary<string, object> QarenaResult(UserState u, Dictionary<string, object> q)
	{
		int wins = 0, count = 0;
		foreach (object r in Json.Lst(q, "arena_result"))
		{
			List<object> l = r as List<object>;
			if (l == null || l.Count < 2) continue;
			count++;
			if (Convert.ToInt32(l[1]) == 1) wins++;
		}
		u.arena_count++;
		u.arena_win += wins;
		u.arena_lose += count - wins;
		u.arena_point = Math.Max(0, u.arena_point + 20 * wins - 10 * (count - wins));
		u.Add("coin", 100 * wins);
		return Ok(u, q, "arenarank", 100, "arenaclass", 1, "reward", new Dictionary<string, object> { { "coin", 100 * wins } },
			"arep", u.arena_point, "en", 0, "fp", 0, "dailycount", u.arena_count);
	}

	// rank, uid, nickname, level, points, leader card
	List<object> Ranking(UserState u)
	{
		List<object> l = new List<object> { Json.List(1, u.uid, u.nickname, u.level, u.arena_point, data.card_ids[0]) };
		foreach (object[] o in UserState.others) l.Add(Json.List(l.Count + 1, o[0], o[1], o[2], 900 - 100 * l.Count, data.card_ids[(int)o[3] % data.card_ids.Count]));
		return l;
	}

	Dictionary<string, object> Qpvpresult(UserState u, Dictionary<string, object> q)
	{
		if (Json.I(q, "result") == 1) u.fm += 10;
		return Ok(u, q);
	}

	// ---- card work (skill swap, fusion, items) ----------------------------------------------------------

	int[] swap;	// base card uid, base skill slot, new skill

	Dictionary<string, object> QpreSkillswap(UserState u, Dictionary<string, object> q)
	{
		UserState.CardRec b = u.Card(Json.I(q, "basecardid")), o = u.Card(Json.I(q, "offercardid"));
		int bs = Json.I(q, "baseskill") - 1, os = Json.I(q, "offerskill");
		if (b == null || o == null || b == o || bs < 0 || bs > 2 || os < 0 || os > 2) return Err(q, BAD_CARD);
		if (!u.Pay(Json.Dic(q, "cost"))) return Err(q, NOT_ENOUGH_CASH);
		swap = new[] { b.uid, bs, o.skills[os] };
		u.RemoveCards(new[] { o.uid });
		return Ok(u, q, "card", UserState.CardRow(b), "skill", swap[2]);
	}

	Dictionary<string, object> Qskillswap(UserState u, Dictionary<string, object> q)
	{
		UserState.CardRec b = swap == null ? null : u.Card(swap[0]);
		if (b == null) return Err(q, SERVER_ERROR);
		b.skills[swap[1]] = swap[2];
		swap = null;
		return Ok(u, q, "card", UserState.CardRow(b));
	}

	List<int> fusion;

	Dictionary<string, object> Qprecardfusion(UserState u, Dictionary<string, object> q)
	{
		List<int> offers = Json.Ints(q, "offers");
		if (offers.Count == 0 || offers.Any(x => u.Card(x) == null)) return Err(q, BAD_CARD);
		if (!u.Pay(Json.Dic(q, "cost"))) return Err(q, NOT_ENOUGH_CASH);
		fusion = offers;
		return Ok(u, q, "result", Json.List(data.card_ids[data.card_ids.Count - 1]));
	}

	Dictionary<string, object> Qcardfusion(UserState u, Dictionary<string, object> q)
	{
		if (fusion == null) return Err(q, SERVER_ERROR);
		u.RemoveCards(fusion);
		UserState.CardRec c = u.NewCard(data.card_ids[data.card_ids.Count - 1]);
		List<object> offers = fusion.Cast<object>().ToList();
		fusion = null;
		return Ok(u, q, "result", UserState.CardRow(c), "offers", offers);
	}

	Dictionary<string, object> Qitemequip(UserState u, Dictionary<string, object> q)
	{
		UserState.CardRec b = u.Card(Json.I(q, "basecarduid"));
		if (b == null || u.Card(Json.I(q, "offercarduid")) == null) return Err(q, BAD_CARD);
		if (!u.Pay(Json.Dic(q, "cost"))) return Err(q, NOT_ENOUGH_CASH);
		u.RemoveCards(new[] { Json.I(q, "offercarduid") });
		return Ok(u, q, "card", UserState.CardRow(b));
	}

	Dictionary<string, object> Qitemcancel(UserState u, Dictionary<string, object> q)
	{
		if (!u.Pay(Json.Dic(q, "cost"))) return Err(q, NOT_ENOUGH_CASH);
		return Ok(u, q);
	}

	// ---- raids ------------------------------------------------------------------------------------------

	Dictionary<string, object> QresultraidBoss(UserState u, Dictionary<string, object> q)
	{
		if (Json.S(q, "bres") == "win") u.Add("coin", 500);
		return Ok(u, q, "echo", Json.B(q, "echo"), "levelup", false);
	}

	// ---- dark explore: one card away for a while, then rewards ------------------------------------------

	Dictionary<string, object> Qenterdarkexplore(UserState u, Dictionary<string, object> q)
	{
		UserState.CardRec c = u.Card(Json.I(q, "carduid"));
		if (c == null || c.status != 0 || u.dark_card != 0) return Err(q, BAD_CARD);
		if (!u.Pay(Json.Dic(q, "cost"))) return Err(q, NOT_ENOUGH_CASH);
		int minutes = Math.Max(1, Json.I(q, "exploretime", 60));
		u.dark_card = c.uid;
		u.dark_dun = Json.I(q, "dungeonid");
		u.dark_end = UserState.Now + (uint)minutes * 60;
		c.status = UserState.DARKEXPLORE;
		return Ok(u, q, "complete_time", u.dark_end, "explore_time", minutes, "cardid", c.id);
	}

	Dictionary<string, object> Qcanceldarkexplore(UserState u, Dictionary<string, object> q)
	{
		int card = u.dark_card;
		if (u.Card(card) != null) u.Card(card).status = 0;
		u.dark_card = 0;
		return Ok(u, q, "carduid", card);
	}

	// use_cash > 0 skips the wait
	Dictionary<string, object> Qlistdarkexplore(UserState u, Dictionary<string, object> q)
	{
		if (u.dark_card == 0) return Err(q, SERVER_ERROR);
		int cash = Json.I(q, "use_cash");
		if (UserState.Now < u.dark_end && (cash <= 0 || !u.Pay(new Dictionary<string, object> { { "cash", cash } }))) return Err(q, -905);
		return Ok(u, q, "rewardlist", Json.List(Json.List("coin", 500), Json.List("fp", 20), Json.List("exp", 50)));
	}

	Dictionary<string, object> Qcompletedarkexplore(UserState u, Dictionary<string, object> q)
	{
		int card = u.dark_card;
		if (card == 0) return Err(q, SERVER_ERROR);
		List<object[]> rewards = new List<object[]> { new object[] { "coin", 500 }, new object[] { "fp", 20 }, new object[] { "exp", 50 } };
		foreach (int i in Json.Ints(q, "indexlist"))
			if (i >= 0 && i < rewards.Count) u.Add((string)rewards[i][0], (int)rewards[i][1]);
		if (u.Card(card) != null) u.Card(card).status = 0;
		u.dark_card = 0;
		return Ok(u, q, "carduid", card);
	}

	// ---- guild: one guild of the player's own (the made-up players are its other members) ---------------

	Dictionary<string, object> Qcrewcreate(UserState u, Dictionary<string, object> q)
	{
		if (u.crew_uid != 0) return Err(q, SERVER_ERROR);
		if (!u.Pay(Json.Dic(q, "cost"))) return Err(q, NOT_ENOUGH_CASH);
		u.crew_uid = 1;
		u.crew_name = Json.S(q, "crewname") ?? "crew";
		u.crew_kind = Json.I(q, "kind");
		return Ok(u, q, "crewuid", u.crew_uid);
	}

	Dictionary<string, object> Qcrewjoin(UserState u, Dictionary<string, object> q)
	{
		if (u.crew_uid != 0) return Err(q, SERVER_ERROR);
		u.crew_uid = Math.Max(1, Json.I(q, "crewuid"));
		u.crew_name = "Crew " + u.crew_uid;
		return Ok(u, q, "crewuid", u.crew_uid);
	}

	List<object> CrewMembers(UserState u)
	{
		List<object> l = new List<object> { Json.List(int.Parse(u.uid), u.nickname, u.level, 1, data.card_ids[0], UserState.Now) };
		foreach (object[] o in UserState.others) l.Add(Json.List(int.Parse((string)o[0]), o[1], o[2], 3, data.card_ids[(int)o[3] % data.card_ids.Count], UserState.Now));
		return l;
	}

	Dictionary<string, object> Qcrewexplore(UserState u, Dictionary<string, object> q)
	{
		if (u.crew_uid == 0) return Err(q, -1727);
		return Ok(u, q, "crewuid", u.crew_uid, "crewname", u.crew_name, "kind", u.crew_kind, "greeting", u.crew_greeting, "level", 1,
			"userlist", CrewMembers(u), "crew_bonus", new List<object>(), "lastweek_count", 0, "c_wallet", CrewWallet());
	}

	Dictionary<string, object> Qcrewinfo(UserState u, Dictionary<string, object> q)
	{
		if (u.crew_uid == 0) return Err(q, -1727);
		return Ok(u, q, "switch", u.crew_switch, "echo", Json.B(q, "echo"), "crewpush_count", 0, "userlist", CrewMembers(u),
			"joinlist", new List<object>(), "c_wallet", CrewWallet());
	}

	static Dictionary<string, object> CrewWallet()
	{
		return new Dictionary<string, object> { { "coin", 0 }, { "up", 0 }, { "fm", 0 } };
	}

	Dictionary<string, object> Qcrewwithdraw(UserState u, Dictionary<string, object> q)
	{
		u.crew_uid = 0;
		u.crew_name = string.Empty;
		return Ok(u, q);
	}

	Dictionary<string, object> Qcrewgreeting(UserState u, Dictionary<string, object> q)
	{
		u.crew_greeting = Json.S(q, "value") ?? string.Empty;
		return Ok(u, q);
	}

	Dictionary<string, object> Qcrewswitch(UserState u, Dictionary<string, object> q)
	{
		u.crew_switch = Json.I(q, "value");
		return Ok(u, q, "value", u.crew_switch);
	}

	Dictionary<string, object> Qcrewrename(UserState u, Dictionary<string, object> q)
	{
		if (!u.Pay(Json.Dic(q, "cost"))) return Err(q, NOT_ENOUGH_CASH);
		u.crew_name = Json.S(q, "name") ?? u.crew_name;
		return Ok(u, q);
	}

	Dictionary<string, object> Qcrewrekind(UserState u, Dictionary<string, object> q)
	{
		if (!u.Pay(Json.Dic(q, "cost"))) return Err(q, NOT_ENOUGH_CASH);
		u.crew_kind = Json.I(q, "kind");
		return Ok(u, q);
	}

	Dictionary<string, object> Qcrewdonation(UserState u, Dictionary<string, object> q)
	{
		Dictionary<string, object> cost = new Dictionary<string, object> { { "up", Json.I(q, "up") }, { "coin", Json.I(q, "coin") } };
		if (!u.Pay(cost)) return Err(q, NOT_ENOUGH_CASH);
		return Ok(u, q, "c_wallet", cost);
	}

	// ---- the rest ---------------------------------------------------------------------------------------

	Dictionary<string, object> Qfriendheart(UserState u, Dictionary<string, object> q)
	{
		int n = Json.Lst(q, "useruid").Count;
		u.heart_count += n;
		u.Add("fp", 10 * n);
		return Ok(u, q, "heartcnt", u.heart_count, "fp", u.fp);
	}

	Dictionary<string, object> Qkakaofriendrating(UserState u, Dictionary<string, object> q)
	{
		return Ok(u, q, "heartcnt", u.heart_count, "invitecnt", 0, "totalinvitecnt", 0, "flag_heart", 0, "seasonovertime", UserState.Now + 86400,
			"ranker", new List<object>());
	}
}
