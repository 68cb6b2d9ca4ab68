/*
 * Models a guardian card that carries a five-slot integer option list on top of the base card's
 * fields. Every constructor first fills that list with five zeros, because G_Init copies incoming
 * options into it slot by slot rather than replacing it. The id-based constructors read rank,
 * rarity, kind and class from the card birth table and then hand all values to G_Init. G_Init also
 * resets power, option, equipment and absorb slots. ApplyExp adds experience and recomputes level
 * from the guardian experience table in Fomula, which also supplies the AP and HP gained on a
 * level change.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class GuardianCard : Card
{
    /// <summary>
    /// Holds exactly five entries after any constructor shown here, or the source card's count when
    /// copied; G_Init writes into existing slots by index and never grows the list.
    /// </summary>
    public List<int> g_options;
    // rarity grades named for guardian cards
    public static class Rarity
    {
        public const Def.RARITY ULTRA_RARE = Def.RARITY.unique;
    }
    /// <summary>
    /// Leaves every other field as the base constructor sets it; only the option slots are
    /// prepared.
    /// </summary>
    public GuardianCard() : base()
    {
        List<int> option = new List<int>();
        option.Add(0);
        option.Add(0);
        option.Add(0);
        option.Add(0);
        option.Add(0);
        this.g_options = option;
    }
    public GuardianCard(GuardianCard c) : base(c)
    {
        // A new list, so later option edits on either card do not reach the other.
        g_options = new List<int>(c.g_options);
    }

    /// <summary>
    /// Builds a fresh card from the birth table with max AP/DP/HP, level 1, uid 0, three zero
    /// skills and normal state; exp is whatever the base constructor left in this.exp.
    /// </summary>
    public GuardianCard(int card_id) : base(card_id)
    {
        List<int> option = new List<int>();
        option.Add(0);
        option.Add(0);
        option.Add(0);
        option.Add(0);
        option.Add(0);
        this.g_options = option;

        int rank = App.db.Get<int>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.card_rank, card_id);
        Def.RARITY rarity = (Def.RARITY)App.db.Get<int>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.rarity, card_id);
        Def.KIND kind = (Def.KIND)App.db.Get<int>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.card_kind, card_id);
        Def.CLASSIFY classfiy = App.fn.GetStringToClassify(App.db.Get<string>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.card_classfiy, card_id));
        int ap = App.db.Get<int>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.ap_max, card_id);
        int dp = App.db.Get<int>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.dp_max, card_id);
        long hp = App.db.Get<long>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.hp_max, card_id);
        // Passing this.g_options makes G_Init copy the list onto itself, so the five zeros remain.
        G_Init(0, card_id, rank, rarity, kind, ap, dp, hp, this.exp, 1, (int)classfiy, new int[3], Def.CARD_STATE.NORMAL, this.g_options);
    }
    /// <summary>
    /// Rebuilds a stored card: stats, exp, skills, state and options come from the caller, while
    /// rank, rarity, kind and class still come from the birth table.
    /// </summary>
    public GuardianCard(int carduid, int card_id, int exp, int ap, int dp, long hp, int[] skls, Def.CARD_STATE status, List<int> options, uint utime = 0) : base(card_id)
    {
        List<int> option = new List<int>();
        option.Add(0);
        option.Add(0);
        option.Add(0);
        option.Add(0);
        option.Add(0);
        this.g_options = option;

        // Table keys are strings, so each call parses every key to int before testing membership;
        // a non-numeric key would make Convert.ToInt32 throw.
        if (!App.db.GetKeys(DATA_DB.DT.CARD_BIRTH).ConvertAll<int>((string o) => { return Convert.ToInt32(o); }).Contains(card_id))
        {
            DebugEmptyLogger.Log(string.Format("carduid : {0}, cardid : {1}", carduid, card_id));
            // Nothing returns after this dialog; the birth-table lookups below still run with the
            // same id.
            App.mdm.Confirm(string.Format("card id error {0}", card_id), -40f);
        }
        int rank = App.db.Get<int>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.card_rank, card_id);
        Def.RARITY rarity = (Def.RARITY)App.db.Get<int>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.rarity, card_id);
        Def.KIND kind = (Def.KIND)App.db.Get<int>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.card_kind, card_id);
        Def.CLASSIFY classfiy = App.fn.GetStringToClassify(App.db.Get<string>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.card_classfiy, card_id));
        // Level is not taken from the caller but derived from rank and exp, so it always matches
        // the guardian experience table.
        G_Init(carduid, card_id, rank, rarity, kind, ap, dp, hp, exp, App.fm.GetGuardianCardLevel(rank, exp), (int)classfiy, skls, status, options, utime);
    }
    /// <summary>
    /// Overwrites the identity and stat fields in place; skls must hold at least three entries, and
    /// options no more entries than g_options already has.
    /// </summary>
    public void G_Init(
            int carduid,
            int card_id,
            int rank,
            Def.RARITY rarity,
            Def.KIND knd,
            int ap,
            int dp,
            long hp,
            int exp,
            int level,
            int flg,
            int[] skls,
            Def.CARD_STATE status,
            List<int> options,
            uint utime = 0)
    {
        this.carduid = carduid;
        this.id = card_id;
        this.rank = rank;
        this.rarity = rarity;
        this.kind = knd;
        this.exp = exp;
        this.level = level;
        this.ap = ap;
        this.dp = dp;
        this.hp = hp;
        this.classfiy = flg;
        this.skills[0] = skls[0];
        this.skills[1] = skls[1];
        this.skills[2] = skls[2];
        this.status = status;
        this.utime = utime;
        // Copies by index into the existing list, so extra trailing slots keep their old values
        // when options is shorter.
        for (int i = 0; i < options.Count; i++)
            this.g_options[i] = options[i];

        // Every call discards power, the four-entry option array, all three equipped items, the
        // owned item and the three absorb slots (-1 each).
        this.power = Def.POWER.D;
        this.options = new int[4];
        this.equiped_item = new CardItem[3] { new CardItem(0, 0), new CardItem(0, 0), new CardItem(0, 0) };
        this.own_item = new CardItem(0, 0);
        this.equiped_absorb = new CardAbsorb[3] { new CardAbsorb(-1), new CardAbsorb(-1), new CardAbsorb(-1) };
    }

    public void G_Init(GuardianCard g_c)
    {
        // Re-initialises from another guardian card; skills and options are copied element by
        // element, so this card shares neither the array nor the list with g_c.
        G_Init(g_c.carduid,
            g_c.id,
            g_c.rank,
            g_c.rarity,
            g_c.kind,
            g_c.ap,
            g_c.dp,
            g_c.hp,
            g_c.exp,
            g_c.level,
            g_c.classfiy,
            g_c.skills,
            g_c.status,
            g_c.g_options,
            g_c.utime);
    }

    /// <summary>
    /// Level follows cumulative exp, and the AP/HP bonus is added once per call whenever the level
    /// differs, so jumping from level 3 to 5 in one call still adds a single increment.
    /// </summary>
    public override void ApplyExp(int exp)
    {
        this.exp += exp;
        int new_lvl = App.fm.GetGuardianCardLevel(rank, this.exp);
        if (new_lvl != level)
        {
            level = new_lvl;
            ap += App.fm.GetGuardianLevelUpVauleAp(this);
            hp += App.fm.GetGuardianLevelUpVauleHp(this);
        }
    }
}
