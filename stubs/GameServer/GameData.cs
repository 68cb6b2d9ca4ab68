// Stand-in for the game's server and patch server: the game-data tables (client_data/db/<TABLE>.json) that the commands read.
using System;
using System.Collections.Generic;
using System.IO;

public class GameData
{
	// column numbers (DATA_DB enums of the client)
	public const int CARD_RANK = 1, CARD_RARITY = 2, CARD_KIND = 3, CARD_CLASSIFY = 4, CARD_AP_MIN = 6, CARD_DP_MIN = 8, CARD_HP_MIN = 10;
	public const int CASH_CHARGE_GOLD = 1;
	public const int DUNGEON_WORLD = 0, DUNGEON_AREA = 2, DUNGEON_NAME = 3, DUNGEON_LENGTH = 5, DUNGEON_ENERGY = 6, DUNGEON_MIN_LEVEL = 7;
	public const int STORY_CARD = 1, STORY_COIN = 2, STORY_FP = 3;

	readonly Dictionary<string, Dictionary<string, object>> tables = new Dictionary<string, Dictionary<string, object>>();
	public readonly List<int> card_ids = new List<int>();

	public GameData(string dir)
	{
		string db = Path.Combine(dir, "db");
		if (Directory.Exists(db))
		{
			foreach (string f in Directory.GetFiles(db, "*.json"))
			{
				string name = Path.GetFileNameWithoutExtension(f);
				Dictionary<string, object> t = Json.Get(Json.Parse(File.ReadAllText(f)), name) as Dictionary<string, object>;
				if (t != null) tables[name] = t;
			}
		}
		foreach (string id in Ids("CARD_BIRTH"))
		{
			int n;
			if (int.TryParse(id, out n) && n < 100000) card_ids.Add(n);	// 100000 + level, 200000 + level: raid boss cards
		}
		if (card_ids.Count == 0)
			for (int i = 1; i <= 5; i++) card_ids.Add(i);
		card_ids.Sort();
	}

	public List<string> Ids(string table)
	{
		Dictionary<string, object> t;
		return tables.TryGetValue(table, out t) ? new List<string>(t.Keys) : new List<string>();
	}

	public List<object> Row(string table, object id)
	{
		Dictionary<string, object> t;
		object row;
		if (tables.TryGetValue(table, out t) && t.TryGetValue(id.ToString(), out row)) return row as List<object>;
		return null;
	}

	public object Cell(string table, object id, int col)
	{
		List<object> row = Row(table, id);
		return row != null && col < row.Count ? row[col] : null;
	}

	public int Int(string table, object id, int col, int def = 0)
	{
		object v = Cell(table, id, col);
		if (v is int || v is long || v is double) return Convert.ToInt32(v);
		int n;
		return v != null && int.TryParse(v.ToString(), out n) ? n : def;
	}
}
