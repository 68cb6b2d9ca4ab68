// Stand-in for the game's server and patch server: one player's state in memory (wallet, cards, parties, stories, mail, friends, guild, runs).
using System;
using System.Collections.Generic;

public class UserState
{
	public class CardRec
	{
		public int uid, id, exp, ap, dp, hp, status, detail, power;	// power: Def.POWER, S (0) .. D (4)
		public int[] skills = new int[3];
		public int[] opts = new int[4];
		public int item_id, item_cnt;	// the card's own item (CARD_ITEM_LIST), that it gives when equipped on another card
		public int[] items = new int[6];	// the items equipped: id, upgrade of slots 1-3
		public List<object>[] absorbs = { Json.List(-1), Json.List(-1), Json.List(-1) };	// [card id, ap, dp, hp] absorbed, or [-1]
	}

	public class Mail
	{
		public int uid, type, item_id, item_qty, status;	// card gifts (type 7): status 2 waiting, 0 received
		public string from_uid, from_name, text;
		public Dictionary<string, object> reward;	// gifts: {"coin": n} / {"card": card id} ...
		public uint time;
	}

	// a few made-up players: uid, nickname, level, leader card index
	public static readonly object[][] others = {
		new object[] { "9001", "Mika", 12, 0 }, new object[] { "9002", "Ren", 25, 1 }, new object[] { "9003", "Sora", 7, 2 } };

	// Def.CARD_STATE / CARD_STATE_DETAIL
	public const int IN_PARTY = 1, STORAGE = 4, DARKEXPLORE = 5, LOCK = 1, SUPPORT = 2;
	public const int UNIQUE = 3;	// Def.RARITY

	readonly GameData data;
	public readonly string uid;
	public string nickname, greeting = "Nice to meet you!";
	public int level = 1, exp, coin = 10000, cash = 300, fp = 500, up, fm, ec, sticker, mileage, expc;
	public uint regist_time;
	int energy_value = 30;
	uint energy_stamp;
	const int ENERGY_INTERVAL = 180;	// EnergyInfo.GetCurrEnerge: one energy point every 3 minutes, up to the level's maximum

	// energy and its stamp, regenerated whenever they are read as the client's label does (the stamp moves on by whole intervals)
	public int energy
	{
		get { RegenEnergy(); return energy_value; }
		set { energy_value = value; }
	}

	public uint energy_time
	{
		get { RegenEnergy(); return energy_stamp; }
		set { energy_stamp = value; }
	}

	// UserInfo.GetMaxEnerge
	public int MaxEnergy
	{
		get { return 42 + 2 * (Math.Min(level, 70) - 1) + Math.Max(0, level - 70); }
	}

	void RegenEnergy()
	{
		uint now = Now;
		if (energy_stamp > now) return;
		int n = (int)((now - energy_stamp) / ENERGY_INTERVAL);
		if (energy_value < MaxEnergy) energy_value = Math.Min(MaxEnergy, energy_value + n);
		energy_stamp += (uint)(n * ENERGY_INTERVAL);
	}
	public readonly List<CardRec> cards = new List<CardRec>();
	public readonly HashSet<int> collection = new HashSet<int>();	// every card id the player has owned
	int next_card_uid = 1, next_mail_uid = 1;
	public readonly List<int>[] parties = new List<int>[5];
	public int select_party;
	public readonly List<int> open_slots = new List<int> { 0, 1 };
	public readonly List<int> stories = new List<int> { 0, 1, 10000 };
	public readonly List<Mail> gifts = new List<Mail>(), letters = new List<Mail>();
	public readonly List<string> friends = new List<string> { "9001" };
	public readonly List<string> friend_requests = new List<string> { "9002" };
	public readonly List<int> titles = new List<int>(), albums = new List<int>(), achieve_done = new List<int>();
	public int title, attendance, last_attendance_day = -1, wish1, wish2, support_card, profile_card;	// support_card: a card uid; profile_card: a card id (its image)
	public int crew_uid, crew_pvp_point;
	public int bonus_count, bonus_gauge, pieces;	// raid fights fill the bonus gauge (a full one is a bonus item draw) and give pieces
	public readonly List<int> piece_ids = new List<int>();	// the boss card's puzzle pieces (1-4) that global raid fights gave
	public string crew_name = string.Empty;
	public int arena_point = 1000, arena_win, arena_lose, arena_count;
	public int dun_id, dun_cell, dun_length, dun_mission;
	public Dictionary<string, object> dun_cell_data;
	public readonly Dictionary<int, int> dun_clears = new Dictionary<int, int>();
	public Dictionary<int, int> dun_hp = new Dictionary<int, int>();
	public CardRec dun_drop;
	public int dun_wins, dun_loots;	// this run's battles won and loot found, for its mission
	public bool dun_mission_done;
	public int dark_card, dark_dun, dark_hours;
	public uint dark_end;
	public int heart_count, invite_count, darkness_record;
	public uint invite_time;
	public readonly Dictionary<string, int> bought = new Dictionary<string, int>();	// limited shop items ("exp 1", "fame 2"): how many bought
	public readonly Dictionary<string, uint> heart_times = new Dictionary<string, uint>();	// player uid: when a heart was last sent there
	public string push_start = "22:00", push_end = "08:00";
	public int push_on = 1, push_switch, push_type, push_detail;	// push_switch: the quiet hours apply
	public int storage_upgrade;
	public readonly List<List<object>> boosts = new List<List<object>>();	// [Def.BOOST_ITEM_TYPE, rate %, end time]
	public readonly List<int> card_items = new List<int>(), friend_items = new List<int>();	// LIMIT_ITEM / LIMIT_FRIEND_ITEM ids bought
	public readonly Dictionary<string, int> items = new Dictionary<string, int>();	// potions: hpo, phpo, epo, wppo, rpo, lpo; gacha and raid tickets: gti, rti
	static readonly string[] item_keys = { "hpo", "phpo", "epo", "wppo", "rpo", "lpo", "gti", "rti" };
	public string party_rank = "c";	// as the client last reported it (Qsetparty)
	public int normal_gachas;
	public int daily_gacha_day = -1, jackpot, count_day = -1;
	public uint jackpot_end;
	public readonly int[] opt_counts = new int[2];	// option recontracts left today: by option points, by cash
	public int[] swap;	// pending skill swap: base card uid, base skill slot, new skill, victim uid, luck potion slot
	public List<int> fusion_offers;	// pending fusion: the offered cards and the card they make
	public CardRec fusion_card;

