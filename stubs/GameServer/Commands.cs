// Stand-in for the game's server and patch server: the game commands (Q... -> R...): start-up, lobby, cards, gacha, shop, mail, friends.
using System;
using System.Collections.Generic;
using System.Linq;

public partial class Commands
{
	delegate Dictionary<string, object> Fn(UserState u, Dictionary<string, object> q);

	// "res" codes that the client's CheckError and handlers know
	const int SERVER_ERROR = -1903, NOT_ENOUGH_CASH = -903, GACHA_SHORT = -502, SHOP_BAD_PARAMETER = -2301, BAD_MAIL_ID = -602,
		ALREADY_FRIEND = -802, ALREADY_ATTENDED = -2801, BAD_CARD = -1303, GACHA_PRICE_CHANGED = -501,
		GACHA_UNAVAILABLE = -506, DAILY_GACHA_USED = -510;

	readonly GameServer srv;
	readonly GameData data;
	public static int? seed;	// --seed: the chances (cells, draws, rolls) drawn from this seed, the same each run
	readonly Random rnd = seed == null ? new Random() : new Random(seed.Value);
	readonly Dictionary<string, Fn> map = new Dictionary<string, Fn>();

	public Commands(GameServer srv)
	{
		this.srv = srv;
		data = srv.data;
		Fn[] fns = {
			Qmyinfo, Qmainexplore, Qcheckattendance, Qgacha, Qsellcard, QsellCardForPoint, Qsetparty, Qselectparty,
			Qbuyshopitempartyslot, Qcardlock, QmoveStorage, Quserselectpartyinfo, Qshoplist, Qbuyshopitem, Qbuyexpitem,
			Qbuyshopcash, Qdeletegift, Qmaillist, Qalldeletemail, Qwritemail, Qfriendmaillist, Qwritefriendmail,
			Qacceptfriend, Qrefusefriend, Qrefusefriendall, Qremovefriend, Qwho, Quserinfo, Qsetuserinfo, Qset_title,
			Qprofile_support, Qsetpush, Qsetpushoption, Qchatchannel, Qbuymaxfriendnum, Qwritefriendgiftmail,
			Qreceivefriendgiftmail, Qachievereward, Qalbumreward, Qjackpot, QcardCombine, QdevilUpgrade, Qrecontract,
			QoptionRecontract, Qbuyshopitemcardnum, QupgradeStorage,
		};
		foreach (Fn f in fns) map[f.Method.Name] = f;
		map["Qnavigation"] = Qnavigation;
		map["Qrollingnotice"] = (u, q) => R("Rrollingnotice", "public_notice", Json.List("Welcome to the local test server."),
			"rolling_notice", new List<object>());
		map["Qservertime"] = (u, q) => R("Rservertime", "server_time", UserState.Now, "timezone", 0);
		map["Qreturnenergy"] = (u, q) => R("Rreturnenergy");
		map["Qstorylist"] = (u, q) => R("Rstorylist", "storys", u.stories.Cast<object>().ToList(), "echo", Json.I(q, "echo", -1));
		map["Qgachacost"] = (u, q) => R("Rgachacost", "gachacost", GachaCost());
		map["Qsilvergacha"] = (u, q) => ShopGacha(u, q, "coin");
		map["Qcashgacha"] = (u, q) => ShopGacha(u, q, "cash");
		map["QscanStorage"] = (u, q) => Ok(u, q, "cardlist",
			u.cards.Where(c => c.status == UserState.STORAGE).Select(c => (object)UserState.CardRow(c)).ToList());
		map["QdevilUpgrade2"] = (u, q) => QdevilUpgrade(u, q);
		map["Qdevilwork"] = (u, q) => Ok(u, q, "rec_count", DailyCount(u));
		map["Qcashbalance"] = (u, q) => R("Rcashbalance", "balance", u.cash);
		map["Qenergy"] = (u, q) => Ok(u, q, "energy", Json.List(u.energy, u.energy_time));
		map["Qgiftlist"] = (u, q) => R("Rgiftlist", "giftlist", u.gifts.Select(m => (object)GiftRow(m)).ToList(),
			"fpgiftlist", new List<object>(), "kakaogiftlist", new List<object>());
		map["QfpGiftlist"] = (u, q) => R("RfpGiftlist", "maillist", new List<object>());
		map["Qreceivegift"] = (u, q) => Receive(u, q, Json.Ints(q, "mailuid"));
		map["QreceivegiftAll"] = (u, q) => Receive(u, q, u.gifts.Select(m => m.uid).ToList());
		map["Qfriendlist"] = (u, q) => R("Rfriendlist", "friends",
			u.friends.Select(Person).Where(o => o != null).Select(o => (object)FriendRow(o)).ToList());
		map["Qdeletepushid"] = (u, q) => Ok(u, q);
		map["Qwithdraw"] = (u, q) => Ok(u, q);
		map["Qminialbumlist"] = (u, q) => Ok(u, q, "albumlist", u.albums.Cast<object>().ToList());
		AddPlay();
		AddRaid();
		AddTrade();
	}

	public Dictionary<string, object> Run(UserState u, Dictionary<string, object> q)
	{
		string cmd = Json.S(q, "cmd") ?? string.Empty;
		Fn f;
		if (map.TryGetValue(cmd, out f)) return f(u, q);
		Console.WriteLine("unknown command " + cmd);
		return R(Reply(cmd), "res", SERVER_ERROR);
	}

	static string Reply(string cmd)
	{
		return "R" + (cmd.Length > 1 ? cmd.Substring(1) : cmd);
	}

	// {"cmd": cmd, "res": 0, key, value, ...}
	public static Dictionary<string, object> R(string cmd, params object[] kv)
	{
		Dictionary<string, object> d = new Dictionary<string, object> { { "cmd", cmd }, { "res", 0 } };
		for (int i = 0; i + 1 < kv.Length; i += 2) d[(string)kv[i]] = kv[i + 1];
		return d;
	}

	// success with the wallet and the request's echo
	Dictionary<string, object> Ok(UserState u, Dictionary<string, object> q, params object[] kv)
	{
		Dictionary<string, object> d = R(Reply(Json.S(q, "cmd")), "wallet", u.Wallet(), "echo", Json.Get(q, "echo") ?? 0);
		for (int i = 0; i + 1 < kv.Length; i += 2) d[(string)kv[i]] = kv[i + 1];
		return d;
	}

	Dictionary<string, object> Err(Dictionary<string, object> q, int res)
	{
		return R(Reply(Json.S(q, "cmd")), "res", res, "echo", Json.Get(q, "echo") ?? 0, "reward", new Dictionary<string, object>());
	}

	// ---- start-up ---------------------------------------------------------------------------------------

	Dictionary<string, object> Qmyinfo(UserState u, Dictionary<string, object> q)
	{
		int in_storage = u.cards.Count(c => c.status == UserState.STORAGE);
		List<object> info = new List<object>();
		// userinfo, in Rmyinfo's order
		info.AddRange(new object[] { u.nickname, u.greeting, u.energy_time, "1", u.regist_time, UserState.Now, u.level, u.exp,
			u.ec, u.sticker, u.ec, u.coin, u.cash, u.fp, u.friends.Count, u.energy,
			u.arena_win, u.arena_lose, 0, 0, 0, u.arena_point, 0, 0, 0, 0, 0, 0, 0, u.up, 0, 0, DailyGachaLeft(u), u.support_card });
		for (int i = 0; i < 9; i++) info.Add(0);
		info.AddRange(new object[] { u.profile_card, 0, 0, u.expc });
		List<object> members = new List<object>();
		foreach (List<int> p in u.parties) members.Add(p.Cast<object>().ToList());
		return R("Rmyinfo",
			"userinfo", info, "server_time", UserState.Now, "timezone", 0, "cardlist", u.CardRows(), "wallet", u.Wallet(),
			"maxcardnum", Json.List(50, 1, u.card_items.Count * CARD_ITEM_NUM), "item_cardnum", u.card_items.Cast<object>().ToList(), "raid_info", Json.List(0, 0, 0, 0),
			"jackpot_time", Json.List(12, 18, 21), "storage_info", Json.List(in_storage, Json.List(u.storage_upgrade, 50 + 10 * u.storage_upgrade)),
			"is_vip", 0, "maxfriendnum", MaxFriendNum(u), "item_friendnum", u.friend_items.Cast<object>().ToList(),
			"max_level", Math.Max(1, data.Ids("USER_EXP").Count), "title", u.title, "title_list", u.titles.Cast<object>().ToList(),
			"event", Event(), "event_notice", EventNotice(), "achieve", Achieve(u), "rnoticetime", 60,
			"members", members, "selectpartyslot", u.select_party, "partyslotlist", u.open_slots.Cast<object>().ToList(),
			"friendsuidlist", u.friends.Cast<object>().ToList(), "collections", u.collection.Cast<object>().ToList(),
			"albumlist", u.albums.Cast<object>().ToList(), "dailycount", DailyCount(u),
			"user_pushinfo", Json.List(u.push_start, u.push_end, u.push_switch, u.push_type, u.push_detail),
			"gachacost", GachaCost(), "storys", u.stories.Cast<object>().ToList(), "chatchannels", 3, "cardgift_count", 5);
	}

