// Stand-in for the game's server and patch server: a dungeon run's cells and their outcomes: boss support, revenge, items, mission, clear.
using System;
using System.Collections.Generic;
using System.Linq;

public partial class Commands
{
	const int FP_MERCENARY_REQ = 4, FP_REVENGE_REQ = 6;	// Def.FP_COST_TYPE rows of FP_COST

	void AddDungeon()
	{
		Fn[] fns = { Qselectsupport, Qselectrevenge, Qresultrevenge, Quseitem };
		foreach (Fn f in fns) map[f.Method.Name] = f;
	}

	// a made-up player's card that helps: the leader card of the player, grown with the player's level (as its PvP party)
	UserState.CardRec HelperCard(object[] o, int i)
	{
		return new UserState.CardRec { uid = int.Parse((string)o[0]) * 10 + i, id = data.card_ids[(i + (int)o[3]) % data.card_ids.Count],
			ap = 40 * (int)o[2], dp = 40 * (int)o[2], hp = 400 * (int)o[2] };
	}

	// the boss cell's helpers: the player's friends ("friend_support") and the other players ("mercenary"):
	// [[uid, fp cost, nickname, level, cooldown start], card]
	void BossCell(UserState u, Dictionary<string, object> cell, int boss_id)
	{
		int cost = data.Int("FP_COST", FP_MERCENARY_REQ, 0);
		foreach (bool friends in new[] { true, false })
			cell[friends ? "friend_support" : "mercenary"] = UserState.others.Where(o => u.friends.Contains((string)o[0]) == friends)
				.Select(o => (object)Json.List(Json.List(int.Parse((string)o[0]), cost, o[1], o[2], 0), UserState.CardRow(HelperCard(o, 0)))).ToList();
		cell["boss_id"] = boss_id;
	}

	// act "support" (friends), "mercenary" (others) or "non"; select: the helpers' uids, each paid at its fp cost
	Dictionary<string, object> Qselectsupport(UserState u, Dictionary<string, object> q)
	{
		if (u.dun_cell_data == null || Json.S(u.dun_cell_data, "type") != "b") return Err(q, -1775);	// NOT_STEP
		bool friends = Json.S(q, "act") == "support";
		List<object[]> chosen = Json.S(q, "act") == "non" ? new List<object[]>() : Json.Ints(q, "select").Select(x => Other(x.ToString()))
			.Where(o => o != null && u.friends.Contains((string)o[0]) == friends).ToList();
		if (!u.Pay(new Dictionary<string, object> { { "fp", chosen.Count * data.Int("FP_COST", FP_MERCENARY_REQ, 0) } })) return Err(q, -1777);
		return Ok(u, q, "cell", new Dictionary<string, object> { { "src_party", RunParty(u) }, { "dst_party", Json.Lst(u.dun_cell_data, "dst_party") },
			{ "support_party", chosen.Select(o => (object)UserState.CardRow(HelperCard(o, 0))).ToList() } });
	}

	// after a lost battle, the friends who can fight it in the player's place (GoItmRevenge's row): uid, nickname, level, party points,
	// party size, fp cost, party rank, leader card, ap, dp, hp, cooldown start
	List<object> RevengeList(UserState u)
	{
		List<object> rows = new List<object>();
		foreach (object[] o in u.friends.Select(Other).Where(o => o != null))
		{
			List<UserState.CardRec> party = Enumerable.Range(0, 3).Select(i => HelperCard(o, i)).ToList();
			int ap = party.Sum(c => c.ap), dp = party.Sum(c => c.dp), hp = party.Sum(c => c.hp);
			rows.Add(Json.List(int.Parse((string)o[0]), o[1], o[2], ap + dp + hp, party.Count, data.Int("FP_COST", FP_REVENGE_REQ, 0), "c",
				party[0].id, ap, dp, hp, 0));
		}
		return rows;
	}

	// the chosen friend's party against the devils that won (with the hp they have left)
	Dictionary<string, object> Qselectrevenge(UserState u, Dictionary<string, object> q)
	{
		object[] o = Other(Json.S(q, "seluseruid"));
		if (o == null || !u.friends.Contains((string)o[0]) || u.dun_cell_data == null || !u.dun_cell_data.ContainsKey("dst_party"))
			return Err(q, SERVER_ERROR);
		if (!u.Pay(new Dictionary<string, object> { { "fp", data.Int("FP_COST", FP_REVENGE_REQ, 0) } })) return Err(q, NOT_ENOUGH_CASH);
		return Ok(u, q, "cell", new Dictionary<string, object> { { "type", Json.S(u.dun_cell_data, "type") },
			{ "src_party", Enumerable.Range(0, 3).Select(i => (object)UserState.CardRow(HelperCard(o, i))).ToList() },
			{ "dst_party", Json.Lst(u.dun_cell_data, "dst_party") }, { "title", 0 }, { "reward", Json.Dic(u.dun_cell_data, "reward") } });
	}