	public UserState(GameData data, long member_no, string nickname)
	{
		this.data = data;
		uid = member_no.ToString();
		this.nickname = nickname;
		regist_time = Now;
		energy_time = Now;
		for (int i = 0; i < parties.Length; i++) parties[i] = new List<int> { 0, 0, 0, 0, 0, 0 };
		// the starting deck: the first few cards of the game data, in party 0; the first is the support card
		for (int i = 0; i < 5; i++)
		{
			CardRec c = NewCard(data.card_ids[i % data.card_ids.Count]);
			c.status = IN_PARTY;
			parties[0][i] = c.uid;
		}
		cards[0].detail = SUPPORT;
		support_card = cards[0].uid;
		profile_card = cards[0].id;
		gifts.Add(NewMail(0, "9001", "Mika", "Welcome!", new Dictionary<string, object> { { "coin", 1000 } }));
		gifts.Add(NewMail(0, "9002", "Ren", "A card for you", new Dictionary<string, object> { { "card", data.card_ids[data.card_ids.Count - 1] } }));
		letters.Add(NewMail(0, "9003", "Sora", "Hello, let's explore together.", null));
	}

	public static long clock_shift;	// seconds the server's clock runs ahead of this machine's (--clock)

	public static uint Now
	{
		get { return (uint)(DateTimeOffset.UtcNow.ToUnixTimeSeconds() + clock_shift); }
	}

	public CardRec NewCard(int id)
	{
		CardRec c = new CardRec { uid = next_card_uid++, id = id };
		c.ap = data.Int("CARD_BIRTH", id, GameData.CARD_AP_MIN, 100);
		c.dp = data.Int("CARD_BIRTH", id, GameData.CARD_DP_MIN, 100);
		c.hp = data.Int("CARD_BIRTH", id, GameData.CARD_HP_MIN, 1000);
		List<string> skills = data.Ids("CARD_SKILL");
		for (int i = 0; i < 3 && skills.Count > 0; i++) c.skills[i] = int.Parse(skills[(id + i) % skills.Count]);
		List<string> items = data.Ids("CARD_ITEM_LIST");
		if (data.Int("CARD_BIRTH", id, GameData.CARD_RARITY) == UNIQUE && items.Count > 0)
		{
			c.item_id = int.Parse(items[id % items.Count]);
			c.item_cnt = 1;
		}
		cards.Add(c);
		collection.Add(id);
		return c;
	}

	public Mail NewMail(int type, string from_uid, string from_name, string text, Dictionary<string, object> reward)
	{
		return new Mail { uid = next_mail_uid++, type = type, from_uid = from_uid, from_name = from_name, text = text, reward = reward, time = Now };
	}

	public CardRec Card(int card_uid)
	{
		return cards.Find(c => c.uid == card_uid);
	}