	Dictionary<string, object> Event()
	{
		// the event gachas: EVENT_RESOURCE's rows 1 and 2 (gacha ids, whose buttons EventManager names), one card a draw, for cash
		Dictionary<string, object> gacha = new Dictionary<string, object>(), type = new Dictionary<string, object>(),
			cost = new Dictionary<string, object>();
		foreach (int id in new[] { 1, 2 })
		{
			bool on = data.Row("EVENT_RESOURCE", id) != null;
			gacha["event" + id] = on ? id : 0;
			type["event" + id] = 0;
			cost["event" + id] = new Dictionary<string, object> { { "cash", GachaCost()["premium_solo"] } };
		}
		return new Dictionary<string, object> { { "main", -1 }, { "event_banner_id", 0 }, { "daily_card_exp", 0 }, { "main_event_type", 0 },
			{ "daily_devilpoint", -1 }, { "gacha", gacha }, { "event_gacha_type", type }, { "event_gacha_cost", cost } };
	}

	// one value per event type (EventManager reads them by index): -1, no event running
	static List<object> EventNotice()
	{
		return Enumerable.Repeat((object)(-1), 11).ToList();	// ScDevilWork reads index 10 (option recontract)
	}

	// achievements not yet rewarded with their progress: [[id, [count per condition]]]
	Dictionary<string, object> Achieve(UserState u)
	{
		List<object> doings = data.Ids("ACHIEVEMENT_LIST").Select(int.Parse).Where(id => !u.achieve_done.Contains(id))
			.Select(id => (object)Json.List(id, AchieveProgress(u, id))).ToList();
		return new Dictionary<string, object> { { "doings", doings }, { "dones", u.achieve_done.Cast<object>().ToList() } };
	}

	// ACHIEVEMENT_LIST: type, clear_type, value, value_count, normal_reward, card_reward, card_cnt, boost_reward, title_reward;
	// the server counts dungeon clears (0), normal summons (11) and the start (13)
	List<object> AchieveProgress(UserState u, int id)
	{
		int type = data.Int("ACHIEVEMENT_LIST", id, 1);
		List<object> values = (List<object>)data.Cell("ACHIEVEMENT_LIST", id, 2), counts = (List<object>)data.Cell("ACHIEVEMENT_LIST", id, 3);
		List<object> p = new List<object>();
		for (int i = 0; i < counts.Count; i++)
		{
			int n = 0;
			if (type == 0) u.dun_clears.TryGetValue(Convert.ToInt32(values[i]), out n);
			else if (type == 11) n = u.normal_gachas;
			else if (type == 13) n = 1;
			p.Add(Math.Min(n, Convert.ToInt32(counts[i])));
		}
		return p;
	}

	// option recontracts left today {"1": by option points, "2": by cash}, five of each a day
	static Dictionary<string, object> DailyCount(UserState u)
	{
		if (u.count_day != UserState.Now / 86400)
		{
			u.count_day = (int)(UserState.Now / 86400);
			u.opt_counts[0] = u.opt_counts[1] = 5;
		}
		return new Dictionary<string, object> { { "1", u.opt_counts[0] }, { "2", u.opt_counts[1] } };
	}

	static Dictionary<string, object> GachaCost()
	{
		return new Dictionary<string, object> { { "premium_solo", 30 }, { "premium_daily_gacha", 20 },
			{ "premium_group", Json.List(270, 250, 230) },
			{ "fp", 100 }, { "coin", 1000 }, { "cash", 30 } };
	}

	Dictionary<string, object> Qmainexplore(UserState u, Dictionary<string, object> q)
	{
		List<object> flags = new List<object>();
		for (int i = 0; i < 41; i++) flags.Add(1);
		int rewards = u.gifts.Count, mails = u.letters.Count;
		return R("Rmainexplore", "mailcount", Json.List(rewards, mails, u.friend_requests.Count, 0, 0, 0, 0), "tradecount", 0,
			"raidbosscount", RaidBossCount(u), "jackpot", Jackpot(u) >= JACKPOT_FULL ? 1 : 0, "crew_division", 0,
			"root_of_darkness", u.darkness_record, "server_time", UserState.Now,
			"globalraid", GlobalBoss().status, "grb_season_id", 1, "control_flag", flags, "boost_item", Boosts(u), "crewuid", u.crew_uid,
			"crewname", u.crew_name, "crb_status", u.crew_uid == 0 ? 0 : 1, "event", Event(), "event_notice", EventNotice(),
			"crew_bonus", BonusRows(u), "disuse_crew_bonus", DisusedBonus(u));
	}

	// the navigator's Def.NAVIGATOR_TYPE flags of what waits for the player (the client adds the others itself): friend requests
	// (INVITE_MAIL 5), letters in the mail box (NEW_MAIL 6), the arena open and no duel running or its result ready (GO_ARENA 8),
	// the guild PvP rank rewards not received (PVP_PRIVATE_RANK_REWARD 19, PVP_CREW_RANK_REWARD 20)
	Dictionary<string, object> Qnavigation(UserState u, Dictionary<string, object> q)
	{
		List<object> flags = new List<object>();
		if (u.friend_requests.Count > 0) flags.Add(5);
		if (u.letters.Any(m => m.type != 6 && m.type != 7)) flags.Add(6);
		if (u.level >= 10 && UserState.Now >= ArenaUntil(u)) flags.Add(8);
		Dictionary<string, object> pvp = MyCrew(u) == null ? new Dictionary<string, object>() : PvpRewardInfo(u, q);
		if (Json.I(pvp, "rank_reward_id") != 0) flags.Add(19);
		if (Json.I(pvp, "crew_reward_id") != 0) flags.Add(20);
		return R("Rnavigation", "flag", flags);
	}

	Dictionary<string, object> Qcheckattendance(UserState u, Dictionary<string, object> q)
	{
		int today = (int)(UserState.Now / 86400);
		if (u.last_attendance_day == today) return R("Rcheckattendance", "res", ALREADY_ATTENDED);
		u.last_attendance_day = today;
		u.attendance++;
		// the day's reward of DAILY_REWARD (month * 100 + day): a card or items
		List<object> reward = data.Row("DAILY_REWARD", DateTimeOffset.FromUnixTimeSeconds(UserState.Now).Month * 100 + u.attendance);
		if (reward != null && reward[0] is Dictionary<string, object>) u.NewCard(Convert.ToInt32(Json.Lst(reward[0], "card")[1]));
		else if (reward != null && reward[1] is Dictionary<string, object>)
			foreach (KeyValuePair<string, object> kv in (Dictionary<string, object>)reward[1]) u.Add(kv.Key, Convert.ToInt32(kv.Value));
		return R("Rcheckattendance", "attendance", u.attendance, "firstdarkness", 0, "sticker", u.sticker, "dailycount", DailyCount(u),
			"first_daily_gacha", DailyGachaLeft(u), "cardgift_count", 5, "crew_division", 0, "achieve", Achieve(u));
	}

	// ---- gacha ------------------------------------------------------------------------------------------

