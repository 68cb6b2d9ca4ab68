/*
 * Holds the selection state for two card operations, chosen by sub_stat: single-card upgrade and
 * three-slot fusion. In upgrade mode, choosing a base card loads its upgrade row and gathers owned
 * material cards; CheckEnableUpgade then validates the costs before SendReqUpgradeMsg sends the
 * request. In fusion mode, each chosen card fills card_slot[select_slot]. The cards offered for a
 * slot are limited to what fusion recipes still allow, given the cards in the other slots. Once
 * all three slots are filled, SetFusionResult picks a matching recipe and stores its result and
 * cost. Slot 0 must be filled before slots 1 and 2 are offered.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class CardUpgradeManager
{
    /// <summary>
    /// Index of the fusion slot being filled. It must be 0 to 2 before the fusion-mode calls that
    /// index card_slot with it.
    /// </summary>
    public int select_slot = -1;
    /// <summary>
    /// This is a struct, so InitInfo and the field writes in SetUpgradeInfo change upgrade_info in
    /// place, while GetUpgradeInfo hands out a copy.
    /// </summary>
    public struct UPGRADE_INFO
    {
        public int table_id;
        public int meterial_id;
        public int meterial_cnt;
        public int cost;
        public int upgrade_point;
        public string upgrade_text;

        public void InitInfo(int id, int m_id, int m_cnt, int _cost, int _upgrade_point, string _upgrade_text)
        {
            this.table_id = id;
            this.meterial_id = m_id;
            this.meterial_cnt = m_cnt;
            this.cost = _cost;
            this.upgrade_point = _upgrade_point;
            this.upgrade_text = _upgrade_text;
        }
    }

    /// <summary>
    /// One recipe requirement: a card id and the minimum level a card must have to satisfy it. It
    /// is a class, so Remove and Contains on lists of these compare instances, which the
    /// slot-matching code relies on.
    /// </summary>
    public class FUSION_CARD
    {
        public int card_id;
        public int need_level;

        public FUSION_CARD(int id, int level)
        {
            this.card_id = id;
            this.need_level = level;
        }
    }

    private Def.DEVIL_WORK_STATE state;
    public Def.UPGRADESTAT sub_stat;

    /// <summary>
    /// -1 means there is no result (fewer than three slots filled, or no recipe matched). -2 means
    /// the matched recipe has more than one possible result card. Any other value is the result
    /// card id.
    /// </summary>
    private int fusion_card_id = -1;
    private bool is_single_layout;
    private UPGRADE_INFO upgrade_info;
    /// <summary>
    /// Can be null until SetUpgradeInfo builds it, which is why InitUpgradeData and
    /// CheckOwnMeterialCnt check for null.
    /// </summary>
    private List<Card> own_meterial_list;
    public Card base_card;
    public Card[] card_slot = new Card[3];
    /// <summary>
    /// Coin cost of the matched fusion recipe, or 0 when there is none.
    /// </summary>
    private int cost;

    private void Awake()
    {
        own_meterial_list = new List<Card>();
        state = Def.DEVIL_WORK_STATE.NONE;
        is_single_layout = true;
        sub_stat = Def.UPGRADESTAT.NORMAL;
    }

    public void InitData()
    {
        state = Def.DEVIL_WORK_STATE.NONE;
        InitUpgradeData();
        InitFusionData();
    }

    public void InitUpgradeData()
    {
        base_card = null;
        // All-zero values include table_id 0, which SetUpgradeInfo also uses to mean that no
        // upgrade row applies.
        upgrade_info.InitInfo(0, 0, 0, 0, 0, string.Empty);

        if (own_meterial_list != null)
        {
            own_meterial_list.Clear();
        }
    }

    public void InitFusionData()
    {
        sub_stat = Def.UPGRADESTAT.NORMAL;

        for (var i = 0; i < 3; i++)
        {
            card_slot[i] = null;
        }

        fusion_card_id = -1;
        cost = 0;
    }

    public void SetDevilWorkState(Def.DEVIL_WORK_STATE _state)
    {
        this.state = _state;
    }

    public void SetListLayout(bool is_single)
    {
        this.is_single_layout = is_single;
    }

    /// <summary>
    /// In upgrade mode the chosen card becomes the base and its upgrade data is reloaded. In fusion
    /// mode it goes into the selected slot, and the result is recomputed; that only yields a recipe
    /// once all three slots are filled.
    /// </summary>
    public void SetSelectedSlotCard(Card card)
    {
        if (Def.UPGRADESTAT.NORMAL == sub_stat)
        {
            base_card = card;

            SetUpgradeInfo();
        }
        else if (Def.UPGRADESTAT.FUSION == sub_stat)
        {
            card_slot[select_slot] = card;

            SetFusionResult();
        }
    }

    public Card GetCard()
    {
        return this.base_card;
    }

    public Def.DEVIL_WORK_STATE GetDevilWorkState()
    {
        return this.state;
    }

    public bool GetListLayout()
    {
        return this.is_single_layout;
    }

    public UPGRADE_INFO GetUpgradeInfo()
    {
        return this.upgrade_info;
    }

    public void RemoveBaseCard()
    {
        App.my.cardlist.Remove(base_card);
    }

    /// <summary>
    /// Both branches filter a copy of the player's card list, leaving App.my.cardlist itself
    /// unchanged. Upgrade mode excludes more categories than fusion mode, including wishlist and
    /// upgrade uids.
    /// </summary>
    public List<Card> GetShowedCardList()
    {
        //강화 리스트
        if (Def.UPGRADESTAT.NORMAL == sub_stat)
        {
            var all_list = new List<Card>(App.my.cardlist);

            Def.EXCEPTUID_STATE state = Def.EXCEPTUID_STATE.MEMBER |
                                        Def.EXCEPTUID_STATE.WISHLIST |
                                        Def.EXCEPTUID_STATE.UPGRADE |
                                        Def.EXCEPTUID_STATE.DARKEXPLORE |
                                        Def.EXCEPTUID_STATE.LOCK |
                                        Def.EXCEPTUID_STATE.SUPPORT;

            var except_uids = App.fn.GetExceptUid(state);
            if (except_uids != null)
            {
                all_list = all_list.FindAll(c => !except_uids.Contains(c.carduid));
            }

            return all_list;
        }
        else
        {
            return GetShowedCardList4Fusion(select_slot);
        }
    }

    /// <summary>
    /// The checks run in a fixed order and stop at the first failure, showing only that message.
    /// </summary>
    public bool CheckEnableUpgade()
    {
        //슬롯이 비어있는지 체크
        if (this.base_card == null)
        {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SLOT_IS_EMPTY_FOR_UPGRADE), -40f);
            return false;
        }

        //재료가 충분한지 체크
        if (this.CheckOwnMeterialCnt() < this.upgrade_info.meterial_cnt)
        {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.A_LACK_OF_MATERIAL), -40f);
            return false;
        }

        //강화 포인트가 충분한지 체크
        if (App.my.wallet_info.Get_upgradepoint() < this.upgrade_info.upgrade_point)
        {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_UPGRADE_POINT), -40f);
            return false;
        }

        //골드가 충분한지 체크
        if (App.my.wallet_info.Get_coin() < this.upgrade_info.cost)
        {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_SILVER), -40f);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Requires base_card to be set. Materials are taken from cards not in a party, ordered by
    /// ascending exp, keeping the first meterial_cnt cards whose id matches. If fewer match, the
    /// request carries fewer uids.
    /// </summary>
    public void SendReqUpgradeMsg()
    {
        var from_card_uid = this.base_card.carduid;

        var card_list = App.my.cardlist.FindAll(c => c.status != Def.CARD_STATE.IN_PARTY).OrderBy(c => c.exp).ToList();

        var req_card_uids = new List<int>();

        foreach (var i in card_list)
        {
            if (req_card_uids.Count < this.upgrade_info.meterial_cnt)
            {
                if (i.id == this.upgrade_info.meterial_id)
                {
                    req_card_uids.Add(i.carduid);
                }
            }
            else
            {
                break;
            }
        }

        App.lp.ReqDevilUpgrade2(from_card_uid, req_card_uids, this.upgrade_info.cost, this.upgrade_info.upgrade_point);
    }

    /// <summary>
    /// Rare cards of rank 6 or 7 map to 0, meaning no row. Otherwise index = (rank - 1) * 9 +
    /// (int)rarity * 3 + (int)kind + 1; for example rank 2, (int)rarity 1 and (int)kind 0 give 9 +
    /// 3 + 1 = 13.
    /// </summary>
    private int CalUpgradeTableIndex(Card card)
    {
        if (card.rank == 6 || card.rank == 7)
        {
            if (card.rarity == Def.RARITY.rare)
            {
                return 0;
            }
        }

        return ((card.rank - 1) * 9) + ((int)(card.rarity) * 3) + ((int)(card.kind) + 1);
    }

    public int CheckOwnMeterialCnt()
    {
        if (own_meterial_list == null)
        {
            return 0;
        }

        return own_meterial_list.Count;
    }

    public string GetUpgradeMsg(Def.RARITY r)
    {
        switch (r)
        {
            case Def.RARITY.common: break;
            case Def.RARITY.uncommon: break;
            case Def.RARITY.rare: break;
        }

        return string.Empty;
    }

    public void SetUpgradeInfo()
    {
        if (base_card == null)
        {
            return;
        }

        // Without the SIXSTAR control flag, a rare rank-5 card gets table 0 and so cannot be
        // upgraded further.
        if (App.sv.CheckControlFlag(Def.CONTROL_FLAG.SIXSTAR) == false && base_card.rank == 5 && base_card.rarity == Def.RARITY.rare)
        {
            upgrade_info.table_id = 0;
        }
        else
        {
            upgrade_info.table_id = CalUpgradeTableIndex(base_card);
        }

        // When table_id is 0, only the log runs, and material, cost and point values stay as they
        // were.
        if (upgrade_info.table_id != 0)
        {
            //DB에서 강화 정보 load
            upgrade_info.meterial_id = App.db.Get<int>(DATA_DB.DT.CARD_UPGRADE, DATA_DB.CARD_UPGRADE.meterial_id, upgrade_info.table_id);
            upgrade_info.meterial_cnt = App.db.Get<int>(DATA_DB.DT.CARD_UPGRADE, DATA_DB.CARD_UPGRADE.meterial_cnt, upgrade_info.table_id);
            upgrade_info.cost = App.db.Get<int>(DATA_DB.DT.CARD_UPGRADE, DATA_DB.CARD_UPGRADE.cost, upgrade_info.table_id);
            upgrade_info.upgrade_point = App.db.Get<int>(DATA_DB.DT.CARD_UPGRADE, DATA_DB.CARD_UPGRADE.need_point, upgrade_info.table_id);

            //보유한 강화 재료 리스트
            own_meterial_list = App.my.cardlist.FindAll(m_card => m_card.id == upgrade_info.meterial_id && m_card.status != Def.CARD_STATE.IN_PARTY);
            own_meterial_list.Sort((x, y) => { return x.level - y.level; });

            switch (base_card.rarity)
            {
                case Def.RARITY.common: upgrade_info.upgrade_text = App.db.GetLocale(LOCALE_DB.UI_LOCALE.UPGRADE_MSG_COMMON); break;
                case Def.RARITY.uncommon: upgrade_info.upgrade_text = App.db.GetLocale(LOCALE_DB.UI_LOCALE.UPGRADE_MSG_UNCOMMON); break;
                case Def.RARITY.rare: upgrade_info.upgrade_text = App.db.GetLocale(LOCALE_DB.UI_LOCALE.UPGRADE_MSG_RARE); break;
                default: upgrade_info.upgrade_text = string.Empty; break;
            }
        }
        else
        {
            DebugEmptyLogger.Log("CardUpgradeManager : Wrong Table ID = " + upgrade_info.table_id);
        }
    }

    public int GetResultFusionCardId()
    {
        return fusion_card_id;
    }

    public int GetFusionCost()
    {
        return cost;
    }

    /// <summary>
    /// Returns the cards that may go into slot_num, given the recipes the other filled slots allow.
    /// </summary>
    private List<Card> GetShowedCardList4Fusion(int slot_num)
    {
        var all_list = new List<Card>(App.my.cardlist);

        Def.EXCEPTUID_STATE state = Def.EXCEPTUID_STATE.MEMBER |
                                    Def.EXCEPTUID_STATE.DARKEXPLORE |
                                    Def.EXCEPTUID_STATE.LOCK |
                                    Def.EXCEPTUID_STATE.SUPPORT;

        var except_uids = App.fn.GetExceptUid(state);

        // Cards already in the other slots are excluded so one card cannot fill two slots; the
        // slot being chosen keeps its own card eligible.
        for (int i = 0; i < 3; i++)
        {
            var card = GetSetCard(i);
            if (card != null && slot_num != i)
            {
                except_uids.Add(card.carduid);
            }
        }

        if (except_uids != null)
        {
            all_list = all_list.FindAll(c => !except_uids.Contains(c.carduid));
        }

        // Choosing slot 0 restarts the fusion: all slots and the result are cleared. Only cards
        // whose birth row lists fusion recipes are offered, because slot 0's card decides which
        // recipes are searched.
        if (slot_num == 0)
        {
            for (var i = 0; i < 3; i++)
            {
                card_slot[i] = null;
            }

            fusion_card_id = -1;
            cost = 0;

            all_list = all_list.FindAll(c => App.db.Get<List<object>>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.fusion_card_list, c.id) != null);

            return all_list;
        }

        var enable_cards = new List<FUSION_CARD>();
        var keys = GetPossibleFusionIdList();

        foreach (var key in keys)
        {
            var table = GetFusionCardList(key);
            if (SetCardInFusionTable(table, slot_num))
            {
                foreach (var v in table)
                {
                    // Built fresh for each requirement because AlreadySetCard removes entries from
                    // the list it receives.
                    var same_ids = GetSameIdFusionCards(table);
                    var f = v;
                    if (!AlreadySetCard(f, slot_num, same_ids))
                    {
                        var find_card = enable_cards.Find(r => r.card_id == f.card_id);
                        if (find_card == null)
                        {
                            enable_cards.Add(f);
                        }
                        else
                        {
                            // For each card id the lowest need level is kept, so the widest range
                            // of levels is offered; requirements for id X at levels 3 and 5 leave
                            // level 3.
                            if (find_card.need_level > f.need_level)
                            {
                                enable_cards.Remove(find_card);
                                enable_cards.Add(f);
                            }
                        }
                    }
                }
            }
        }

        var cnt_cards = new List<Card>();

        foreach (var fc in enable_cards)
        {
            var find_cards = all_list.FindAll(c => (c.id == fc.card_id) && (c.level >= fc.need_level));
            foreach (var c in find_cards)
            {
                if (!cnt_cards.Contains(c))
                {
                    cnt_cards.Add(c);
                }
            }
        }

        return cnt_cards;
    }

    private List<int> GetFusionTableCardId(List<CardUpgradeManager.FUSION_CARD> table)
    {
        var card_ids = new List<int>();
        foreach (var f in table)
        {
            card_ids.Add(f.card_id);
        }

        return card_ids;
    }

    /// <summary>
    /// Reports whether every filled slot other than slot_num can be matched to a distinct
    /// requirement of the recipe. It works on copies, so the recipe list is never changed. Each
    /// card consumes the most demanding requirement it meets, leaving easier ones for the other
    /// slots. For example, with a recipe needing A at level 1 and A at level 5, an A at level 6
    /// takes the level-5 entry, so a second A only needs level 1.
    /// </summary>
    private bool SetCardInFusionTable(List<CardUpgradeManager.FUSION_CARD> table, int slot_num = -1)
    {
        if (GetSetCardNum() == 0)
        {
            return false;
        }

        var backup = new List<CardUpgradeManager.FUSION_CARD>();
        foreach (var t in table)
        {
            var fc = new CardUpgradeManager.FUSION_CARD(t.card_id, t.need_level);
            backup.Add(fc);
        }

        for (var i = 0; i < 3; i++)
        {
            var card = GetSetCard(i);
            if (card != null && (i != slot_num))
            {
                var cards = new List<CardUpgradeManager.FUSION_CARD>();
                foreach (var f in backup)
                {
                    if (CardInFusionCard(f, card))
                    {
                        cards.Add(f);
                    }
                }

                if (cards.Count == 0)
                {
                    return false;
                }

                int max_value = -1;
                foreach (var c in cards)
                {
                    if (max_value < c.need_level)
                    {
                        max_value = c.need_level;
                    }
                }

                var max_f = cards.Find(f => f.need_level == max_value);

                backup.Remove(max_f);
            }
        }

        return true;
    }

    private bool CardInFusionTable(List<CardUpgradeManager.FUSION_CARD> table, Card card)
    {
        foreach (var f in table)
        {
            if (CardInFusionCard(f, card))
            {
                return true;
            }
        }

        return false;
    }

    private bool CardInFusionCard(CardUpgradeManager.FUSION_CARD f, Card card)
    {
        if (f.card_id == card.id && f.need_level <= card.level)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// True when requirement f is already covered by another filled slot. If f's id appears once in
    /// the recipe, it is covered as soon as any other slot satisfies it. For repeated ids, each
    /// other slot consumes the highest requirement it meets from same_ids. Example: with slot 0 = B
    /// lv2 and slot 1 = A lv7, and a recipe of A lv1, A lv5 and B lv1, slot 1 consumes A lv5, so A
    /// lv1 stays open for slot 2.
    /// </summary>
    private bool AlreadySetCard(CardUpgradeManager.FUSION_CARD f, int slot_num, List<CardUpgradeManager.FUSION_CARD> same_ids)
    {
        if ((same_ids.Count == 0) || (same_ids.Count != 0 && f.card_id != same_ids[0].card_id))
        {
            for (var i = 0; i < 3; i++)
            {
                var card = GetSetCard(i);
                if (card != null && (i != slot_num))
                {
                    if (CardInFusionCard(f, card))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        for (var i = 0; i < 3; i++)
        {
            var card = GetSetCard(i);
            if (card != null && (i != slot_num))
            {
                var cards = new List<CardUpgradeManager.FUSION_CARD>();
                foreach (var j in same_ids)
                {
                    if (CardInFusionCard(j, card))
                    {
                        cards.Add(j);
                    }
                }

                if (cards.Count != 0)
                {
                    int max_value = -1;
                    foreach (var c in cards)
                    {
                        if (max_value < c.need_level)
                        {
                            max_value = c.need_level;
                        }
                    }

                    var max_f = same_ids.Find(m => m.need_level == max_value);
                    same_ids.Remove(max_f);
                }
            }
        }

        return !same_ids.Contains(f);
    }

    /// <summary>
    /// Expects exactly three requirements. Returns all three if they share one id, the matching
    /// pair if only two do, or an empty list otherwise.
    /// </summary>
    private List<CardUpgradeManager.FUSION_CARD> GetSameIdFusionCards(List<CardUpgradeManager.FUSION_CARD> card_list)
    {
        var cards = new List<CardUpgradeManager.FUSION_CARD>();
        if (card_list[0].card_id == card_list[1].card_id)
        {
            cards.Add(card_list[0]);
            cards.Add(card_list[1]);
            if (card_list[0].card_id == card_list[2].card_id)
            {
                cards.Add(card_list[2]);
            }
        }
        else if (card_list[0].card_id == card_list[2].card_id)
        {
            cards.Add(card_list[0]);
            cards.Add(card_list[2]);
        }
        else if (card_list[1].card_id == card_list[2].card_id)
        {
            cards.Add(card_list[1]);
            cards.Add(card_list[2]);
        }

        return cards;
    }

    /// <summary>
    /// Each req_card column holds a card id followed by a need level, and the order of the columns
    /// becomes list positions 0 to 2.
    /// </summary>
    public List<FUSION_CARD> GetFusionCardList(string key)
    {
        var fusion_list = new List<FUSION_CARD>();

        var card_1 = App.db.Get<List<object>>(DATA_DB.DT.CARD_FUSION, DATA_DB.CARD_FUSION.req_card_1, key).ConvertAll<int>(i => System.Convert.ToInt32(i));
        var card_2 = App.db.Get<List<object>>(DATA_DB.DT.CARD_FUSION, DATA_DB.CARD_FUSION.req_card_2, key).ConvertAll<int>(i => System.Convert.ToInt32(i));
        var card_3 = App.db.Get<List<object>>(DATA_DB.DT.CARD_FUSION, DATA_DB.CARD_FUSION.req_card_3, key).ConvertAll<int>(i => System.Convert.ToInt32(i));

        FUSION_CARD card1 = new FUSION_CARD(card_1[0], card_1[1]);
        FUSION_CARD card2 = new FUSION_CARD(card_2[0], card_2[1]);
        FUSION_CARD card3 = new FUSION_CARD(card_3[0], card_3[1]);

        fusion_list.Add(card1);
        fusion_list.Add(card2);
        fusion_list.Add(card3);

        return fusion_list;
    }

    public Card GetSetCard(int idx)
    {
        return card_slot[idx];
    }

    public int GetSetCardNum()
    {
        int num = 3;
        for (var i = 0; i < 3; i++)
        {
            if (card_slot[i] == null)
            {
                num -= 1;
            }
        }
        return num;
    }

    /// <summary>
    /// Scans every recipe the three cards fit and keeps the one containing the highest single need
    /// level. On a tie, the first recipe seen wins; for example, levels (1,3,1) beat (2,2,2).
    /// </summary>
    private void SetFusionResult()
    {
        if (GetSetCardNum() != 3)
        {
            fusion_card_id = -1;
            cost = 0;
            return;
        }

        var table = App.db.GetTable(DATA_DB.DT.CARD_FUSION);
        var keys = table.Keys;

        var key = string.Empty;
        var level = 0;
        foreach (var k in keys)
        {
            var list = GetFusionCardList(k);
            if (SetCardInFusionTable(list, -1))
            {
                foreach (var f in list)
                {
                    var temp = 0;
                    temp += f.need_level;

                    if (level < temp)
                    {
                        level = temp;
                        key = k;
                    }
                }
            }
        }

        if (key == string.Empty)
        {
            fusion_card_id = -1;
            cost = 0;
            return;
        }

        // The result column's keys are the possible result ids; a single key gives that id. With
        // several keys the id becomes -2, but the cost is still set.
        var card_ids = App.db.Get<Dictionary<string, object>>(DATA_DB.DT.CARD_FUSION, DATA_DB.CARD_FUSION.result_card, key);
        var ids = card_ids.Keys;
        cost = App.db.Get<int>(DATA_DB.DT.CARD_FUSION, DATA_DB.CARD_FUSION.need_coin, key);

        if (ids.Count == 1)
        {
            fusion_card_id = System.Convert.ToInt32(ids.First());
        }
        else
        {
            fusion_card_id = -2;
        }
    }

    /// <summary>
    /// Returns the recipe keys listed in slot 0's card birth row. It returns null when slot 0 is
    /// empty, and an empty list when the card has no recipes.
    /// </summary>
    private List<string> GetPossibleFusionIdList()
    {
        if (this.card_slot[0] == null)
        {
            DebugEmptyLogger.LogError("card_slot[0] is null");
            return null;
        }

        var id_list = new List<string>();

        if (App.db.Get<List<object>>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.fusion_card_list, this.card_slot[0].id) == null)
        {
            DebugEmptyLogger.LogError("fusion_card_list is null");
            return new List<string>();
        }

        id_list = App.db.Get<List<object>>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.fusion_card_list, card_slot[0].id).ConvertAll<string>(i => System.Convert.ToString(i));

        return id_list;
    }
}
