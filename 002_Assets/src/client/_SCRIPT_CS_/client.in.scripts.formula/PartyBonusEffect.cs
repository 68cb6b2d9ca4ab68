using System;
using System.Collections.Generic;

// Puts the effects of a party's valid bonuses on its cards before a battle. PARTY_BONUS.effect holds
// {"ap","dp","hp","skill_rate","critical_rate","critical_dmg"}: an integer adds that much, a fraction multiplies.
public class PartyBonusEffect
{
	static readonly string[] KEYS = { "ap", "dp", "hp", "skill_rate", "critical_rate", "critical_dmg" };

	public void EffectOn(BattleLogic.BATTLE_USER_INFO info, List<BattleCard> enemies, bool is_boss_raid_battle)
	{
		if (info.cards == null || info.cards.Count == 0)
			return;

		foreach (string bonus_id in App.fm.party_bonus_cond.GetValidBattleBonus(info, !info.cards[0].isDeath))
		{
			Dictionary<string, object> effect = App.db.Get<Dictionary<string, object>>(DATA_DB.DT.PARTY_BONUS, DATA_DB.PARTY_BONUS.effect, bonus_id);
			if (effect == null)
				continue;

			object[] v = new object[KEYS.Length];
			for (int i = 0; i < KEYS.Length; i++)
			{
				object o;
				if (!effect.TryGetValue(KEYS[i], out o) || o == null) continue;
				v[i] = (o is double || i >= 3) ? (object)Convert.ToSingle(o) : Convert.ToInt32(o);
			}
			foreach (BattleCard bc in App.fm.party_bonus_cond.GetMatchers(bonus_id, info.cards))
				bc.UpdatePartyBonus(v[0], v[1], v[2], v[3], v[4], v[5]);
		}
	}
}