	List<object> DrawCards(UserState u, int n)
	{
		List<object> rows = new List<object>();
		for (int i = 0; i < n; i++) rows.Add(UserState.CardRow(u.NewCard(data.card_ids[rnd.Next(data.card_ids.Count)])));
		return rows;
	}

	Dictionary<string, object> Qgacha(UserState u, Dictionary<string, object> q)
	{
		int cnt = Json.I(q, "cnt", 1);
		string id = Json.S(q, "gachaid");
		bool evt = id != null && id.StartsWith("event_gacha") && Json.I(Json.Dic(Event(), "gacha"), "event" + id.Substring(11)) > 0;
		if (id != "fp" && id != "premium" && id != "premium_daily_gacha" && !evt) return R("Rgacha", "res", GACHA_UNAVAILABLE);
		Dictionary<string, object> price = GachaPrice(id, Json.Dic(q, "cost"), cnt);
		if (price == null) return R("Rgacha", "res", GACHA_PRICE_CHANGED);
		if (id == "premium_daily_gacha" && DailyGachaLeft(u) == 0) return R("Rgacha", "res", DAILY_GACHA_USED);
		if (!u.Pay(price)) return R("Rgacha", "res", GACHA_SHORT);
		if (id == "premium_daily_gacha") u.daily_gacha_day = (int)(UserState.Now / 86400);
		u.jackpot = Math.Min(JACKPOT_FULL, Jackpot(u) + (id == "fp" ? 250 : 2500) * cnt);
		u.mileage += cnt;
		if (Json.S(q, "gachaid") == "fp") u.normal_gachas += cnt;
		return R("Rgacha", "reward", new Dictionary<string, object> { { "card", DrawCards(u, cnt) } }, "gachaid", Json.S(q, "gachaid"),
			"wallet", u.Wallet(), "mileage", u.mileage);
	}

	// 1 while today's daily draw is not taken (Rmyinfo's comeback_confirm_num, Rcheckattendance's first_daily_gacha)
	static int DailyGachaLeft(UserState u)
	{
		return u.daily_gacha_day == (int)(UserState.Now / 86400) ? 0 : 1;
	}

	// the draw's price by the server's own table (fp per draw; premium: one, or a group of 8/11 at any combo step; daily; event: one);
	// null: not its price
	static Dictionary<string, object> GachaPrice(string id, Dictionary<string, object> cost, int cnt)
	{
		Dictionary<string, object> table = GachaCost();
		string key = cost.Count == 1 ? cost.Keys.First() : null;
		int offered = key == null ? -1 : Convert.ToInt32(cost[key]);
		bool ok;
		if (id == "fp")
		{
			ok = key == "fp" && offered == (int)table["fp"] && (cnt == 1 || cnt == 10);
			offered *= cnt;
		}
		else if (id == "premium")
			ok = key == "cash" && (cnt == 1 ? offered == (int)table["premium_solo"]
				: (cnt == 8 || cnt == 11) && ((List<object>)table["premium_group"]).Contains(offered));
		else
			ok = key == "cash" && cnt == 1 && offered == (int)table[id == "premium_daily_gacha" ? id : "premium_solo"];
		return ok ? new Dictionary<string, object> { { key, offered } } : null;
	}

	// "sg1"/"sg8", "cg1"/"cg8": items for coin or cash at ScShop's prices (COIN_COST 4/10, CASH_COST 119/75), drawn from the prize
	// table the shop shows (COIN_GETITEM_LIST / CASH_GETITEM_LIST: item, count); reward: one {item: count} a draw
	Dictionary<string, object> ShopGacha(UserState u, Dictionary<string, object> q, string money)
	{
		string id = Json.S(q, "gachaid") ?? "1";
		int n = id.EndsWith("8") ? 8 : 1;
		int price = money == "coin" ? data.Int("COIN_COST", n == 8 ? 10 : 4, 0) : data.Int("CASH_COST", n == 8 ? 75 : 119, 0);
		Dictionary<string, object> cost = Json.Dic(q, "cost");
		if (cost == null || Json.I(cost, money, -1) != price) return Err(q, GACHA_PRICE_CHANGED);
		if (!u.Pay(cost)) return R(Reply(Json.S(q, "cmd")), "res", GACHA_SHORT);
		string table = money == "coin" ? "COIN_GETITEM_LIST" : "CASH_GETITEM_LIST";
		List<string> prizes = data.Ids(table);
		List<object> got = new List<object>();
		for (int i = 0; i < n; i++)
		{
			string prize = prizes[rnd.Next(prizes.Count)];
			string item = (string)data.Cell(table, prize, 0);
			int count = data.Int(table, prize, 1, 1);
			u.Add(item, count);
			got.Add(new Dictionary<string, object> { { item, count } });
		}
		return Ok(u, q, "gachaid", id, "reward", got);
	}

	// ---- cards, party, storage --------------------------------------------------------------------------

	Dictionary<string, object> Qsellcard(UserState u, Dictionary<string, object> q)
	{
		List<int> uids = Json.Ints(q, "carduid");
		if (uids.Any(x => u.Card(x) == null || u.Card(x).status == UserState.IN_PARTY)) return Err(q, BAD_CARD);
		foreach (int x in uids) u.coin += u.SellPrice(u.Card(x));
		u.RemoveCards(uids);
		return Ok(u, q);
	}

	Dictionary<string, object> QsellCardForPoint(UserState u, Dictionary<string, object> q)
	{
		List<int> uids = Json.Ints(q, "carduid");
		if (uids.Any(x => u.Card(x) == null || u.Card(x).status == UserState.IN_PARTY)) return Err(q, BAD_CARD);
		// Fomula.GetCardUpgradeExchangePoint/Cost: EXCEPTION_POINT {need_coin, reward_point} by card id, else
		// UPGRADE_EXCHANGE_POINT {cost, get_point} by (rank - 1) * 4 + rarity + 1
		int up = 0, coin = 0;
		foreach (int x in uids)
		{
			int id = u.Card(x).id;
			bool ex = data.Row("EXCEPTION_POINT", id) != null;
			int row = ex ? id : (data.Int("CARD_BIRTH", id, GameData.CARD_RANK, 1) - 1) * 4 + data.Int("CARD_BIRTH", id, GameData.CARD_RARITY) + 1;
			coin += data.Int(ex ? "EXCEPTION_POINT" : "UPGRADE_EXCHANGE_POINT", row, 0);
			up += data.Int(ex ? "EXCEPTION_POINT" : "UPGRADE_EXCHANGE_POINT", row, 1);
		}
		if (!u.Pay(new Dictionary<string, object> { { "coin", coin } })) return Err(q, NOT_ENOUGH_CASH);
		u.up += up;
		u.RemoveCards(uids);
		return Ok(u, q, "reward", new Dictionary<string, object> { { "up", up } });
	}

	Dictionary<string, object> Qsetparty(UserState u, Dictionary<string, object> q)
	{
		int slot = Json.I(q, "partyslot");
		List<int> members = Json.Ints(q, "members");
		if (slot < 0 || slot >= u.parties.Length || members.Any(x => x != 0 && u.Card(x) == null)) return Err(q, BAD_CARD);
		while (members.Count < 6) members.Add(0);
		u.parties[slot] = members.Take(6).ToList();
		u.party_rank = Json.S(q, "partyrank") ?? u.party_rank;
		foreach (UserState.CardRec c in u.cards)
		{
			bool in_party = u.parties.Any(p => p.Contains(c.uid));
			if (in_party) c.status = UserState.IN_PARTY;
			else if (c.status == UserState.IN_PARTY) c.status = 0;
		}
		return Ok(u, q, "members", u.parties[slot].Cast<object>().ToList(), "partyslot", slot, "leader", Json.I(q, "leader"));
	}

	Dictionary<string, object> Qselectparty(UserState u, Dictionary<string, object> q)
	{
		int slot = Json.I(q, "partyslot");
		if (!u.open_slots.Contains(slot)) return Err(q, SERVER_ERROR);
		u.select_party = slot;
		return Ok(u, q, "partyslot", slot, "echo", Json.B(q, "echo"));
	}