	// Fn.GetCard's row
	public static List<object> CardRow(CardRec c)
	{
		return Json.List(c.uid, c.id, c.exp, c.ap, c.dp, c.hp, c.skills[0], c.skills[1], c.skills[2],
			c.opts[0], c.opts[1], c.opts[2], c.opts[3], c.item_id, c.item_cnt, c.items[0], c.items[1], c.items[2], c.items[3], c.items[4], c.items[5],
			c.status, 0, c.power, c.detail, Json.List(c.absorbs[0], c.absorbs[1], c.absorbs[2]));
	}

	public List<object> CardRows()
	{
		List<object> l = new List<object>();
		foreach (CardRec c in cards) l.Add(CardRow(c));
		return l;
	}

	// My.SetWallet's keys; a card the player just got in its "card", which My.SetWallet adds to the card list
	public Dictionary<string, object> Wallet(CardRec card = null)
	{
		Dictionary<string, object> w = new Dictionary<string, object> {
			{ "coin", coin }, { "cash", cash }, { "fp", fp }, { "en", Json.List(energy, energy_time) }, { "exp", exp },
			{ "up", up }, { "fm", fm }, { "ec", ec }, { "s", sticker }, { "expc", expc },
			{ "bgi", Json.List(bonus_count, bonus_gauge, 0) } };
		foreach (string k in item_keys) w[k] = Item(k);
		if (card != null) w["card"] = CardRow(card);
		return w;
	}

	public int Item(string key)
	{
		int n;
		return items.TryGetValue(key, out n) ? n : 0;
	}

	public int SellPrice(CardRec c)
	{
		int coin_ex = data.Int("EXCEPTION_COIN", c.id, 0, -1);
		if (coin_ex >= 0) return coin_ex;
		float[] rank_table = { -99f, 1f, 1.5f, 2.5f, 4f, 6f, 7f, 10f };
		float[] rarity_table = { 1f, 1.1f, 1.2f, 1.5f };
		float r = rank_table[Math.Max(1, Math.Min(7, data.Int("CARD_BIRTH", c.id, GameData.CARD_RANK, 1)))];
		float s = rarity_table[Math.Max(0, Math.Min(3, data.Int("CARD_BIRTH", c.id, GameData.CARD_RARITY)))];
		float need = 50f * r * r;
		return (int)(need + need * (s * 1.5f - 1f));
	}

	// cost {"coin": n, "cash": n, "fp": n, "en": n, "ec": n, "up": n, "fm": n}: false when short, else paid
	public bool Pay(Dictionary<string, object> cost)
	{
		foreach (KeyValuePair<string, object> kv in cost)
			if (Convert.ToInt64(kv.Value) > Balance(kv.Key)) return false;
		foreach (KeyValuePair<string, object> kv in cost)
			Add(kv.Key, -Convert.ToInt32(kv.Value));
		return true;
	}

	int Balance(string key)
	{
		switch (key)
		{
		case "coin": return coin;
		case "cash": return cash;
		case "fp": return fp;
		case "en": return energy;
		case "ec": return ec;
		case "up": return up;
		case "fm": return fm;
		case "expc": return expc;
		default: return Array.IndexOf(item_keys, key) >= 0 ? Item(key) : int.MaxValue;
		}
	}

	// rewards: coin, cash, fp, en, ec, up, fm, exp (levels up on USER_EXP), card (a card id)
	public void Add(string key, int n)
	{
		switch (key)
		{
		case "coin": coin += n; break;
		case "cash": cash += n; break;
		case "fp": fp += n; break;
		case "en": energy = Math.Max(0, energy + n); energy_time = Now; break;
		case "ec": ec += n; break;
		case "up": up += n; break;
		case "fm": fm += n; break;
		case "exp":	// exp earned is also earned as exp coins, the exp shop's money
			exp += n;
			expc += n;
			while (data.Row("USER_EXP", level + 1) != null && exp >= data.Int("USER_EXP", level + 1, 0))
			{
				level++;
				energy = MaxEnergy;	// EnergyInfo.ApplyLevelup: a level-up fills the energy
				energy_time = Now;
			}
			break;
		case "card": NewCard(n); break;
		case "expc": expc += n; break;
		default: if (Array.IndexOf(item_keys, key) >= 0) items[key] = Item(key) + n; break;
		}
	}

	public void AddAll(Dictionary<string, object> reward)
	{
		if (reward == null) return;
		foreach (KeyValuePair<string, object> kv in reward)
		{
			if (kv.Value is List<object>)
				foreach (object x in (List<object>)kv.Value) Add(kv.Key, Convert.ToInt32(x));
			else if (kv.Value != null && !(kv.Value is Dictionary<string, object>))
				Add(kv.Key, Convert.ToInt32(kv.Value));
		}
	}

	public void RemoveCards(IEnumerable<int> uids)
	{
		foreach (int u in uids)
		{
			cards.RemoveAll(c => c.uid == u);
			foreach (List<int> p in parties)
				for (int i = 0; i < p.Count; i++) if (p[i] == u) p[i] = 0;
		}
	}
}
