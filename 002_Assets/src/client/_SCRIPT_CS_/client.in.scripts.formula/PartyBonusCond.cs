using System;
using System.Collections.Generic;

// Which PARTY_BONUS rows a party meets: "leader_bonus" rows when the leader (first card, alive) is cond_val[0],
// "cardid" rows when the party holds every card id of cond_val. Bonus ids are the table's row keys.
public class PartyBonusCond
{
	public enum COND_TYPE { cardid, leader_bonus }

	public int all_hits;		// combo hits of the current raid battle
	int leader_bonus_id;		// leader bonus of the party checked last (0: none)

	public List<string> GetValidBonus(List<Card> cards, bool is_leader_alive, bool is_fortress)
	{
		List<string> ret = new List<string>();
		leader_bonus_id = 0;
		if (cards == null || cards.Count == 0)
			return ret;

		List<int> ids = cards.ConvertAll(c => c.id);
		List<string> keys = App.db.GetKeys(DATA_DB.DT.PARTY_BONUS);
		keys.Sort((x, y) => Convert.ToInt32(x) - Convert.ToInt32(y));
		foreach (string key in keys)
		{
			List<object> row = App.db.GetRow(DATA_DB.DT.PARTY_BONUS, key);
			List<int> vals = row.Get<List<object>>(DATA_DB.PARTY_BONUS.cond_val).ConvertAll(o => Convert.ToInt32(o));
			switch (row.GetEnum<COND_TYPE>(DATA_DB.PARTY_BONUS.cond_type))
			{
			case COND_TYPE.leader_bonus:
				if (is_leader_alive && vals.Count > 0 && vals[0] == ids[0])
				{
					leader_bonus_id = Convert.ToInt32(key);
					ret.Add(key);
				}
				break;
			case COND_TYPE.cardid:
				if (vals.TrueForAll(v => ids.Contains(v)))
					ret.Add(key);
				break;
			}
		}
		return ret;
	}

	public List<string> GetValidBattleBonus(BattleLogic.BATTLE_USER_INFO info, bool is_leader_alive = true, bool is_fortress = false)
	{
		return GetValidBonus(info.cards.ConvertAll(bc => (Card)bc), is_leader_alive, is_fortress);
	}

	public int GetLeaderBonusID()
	{
		return leader_bonus_id;
	}

	// the cards of matchers that a bonus applies to: all of them for a leader bonus, else those named in cond_val
	public List<BattleCard> GetMatchers(string bonus_id, List<BattleCard> matchers)
	{
		List<object> row = App.db.GetRow(DATA_DB.DT.PARTY_BONUS, bonus_id);
		if (row.GetEnum<COND_TYPE>(DATA_DB.PARTY_BONUS.cond_type) == COND_TYPE.leader_bonus)
			return new List<BattleCard>(matchers);
		List<int> vals = row.Get<List<object>>(DATA_DB.PARTY_BONUS.cond_val).ConvertAll(o => Convert.ToInt32(o));
		return matchers.FindAll(bc => vals.Contains(bc.id));
	}
}