	Dictionary<string, object> Qbuyshopitempartyslot(UserState u, Dictionary<string, object> q)
	{
		int slot = Json.I(q, "itemid");
		if (slot < 0 || slot >= u.parties.Length) return Err(q, SHOP_BAD_PARAMETER);
		if (!u.Pay(Json.Dic(q, "cost"))) return Err(q, NOT_ENOUGH_CASH);
		if (!u.open_slots.Contains(slot)) u.open_slots.Add(slot);
		return Ok(u, q, "itemid", slot);
	}

	Dictionary<string, object> Qcardlock(UserState u, Dictionary<string, object> q)
	{
		int islock = Json.I(q, "islock");
		List<int> cards = Json.Ints(q, "cards");
		foreach (int x in cards)
		{
			UserState.CardRec c = u.Card(x);
			if (c != null) c.detail = islock != 0 ? c.detail | UserState.LOCK : c.detail & ~UserState.LOCK;
		}
		return Ok(u, q, "islock", islock, "cards", cards.Cast<object>().ToList());
	}

	// fromto 0: to the storage, 1: back
	Dictionary<string, object> QmoveStorage(UserState u, Dictionary<string, object> q)
	{
		int fromto = Json.I(q, "fromto");
		foreach (int x in Json.Ints(q, "carduids"))
		{
			UserState.CardRec c = u.Card(x);
			if (c != null && c.status != UserState.IN_PARTY) c.status = fromto == 0 ? UserState.STORAGE : 0;
		}
		return Ok(u, q, "echo", fromto);
	}

	Dictionary<string, object> Quserselectpartyinfo(UserState u, Dictionary<string, object> q)
	{
		int index = Json.I(q, "cardindex") - 1;
		string who = Json.S(q, "useruid");
		UserState.CardRec c;
		if (who == u.uid)
			c = u.Card(u.parties[u.select_party].ElementAtOrDefault(index)) ?? u.cards[0];
		else
			c = new UserState.CardRec { uid = 0, id = data.card_ids[Math.Max(0, index) % data.card_ids.Count], ap = 100, dp = 100, hp = 1000 };
		return Ok(u, q, "cardlist", UserState.CardRow(c));
	}

	const int CARD_ITEM_NUM = 5;	// cards one LIMIT_ITEM step adds

	// the request's cost when it is the cash price of step next of a LIMIT_*_ITEM table (its CASH_COST id in column col), else null
	Dictionary<string, object> LimitPrice(Dictionary<string, object> q, string table, int col, int next)
	{
		int price = data.Int("CASH_COST", data.Int(table, next, col), 0, -1);
		Dictionary<string, object> cost = Json.Dic(q, "cost");
		return price >= 0 && cost != null && cost.Count == 1 && Json.I(cost, "cash", -1) == price ? cost : null;
	}

	Dictionary<string, object> Qbuyshopitemcardnum(UserState u, Dictionary<string, object> q)
	{
		Dictionary<string, object> cost = LimitPrice(q, "LIMIT_ITEM", 0, u.card_items.Count + 1);
		if (cost == null || Json.I(q, "itemid") != u.card_items.Count + 1) return Err(q, SHOP_BAD_PARAMETER);
		if (!u.Pay(cost)) return Err(q, NOT_ENOUGH_CASH);
		u.card_items.Add(u.card_items.Count + 1);
		return Ok(u, q, "itemid", u.card_items.Count, "extra_cardnum", Json.List(50, 1, u.card_items.Count * CARD_ITEM_NUM));
	}

	Dictionary<string, object> QupgradeStorage(UserState u, Dictionary<string, object> q)
	{
		Dictionary<string, object> cost = LimitPrice(q, "LIMIT_STORAGE_ITEM", 0, u.storage_upgrade + 1);
		if (cost == null) return Err(q, SHOP_BAD_PARAMETER);
		if (!u.Pay(cost)) return Err(q, NOT_ENOUGH_CASH);
		u.storage_upgrade++;
		return Ok(u, q, "upgrade", Json.List(u.storage_upgrade, 50 + 10 * u.storage_upgrade));
	}

	// merge: the offered cards' exp goes into the base card, which levels up on CARD_EXP (Fomula's merge price and exp, Card.ApplyExp)
	Dictionary<string, object> QcardCombine(UserState u, Dictionary<string, object> q)
	{
		UserState.CardRec b = u.Card(Json.I(q, "basecardid"));
		List<int> offers = Json.Ints(q, "offercards");
		if (b == null || offers.Count == 0 || offers.Contains(b.uid) || offers.Any(x => u.Card(x) == null || u.Card(x).status == UserState.IN_PARTY))
			return Err(q, BAD_CARD);
		int price = offers.Sum(x => data.Int("COIN_COST", 1, 0) + u.Card(x).exp / 2);
		if (!u.Pay(new Dictionary<string, object> { { "coin", price } })) return Err(q, NOT_ENOUGH_CASH);
		int rank = Math.Max(1, Math.Min(7, data.Int("CARD_BIRTH", b.id, GameData.CARD_RANK, 1)));
		int level = CardLevel(rank, b.exp);
		foreach (int x in offers) b.exp += MergeExp(u.Card(x));
		int up = CardLevel(rank, b.exp) - level;
		b.ap += rank * 10 * up;
		b.hp += rank * 10 * up;
		u.RemoveCards(offers);
		return Ok(u, q, "basecard", UserState.CardRow(b), "partyrank", u.party_rank, "offercarduids", offers.Cast<object>().ToList());
	}

	int MergeExp(UserState.CardRec c)
	{
		int ex = data.Int("EXCEPTION_EXP", c.id, 0, -1);
		if (ex >= 0) return ex;
		float[] merge_rank = { -99f, 0.6f, 1f, 1.5f, 3f, 5f, 6f, 7f };
		float[] rarity = { 1f, 1.1f, 1.2f, 1.5f };
		float f = merge_rank[Math.Max(1, Math.Min(7, data.Int("CARD_BIRTH", c.id, GameData.CARD_RANK, 1)))];
		float s = rarity[Math.Max(0, Math.Min(3, data.Int("CARD_BIRTH", c.id, GameData.CARD_RARITY)))];
		return (int)(100f * f * f + 100f * f * f * (s * 1.5 - 1.0) + c.exp * 0.6);
	}

	// the highest CARD_EXP level whose exp (the rank's column) the card has reached
	int CardLevel(int rank, int exp)
	{
		int level = 1;
		foreach (string id in data.Ids("CARD_EXP"))
		{
			int lv = int.Parse(id);
			if (lv > level && exp >= data.Int("CARD_EXP", lv, rank - 1, int.MaxValue)) level = lv;
		}
		return level;
	}

	// upgrade: the CARD_UPGRADE row of the base card (by rank, rarity and kind, as CardUpgradeManager finds it) names the points,
	// the coins and the material cards; the base card gives way to a new card, the first of the next rank, with its exp and level-ups
	Dictionary<string, object> QdevilUpgrade(UserState u, Dictionary<string, object> q)
	{
		UserState.CardRec b = u.Card(Json.I(q, "basecarduids"));
		List<int> offers = Json.Ints(q, "offercardinfo");
		int row = b == null ? 0 : UpgradeRow(b.id);
		int next = data.card_ids.FirstOrDefault(id => b != null && Rank(id) == Rank(b.id) + 1);
		if (row == 0 || next == 0 || offers.Contains(b.uid) || offers.Count != data.Int("CARD_UPGRADE", row, 3)
			|| offers.Any(x => u.Card(x) == null || u.Card(x).id != data.Int("CARD_UPGRADE", row, 2) || u.Card(x).status == UserState.IN_PARTY))
			return R("RdevilUpgrade", "res", BAD_CARD);
		if (!u.Pay(new Dictionary<string, object> { { "coin", data.Int("CARD_UPGRADE", row, 1) }, { "up", data.Int("CARD_UPGRADE", row, 0) } }))
			return R("RdevilUpgrade", "res", NOT_ENOUGH_CASH);
		UserState.CardRec c = u.NewCard(next);
		c.exp = b.exp;
		c.ap += b.ap - data.Int("CARD_BIRTH", b.id, GameData.CARD_AP_MIN);
		c.dp += b.dp - data.Int("CARD_BIRTH", b.id, GameData.CARD_DP_MIN);
		c.hp += b.hp - data.Int("CARD_BIRTH", b.id, GameData.CARD_HP_MIN);
		u.RemoveCards(offers.Concat(new[] { b.uid }));
		return R("RdevilUpgrade", "wallet", u.Wallet(), "reward", new Dictionary<string, object> { { "card", UserState.CardRow(c) } },
			"offercarduids", offers.Cast<object>().ToList());
	}

