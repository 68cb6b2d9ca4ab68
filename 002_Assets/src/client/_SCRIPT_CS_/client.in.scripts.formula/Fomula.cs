/*
 * Collects the card game's numeric rules: prices, experience, levels, match points, guardian
 * growth and the comparers used to order cards and titles. Rank-indexed tables have eight slots
 * with index 0 holding -99, so ranks are expected in 1..7. Rarity tables have four slots, indexed
 * by the rarity enum cast to int. Many results come from App.db tables, and an exception table
 * keyed by card id is checked first where one exists. Level lookups build a list of (level,
 * threshold) pairs sorted by level descending and return the first level whose threshold the exp
 * reaches. Auto-select filters, sorts with a comparer, then fills a party greedily within a cost
 * budget.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;


public class Fomula
{
	
    public PartyBonusCond party_bonus_cond = new PartyBonusCond();
    public PartyBonusEffect party_bonus_effect = new PartyBonusEffect();
    private static float[] rank_table = new float[8] { -99f, 1f, 1.5f, 2.5f, 4f, 6f, 7f, 8f };
    private static float[] sell_rank_table = new float[8] { -99f, 1f, 1.5f, 2.5f, 4f, 6f, 7f, 10f };
    private static float[] merge_rank_table = new float[8] { -99f, 0.6f, 1f, 1.5f, 3f, 5f, 6f, 7f };
    private static float[] party_rank_table = new float[8] { -99f, 1f, 1.4f, 1.9f, 2.8f, 3.5f, 5.5f, 7.5f };
    private static float[] devil_grow_exp_rarity_table = new float[4] { 1f, 1.1f, 1.2f, 1.5f };
    private static float[] g_sell_rank_table = new float[8] { -99f, 1f, 1.5f, 2.5f, 4f, 6f, 7f, 10f };
    private static float[] g_sell_rarity_table = new float[4] { 1f, 1.1f, 1.2f, 1.5f };
    private static float[] g_level_up_rank_table = new float[8] { -99f, 1f, 1.5f, 3f, 4f, 5f, 6f, 7f };
    private static float[] g_level_up_rarity_table = new float[4] { 0.5f, 1f, 2f, 1f };
    #region FORMULA_SELL
    /// <summary>
    /// The cost key packs rank and upgrade: rank 3 with the card's own item at upgrade 2 gives 302;
    /// any other item counts as upgrade 0, giving 300.
    /// </summary>
    public int GetCardItemEquipCost(Card.CardItem item, Card c)
    {
        // 아이템 착용에 필요한 비용 계산
        int lvl = item.id == c.own_item.id ? item.upgrade : 0;
        int key = c.rank * 100 + lvl;
        return App.db.Get<int>(DATA_DB.DT.EQUIP_COIN_COST, DATA_DB.EQUIP_COIN_COST.cost, key);
    }

    public int GetCardMergePrice(Card c)// 합성(revive) 비용
    {
        // Adds half of the card's exp to the base merge coin and truncates: exp 300 adds 150.
        return (int)(App.ci.GetCoinDevilMerge() + c.exp * 0.5f);
    }

    public int GetCardSellPrice(Card c)// 판매 비용
    {
        // Cards listed in the exception table use a fixed reward instead of the rank/rarity
        // formula.
        List<string> data_list = App.db.GetTable(DATA_DB.DT.EXCEPTION_COIN).Keys.ToList<string>();	//데이터 리스트
        if (data_list.Contains(c.id.ToString()))
        {
            return App.db.Get<int>(DATA_DB.DT.EXCEPTION_COIN, DATA_DB.EXCEPTION_COIN.reward_coin, c.id);
        }

        return GetCardSellPrice(c.rank, (int)c.rarity);
    }

    /// <summary>
    /// Rank 3 and rarity 1 give r=2.5 and s=1.1, so 50×6.25=312.5, plus 312.5×(1.65−1)=203.125,
    /// totalling 515.625, which truncates to 515.
    /// </summary>
    private int GetCardSellPrice(int rank, int rarity)// 판매 비용
    {
        float r = sell_rank_table[rank];
        float s = devil_grow_exp_rarity_table[rarity];
        float grow_need_exp = 50f * r * r;
        return (int)(grow_need_exp + grow_need_exp * (s * 1.5f - 1f));
    }

    public int GetCardMergeResultExp(Card c)
    {
        // 합성시 획득하는 경험치
        List<string> exception_key = App.db.GetTable(DATA_DB.DT.EXCEPTION_EXP).Keys.ToList<string>();	//데이터 리스트
        // The event value acts as a percentage; without an event it is 100, a multiplier of 1.
        int exp_per = App.em.Is_CardExp_Event() ? App.em.Get_CardExpEvent_id() : 100;
        float exp_per_f = (float)exp_per / 100f;
        if (exception_key.Contains(c.id.ToString()))
        {
            return (int)(App.db.Get<int>(DATA_DB.DT.EXCEPTION_EXP, DATA_DB.EXCEPTION_EXP.reward_exp, c.id) * exp_per_f);
        }

        float f = merge_rank_table[c.rank];
        float devil_base = devil_grow_exp_rarity_table[(int)c.rarity];
        int c_exp = c.exp;
        // Rank 2, rarity 0 and exp 100 give f=1 and base=1: 100 + 100×0.5 + 60 = 210, then scaled
        // by the event multiplier and truncated.
        return (int)((100f * (f * f) + 100f * (f * f) * (devil_base * 1.5 - 1.0) + c_exp * 0.6) * exp_per_f);
    }

    public int GetCardUpgradeExchangePoint(Card c)
    {
        float point_per_f = 1f;
        // -1 marks no daily event, so the multiplier stays 1; otherwise the value is read as a
        // percentage.
        if (App.em.Get_Daily_Devilpoint() != -1)
            point_per_f = (float)App.em.Get_Daily_Devilpoint() / 100f;
        
        List<string> data_list = App.db.GetTable(DATA_DB.DT.EXCEPTION_POINT).Keys.ToList<string>();	//데이터 리스트
        if (data_list.Contains(c.id.ToString()))
        {
            return (int)Math.Truncate(App.db.Get<int>(DATA_DB.DT.EXCEPTION_POINT, DATA_DB.EXCEPTION_POINT.reward_point, c.id) * point_per_f);
        }

        int id = GetCardUpgradeExchangeId(c);
        int p = App.db.Get<int>(DATA_DB.DT.UPGRADE_EXCHANGE_POINT, DATA_DB.UPGRADE_EXCHANGE_POINT.get_point, id);
        return (int)Math.Truncate(p * point_per_f);
    }

    public int GetCardUpgradeExchangeCost(Card c)
    {
        List<string> data_list = App.db.GetTable(DATA_DB.DT.EXCEPTION_POINT).Keys.ToList<string>();	//데이터 리스트
        if (data_list.Contains(c.id.ToString()))
        {
            return App.db.Get<int>(DATA_DB.DT.EXCEPTION_POINT, DATA_DB.EXCEPTION_POINT.need_coin, c.id);
        }

        int id = GetCardUpgradeExchangeId(c);
        return App.db.Get<int>(DATA_DB.DT.UPGRADE_EXCHANGE_POINT, DATA_DB.UPGRADE_EXCHANGE_POINT.cost, id);
    }

    /// <summary>
    /// Packs four rarities per rank into one row id: rank 1 rarity 0 gives 1, rank 2 rarity 3 gives
    /// (1)×4+4=8.
    /// </summary>
    private int GetCardUpgradeExchangeId(Card c)
    {
        return (c.rank - 1) * 4 + (int)(c.rarity + 1);
    }
    #endregion
    #region AUTO_SELECT
    public List<Card> GetAutoSelectCards(List<Card> cards, int max_pp)
    {
        // Works on a copy so the caller's list keeps its order and contents.
        List<Card> card_list = new List<Card>(cards);

        card_list = card_list.FindAll((Card c) =>
        {
            return c.status != Def.CARD_STATE.IN_TARDE && c.status != Def.CARD_STATE.DARKEXPLORE;
        });
        // Negating the comparer gives a descending order, so the highest-ranked candidates are
        // offered to the budget first.
        card_list.Sort((Card x, Card y) =>
        {
            return -CmpAutoSelectDelta(x, y);
        });
        List<Card> sel_card = TakePPCards(card_list, max_pp);
        return sel_card;
    }

    /// <summary>
    /// Compares class group first, then rank, level, rank-normalised strength, id and finally uid,
    /// so two distinct cards never compare equal unless their uids match.
    /// </summary>
    private int CmpAutoSelectDelta(Card x, Card y)
    {
        int s = AutoSortSub(x.classfiy, y.classfiy);
        if (s != 0) return s;
        int d1 = x.rank - y.rank;
        if (d1 != 0) return d1;
        int d3 = x.level - y.level;
        if (d3 != 0) return d3;
        // Strength is divided by the party rank factor: AP 100, DP 50, HP 1000 gives
        // 200+250+1000=1450, and at rank 2 that is 1450/1.4≈1035.7, floored to 1035.
        int g_x = App.math.FloorToInt((float)GetPartyStrength(x) / party_rank_table[x.rank]);
        int g_y = App.math.FloorToInt((float)GetPartyStrength(y) / party_rank_table[y.rank]);
        int d5 = g_x - g_y;
        if (d5 != 0) return d5;
        int d6 = x.id - y.id;
        if (d6 != 0) return d6;
        return x.carduid - y.carduid;
    }

    private int AutoSortSub(int x, int y)
    {
        // Classes 0, 1 and 3 score 2 and all others 1; with the caller's negation those classes
        // sort first.
        var sx = (x == 0 || x == 1 || x == 3) ? 2 : 1;
        var sy = (y == 0 || y == 1 || y == 3) ? 2 : 1;
        return sx - sy;
    }

    public int GetPartyStrength(Card c)
    {
        // Weights AP by 2 and DP by 5, adds HP, then floors.
        return App.math.FloorToInt(2f * c.ap + 5f * c.dp + c.hp);
    }

    /// <summary>
    /// Greedy fill: each card is taken if its cost fits the remaining budget and its id is not
    /// already in the party; the loop stops once the budget reaches exactly zero, and only the
    /// first six picks are returned.
    /// </summary>
    private List<Card> TakePPCards(List<Card> cs, int max_pp)
    {
        List<Card> tmp_party = new List<Card>();

        int curr_pp = 0;
        foreach (Card card in cs)
        {
            if (max_pp == 0) break;
            curr_pp = card.cost;
            if (max_pp < curr_pp) continue;
            if (tmp_party.Any<Card>((Card t) => { return t.id == card.id; })) continue;
            max_pp -= curr_pp;
            tmp_party.Add(card);
        }
        return tmp_party.Take(6).ToList();
    }

    /// <summary>
    /// Orders ascending by rank, then id, then uid.
    /// </summary>
    private int CmpAutoPartySort(Card x, Card y)
    {
        int d1 = x.rank - y.rank;
        if (d1 != 0)
        {
            return d1;
        }
        int d2 = x.id - y.id;
        if (d2 != 0)
        {
            return d2;
        }
        return x.carduid - y.carduid;
    }
    #endregion
    #region EXP_LEVEL

    /// <summary>
    /// The list runs from highest level down, so the first threshold not above exp is the highest
    /// reached: thresholds 3:200, 2:100, 1:0 with exp 150 return 2; if none match, 1.
    /// </summary>
    public int GetCardLevel(int rank, int exp)
    {
        List<Pair<int, int>> l = GetCardExpList(rank);

        foreach(var p in l)
        {
            if(exp >= p.v)
            {
                return p.k;
            }
        }
        return 1;
    }

    public int GetGuardianCardLevel(int rank, int exp)
    {
        List<Pair<int, int>> l = GetCardExpList(rank, true);

        foreach (var p in l)
        {
            if (exp >= p.v)
            {
                return p.k;
            }
        }
        return 1;
    }

    /// <summary>
    /// Each table row is keyed by level as a string, and the rank picks the column offset from
    /// LV_1_100, so one table serves every rank.
    /// </summary>
    private List<Pair<int, int>> GetCardExpList(int rank, bool guardian = false)
    {
        Dictionary<string, object> table = guardian ? App.db.GetTable(DATA_DB.DT.CREW_CARD_EXP) : App.db.GetTable(DATA_DB.DT.CARD_EXP);
        List<Pair<int, int>> l = new List<Pair<int, int>>();
        if (rank == 0) DebugEmptyLogger.Log("");
        if (!guardian)
            foreach (KeyValuePair<string, object> item in table)
                l.Add(new Pair<int, int>(Convert.ToInt32(item.Key), ((List<object>)item.Value).Get<int>(DATA_DB.CARD_EXP.LV_1_100 + (rank - 1))));
        else
            foreach (KeyValuePair<string, object> item in table)
                l.Add(new Pair<int, int>(Convert.ToInt32(item.Key), ((List<object>)item.Value).Get<int>(DATA_DB.CREW_CARD_EXP.LV_1_100 + (rank - 1))));

        // Sorting by level descending is what lets the level lookups stop at the first match.
        l.Sort((x, y) =>
        {
            return y.k - x.k;
        });
        return l;
    }

    /// <summary>
    /// Returns progress between this level's threshold and the next: current 100, next 200 and exp
    /// 150 give 0.5.
    /// </summary>
    public float GetExpPerc(int lvl, int rank, int exp, bool guardian = false)
    {
        int current;
        int next;
        if (!guardian)
        {
            current = App.db.Get<int>(DATA_DB.DT.CARD_EXP, (DATA_DB.CARD_EXP)(DATA_DB.CARD_EXP.LV_1_100 + ((int)rank - 1)), lvl);
            // At level 40 next equals current, so the zero-width check below returns 0 instead of
            // dividing.
            if (lvl == 40)
                next = current;
            else
                next = App.db.Get<int>(DATA_DB.DT.CARD_EXP, (DATA_DB.CARD_EXP)(DATA_DB.CARD_EXP.LV_1_100 + ((int)rank - 1)), lvl + 1);
        }
        else
        {
            current = App.db.Get<int>(DATA_DB.DT.CREW_CARD_EXP, (DATA_DB.CREW_CARD_EXP)(DATA_DB.CREW_CARD_EXP.LV_1_100 + ((int)rank - 1)), lvl);
            if (lvl == 40)
                next = current;
            else
                next = App.db.Get<int>(DATA_DB.DT.CREW_CARD_EXP, (DATA_DB.CREW_CARD_EXP)(DATA_DB.CREW_CARD_EXP.LV_1_100 + ((int)rank - 1)), lvl + 1);
        }
        if (next - current == 0)
            return 0f;

        return (float)((float)(exp - current) / (float)(next - current));
    }

    /// <summary>
    /// Same descending search as the card level lookup, but over the user experience table's single
    /// column.
    /// </summary>
    public int GetUserLevel(int exp)
    {
        List<Pair<int, int>> l = GetUserExpList();

        foreach (var p in l)
        {
            if (exp >= p.v)
            {
                return p.k;
            }
        }
        return 1;
    }

    private List<Pair<int, int>> GetUserExpList()
    {
        Dictionary<string, object> table = App.db.GetTable(DATA_DB.DT.USER_EXP);
        List<Pair<int, int>> l = new List<Pair<int, int>>();

        foreach (KeyValuePair<string, object> item in table)
        {
            l.Add(new Pair<int, int>(Convert.ToInt32(item.Key), ((List<object>)item.Value).Get<int>(DATA_DB.USER_EXP.user_exp)));
        }

        l.Sort((x, y) =>
        {
            return y.k - x.k;
        });

        return l;
    }
    #endregion
    #region MERCENARY_COST

    public int GetMercenaryCost(int rank, Def.RARITY rarity)
    {
        // Rank 3 with rarity 2 gives 3×10×(1+1)=60; rank 2 with rarity 1 gives 20×1.5=30.
        return (int)System.Math.Round(rank * 10.0f * (1.0f + (int)rarity * 0.5f));
    }
    #endregion

    #region MATCH
    /// <summary>
    /// Scores a party for arena matching from summed AP, HP, rarity factors and levels, the average
    /// rank factor, and the count of valid party bonuses.
    /// </summary>
    public int GetArenaMatchPoint(List<Card> cards)
    {
        int point = 0;
        long hp = 0;
        float rr_point = 0f;
        int lvl = 0;
        float r = 0f;
        int card_cnt = cards.Count;
        BattleLogic.BATTLE_USER_INFO info = new BattleLogic.BATTLE_USER_INFO();
        info.cards = cards.ConvertAll<BattleCard>((Card c) => { return new BattleCard(c); });
        info.title_id = App.my.user_info.Get_Title();
        // Cards are wrapped as battle cards with the user's title so the bonus rules can be
        // evaluated as in a fortress battle.
        int p_bc = App.fm.party_bonus_cond.GetValidBattleBonus(info, is_fortress: true).Count;
        foreach (Card c in cards)
        {
            point += c.ap;
            hp += c.hp;
            rr_point += devil_grow_exp_rarity_table[(int)c.rarity];
            lvl += c.level;
            r += rank_table[c.rank];
        }
        // One rank-1, rarity-0, level-10 card with AP 100, HP 1000 and no bonus gives
        // 200+1000+1000+20+5000 = 7220.
        float result = point * 2 + hp + rr_point * 1000f + lvl * 2 + r/ (float)card_cnt * 5000f + p_bc * 500;
        return Mathf.RoundToInt(result);
    }
    #endregion

    #region SORTING 정렬
    /// <summary>
    /// Ascending comparers chain field differences and fall back to uid, so equal keys still get a
    /// fixed order; utime is unsigned, so its difference is cast to int.
    /// </summary>
    public int CmpTimeSort(Card x, Card y)
    {
        int deltaTime = (int)(x.utime - y.utime);
        if (deltaTime != 0) return deltaTime;
        int deltaRank = x.rank - y.rank;
        if (deltaRank != 0) return deltaRank;
        int deltaRarity = (int)x.rarity - (int)y.rarity;
        if (deltaRarity != 0) return deltaRarity;
        int deltaId = x.id - y.id;
        if (deltaId != 0) return deltaId;
        int deltaLvl = x.level - y.level;
        if (deltaLvl != 0) return deltaLvl;
        int deltaPower = (int)x.power - (int)y.power;
        if (deltaPower != 0) return deltaPower;
        return x.carduid - y.carduid;
    }

    public int CmpRankSort(Card x, Card y)
    {
        int deltaRank = x.rank - y.rank;
        if (deltaRank != 0) return deltaRank;
        int deltaRarity = (int)x.rarity - (int)y.rarity;
        if (deltaRarity != 0) return deltaRarity;
        int deltaId = x.id - y.id;
        if (deltaId != 0) return deltaId;
        int deltaLvl = x.level - y.level;
        if (deltaLvl != 0) return deltaLvl;
        int deltaPower = (int)x.power - (int)y.power;
        if (deltaPower != 0) return deltaPower;
        return x.carduid - y.carduid;
    }

    public int CmpLevelSort(Card x, Card y)
    {
        int deltaLvl = x.level - y.level;
        if (deltaLvl != 0) return deltaLvl;
        int deltaRank = x.rank - y.rank;
        if (deltaRank != 0) return deltaRank;
        int deltaRarity = (int)x.rarity - (int)y.rarity;
        if (deltaRarity != 0) return deltaRarity;
        int deltaId = x.id - y.id;
        if (deltaId != 0) return deltaId;
        int deltaPower = (int)x.power - (int)y.power;
        if (deltaPower != 0) return deltaPower;
        return x.carduid - y.carduid;
    }

    public int CmpCostSort(Card x, Card y)
    {
        int deltaCost = x.cost - y.cost;
        if (deltaCost != 0) return deltaCost;
        int deltaRank = x.rank - y.rank;
        if (deltaRank != 0) return deltaRank;
        int deltaRarity = (int)x.rarity - (int)y.rarity;
        if (deltaRarity != 0) return deltaRarity;
        int deltaId = x.id - y.id;
        if (deltaId != 0) return deltaId;
        int deltaLvl = x.level - y.level;
        if (deltaLvl != 0) return deltaLvl;
        int deltaPower = (int)x.power - (int)y.power;
        if (deltaPower != 0) return deltaPower;
        return x.carduid - y.carduid;
    }

    /// <summary>
    /// Kind ascending, then every later key descending.
    /// </summary>
    public int CmpOuterSort(Card x, Card y)
    {
        int deltaKind = (int)x.kind - (int)y.kind;
        if (deltaKind != 0) return deltaKind;
        int deltaRank = x.rank - y.rank;
        if (deltaRank != 0) return -deltaRank;
        int deltaRarity = (int)x.rarity - (int)y.rarity;
        if (deltaRarity != 0) return -deltaRarity;
        int deltaId = x.id - y.id;
        if (deltaId != 0) return -deltaId;
        int deltaLvl = x.level - y.level;
        if (deltaLvl != 0) return -deltaLvl;
        int deltaPower = (int)x.power - (int)y.power;
        if (deltaPower != 0) return -deltaPower;
        return -(x.carduid - y.carduid);
    }
    public int CmpHeavenSort(Card x, Card y)
    {
        int deltaKind = HevenSortSub((int)x.kind, (int)y.kind);
        if (deltaKind != 0) return deltaKind;
        int deltaRank = x.rank - y.rank;
        if (deltaRank != 0) return -deltaRank;
        int deltaRarity = (int)x.rarity - (int)y.rarity;
        if (deltaRarity != 0) return -deltaRarity;
        int deltaId = x.id - y.id;
        if (deltaId != 0) return -deltaId;
        int deltaLvl = x.level - y.level;
        if (deltaLvl != 0) return -deltaLvl;
        int deltaPower = (int)x.power - (int)y.power;
        if (deltaPower != 0) return -deltaPower;
        return -(x.carduid - y.carduid);
    }

    /// <summary>
    /// Ranks kinds in the order 1, then 2, then 0.
    /// </summary>
    private int HevenSortSub(int x, int y)
    {
        if ((x == 1 && y == 2) || (x == 2 && y == 0) || (x == 1 && y == 0))
        {
            return -1;
        }
        else if (x == y)
            return 0;
        else
            return 1;
    }

    public int CmpDevildomSort(Card x, Card y)
    {
        int deltaKind = DevildomSortSub((int)x.kind, (int)y.kind);
        if (deltaKind != 0) return deltaKind;
        int deltaRank = x.rank - y.rank;
        if (deltaRank != 0) return -deltaRank;
        int deltaRarity = (int)x.rarity - (int)y.rarity;
        if (deltaRarity != 0) return -deltaRarity;
        int deltaId = x.id - y.id;
        if (deltaId != 0) return -deltaId;
        int deltaLvl = x.level - y.level;
        if (deltaLvl != 0) return -deltaLvl;
        int deltaPower = (int)x.power - (int)y.power;
        if (deltaPower != 0) return -deltaPower;
        return -(x.carduid - y.carduid);
    }
    public int CmpLockSort(Card x, Card y)
    {
        int deltaKind = LockSortSub(x.status_detail, y.status_detail);
        if (deltaKind != 0) return deltaKind;
        int deltaRank = x.rank - y.rank;
        if (deltaRank != 0) return -deltaRank;
        int deltaRarity = (int)x.rarity - (int)y.rarity;
        if (deltaRarity != 0) return -deltaRarity;
        int deltaId = x.id - y.id;
        if (deltaId != 0) return -deltaId;
        int deltaLvl = x.level - y.level;
        if (deltaLvl != 0) return -deltaLvl;
        int deltaPower = (int)x.power - (int)y.power;
        if (deltaPower != 0) return -deltaPower;
        return -(x.carduid - y.carduid);
    }

    /// <summary>
    /// Ascending by title id.
    /// </summary>
    public int CmpTitleOwnSort(Title x, Title y)
    {
        return x.m_id - y.m_id;
    }

    public int CmpTitleRankSort(Title x, Title y, Def.OWN_TITLE_LIST_SORT_OPT opt)
    {
        // Unowned titles come before owned ones; without an ownership difference, rank and id
        // decide.
        if (opt == Def.OWN_TITLE_LIST_SORT_OPT.POSSESSION) //소유여부 정렬
        {
            if (x.m_own && !y.m_own) return 1;
            if (y.m_own && !x.m_own) return -1;
        }
        else //등급별 정렬
        {
            // Options outside the switch leave the target rank at 0, the same as COMMON.
            int SORT_RANK = 0;
            switch (opt)
            {
                case Def.OWN_TITLE_LIST_SORT_OPT.EPIC:
                    SORT_RANK = 3;
                    break;

                case Def.OWN_TITLE_LIST_SORT_OPT.RARE:
                    SORT_RANK = 2;
                    break;

                case Def.OWN_TITLE_LIST_SORT_OPT.UNCOMMON:
                    SORT_RANK = 1;
                    break;

                case Def.OWN_TITLE_LIST_SORT_OPT.COMMON:
                    SORT_RANK = 0;
                    break;
            }

            // Titles of the chosen rank are placed after the others.
            if (x.m_rank == SORT_RANK && y.m_rank != SORT_RANK) return 1;
            if (y.m_rank == SORT_RANK && x.m_rank != SORT_RANK) return -1;
        }

        int deltaRank = x.m_rank - y.m_rank;
        if (deltaRank != 0) return deltaRank;

        // Ties on rank are broken by descending title id.
        return y.m_id - x.m_id;
    }

    /// <summary>
    /// Ranks kinds in the order 2, then 0, then 1.
    /// </summary>
    private int DevildomSortSub(int x, int y)
    {
        if ((x == 2 && y == 0) || (x == 0 && y == 1) || (x == 2 && y == 1))
        {
            return -1;
        }
        else if (x == y)
            return 0;
        else
            return 1;
    }

    private int LockSortSub(Def.CARD_STATE_DETAIL state_x, Def.CARD_STATE_DETAIL state_y)
    {
        int k = (state_x == Def.CARD_STATE_DETAIL.LOCK) ? 1 : 0;
        int v = (state_y == Def.CARD_STATE_DETAIL.LOCK) ? 1 : 0;
        // Locked cards sort before unlocked ones: x locked and y not gives −1.
        return v - k;
    }
    #endregion
    #region GUARDIAN
    public int GetGuardianSellCost(Card c)
    {
        float r = g_sell_rank_table[c.rank];
        float s = g_sell_rarity_table[(int)c.rarity];
        int base_cost = Def.CREW_GUARDIAN_SELL_VARIABLE;
        // Rank 2 and rarity 0 give r²=2.25 and s=1, so the price is 2.25B + 2.25B×0.5 + 100000,
        // where B is the sell constant.
        return (int)(base_cost * (r * r) + base_cost * (r * r) * (s * 1.5 - 1.0) + 100000.0);
    }

    public int GetGuardianUpCost(Card c)
    {
        float r = g_sell_rank_table[c.rank];
        float s = g_sell_rarity_table[(int)c.rarity];
        int base_cost = Def.CREW_GUARDIAN_SELL_VARIABLE;
        // Same base sum as the sell cost, scaled to 7.5% before truncation.
        return (int)((base_cost * (r * r) + base_cost * (r * r) * (s * 1.5 - 1.0) + 100000.0) * 0.075);
    }

    public int GetCardSkillCnt(int lvl)
    {
        // Level 40 or more unlocks three skills, 20 to 39 two, and below 20 one.
        if (lvl >= 40) return 3;
        if (lvl >= 20) return 2;
        return 1;
    }

    public int GetGuardianLevelUpVauleAp(GuardianCard c)
    {
        float r = g_level_up_rank_table[c.rank];
        float s = g_level_up_rarity_table[(int)c.rarity];
        // Rank 3 with rarity 2 gives 20×3 + 2×50 = 160 AP per level change.
        return (int)(20f * r + s * 50f);
    }

    public int GetGuardianLevelUpVauleHp(GuardianCard c)
    {
        float r = g_level_up_rank_table[c.rank];
        float s = g_level_up_rarity_table[(int)c.rarity];
        // Rank 3 with rarity 2 gives 500000×3 + 1000000×2 = 3,500,000 HP.
        return (int)(500000f * r + 1000000f * s);
    }
    #endregion
}