	// cres.bres "win": the cell counts as won; the player's party comes back as the client leaves it (the leader at 1 hp)
	Dictionary<string, object> Qresultrevenge(UserState u, Dictionary<string, object> q)
	{
		if (u.dun_cell_data == null || !u.dun_cell_data.ContainsKey("dst_party")) return Err(q, SERVER_ERROR);
		bool won = Json.S(Json.Dic(q, "cres"), "bres") == "win";
		int level = u.level;
		bool clear = won && u.dun_cell >= u.dun_length;
		if (won)
		{
			WinCell(u, true);
			List<int> party = u.parties[u.select_party].Where(x => u.Card(x) != null).ToList();
			for (int i = 0; i < party.Count; i++) u.dun_hp[party[i]] = i == 0 ? 1 : 0;
		}
		bool mission = MissionMet(u);
		List<object> party_rows = RunParty(u);
		if (clear) ClearDungeon(u, new Dictionary<string, object>());
		return Ok(u, q, "wallet", u.Wallet(won ? u.dun_drop : null), "levelup", u.level > level, "missionclear", mission, "clear", clear, "echo", won,
			"src_party", party_rows);
	}

	void WinCell(UserState u, bool battle)
	{
		Dictionary<string, object> reward = new Dictionary<string, object>(Json.Dic(u.dun_cell_data, "reward"));
		reward.Remove("card");
		u.AddAll(reward);
		if (battle)
		{
			u.cards.Add(u.dun_drop);
			u.dun_wins++;
		}
		if (Json.S(u.dun_cell_data, "type") == "l") u.dun_loots++;
		u.dun_cell_data = null;
	}

	void LoseShare(UserState u)
	{
		Dictionary<string, object> reward = Json.Dic(u.dun_cell_data, "reward");
		u.Add("coin", (int)Math.Round(Json.I(reward, "coin") * 0.25));
		u.Add("exp", (int)Math.Round(Json.I(reward, "exp") * 0.25));
	}

	// the run's mission (row 1 of the dungeon's DUNGEON_MISSION_<n> sheet, Rentdun's missionid): kind 1 battles won, 2 loot found,
	// 3 steps; when met, once, its coin, item and event coin rewards
	bool MissionMet(UserState u)
	{
		string sheet = (data.Cell("DUNGEON_DATA", u.dun_id, 4) as string ?? "#DUNGEON_MISSION_1").TrimStart('#');
		List<object> m = data.Row(sheet, 1);
		if (u.dun_mission_done || m == null) return false;
		int kind = Convert.ToInt32(m[0]);
		if ((kind == 1 ? u.dun_wins : kind == 2 ? u.dun_loots : u.dun_cell) < Convert.ToInt32(m[1])) return false;
		u.dun_mission_done = true;
		foreach (int col in new[] { 4, 6, 7 }) u.AddAll(m[col] as Dictionary<string, object>);
		return true;
	}

	// a clear: fame for each cell walked (clear_point "fm"); the first clear also its CLEAR_CNT_REWARD (card, item) and silver,
	// as DlgDungeonClear reads them: [{coin}, {card}, {item}]
	List<object> ClearDungeon(UserState u, Dictionary<string, object> point)
	{
		int clears;
		u.dun_clears.TryGetValue(u.dun_id, out clears);
		u.dun_clears[u.dun_id] = clears + 1;
		point["fm"] = u.dun_length;
		u.Add("fm", u.dun_length);
		List<object> first = null;
		if (clears == 0)
		{
			int coin = 50 * u.dun_length;
			u.Add("coin", coin);
			List<object> card = Json.Lst(data.Cell("CLEAR_CNT_REWARD", u.dun_id, 2), "card");	// [kind, card id, level]
			Dictionary<string, object> item = data.Cell("CLEAR_CNT_REWARD", u.dun_id, 3) as Dictionary<string, object> ?? new Dictionary<string, object>();
			u.AddAll(item);
			Dictionary<string, object> got = new Dictionary<string, object>();
			if (card.Count > 1) got["card"] = UserState.CardRow(u.NewCard(Convert.ToInt32(card[1])));
			first = Json.List(new Dictionary<string, object> { { "coin", coin } }, got, item);
		}
		u.dun_id = 0;
		return first;
	}

	// cost {item: 1}: hpo (and rpo) heals the target card of the run's party, phpo the party's living cards, epo fills the energy;
	// the wallet holds only what changed, as Ruseitem takes each of its keys for an item used
	Dictionary<string, object> Quseitem(UserState u, Dictionary<string, object> q)
	{
		Dictionary<string, object> cost = Json.Dic(q, "cost");
		string item = cost.Keys.FirstOrDefault();
		if (item == null || !u.Pay(cost)) return Err(q, NOT_ENOUGH_CASH);
		Dictionary<string, object> wallet = new Dictionary<string, object> { { item, u.Item(item) } };
		int target = Json.I(q, "target");
		if (item == "hpo" || item == "rpo") u.dun_hp.Remove(target);
		else if (item == "phpo")
			foreach (int cuid in u.dun_hp.Where(kv => kv.Value > 0).Select(kv => kv.Key).ToList()) u.dun_hp.Remove(cuid);
		else if (item == "epo")
		{
			u.Add("en", Math.Max(0, u.MaxEnergy - u.energy));
			wallet["en"] = Json.List(u.energy, u.energy_time);
		}
		return R("Ruseitem", "wallet", wallet, "cell", new Dictionary<string, object> { { "src_party", RunParty(u) } }, "target", target);
	}
}