	int Rank(int id)
	{
		return data.Int("CARD_BIRTH", id, GameData.CARD_RANK, 1);
	}

	// CardUpgradeManager.CalUpgradeTableIndex; 0: no upgrade
	int UpgradeRow(int id)
	{
		int rarity = data.Int("CARD_BIRTH", id, GameData.CARD_RARITY);
		if ((Rank(id) == 6 || Rank(id) == 7) && rarity == 2) return 0;
		int row = (Rank(id) - 1) * 9 + rarity * 3 + data.Int("CARD_BIRTH", id, GameData.CARD_KIND) + 1;
		return data.Row("CARD_UPGRADE", row) == null ? 0 : row;
	}

	// members of the expert range: level 15 with the tutorial requests of levels 5, 10 and 15 done, upgrade points, coins, and
	// spare cards out of the party: six materials of the first upgrade row, the first fusion's cards at their levels, and two cards
	// to upgrade
	public void MakeExpert(UserState u)
	{
		u.Add("exp", data.Int("USER_EXP", 15, 0));
		u.stories.AddRange(new[] { 10001, 10002, 10003 });
		u.up += 1000;
		u.coin += 20000;
		for (int i = 0; i < 6; i++) u.NewCard(data.Int("CARD_UPGRADE", 1, 2));
		string f = data.Ids("CARD_FUSION").FirstOrDefault();
		for (int i = 1; f != null && i <= 3; i++)
		{
			List<object> need = (List<object>)data.Cell("CARD_FUSION", f, i);
			UserState.CardRec c = u.NewCard(Convert.ToInt32(need[0]));
			c.exp = data.Int("CARD_EXP", need[1], Rank(c.id) - 1);
			c.ap += Rank(c.id) * 10 * (Convert.ToInt32(need[1]) - 1);
			c.hp += Rank(c.id) * 10 * (Convert.ToInt32(need[1]) - 1);
		}
		u.NewCard(data.card_ids[0]);
		u.NewCard(data.card_ids[0]);
	}

	Dictionary<string, object> Qrecontract(UserState u, Dictionary<string, object> q)
	{
		UserState.CardRec b = u.Card(Json.I(q, "basecardid"));
		if (b == null) return Err(q, BAD_CARD);
		if (!u.Pay(Json.Dic(q, "cost"))) return Err(q, NOT_ENOUGH_CASH);
		// power recontract: the birth stats are drawn again in CARD_BIRTH's ranges (level-ups kept); the power grades the draw, S at the top
		int rank = Math.Max(1, Math.Min(7, data.Int("CARD_BIRTH", b.id, GameData.CARD_RANK, 1)));
		int grown = rank * 10 * (CardLevel(rank, b.exp) - 1);
		float share = 0;
		int[] drawn = new int[3];
		for (int i = 0; i < 3; i++)
		{
			int min = data.Int("CARD_BIRTH", b.id, GameData.CARD_AP_MIN + 2 * i, 100), max = Math.Max(min, data.Int("CARD_BIRTH", b.id, GameData.CARD_AP_MIN + 2 * i + 1, min));
			drawn[i] = rnd.Next(min, max + 1);
			share += (max == min ? 1f : (float)(drawn[i] - min) / (max - min)) / 3f;
		}
		b.ap = drawn[0] + grown;
		b.dp = drawn[1];
		b.hp = drawn[2] + grown;
		b.power = Math.Min(4, (int)((1f - share) * 5f));
		return Ok(u, q, "card", Json.List(b.uid, b.ap, b.dp, b.hp, b.power), "partyrank", u.party_rank, "echo", Json.S(q, "echo") ?? string.Empty);
	}

	Dictionary<string, object> QoptionRecontract(UserState u, Dictionary<string, object> q)
	{
		UserState.CardRec b = u.Card(Json.I(q, "basecardid"));
		int type = Json.I(q, "type");
		if (b == null || type < 1 || type > 2) return Err(q, BAD_CARD);
		if (Convert.ToInt32(DailyCount(u)[type.ToString()]) <= 0) return Err(q, SERVER_ERROR);
		// the price (GuiRecontract's): option points by OPTION_POINT_COST 1, or cash by CASH_COST 47
		Dictionary<string, object> price = type == 1 ? new Dictionary<string, object> { { "orp", data.Int("OPTION_POINT_COST", 1, 0) } }
			: new Dictionary<string, object> { { "cash", data.Int("CASH_COST", 47, 0) } };
		if (!u.Pay(price)) return Err(q, NOT_ENOUGH_CASH);
		u.opt_counts[type - 1]--;
		List<string> opts = data.Ids("CARD_OPTION");
		for (int i = 0; i < 4 && opts.Count > 0; i++) b.opts[i] = rnd.Next(2) == 0 ? 0 : int.Parse(opts[rnd.Next(opts.Count)]);
		// RoptionRecontract's card: uid, ap, dp, hp, options
		return Ok(u, q, "card", Json.List(b.uid, b.ap, b.dp, b.hp, b.opts[0], b.opts[1], b.opts[2], b.opts[3]), "partyrank", u.party_rank,
			"count", DailyCount(u), "echo", Json.S(q, "echo") ?? string.Empty);
	}

	// ---- shop -------------------------------------------------------------------------------------------

	static readonly object[][] shop_items = {	// id, wallet key, count, cash price
		new object[] { 1, "hpo", 1, 10 }, new object[] { 2, "phpo", 1, 20 }, new object[] { 3, "epo", 1, 15 }, new object[] { 4, "en", 10, 10 } };

	// the boost items of the game data (BOOST_ITEM "ebst_.." / "cbst_.." / "bbst_..": rate %) after the other items
	const int BOOST_MINUTES = 60, BOOST_PRICE = 30;
	static readonly string[] boost_types = { "ebst", "cbst", "bbst" };	// Def.BOOST_ITEM_TYPE 1, 2, 3

	List<object[]> ShopItems()
	{
		List<object[]> l = shop_items.ToList();
		foreach (string key in data.Ids("BOOST_ITEM").Where(k => boost_types.Contains(k.Split('_')[0])))
			l.Add(new object[] { l.Count + 1, key, BOOST_MINUTES, BOOST_PRICE });
		return l;
	}

	// the boosts still running
	static List<object> Boosts(UserState u)
	{
		u.boosts.RemoveAll(b => Convert.ToUInt32(b[2]) <= UserState.Now);
		return u.boosts.Cast<object>().ToList();
	}

	Dictionary<string, object> Qshoplist(UserState u, Dictionary<string, object> q)
	{
		// ItmShop's row: id, type, amount, cash, package; ItmExpShop's: id, type, amount, exp coins, package, buy limit, increase %
		List<object> items = ShopItems().Select(i => (object)Json.List(i[0], i[1], i[2], i[3], 0)).ToList();
		List<object> exp = exp_items.Select(i => (object)Json.List(i[0], i[1], i[2], i[3], 0, EXP_ITEM_LIMIT - Bought(u, "exp " + i[0]), 0)).ToList();
		return Ok(u, q, "shopitems", items, "expitems", exp);
	}

	// a boost bought runs for its minutes (longer when the same kind runs already); Rbuyshopitem reads a "boost_item" that is not null
	Dictionary<string, object> Qbuyshopitem(UserState u, Dictionary<string, object> q)
	{
		object[] item = ShopItems().FirstOrDefault(i => (int)i[0] == Json.I(q, "shopitemid"));
		if (item == null) return Err(q, SHOP_BAD_PARAMETER);
		if (!u.Pay(new Dictionary<string, object> { { "cash", item[3] } })) return Err(q, NOT_ENOUGH_CASH);
		string key = (string)item[1];
		int type = Array.IndexOf(boost_types, key.Split('_')[0]) + 1;
		if (type == 0) u.Add(key, (int)item[2]);
		else
		{
			List<object> run = Boosts(u).Cast<List<object>>().FirstOrDefault(b => (int)b[0] == type);
			uint from = run == null ? UserState.Now : Convert.ToUInt32(run[2]);
			u.boosts.Remove(run);
			u.boosts.Add(Json.List(type, data.Int("BOOST_ITEM", key, 0), from + (uint)(int)item[2] * 60));
		}
		return Ok(u, q, "today_energy_potion", 0, "reward", new Dictionary<string, object> { { key, item[2] } },
			"boost_item", type > 0 ? Boosts(u) : null);
	}

	static readonly object[][] exp_items = {	// id, wallet key, count, exp coin price
		new object[] { 1, "hpo", 1, 100 }, new object[] { 2, "epo", 1, 150 } };
	const int EXP_ITEM_LIMIT = 10;

	static int Bought(UserState u, string item)
	{
		int n;
		u.bought.TryGetValue(item, out n);
		return n;
	}

	Dictionary<string, object> Qbuyexpitem(UserState u, Dictionary<string, object> q)
	{
		object[] item = exp_items.FirstOrDefault(i => (int)i[0] == Json.I(q, "shopitemid"));
		if (item == null || Bought(u, "exp " + item[0]) >= EXP_ITEM_LIMIT) return Err(q, SHOP_BAD_PARAMETER);
		if (!u.Pay(new Dictionary<string, object> { { "expc", item[3] } })) return Err(q, NOT_ENOUGH_CASH);
		u.Add((string)item[1], (int)item[2]);
		u.bought["exp " + item[0]] = Bought(u, "exp " + item[0]) + 1;
		return Ok(u, q, "newlimit", EXP_ITEM_LIMIT - Bought(u, "exp " + item[0]), "newcost", item[3], "newratio", 0, "today_energy_potion", 0,
			"reward", new Dictionary<string, object> { { (string)item[1], item[2] } }, "boost_item", null);
	}

	// real-money purchase: only an order that the SDK stand-in marked paid ("paid-...") is accepted, once
	readonly HashSet<string> used_orders = new HashSet<string>();

	Dictionary<string, object> Qbuyshopcash(UserState u, Dictionary<string, object> q)
	{
		string order = Json.S(q, "orderID") ?? string.Empty;
		int gold = data.Int("CASH_CHARGE", Json.I(q, "ItemID"), GameData.CASH_CHARGE_GOLD, 0);
		if (!order.StartsWith("paid-") || used_orders.Contains(order) || gold <= 0) return R("Rbuyshopcash", "res", SHOP_BAD_PARAMETER);
		used_orders.Add(order);
		u.cash += gold;
		return R("Rbuyshopcash", "wallet", u.Wallet());
	}

	// [default, per level, extra]: LIMIT_FRIEND_ITEM's amount_item of each step bought
	List<object> MaxFriendNum(UserState u)
	{
		return Json.List(20, 1, u.friend_items.Sum(i => data.Int("LIMIT_FRIEND_ITEM", i, 0)));
	}

	Dictionary<string, object> Qbuymaxfriendnum(UserState u, Dictionary<string, object> q)
	{
		Dictionary<string, object> cost = LimitPrice(q, "LIMIT_FRIEND_ITEM", 1, u.friend_items.Count + 1);
		if (cost == null || Json.I(q, "itemid") != u.friend_items.Count + 1) return Err(q, SHOP_BAD_PARAMETER);
		if (!u.Pay(cost)) return Err(q, NOT_ENOUGH_CASH);
		u.friend_items.Add(u.friend_items.Count + 1);
		return Ok(u, q, "itemid", u.friend_items.Count, "extra_friendnum", MaxFriendNum(u));
	}

	// ---- gifts and mail ---------------------------------------------------------------------------------

	// Rgift's row: num, from, fromname, category, items [type, qty], message, kind, fpnum (ItmGiftList's card id), confirmtype, write_time
	static List<object> GiftRow(UserState.Mail m)
	{
		KeyValuePair<string, object> item = m.reward.First();
		int card_id = item.Key == "card" ? Convert.ToInt32(item.Value) : 0;
		return Json.List(m.uid, int.Parse(m.from_uid), m.from_name, m.type, Json.List(item.Key, card_id > 0 ? 1 : item.Value), m.text, 0, card_id, 0, m.time);
	}

	Dictionary<string, object> Receive(UserState u, Dictionary<string, object> q, List<int> uids)
	{
		Dictionary<string, object> reward = new Dictionary<string, object>();
		foreach (int x in uids)
		{
			UserState.Mail m = u.gifts.Find(g => g.uid == x);
			if (m == null) return R(Reply(Json.S(q, "cmd")), "res", BAD_MAIL_ID, "reward", reward, "wallet", u.Wallet());
			Dictionary<string, object> got = new Dictionary<string, object>();
			foreach (KeyValuePair<string, object> kv in m.reward)
			{
				if (kv.Key == "card") got["card"] = UserState.CardRow(u.NewCard(Convert.ToInt32(kv.Value)));
				else if (kv.Key == "title") { u.titles.Add(Convert.ToInt32(kv.Value)); got["title"] = kv.Value; }
				else { u.Add(kv.Key, Convert.ToInt32(kv.Value)); got[kv.Key] = kv.Value; }
			}
			reward[x.ToString()] = got;
			u.gifts.Remove(m);
		}
		return R(Reply(Json.S(q, "cmd")), "reward", reward, "wallet", u.Wallet());
	}

	Dictionary<string, object> Qdeletegift(UserState u, Dictionary<string, object> q)
	{
		List<int> uids = Json.Ints(q, "mailuid");
		List<object> fail = uids.Where(x => u.gifts.All(g => g.uid != x) && u.letters.All(g => g.uid != x)).Cast<object>().ToList();
		u.gifts.RemoveAll(g => uids.Contains(g.uid));
		u.letters.RemoveAll(g => uids.Contains(g.uid));
		return R("Rdeletegift", "mailuid", uids.Cast<object>().ToList(), "res_fail", fail);
	}

	// ScLetterList's row: mailuid, type, useruid, level, nickname, text, item_id, item_qty, time, -, status, leader, currently;
	// a card gift's: the card id for item_id and leader, item_qty 1 once a card went back to the sender
	List<object> LetterRow(UserState.Mail m)
	{
		object[] o = Person(m.from_uid);
		return Json.List(m.uid, m.type, m.from_uid, o == null ? 1 : o[2], m.from_name, m.text, m.item_id, m.item_qty, m.time, 0, m.status,
			m.type == 7 ? m.item_id : data.card_ids[(o == null ? 0 : (int)o[3]) % data.card_ids.Count], 0);
	}

	Dictionary<string, object> Qmaillist(UserState u, Dictionary<string, object> q)
	{
		int type = Json.I(q, "mailtype");
		// type 1: the friend requests, as letters (the letters' friend tab)
		IEnumerable<UserState.Mail> mails = type == 1 ? u.friend_requests.Select(Person).Where(o => o != null).Select(o =>
			new UserState.Mail { uid = int.Parse((string)o[0]), type = 1, from_uid = (string)o[0], from_name = (string)o[1], text = "", time = UserState.Now })
			: u.letters.Where(m => m.type == type || (type == 0 && m.type != 6 && m.type != 7));
		return R("Rmaillist", "maillist", mails.Select(m => (object)LetterRow(m)).ToList(),
			"mailtype", type, "echo", Json.B(q, "echo"));
	}

	Dictionary<string, object> Qalldeletemail(UserState u, Dictionary<string, object> q)
	{
		int type = Json.I(q, "mailtype");
		u.letters.RemoveAll(m => m.type == type || (type == 0 && m.type != 6 && m.type != 7));
		if (type == 1) u.friend_requests.Clear();
		return R("Ralldeletemail", "mailtype", type);
	}

	Dictionary<string, object> Qwritemail(UserState u, Dictionary<string, object> q)
	{
		string to = Json.S(q, "ruseruid");
		UserState m = Player(to);
		if (m != null && m != u)
		{
			m.letters.Add(m.NewMail(0, u.uid, u.nickname, Json.S(q, "msg") ?? "", null));
			return Ok(u, q, "ruseruid", to);
		}
		if (Other(to) == null && to != u.uid) return Err(q, -809);
		// the made-up players answer at once
		u.letters.Add(u.NewMail(0, to, (string)(Other(to) ?? new object[] { "", u.nickname })[1], "Thanks for your letter!", null));
		return Ok(u, q, "ruseruid", to);
	}

	Dictionary<string, object> Qwritefriendgiftmail(UserState u, Dictionary<string, object> q)
	{
		int card = Json.I(q, "carduid");
		if (u.Card(card) == null || u.Card(card).status == UserState.IN_PARTY) return Err(q, BAD_CARD);
		if (!u.Pay(Json.Dic(q, "cost"))) return Err(q, NOT_ENOUGH_CASH);
		string to = Json.S(q, "ruseruid");
		UserState m = Player(to);
		if (m != null && m != u)
		{
			UserState.Mail g = m.NewMail(7, u.uid, u.nickname, Json.S(q, "msg") ?? "", null);
			g.item_id = u.Card(card).id;
			g.status = 2;
			m.letters.Add(g);
		}
		u.letters.FindAll(x => x.type == 7 && x.from_uid == to).ForEach(x => x.item_qty = 1);
		u.RemoveCards(new[] { card });
		return Ok(u, q, "echo", card, "useruid", to);
	}

	Dictionary<string, object> Qreceivefriendgiftmail(UserState u, Dictionary<string, object> q)
	{
		UserState.Mail m = u.letters.Find(x => x.uid == Json.I(q, "mailuid") && x.type == 7 && x.status == 2);
		if (m == null) return Err(q, BAD_MAIL_ID);
		u.NewCard(m.item_id);
		m.status = 0;
		return Ok(u, q);
	}

	// ---- friends and users ------------------------------------------------------------------------------

	// a signed-in member by uid, else null
	UserState Player(string uid)
	{
		long n;
		UserState s;
		return long.TryParse(uid, out n) && srv.users.TryGetValue(n, out s) ? s : null;
	}

	static object[] Other(string uid)
	{
		return UserState.others.FirstOrDefault(o => (string)o[0] == uid);
	}

	// a made-up player or a signed-in member as Other's row: uid, nickname, level, leader card index
	object[] Person(string uid)
	{
		UserState m = Player(uid);
		if (m == null) return Other(uid);
		UserState.CardRec leader = m.Card(m.parties[m.select_party][0]) ?? m.cards.FirstOrDefault();
		return new object[] { m.uid, m.nickname, m.level, Math.Max(0, data.card_ids.IndexOf(leader == null ? 0 : leader.id)) };
	}

	// ScFriendSearch's row as its readers hand it on: uid, nickname, -, party rank, level, friends, trades, time, leader card id, wish 1,
	// heart sent, heart received, wish 2, gift check, max friends
	List<object> FriendRow(object[] o)
	{
		int leader = data.card_ids[(int)o[3] % data.card_ids.Count];
		UserState m = Player((string)o[0]);
		return Json.List(int.Parse((string)o[0]), o[1], leader, "c", o[2], m == null ? 3 : m.friends.Count, 0, UserState.Now, leader, 0, 0, 0, 0, 0, 20);
	}

	Dictionary<string, object> Qwho(UserState u, Dictionary<string, object> q)
	{
		string nick = Json.S(q, "nickname") ?? string.Empty;
		IEnumerable<object[]> all = UserState.others.Concat(srv.users.Values.Where(m => m != u).Select(m => Person(m.uid)));
		return R("Rwho", "users", all.Where(o => ((string)o[1]).IndexOf(nick, StringComparison.OrdinalIgnoreCase) >= 0)
			.Select(o => (object)FriendRow(o)).ToList());
	}

	// ScLetterList/ScFriendSearch.AddMate's row: inviteuid, fromuid, fromname, level, leader deck, party rank, cheat, -, type, time,
	// leader card, party rank, -
	Dictionary<string, object> Qfriendmaillist(UserState u, Dictionary<string, object> q)
	{
		List<object> rows = u.friend_requests.Select(Person).Where(o => o != null).Select(o => (object)Json.List(int.Parse((string)o[0]),
			int.Parse((string)o[0]), o[1], o[2], "", "c", 0, 0, 0, UserState.Now, data.card_ids[(int)o[3] % data.card_ids.Count], 3, 0)).ToList();
		return R("Rfriendmaillist", "maillist", rows);
	}

	Dictionary<string, object> Qwritefriendmail(UserState u, Dictionary<string, object> q)
	{
		List<string> to = Json.Get(q, "ruseruid") is List<object>
			? Json.Lst(q, "ruseruid").Select(x => x.ToString()).ToList() : new List<string> { Json.S(q, "ruseruid") };
		if (to.Any(x => u.friends.Contains(x))) return R("Rwritefriendmail", "res", ALREADY_FRIEND, "echo", Json.B(q, "echo"), "type", 0);
		if (to.Contains(u.uid)) return R("Rwritefriendmail", "res", -806, "echo", Json.B(q, "echo"), "type", 0);
		// the made-up players accept at once; a member finds the request in his list
		foreach (string x in to)
		{
			if (Other(x) != null) u.friends.Add(x);
			else if (Player(x) != null && !Player(x).friend_requests.Contains(u.uid)) Player(x).friend_requests.Add(u.uid);
		}
		return R("Rwritefriendmail", "echo", Json.B(q, "echo"), "type", 0);
	}

	Dictionary<string, object> Qacceptfriend(UserState u, Dictionary<string, object> q)
	{
		string who = Json.S(q, "useruid");
		if (!u.friend_requests.Remove(who)) return Err(q, -850);
		if (!u.friends.Contains(who)) u.friends.Add(who);
		if (Player(who) != null && !Player(who).friends.Contains(u.uid)) Player(who).friends.Add(u.uid);
		return Ok(u, q, "useruid", who);
	}

	Dictionary<string, object> Qrefusefriend(UserState u, Dictionary<string, object> q)
	{
		u.friend_requests.Remove(Json.S(q, "useruid"));
		return Ok(u, q, "useruid", Json.S(q, "useruid"));
	}

	Dictionary<string, object> Qrefusefriendall(UserState u, Dictionary<string, object> q)
	{
		List<string> uids = Json.Lst(q, "uidlist").Select(x => x.ToString()).ToList();
		u.friend_requests.RemoveAll(uids.Contains);
		return Ok(u, q);
	}

	Dictionary<string, object> Qremovefriend(UserState u, Dictionary<string, object> q)
	{
		u.friends.Remove(Json.S(q, "useruid"));
		if (Player(Json.S(q, "useruid")) != null) Player(Json.S(q, "useruid")).friends.Remove(u.uid);
		return Ok(u, q, "useruid", Json.S(q, "useruid"));
	}

	// Ruserinfo, verbosity 2: userinfo (below), selectparty (card ids), raid_info, support (the support card's row)
	Dictionary<string, object> Quserinfo(UserState u, Dictionary<string, object> q)
	{
		string who = Json.S(q, "useruid") ?? u.uid;
		object[] o = Other(who);
		UserState t = Player(who) ?? u;
		bool me = who == t.uid;
		string name = me ? t.nickname : o == null ? "?" : (string)o[1];
		int level = me ? t.level : o == null ? 1 : (int)o[2];
		List<object> party = me
			? t.parties[t.select_party].Select(x => t.Card(x)).Where(c => c != null).Select(c => (object)UserState.CardRow(c)).ToList()
			: RivalParty(o ?? UserState.others[0]);
		// the arena's rank, rating, class, wins and losses as its ranking has them; one who never opened the arena is out of rank
		List<object> arena = Ranking(null).Cast<List<object>>().FirstOrDefault(r => r[1].ToString() == who)
			?? Json.List(0, who, t.arena_point, null, null, null, null, ArenaClass(t.arena_point), t.arena_win, t.arena_lose);
		// as Ruserinfo hands it to User's constructor: nickname, level, exp, fp, friends, cards, maxcardnum, pp, tradebox, arena class,
		// rating, rank, win, lose, greeting, dungeon record (the darkness record), -, party rank, [storage, max], vip, profile card, maxfriendnum
		List<object> info = Json.List(name, level, me ? t.exp : 0, me ? t.fp : 0, me ? t.friends.Count : 1, me ? t.cards.Count : party.Count,
			Json.List(50, 1, 0), 0, 0, arena[7], arena[2], arena[0], arena[8], arena[9], me ? t.greeting : "Hi!",
			me ? t.darkness_record : o == null ? 0 : DarknessRecord(o), 0, "c", Json.List(0, 50), 0, me ? t.profile_card : ((List<object>)party[0])[1],
			Json.List(20, 1, 0));
		// a member's support card is the one he chose (Qprofile_support); a made-up player's is his leader
		UserState.CardRec support = me ? t.Card(t.support_card) : null;
		return R("Ruserinfo", "useruid", who, "verbosity", Json.I(q, "verbosity", 2), "userinfo", info, "title", me ? t.title : 0,
			"selectparty", party.Select(c => ((List<object>)c)[1]).ToList(), "raid_info", Json.List(0, 0, 0, 0),
			"support", support != null ? UserState.CardRow(support) : party[0]);
	}

	Dictionary<string, object> Qsetuserinfo(UserState u, Dictionary<string, object> q)
	{
		Dictionary<string, object> info = Json.Dic(q, "info");
		if (Json.S(info, "greeting") != null) u.greeting = Json.S(info, "greeting");
		if (!string.IsNullOrEmpty(Json.S(info, "nickname"))) u.nickname = Json.S(info, "nickname");
		u.wish1 = Json.I(info, "wish1", u.wish1);
		u.wish2 = Json.I(info, "wish2", u.wish2);
		return Ok(u, q, "userinfo", new Dictionary<string, object> { { "nickname", u.nickname }, { "greeting", u.greeting } });
	}

	Dictionary<string, object> Qset_title(UserState u, Dictionary<string, object> q)
	{
		int t = Json.I(q, "titleid");
		if (t != 0 && !u.titles.Contains(t)) return Err(q, SERVER_ERROR);
		u.title = t;
		return Ok(u, q);
	}

	// Def.SUPPPORT_TYPE: PROFILE (1) names a card id the player has collected (its image), SUPPORT (2) one of the player's cards
	Dictionary<string, object> Qprofile_support(UserState u, Dictionary<string, object> q)
	{
		int card = Json.I(q, "setcard"), type = Json.I(q, "settype");
		if (type == 1)
		{
			if (u.cards.All(c => c.id != card)) return Err(q, BAD_CARD);
			u.profile_card = card;
			return Ok(u, q, "setcard", card, "settype", type);
		}
		if (u.Card(card) == null) return Err(q, BAD_CARD);
		foreach (UserState.CardRec c in u.cards) c.detail &= ~UserState.SUPPORT;
		u.Card(card).detail |= UserState.SUPPORT;
		u.support_card = card;
		return Ok(u, q, "setcard", card, "settype", type);
	}

	Dictionary<string, object> Qsetpush(UserState u, Dictionary<string, object> q)
	{
		u.push_on = Json.I(q, "push");
		u.push_start = Json.S(q, "starttime") ?? u.push_start;
		u.push_end = Json.S(q, "endtime") ?? u.push_end;
		u.push_switch = Json.I(q, "switch");
		u.push_type = Json.I(q, "echo");
		return Ok(u, q, "push", u.push_on, "echo", u.push_type);
	}

	Dictionary<string, object> Qsetpushoption(UserState u, Dictionary<string, object> q)
	{
		u.push_detail = Json.I(q, "push_detail_flag");
		return Ok(u, q, "push_detail_flag", u.push_detail);
	}

	// the chat server's address, with a token that it knows
	Dictionary<string, object> Qchatchannel(UserState u, Dictionary<string, object> q)
	{
		string token = Guid.NewGuid().ToString("N");
		srv.chat.Register(token, u.uid, u.nickname);
		return R("Rchatchannel", "token", token, "ip", "127.0.0.1", "port", srv.chat.port);
	}

	// ---- achievements, album, jackpot ------------------------------------------------------------------

	Dictionary<string, object> Qachievereward(UserState u, Dictionary<string, object> q)
	{
		int id = Json.I(q, "done");
		if (data.Row("ACHIEVEMENT_LIST", id) == null || u.achieve_done.Contains(id)) return Err(q, SERVER_ERROR);
		List<object> counts = (List<object>)data.Cell("ACHIEVEMENT_LIST", id, 3), p = AchieveProgress(u, id);
		for (int i = 0; i < counts.Count; i++)
			if ((int)p[i] < Convert.ToInt32(counts[i])) return Err(q, SERVER_ERROR);
		u.achieve_done.Add(id);
		// items and cards go to the gift box, a title to the title list
		Dictionary<string, object> reward = data.Cell("ACHIEVEMENT_LIST", id, 4) as Dictionary<string, object> ?? new Dictionary<string, object>();
		Dictionary<string, object> title = data.Cell("ACHIEVEMENT_LIST", id, 8) as Dictionary<string, object> ?? new Dictionary<string, object>();
		List<object> card = Json.Lst(data.Cell("ACHIEVEMENT_LIST", id, 5), "card"), card_reward = new List<object>();
		if (reward.Count > 0) u.gifts.Add(u.NewMail(0, "0", "", "Achievement reward", reward));
		if (card.Count > 1)
		{
			card_reward.Add(card[1]);
			u.gifts.Add(u.NewMail(0, "0", "", "Achievement reward", new Dictionary<string, object> { { "card", card[1] } }));
		}
		if (title.Count > 0 && !u.titles.Contains(Json.I(title, "title"))) u.titles.Add(Json.I(title, "title"));
		return Ok(u, q, "new", new List<object>(), "card_reward", card_reward, "reward", reward, "title_reward", title, "echo", id);
	}

	Dictionary<string, object> Qalbumreward(UserState u, Dictionary<string, object> q)
	{
		int id = Json.I(q, "albumid");
		// MINI_ALBUM: terms_id (the cards the album asks for, each owned once), reward card {"card": [id]}, then coin, event coin, fp and item rewards {key: n}
		List<object> terms = data.Cell("MINI_ALBUM", id, 0) as List<object>;
		if (u.albums.Contains(id) || terms == null || terms.Any(t => !u.collection.Contains(Convert.ToInt32(t)))) return Err(q, SERVER_ERROR);
		u.albums.Add(id);
		List<object> card = Json.Lst(data.Cell("MINI_ALBUM", id, 1), "card");
		UserState.CardRec got = card.Count > 0 ? u.NewCard(Convert.ToInt32(card[card.Count - 1])) : null;
		for (int col = 2; col <= 5; col++)
			foreach (KeyValuePair<string, object> kv in data.Cell("MINI_ALBUM", id, col) as Dictionary<string, object> ?? new Dictionary<string, object>())
				u.Add(kv.Key, Convert.ToInt32(kv.Value));
		// Ralbumreward reads only the wallet: the card comes in its "card"
		return Ok(u, q, "wallet", u.Wallet(got), "echo", id);
	}

	// the luck gauge: each draw fills it (a cash draw's card 2500, a friend-point draw's 250), full at 10000; it empties when the
	// jackpot time (Rmyinfo's jackpot_time hours) that it filled in ends
	const int JACKPOT_FULL = 10000;

	int Jackpot(UserState u)
	{
		if (UserState.Now >= u.jackpot_end) u.jackpot = 0;
		u.jackpot_end = JackpotEnd();
		return u.jackpot;
	}

	static uint JackpotEnd()
	{
		uint day = UserState.Now / 86400 * 86400;
		foreach (int h in new[] { 12, 18, 21, 36 })
			if (day + h * 3600 > UserState.Now) return (uint)(day + h * 3600);
		return 0;
	}

	Dictionary<string, object> Qjackpot(UserState u, Dictionary<string, object> q)
	{
		return Ok(u, q, "jackpot", Jackpot(u), "jackpot_time", u.jackpot_end);
	}
}
