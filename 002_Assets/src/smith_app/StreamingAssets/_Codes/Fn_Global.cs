/*
 * Static-style helper functions shared across the app; the class holds no fields, and every lookup
 * goes through the App singletons (App.db for data and locale tables, App.my for the player's
 * state, App.sm and App.mdm for screens and dialogs). One group turns short server or table codes
 * into Def and DUNGEON enums, sprite names and colours. Another rebuilds Card and GuardianCard
 * objects from positional object lists and loads numeric-key data tables as lists sorted by key.
 * The rest fill UI labels, sprites and rank badges from that data, or decide which cards to
 * exclude from selection. Nothing needs to be called first, but most methods assume App.db and
 * App.my are already loaded.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using static NortatorSDK;
using DUNGEON;

/// <summary>
/// Holds no state of its own; several methods call siblings through App.fn instead of this, so they
/// read the same tables either way.
/// </summary>
public class Fn
{
    /// <summary>
    /// Maps a party strength total to a rank band by checking ascending upper bounds; each bound is
    /// exclusive. For example, ts = 150000 fails the 130000 test and passes the 180000 one, so it
    /// returns A, while exactly 180000 returns S.
    /// </summary>
    public Def.PARTY_RANK GetPartyRank (int ts)
    {
        // Any value below 40000, including zero and negative totals, falls into the lowest band D.
        if (ts < 40000)
        {
            return Def.PARTY_RANK.D;
        }
        else if (ts < 80000)
        {
            return Def.PARTY_RANK.C;
        }
        else if (ts < 130000)
        {
            return Def.PARTY_RANK.B;
        }
        else if (ts < 180000)
        {
            return Def.PARTY_RANK.A;
        }
        else if (ts < 220000)
        {
            return Def.PARTY_RANK.S;
        }
        else if (ts < 270000)
        {
            return Def.PARTY_RANK.SS;
        }
        else if (ts < 320000)
        {
            return Def.PARTY_RANK.SSS;
        }
        else if (ts < 380000)
        {
            return Def.PARTY_RANK.X;
        }
        else if (ts < 430000)
        {
            return Def.PARTY_RANK.XD;
        }
        else if (ts < 500000)
        {
            return Def.PARTY_RANK.XC;
        }
        else if (ts < 580000)
        {
            return Def.PARTY_RANK.XB;
        }
        else if (ts < 650000)
        {
            return Def.PARTY_RANK.XA;
        }
        else if (ts < 700000)
        {
            return Def.PARTY_RANK.XS;
        }
        else if (ts < 800000)
        {
            return Def.PARTY_RANK.XSS;
        }
        else if (ts < 1000000)
        {
            return Def.PARTY_RANK.XSSS;
        }
        else if (ts < 1200000)
        {
            return Def.PARTY_RANK.XX;
        }
        else if (ts < 1400000)
        {
            return Def.PARTY_RANK.XXD;
        }
        else if (ts < 1700000)
        {
            return Def.PARTY_RANK.XXC;
        }
        else if (ts < 1900000)
        {
            return Def.PARTY_RANK.XXB;
        }
        else
        {
            // Everything at or above 1900000 lands here, so XXA has no upper limit.
            return Def.PARTY_RANK.XXA;
        }
    }

    /// <summary>
    /// Gives a fixed opaque text or tint colour per rarity tier.
    /// </summary>
    public Color32 GetRarityColor (Def.RARITY rarity)
    {
        switch (rarity)
        {
        case Def.RARITY.common:
            return new Color32(191, 174, 174, 255);

        case Def.RARITY.uncommon:
            return new Color32(238, 238, 238, 255);

        case Def.RARITY.rare:
            return new Color32(242, 183, 82, 255);

        case Def.RARITY.unique:
            return new Color32(255, 77, 6, 255);

        default:
            // Any rarity not listed above, including values cast from unknown integers, is drawn
            // in opaque black.
            return new Color32(0, 0, 0, 255);
        }
    }

    public string GetRaritySpriteName (Def.RARITY rarity)
    {
        // Enum ToString yields the member name, so RARITY.rare produces "text_image_rare";
        // renaming an enum member changes the sprite that is looked up.
        return string.Format("text_image_{0}", rarity.ToString());
    }

    public string GetCardRaritySpriteName (Def.RARITY rarity)
    {
        // Same naming rule as the text sprite, with a different prefix: RARITY.unique becomes
        // "rare_unique".
        return string.Format("rare_{0}", rarity.ToString());
    }

    /// <summary>
    /// Converts a card classification code from table data to the enum; matching is exact and
    /// case-sensitive.
    /// </summary>
    public Def.CLASSIFY GetStringToClassify (string c)
    {
        switch (c)
        {
        case "N":
            {
                return Def.CLASSIFY.N;
            }

        case "B":
            {
                return Def.CLASSIFY.B;
            }

        case "R":
            {
                return Def.CLASSIFY.R;
            }

        case "S":
            {
                return Def.CLASSIFY.S;
            }

        case "M":
            {
                return Def.CLASSIFY.M;
            }

        case "U":
            {
                return Def.CLASSIFY.U;
            }

        case "E":
            {
                return Def.CLASSIFY.E;
            }

        case "RD":
            {
                return Def.CLASSIFY.RD;
            }

        case "G":
            {
                return Def.CLASSIFY.G;
            }

        case "GS":
            {
                return Def.CLASSIFY.GS;
            }

        default:
            {
                // Unknown codes and a null string both end up here, so an unrecognised code looks
                // the same as a real "N" to callers.
                return Def.CLASSIFY.N;
            }
        }
    }

    /// <summary>
    /// Returns the amount stored under whichever of "fp", "cash" or "coin" appears in the cost
    /// dictionary; the dictionary normally holds one of them.
    /// </summary>
    public int GetCostbyType (Dictionary<string, object> cost_type)
    {
        int cost = 0;

        // Every matching key overwrites cost, so if several currency keys are present the result
        // is the one the enumeration reaches last; with no matching key the result stays 0.
        foreach (KeyValuePair<string, object> pair in cost_type)
        {
            string key = pair.Key;
            switch (key)
            {
            case "fp":
                cost = cost_type.Get<int>(key);
                break;

            case "cash":
                cost = cost_type.Get<int>(key);
                break;

            case "coin":
                cost = cost_type.Get<int>(key);
                break;
            }
        }

        return cost;
    }

    /// <summary>
    /// Turns a short item code into an item enum; codes that have icons but are not listed here,
    /// such as "coin" or "mepo", come back as _ITEM_NONE.
    /// </summary>
    public Def.ITEM_ID ConvertStringToItemID(string str)
    {
        switch (str)
        {
        case @"hpo":
            return Def.ITEM_ID._HEALTH_POTION;
            
        case @"phpo":
            return Def.ITEM_ID._P_HEALTH_POTION;
            
        case @"epo":
            return Def.ITEM_ID._ENERGY_POTION;

        case @"wppo":
            return Def.ITEM_ID._WATCH_POTION;

        case @"rpo":
            return Def.ITEM_ID._REVIVE_POTION;

        case @"lpo":
            return Def.ITEM_ID._FORTUNE_POTION;          

        case @"gti":
            return Def.ITEM_ID._GACHA_TICKET;

        case @"rti":
            return Def.ITEM_ID._RECONTRACT_TICKET;

        case @"parts":
            return Def.ITEM_ID._PARTS;
            
        default:
            return Def.ITEM_ID._ITEM_NONE;
        }
    }

    /// <summary>
    /// Maps the same short item codes, plus currency codes, to icon file enums; this switch accepts
    /// more codes than ConvertStringToItemID.
    /// </summary>
    public Def.ITEM_ICON_FILE_NAME ConvertStringToIconID(string str)
    {
        switch (str)
        {
        case "hpo":
            return Def.ITEM_ICON_FILE_NAME.icon_item_health_potion;
            
        case "phpo":
            return Def.ITEM_ICON_FILE_NAME.icon_item_party_health_potion;
            
        case "epo":
            return Def.ITEM_ICON_FILE_NAME.icon_item_energy_potion;
            
        case "mepo":
            // "mepo", "sepo" and "depo" share this single icon.
            return Def.ITEM_ICON_FILE_NAME.icon_item_today_energy_potion;

        case "sepo":
            return Def.ITEM_ICON_FILE_NAME.icon_item_today_energy_potion;

        case "wppo":
            return Def.ITEM_ICON_FILE_NAME.icon_item_watch_point_potion;

        case "rpo":
            return Def.ITEM_ICON_FILE_NAME.icon_item_revive_potion;

        case "lpo":
            return Def.ITEM_ICON_FILE_NAME.icon_item_lucky_potion; 

        case "gti":
            return Def.ITEM_ICON_FILE_NAME.icon_item_gacha_ticket;

        case "rti":
            return Def.ITEM_ICON_FILE_NAME.icon_item_recontract_ticket;

        case "coin":
            return Def.ITEM_ICON_FILE_NAME.icon_coin;
            
        case "cash":
            return Def.ITEM_ICON_FILE_NAME.icon_Cash;
            
        case "depo":
            return Def.ITEM_ICON_FILE_NAME.icon_item_today_energy_potion;
            
        case "fp":
            return Def.ITEM_ICON_FILE_NAME.icon_friend_point;

        case "kit":
            return Def.ITEM_ICON_FILE_NAME.icon_item_newbie_pack;
        
        default:
            // Unknown codes fall back to the help icon, so a missing mapping shows up as a help
            // symbol rather than an error.
            return Def.ITEM_ICON_FILE_NAME.icon_menu_help;
        }
    }

    /// <summary>
    /// Looks up an item's display name by its code in the item-name locale table.
    /// </summary>
    public string GetItemLocale(string itm_str)
    {
        string item_locale = App.db.GetLocale(LOCALE_DB.LT.ITEM_NAME_LOCALE, itm_str);

        // An empty lookup is only logged; the empty string is still returned, so the label ends up
        // blank.
        if (item_locale.Equals(string.Empty))
        {
            Debug.Log(itm_str + " 에 해당하는 로케일이 없습니다.");
        }
        return item_locale;
    }

    /// <summary>
    /// Scans the item keys numbered 1 to 11 and, for each one present in the dictionary, updates
    /// the sprite and the optional count and name labels.
    /// </summary>
    public void InvalidateItemIcon (Dictionary<string, object> item, UISprite sprite, UILabel cnt = null, UILabel name = null, bool thumnail_image = false)
    {
        // The loop index is cast to both ITEM_KEYS and ITEM_ICON_FILE_NAME, so the two enums must
        // use the same numbers for the same item across 1 to 11, or a key will show another item's
        // icon.
        for (int i = 1; i < 12; i++)
        {
            string key = ((Def.ITEM_KEYS)i).ToString();

            // Each key found rewrites the same sprite and labels, so when the dictionary holds
            // several item keys the highest-numbered one is what remains visible.
            if (item.ContainsKey(key))
            {
                if (cnt != null)
                    cnt.SetText("x" + (int)item[key]);

                if (name != null)
                {
                    string item_locale = App.fn.GetItemLocale(key);
                    name.SetText(item_locale);
                }

                Def.ITEM_ICON_FILE_NAME icon_name = (Def.ITEM_ICON_FILE_NAME)i;

                // By default the icon comes from the ui_2 atlas by icon enum name; with
                // thumnail_image set it uses the thumbnail lookup by item key instead.
                if (thumnail_image == false)
                {
                    AppTools.ChangeUISpriteAtlas(sprite, "Gstar/UI/ui_2", icon_name.ToString());
                }
                else
                {
                    AppTools.ChangeUIThumnail(sprite, key);
                }
            }
        }
    }

    /// <summary>
    /// Shows a single reward entry whose type is its key: "coin", "card" with a card id as the
    /// value, or any other item code.
    /// </summary>
    public void InvalidateItemIconByType (Dictionary<string, object> item, UISprite sprite, UILabel cnt, UILabel name)
    {
        // Only the first key/value pair is read; any further entries are ignored, and an empty
        // dictionary makes First throw.
        string key = item.Keys.First();
        // The value is unboxed with a direct cast, so it must be stored as an int.
        int value = (int)item.Values.First();
        
        // The coin and card branches write to cnt and name without null checks, so callers must
        // pass both labels for those keys.
        if (key == "coin")
        {
            AppTools.ChangeUIThumnail(sprite, key);
            cnt.SetText(value.ToString());
            name.SetText(GetItemLocale(key));
        }
        else if (key == "card")
        {
            // For cards the value is the card id; the count label is cleared because a card reward
            // has no quantity.
            AppTools.ChangeCardSpriteAtlasWithoutUnlinker(sprite, value, Def.SPRITE_SUBSET._thumbnail_image);
            name.SetText(App.fn.GetCardName(value));
            cnt.SetText(string.Empty);
        }
        else
        {
            // Other items show the thumbnail and locale name; the count is written only when it is
            // non-zero and a count label was given, otherwise the label keeps its previous text.
            AppTools.ChangeUIThumnail(sprite, key);
            name.SetText(GetItemLocale(key));
            if (value != 0 && cnt != null)
                cnt.SetText("x" + value);
        }
    }

    /// <summary>
    /// Resolves a card's name in two steps: the CARD_BIRTH row gives a locale id, which is then
    /// looked up in the card-name locale table.
    /// </summary>
    public string GetCardName(int card_id)
    {
        int card_name_locale_int = App.db.Get<int>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.card_name, card_id);
        return App.db.GetLocale(LOCALE_DB.LT.CARD_NAME_LOCALE, card_name_locale_int);
    }

    /// <summary>
    /// RARITY_TABLE is indexed by the rarity's integer value and yields the UI locale id for that
    /// rarity's name.
    /// </summary>
    public string GetRarityLocale(Def.RARITY rarity)
    {
        int rarityNum = Def.RARITY_TABLE[(int)rarity];
        return App.db.GetLocale((LOCALE_DB.UI_LOCALE)rarityNum);
    }

    /// <summary>
    /// Builds a Card from a positional list: uid, id, count, ap, dp, hp, three attack values, four
    /// defence values, item id and count, three sub-item id/count pairs, status, fuse time, power,
    /// status detail, then the absorb list, 26 entries in that order.
    /// </summary>
    public Card GetCard(List<object> cl)
    {
        int i = 0;

        // i++ moves through the list one slot per read, so inserting or removing a read shifts
        // every field after it.
        int uid = cl.Get<int>(i++);
        int id = cl.Get<int>(i++);
        int card_cnt = cl.Get<int>(i++);
        int _ap = cl.Get<int>(i++);
        int _dp = cl.Get<int>(i++);
        // hp is read as an int and widened to long, so this layout can carry no hp above int
        // range.
        long _hp = cl.Get<int>(i++);
        // C# evaluates array initialiser elements left to right, so these reads take consecutive
        // slots in order.
        int[] _i_att = {cl.Get<int>(i++), cl.Get<int>(i++), cl.Get<int>(i++)};
        int[] _i_def = {cl.Get<int>(i++), cl.Get<int>(i++), cl.Get<int>(i++), cl.Get<int>(i++)};
        int item_id = cl.Get<int>(i++);
        int item_cnt = cl.Get<int>(i++);
        int item_item_id1 = cl.Get<int>(i++);
        int item_item_cnt1 = cl.Get<int>(i++);
        int item_item_id2 = cl.Get<int>(i++);
        int item_item_cnt2 = cl.Get<int>(i++);
        int item_item_id3 = cl.Get<int>(i++);
        int item_item_cnt3 = cl.Get<int>(i++);
        int status = cl.Get<int>(i++);
        // fuse_time is the only field read as unsigned.
        uint fuse_time = cl.Get<uint>(i++);
        int power = cl.Get<int>(i++);
        int status_detail = cl.Get<int>(i++);
        // The last entry is a nested list that must contain three sub-lists, one per absorb slot,
        // each holding id, ap, dp and hp.
        List<object> absorb = cl.Get<List<object>>(i++);
        // The three sub-item slots are always created, even when their ids mark an empty slot.
        Card.CardItem[] items = {new Card.CardItem(item_item_id1, item_item_cnt1),
                                 new Card.CardItem(item_item_id2, item_item_cnt2),
                                 new Card.CardItem(item_item_id3, item_item_cnt3)
                                };
        Card.CardItem card_item = new Card.CardItem(item_id, item_cnt);

        Card.CardAbsorb[] cardAbsorbs = new Card.CardAbsorb[3];

        // Exactly three absorb slots are read; a shorter absorb list fails on the missing index.
        for (int j = 0; j < 3; j++)
        {
            List<object> o = absorb.Get<List<object>>(j);

            int aa_id = o.Get<int>(0);

            // An id of -1 or lower marks an empty slot; it is stored as (-1, 0, 0, 0) no matter
            // what the other fields held, which is what ApplyAbsorbColor relies on when it skips
            // ids below 0.
            if (aa_id > -1)
            {
                int aa_ap = o.Get<int>(1);
                int aa_dp = o.Get<int>(2);
                long aa_hp = o.Get<int>(3);

                cardAbsorbs[j] = new Card.CardAbsorb(aa_id, aa_ap, aa_dp, aa_hp);
            }
            else
            {
                cardAbsorbs[j] = new Card.CardAbsorb(-1, 0, 0, 0);
            }
        }

        // status, power and status_detail are plain ints cast to their enums, so values outside
        // the enums pass through unchecked.
        Card c = new Card(uid, id, card_cnt, _ap, _dp, _hp, _i_att, _i_def, (Def.CARD_STATE)status, (Def.POWER)power,
                          items, card_item, cardAbsorbs, (Def.CARD_STATE_DETAIL)status_detail, fuse_time);

        return c;
    }

    /// <summary>
    /// Builds a GuardianCard from a shorter positional list: uid, id, count, ap, dp, hp, three
    /// attack values, status, fuse time, then five card ids, 16 entries in that order.
    /// </summary>
    public GuardianCard GetGuardianCard(List<object> cl)
    {
        int i = 0;

        int uid = cl.Get<int>(i++);
        int id = cl.Get<int>(i++);
        int card_cnt = cl.Get<int>(i++);
        int _ap = cl.Get<int>(i++);
        int _dp = cl.Get<int>(i++);
        // Unlike GetCard, hp is read as a long here, so the two layouts must not be swapped.
        long _hp = cl.Get<long>(i++);
        int[] _i_att = { cl.Get<int>(i++), cl.Get<int>(i++), cl.Get<int>(i++)};
        int status = cl.Get<int>(i++);
        uint fuse_time = cl.Get<uint>(i++);
        int card_1 = cl.Get<int>(i++);
        int card_2 = cl.Get<int>(i++);
        int card_3 = cl.Get<int>(i++);
        int card_4 = cl.Get<int>(i++);
        int card_5 = cl.Get<int>(i++);
        // The five member card ids are kept in order as a list.
        List<int> crd_ids = new List<int>(new int[] {card_1, card_2, card_3, card_4, card_5});
        
        GuardianCard c = new GuardianCard(uid, id, card_cnt, _ap, _dp, _hp, _i_att, (Def.CARD_STATE)status, crd_ids, fuse_time);

        return c;
    }

    /// <summary>
    /// Returns a quarter of win_val rounded to an int; Mathf.RoundToInt rounds halves to even, so
    /// 100 gives 25, 10 gives 2 (2.5 rounds down) and 14 gives 4 (3.5 rounds up).
    /// </summary>
    public int GetLost (int win_val)
    {
        return Mathf.RoundToInt(win_val * 0.25f);
    }

    /// <summary>
    /// Converts a dungeon step code to a step type; matching is exact and case-sensitive.
    /// </summary>
    public DUNGEON_STEP_TYPE ConvertStringToStepType (string str)
    {
        switch (str)
        {
            case "v":
                return DUNGEON_STEP_TYPE.REVENGE;
        
            // Normal and rare encounters share one step type; ConvertStringToBattleType is what
            // keeps them apart.
            case "n":
            case "r":
                return DUNGEON_STEP_TYPE.BATTLE;
        
            case "b":
                return DUNGEON_STEP_TYPE.BOSS_BATTLE;
        
            case "f":
                return DUNGEON_STEP_TYPE.FRIEND;
        
            case "l":
                return DUNGEON_STEP_TYPE.LOOTING;
        
            case "d":
                return DUNGEON_STEP_TYPE.DISCOVER;

            case "RB":
                // "RB" is uppercase while the other single-letter codes are lowercase, so "rb"
                // falls through to NOTHING.
                return DUNGEON_STEP_TYPE.COP_BATTLE;
            case "p":
                return DUNGEON_STEP_TYPE.PVP_BATTLE;
            case "cp_suho":
                return DUNGEON_STEP_TYPE.GUILD_PVP_SUHO;
            case "cp_member" :
                return DUNGEON_STEP_TYPE.GUILD_PVP_MEMBER;
        
            default:
                // Unknown codes and null give NOTHING.
                return DUNGEON_STEP_TYPE.NOTHING;
        }

    }

    /// <summary>
    /// Uses the same codes as ConvertStringToStepType for battle steps; the non-battle codes "v",
    /// "f", "l" and "d" come back as NONE here.
    /// </summary>
    public Def.BATTLE_TYPE ConvertStringToBattleType (string str)
    {
        switch (str)
        {
            case "n":
                return Def.BATTLE_TYPE.NORMAL;

            case "r":
                return Def.BATTLE_TYPE.RARE;

            case "b":
                return Def.BATTLE_TYPE.BOSS;

            case "RB":
                return Def.BATTLE_TYPE.RAID;

            case "p":
                return Def.BATTLE_TYPE.DPVP;
            case "cp_suho":
                return Def.BATTLE_TYPE.GUILD_PVP_SUHO;
            case "cp_member":
                return Def.BATTLE_TYPE.GUILD_PVP_MEMBER;
            default:
                // Any code that is not a battle code gives NONE.
                return Def.BATTLE_TYPE.NONE;
        }
    }

    /// <summary>
    /// Loads a data table whose keys are numeric strings and returns its rows as (key, row) pairs
    /// sorted by key ascending, e.g. keys "10", "2", "7" come out as 2, 7, 10.
    /// </summary>
    public List<Pair<int, List<object>>> GetSortTable(DATA_DB.DT dt)
    {
        List<Pair<int, List<object>>> ret = new List<Pair<int, List<object>>>();
        Dictionary<string, object> table = App.db.GetTable(dt);

        foreach(KeyValuePair<string, object> kv in table)
        {
            // Convert.ToInt32 throws FormatException on a non-numeric key, and a row that is not a
            // List<object> is stored as null.
            ret.Add(new Pair<int, List<object>>(Convert.ToInt32(kv.Key), kv.Value as List<object>));
        }

        // Sorting by the parsed integer avoids string order, where "10" would come before "2".
        ret.Sort(delegate(Pair<int, List<object>> x, Pair<int, List<object>> y)
                        { return  (x.k - y.k);            });

        return ret;
    }

    /// <returns>각 로비를 들어섰을 때 순위에 따른 리워드 테이블을 리턴해줍니다.</returns>
    public List<Pair<int, List<object>>> GetArenaRankRewardTable()
    {
        // Same load-and-sort steps as GetSortTable, fixed to the ARENA_RANK_REWARD table.
        List<Pair<int, List<object>>> ret = new List<Pair<int, List<object>>>();
        Dictionary<string, object> table = App.db.GetTable(DATA_DB.DT.ARENA_RANK_REWARD);

        foreach (KeyValuePair<string, object> kv in table)
        {
            ret.Add(new Pair<int, List<object>>(Convert.ToInt32(kv.Key), kv.Value as List<object>));
        }
        ret.Sort(delegate (Pair<int, List<object>> x, Pair<int, List<object>> y)
                     { return (x.k - y.k); });

        return ret;
    }

    public List<Pair<int, List<object>>> GetArenaClassRewardTable()
    {
        // Same load-and-sort steps, fixed to the ARENA_CLASS_REWARD table.
        List<Pair<int, List<object>>> ret = new List<Pair<int, List<object>>>();
        Dictionary<string, object> table = App.db.GetTable(DATA_DB.DT.ARENA_CLASS_REWARD);

        foreach (KeyValuePair<string, object> kv in table)
        {
            ret.Add(new Pair<int, List<object>>(Convert.ToInt32(kv.Key), kv.Value as List<object>));
        }
        ret.Sort(delegate (Pair<int, List<object>> x, Pair<int, List<object>> y)
                    { return (x.k - y.k); });

        return ret;
    }

    public List<Pair<int, List<object>>> GetRaidTryRewardTable()
    {
        // Same load-and-sort steps, fixed to the RAID_DAMAGE_REWARD table.
        List<Pair<int, List<object>>> ret = new List<Pair<int, List<object>>>();
        Dictionary<string, object> table = App.db.GetTable(DATA_DB.DT.RAID_DAMAGE_REWARD);

        foreach (KeyValuePair<string, object> kv in table)
        {
            ret.Add(new Pair<int, List<object>>(Convert.ToInt32(kv.Key), kv.Value as List<object>));
        }
        ret.Sort(delegate (Pair<int, List<object>> x, Pair<int, List<object>> y)
                    { return (x.k - y.k); });
        return ret;
    }

    public List<Pair<int, List<object>>> GetRaidDamageRewardTable()
    {
        // Same load-and-sort steps, fixed to the RAID_RANK_REWARD table.
        List<Pair<int, List<object>>> ret = new List<Pair<int, List<object>>>();
        Dictionary<string, object> table = App.db.GetTable(DATA_DB.DT.RAID_RANK_REWARD);

        foreach (KeyValuePair<string, object> kv in table)
        {
            ret.Add(new Pair<int, List<object>>(Convert.ToInt32(kv.Key), kv.Value as List<object>));
        }
        ret.Sort(delegate (Pair<int, List<object>> x, Pair<int, List<object>> y)
                    { return (x.k - y.k); });

        return ret;
    }

    public List<Pair<int, List<object>>> GetRaidSeasonRewardTable()
    {
        // Same load-and-sort steps, fixed to the RAID_SEASONRANK_REWARD table.
        List<Pair<int, List<object>>> ret = new List<Pair<int, List<object>>>();
        Dictionary<string, object> table = App.db.GetTable(DATA_DB.DT.RAID_SEASONRANK_REWARD);

        foreach (KeyValuePair<string, object> kv in table)
        {
            ret.Add(new Pair<int, List<object>>(Convert.ToInt32(kv.Key), kv.Value as List<object>));
        }
        ret.Sort(delegate (Pair<int, List<object>> x, Pair<int, List<object>> y)
                    { return (x.k - y.k); });

        return ret;
    }

    public List<Pair<int, List<object>>> GetGuildRaidClearRewardTable()
    {
        // Same load-and-sort steps, fixed to the CREWRAID_CLEAR_REWARD table.
        List<Pair<int, List<object>>> ret = new List<Pair<int, List<object>>>();
        Dictionary<string, object> table = App.db.GetTable(DATA_DB.DT.CREWRAID_CLEAR_REWARD);
        foreach (KeyValuePair<string, object> kv in table)
        {
            ret.Add(new Pair<int, List<object>>(Convert.ToInt32(kv.Key), kv.Value as List<object>));
        }
        ret.Sort(delegate (Pair<int, List<object>> x, Pair<int, List<object>> y)
                    { return (x.k - y.k); });
        return ret;
    }
    public List<Pair<int, List<object>>> GetGuildRaidDamageRewardTable()
    {
        // Same load-and-sort steps, fixed to the CREWRAID_DAMAGE_REWARD table.
        List<Pair<int, List<object>>> ret = new List<Pair<int, List<object>>>();
        Dictionary<string, object> table = App.db.GetTable(DATA_DB.DT.CREWRAID_DAMAGE_REWARD);
        foreach (KeyValuePair<string, object> kv in table)
        {
            ret.Add(new Pair<int, List<object>>(Convert.ToInt32(kv.Key), kv.Value as List<object>));
        }
        ret.Sort(delegate (Pair<int, List<object>> x, Pair<int, List<object>> y)
                    { return (x.k - y.k); });
        return ret;
    }

    /// <summary>
    /// Picks the draw animation: "fp" draws always use the normal movie; otherwise high-grade cards
    /// get the alpha premium movie.
    /// </summary>
    public Def.MOVIE GetGachaAniFname (string boost_id, Card card)
    {
        // This test runs before the card is touched, so card may be null only when boost_id is
        // "fp".
        if (boost_id == "fp")
        {
             return Def.MOVIE.normal_gacha;
        }
        else if ((card.rank == 4 && (card.rarity == Def.RARITY.rare || card.rarity == Def.RARITY.unique)) || card.rank == 5)
        {
             // Reached for rank 5 cards of any rarity, or rank 4 cards that are rare or unique; a
             // rank 4 common card gets the plain premium movie.
             return Def.MOVIE.premium_gacha_alpha;
        }
        else
        {
            return Def.MOVIE.premium_gacha;
        }
    }

    /// <summary>
    /// Number of draws an event covers: 1 for ONLY, 8 for ALL.
    /// </summary>
    public int GetEventGachaCnt (EventManager.GachaEvent.GACHA_TYPE type)
    {
        switch (type)
        {
            case EventManager.GachaEvent.GACHA_TYPE.ONLY:
                return 1;

            case EventManager.GachaEvent.GACHA_TYPE.ALL:
                return 8;

            default:
                // -1 marks an unhandled type, so callers must check for it before using the result
                // as a count.
                return -1;
        }
    }

    /// <summary>
    /// Returns the localised label for a card-list sort option; an unlisted option returns an empty
    /// string.
    /// </summary>
    public string GetSortOptLocale(Def.OWN_CARD_LIST_SORT_OPT opt)
    {
         switch (opt)
         {
             case Def.OWN_CARD_LIST_SORT_OPT.OWNED_DATE:
                return App.db.GetLocale(LOCALE_DB.UI_LOCALE.ORDER_OWNED_DATE);
            
             case Def.OWN_CARD_LIST_SORT_OPT.RANK_ASCENDING:
                return App.db.GetLocale(LOCALE_DB.UI_LOCALE.ORDER_RANK_ASCENDING);
            
             case Def.OWN_CARD_LIST_SORT_OPT.RANK_DESCENDING:
                return App.db.GetLocale(LOCALE_DB.UI_LOCALE.ORDER_RANK_DESCENDING);
            
             case Def.OWN_CARD_LIST_SORT_OPT.LEVEL_ASCENDING:
                return App.db.GetLocale(LOCALE_DB.UI_LOCALE.ORDER_LEVEL_ASCENDING);
            
             case Def.OWN_CARD_LIST_SORT_OPT.LEVEL_DESCENDING:
                return App.db.GetLocale(LOCALE_DB.UI_LOCALE.ORDER_LEVEL_DESCENDING);
            
             case Def.OWN_CARD_LIST_SORT_OPT.COST_DESCENDING:
                return App.db.GetLocale(LOCALE_DB.UI_LOCALE.ORDER_COST_DESCENDING);
            
            case Def.OWN_CARD_LIST_SORT_OPT.COST_ASCENDING:
                return App.db.GetLocale(LOCALE_DB.UI_LOCALE.ORDER_COST_ASCENDING);

            case Def.OWN_CARD_LIST_SORT_OPT.OUTER:
                return App.db.GetLocale(LOCALE_DB.UI_LOCALE.OUTER_SORT);

            case Def.OWN_CARD_LIST_SORT_OPT.HEAVEN:
                return App.db.GetLocale(LOCALE_DB.UI_LOCALE.HEAVEN_SORT);

            case Def.OWN_CARD_LIST_SORT_OPT.DEVILDOM:
                return App.db.GetLocale(LOCALE_DB.UI_LOCALE.DEVILDOM_SORT);

            case Def.OWN_CARD_LIST_SORT_OPT.LOCKED:
                return App.db.GetLocale(LOCALE_DB.UI_LOCALE.LOCKED_SORT);

            default:
                return string.Empty;
         }
    }

    /// <summary>
    /// Returns the localised label for a title-list sort option; an unlisted option returns an
    /// empty string.
    /// </summary>
    public string GetSortTitleOptLocale(Def.OWN_TITLE_LIST_SORT_OPT opt)
    {
         switch (opt)
         {
             case Def.OWN_TITLE_LIST_SORT_OPT.ID_ASCENDING:
                return App.db.GetLocale(LOCALE_DB.UI_LOCALE.ORDER_TITLE_ID);
            
             case Def.OWN_TITLE_LIST_SORT_OPT.POSSESSION:
                return App.db.GetLocale(LOCALE_DB.UI_LOCALE.ORDER_TITLE_OWN);
            
             case Def.OWN_TITLE_LIST_SORT_OPT.EPIC:
                return App.db.GetLocale(LOCALE_DB.UI_LOCALE.ORDER_TITLE_EPIC);
            
             case Def.OWN_TITLE_LIST_SORT_OPT.RARE:
                return App.db.GetLocale(LOCALE_DB.UI_LOCALE.ORDER_TITLE_RARE);
            
             case Def.OWN_TITLE_LIST_SORT_OPT.UNCOMMON:
                return App.db.GetLocale(LOCALE_DB.UI_LOCALE.ORDER_TITLE_UNCOMMON);
            
             case Def.OWN_TITLE_LIST_SORT_OPT.COMMON:
                return App.db.GetLocale(LOCALE_DB.UI_LOCALE.ORDER_TITLE_COMMON);

            default:
                return string.Empty;
         }
    }

    /// <summary>
    /// Builds progress for each mini album the player has at least one card for: the album's card
    /// ids, the owned subset, whether it is complete, and whether a reward is still unclaimed.
    /// </summary>
    public List<MiniAlbumInfo> GetMiniAlbumInfos(HashSet<int> owned_card_ids, List<int> rewarded_album_ids)
    {
        List<MiniAlbumInfo> ret = new List<MiniAlbumInfo>();
        Dictionary<string, object> table = App.db.GetTable(DATA_DB.DT.MINI_ALBUM);

        foreach (KeyValuePair<string, object> kv in table)
        {
            List<object> v = kv.Value as List<object>;
            // terms_id entries are unboxed as ints, so the table must store them as boxed ints.
            List<int> album_ids = v.Get<List<object>>(DATA_DB.MINI_ALBUM.terms_id).ConvertAll<int>(l => (int)l);

            album_ids.Sort(delegate(int x, int y) {
                return (x - y);
            });

            // Intersect keeps the album's card ids that are in the owned set, without duplicates.
            List<int> milestones = owned_card_ids.Intersect(album_ids).ToList();

            milestones.Sort(delegate(int x, int y) {
                return (x - y);
            });

            // Albums with no owned card are left out of the result entirely.
            if (milestones.Count == 0) continue;

            int album_id = Convert.ToInt32(kv.Key);
            // Both lists are sorted, so equality means every album card is owned: album {3, 5, 9}
            // with owned {3, 5, 9, 12} is complete, while owned {3, 9} is not.
            bool is_complete = album_ids.SequenceEqual(milestones);
            // A reward is pending only for a complete album whose id is not yet in
            // rewarded_album_ids.
            bool has_reward = (is_complete == true && rewarded_album_ids.Contains(album_id) == false);

            ret.Add(new MiniAlbumInfo()
            {
                album_id = album_id,
                is_complete = is_complete,
                album_card_ids = album_ids,
                matchers = milestones,
                has_reward = has_reward
            });
        }

        // The result is ordered by album id, not by table enumeration order.
        ret.Sort(delegate(MiniAlbumInfo x, MiniAlbumInfo y) {
            return (x.album_id - y.album_id);
        });

        return ret;
    }

    /// <summary>
    /// Collects the ALBUM_STORY ids that belong to one album by scanning the whole table, sorted
    /// ascending; an album with no stories gives an empty list.
    /// </summary>
    public List<int> GetAlbumStoryIds(int album_id)
    {
        List<int> ret = new List<int>();
        Dictionary<string, object> table = App.db.GetTable(DATA_DB.DT.ALBUM_STORY);

        foreach (KeyValuePair<string, object> kv in table)
        {
            int id = Convert.ToInt32(kv.Key);
            List<object> v = kv.Value as List<object>;

            if (album_id == v.Get<int>(DATA_DB.ALBUM_STORY.album_id))
            {
                ret.Add(id);
            }
        }

        ret.Sort(delegate(int x, int y) 
        {
            return (x - y); 
        });

        return ret;
    }

    /// <summary>
    /// Lists every card in CARD_BIRTH except classifications "B" and "R", marking which ones the
    /// player has collected, then orders them with GetSortedCardList.
    /// </summary>
    public List<CardListInfo> GetAllCardListInfo()
    {
        List<CardListInfo> ret = new List<CardListInfo>();
        Dictionary<string, object> card_tbl = App.db.GetTable(DATA_DB.DT.CARD_BIRTH);

        foreach(KeyValuePair<string, object> kv in card_tbl)
        {
            int card_id = Convert.ToInt32(kv.Key);
            int rarity = App.db.Get<int>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.rarity, card_id);
            string classfiy = App.db.Get<string>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.card_classfiy, card_id);
            int locale_int = App.db.Get<int>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.card_name, card_id);
            string name = App.db.GetLocale(LOCALE_DB.LT.CARD_NAME_LOCALE, locale_int);
            int card_rank = App.db.Get<int>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.card_rank, card_id);

            // The filter runs after the row's fields and name are read, so excluded cards still
            // cost their lookups.
            if(classfiy == Def.CLASSIFY.B.ToString() || classfiy == Def.CLASSIFY.R.ToString()) continue;
            
            // is_obtained comes from the player's collection set, not from the cards currently
            // owned.
            bool is_obtained = App.my.collections.Contains(card_id);
            ret.Add(new CardListInfo() { card_id = card_id, rarity = rarity, is_obtained = is_obtained, card_name = name, card_rank = card_rank });
        }

        List<CardListInfo> sorted_ret = GetSortedCardList(ret);
        return sorted_ret;
    }

    /// <summary>
    /// Sorts the given list in place and returns it: ascending by rank, and by name within each
    /// rank.
    /// </summary>
    public List<CardListInfo> GetSortedCardList(List<CardListInfo> c_infos)
    {
        // List.Sort is not stable, so on its own it cannot keep name order once ranks are
        // compared; the name order is set up here first.
        c_infos.Sort(delegate(CardListInfo x, CardListInfo y){
            return x.card_name.CompareTo(y.card_name);
        });
        
        // A bubble sort that swaps only on a strictly greater rank is stable, so equal ranks keep
        // the name order from the first pass. For example, [(B,3),(A,5),(C,3)] becomes
        // [(A,5),(B,3),(C,3)] after the name sort and [(B,3),(C,3),(A,5)] after this loop.
        for(int i = c_infos.Count; i >= 1; i--) {
            for(int j = 1; j < i; j++)  {
                if(c_infos[j-1].card_rank > c_infos[j].card_rank) {
                    c_infos.Swap(j-1, j);
                }
            }
        }
        return c_infos;
    }

    public string GetRarityMiniSpriteName(Def.RARITY rarity)
    {
        // Smaller rarity text sprite; unique becomes "text_image_mini_unique".
        return "text_image_mini_" + rarity.ToString();
    }

    /// <summary>
    /// Combines the power name in lower case with the letter from GetIconRank(int): rank 4 gives
    /// "text_image_rank_&lt;power&gt;_g".
    /// </summary>
    public string GetPowerSpriteName(Def.POWER power, int rank)
    {
        string rk = GetIconRank(rank);
        return "text_image_rank_" + power.ToString().ToLower() + "_" + rk;
    }

    public string GetPowerSpriteName(Def.PARTY_RANK rank)
    {
        // Party-rank version: PARTY_RANK.XSS becomes "text_image_rank_xss".
        return "text_image_rank_" + rank.ToString().ToLower();
    }

    public string GetPowerSpriteName(string rank)
    {
        // String version for callers that already hold the rank text; it is only lower-cased.
        return "text_image_rank_" + rank.ToLower();
    }

    public Color32 GetGoodColor()
    {
        // The green used to highlight boosted stats in ApplyStatusColor and ApplyAbsorbColor.
        return new Color32(0, 228, 99, 255);
    }

    /// <summary>
    /// Reads the stats that a card option boosts from CARD_OPTION and turns the matching ap, dp or
    /// hp label green.
    /// </summary>
    public void ApplyStatusColor(int opt_id, ref UILabel lbl_ap, ref UILabel lbl_dp, ref UILabel lbl_hp)
    {
        Color goodColor = App.fn.GetGoodColor();

        // target_status is stored as boxed ints that are cast to the benefit enum, so each entry
        // must unbox as int.
        List<Def._BENEFIT_TYPE> opt_targets
            = App.db.Get<List<object>>(DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.target_status, opt_id).
            ConvertAll<Def._BENEFIT_TYPE>(o => (Def._BENEFIT_TYPE)((int)o));

        foreach (Def._BENEFIT_TYPE benefit in opt_targets)
        {
            // Both values are logged once per target entry.
            Debug.Log("opt_id:" + opt_id);
            Debug.Log("benefit:" + benefit);

            // Flat and percentage boosts colour the same label. Labels are only ever set to green,
            // never reset, so callers reusing labels must restore their colour first.
            switch (benefit)
            {
                case Def._BENEFIT_TYPE.AP:
                case Def._BENEFIT_TYPE.AP_PER:
                    lbl_ap.color = goodColor;
                    break;

                case Def._BENEFIT_TYPE.DP:
                case Def._BENEFIT_TYPE.DP_PER:
                    lbl_dp.color = goodColor;
                    break;

                case Def._BENEFIT_TYPE.HP:
                case Def._BENEFIT_TYPE.HP_PER:
                    lbl_hp.color = goodColor;
                    break;
            }
        }
    }

    /// <summary>
    /// Sums ap, dp and hp over the card's three equipped absorb slots and turns a label green when
    /// its total is non-zero.
    /// </summary>
    public void ApplyAbsorbColor(Card card, ref UILabel lbl_ap, ref UILabel lbl_dp, ref UILabel lbl_hp)
    {
        Color goodColor = App.fn.GetGoodColor();

        int ap, dp;
        long hp;
        ap = dp = 0;
        hp = 0;
        for (int i = 0; i < 3; i++)
        {
            // Slots with a negative id are empty (GetCard fills them with zeros) and are skipped.
            if (card.equiped_absorb[i].id > -1)
            {
                ap += card.equiped_absorb[i].ap; 
                dp += card.equiped_absorb[i].dp;
                hp += card.equiped_absorb[i].hp; 
            }
        }

        // The totals are checked, not single slots, so values that cancel to zero leave the label
        // unchanged.
        if (ap != 0)
            lbl_ap.color = goodColor;

        if (dp != 0)
            lbl_dp.color = goodColor;

        if (hp != 0)
            lbl_hp.color = goodColor;
    }

    /// <summary>
    /// Gets the icon rank.
    /// 랭크 정보를 통해서 해당 국기 아이콘 스프라이트 네임을 리턴한다. 매개변수로 랭크넘버, 파티랭크 모두 받을 수 있다.
    /// blue, silver, gold, ultimate, prime 정보를 반환한다.
    /// </summary>
    /// <returns>The icon rank.</returns>
    /// <param name="rank">Rank.</param>
    public string GetIconRank(int rank)
    {
        // Maps a numeric rank to a badge letter: 2 or less gives "b", 3 gives "s", 4 and 5 give
        // "g", 6 gives "u", 7 and above give "p".
        if (rank <= 2)
        {
            return "b";
        }
        else if (rank <= 3)
        {
            return "s";
        }
        else if (rank <= 5)
        {
            return "g";
        }
        else if (rank <= 6)
        {
            return "u";
        }
        else
        {
            return "p";
        }
    }

    /** 코드에서 파티랭크 enum받아서 각 코드에 맞는 파티랭크의 색상을 리턴함 */
    public string GetIconRank( Def.PARTY_RANK pr )
    {
        // Maps a party rank to the same badge letters, plus "x" and "xx" for the two X tiers; any
        // value not listed returns an empty string.
        string rank = string.Empty;
        switch(pr)
        {
            case Def.PARTY_RANK.XXA:
            case Def.PARTY_RANK.XXB:
            case Def.PARTY_RANK.XXC:
            case Def.PARTY_RANK.XXD:
            case Def.PARTY_RANK.XX:
                rank = "xx";
                break;
            case Def.PARTY_RANK.XSSS:
            case Def.PARTY_RANK.XSS:
            case Def.PARTY_RANK.XS:
            case Def.PARTY_RANK.XA:
            case Def.PARTY_RANK.XB:
            case Def.PARTY_RANK.XC:
            case Def.PARTY_RANK.XD:
            case Def.PARTY_RANK.X:
                rank = "x";
                break;
            case Def.PARTY_RANK.SSS:
            case Def.PARTY_RANK.SS:
            case Def.PARTY_RANK.S:
                rank = "u";
                break;
            case Def.PARTY_RANK.A:
                rank = "g";
                break;
            case Def.PARTY_RANK.B:
                rank = "s";
                break;
                
            case Def.PARTY_RANK.C:
            case Def.PARTY_RANK.D:
                rank = "b";
                break;
        }
        
        return rank;
    }

    /// <summary>
    /// Builds a "days ago" text from a day count.
    /// </summary>
    public string GetDaysAgoMsg(int days)
    {
        string ret;

        if (days == 0)
        {
            ret = App.db.GetLocale(LOCALE_DB.UI_LOCALE.DAYS_TODAY);
        }
        else if (days > 30)
        {
            // Anything over 30 days shows a single month text instead of a number.
            ret = App.db.GetLocale(LOCALE_DB.UI_LOCALE.DAYS_AMONTH);
        }
        else
        {
            // Counts from 1 to 30, and any negative count, are inserted into the DAYS_XAGO format
            // string.
            ret = string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.DAYS_XAGO), days);
        }

        return ret;
    }

    /// <summary>
    /// Plays one sound chosen at random from the list configured for a situation.
    /// </summary>
    public void PlaySoundSituation(Def.SOUND_SITUATION situation, bool is_ignore_clear = false)
    {
        List<object> sound_ids = App.db.Get<List<object>>(DATA_DB.DT.SOUND_SITUATION, DATA_DB.SOUND_SITUATION.sound_ids, (int)situation);
        // Random.Range with int arguments excludes the maximum, so every index is valid; the
        // situation's list must have at least one entry or the index read fails.
        int i = UnityEngine.Random.Range(0, sound_ids.Count);
        // Sound ids are stored as boxed ints.
        int sound_id = (int)sound_ids[i];

        string sound_name = App.db.Get<string>(DATA_DB.DT.SOUND_TABLE, DATA_DB.SOUND_TABLE.sound_name, sound_id);
        
        if(is_ignore_clear)
        {
            // is_ignore_clear changes only the second argument to PlayChannel, -1 instead of 0.
            App.sound.PlayChannel(sound_name, -1);
        }
        else
        {
            App.sound.PlayChannel(sound_name, 0);
        }
    }

    public int GetEventDungeonID()
    {
        // Derives the event dungeon id from the main event id: event 3 gives 100000 + 300 =
        // 100300.
        return 100000 + App.em.Get_MainEvent_id() * 100;
    }

    /// <summary>
    /// Collects card uids to leave out of a selection; state is a flag set, and each set flag adds
    /// one group of uids.
    /// </summary>
    public List<int> GetExceptUid(Def.EXCEPTUID_STATE state)
    {
        List<int> _uids = new List<int>();

        if ((state & Def.EXCEPTUID_STATE.MEMBER) != 0)
        {
            // Deck slots holding 0 are dropped; these uids are added without checking for
            // duplicates.
            _uids.AddRange(App.my.deck_info.in_my_deck.ToList().FindAll(m => m != 0));
        }

        if ((state & Def.EXCEPTUID_STATE.SUPPORT) != 0)
        {
            // Only the first card with the SUPPORT detail bit is taken.
            Card support_card = App.my.cardlist.Find(o => (o.status_detail & Def.CARD_STATE_DETAIL.SUPPORT) != 0);

            int _uid = (support_card != null) ? support_card.carduid : 0;

            // The support card's uid is added only if that card exists and is not already listed.
            if (support_card != null && _uids.Any(uid => uid == _uid) == false)
            {
                _uids.Add(_uid);
            }
        }

        if ((state & Def.EXCEPTUID_STATE.LOCK) != 0)
        {
            // Every card with the LOCK detail bit is added unless already listed.
            List<int> lock_cards = App.my.cardlist.FindAll(c => (c.status_detail & Def.CARD_STATE_DETAIL.LOCK) != 0)
                .Select(c => c.carduid).ToList();

            foreach (int u in lock_cards)
            {
                if (_uids.Any(uid => uid == u) == false)
                {
                    _uids.Add(u);
                }
            }
        }

        if ((state & Def.EXCEPTUID_STATE.UPGRADE) != 0)
        {
            // The upgrade group covers cards picked by the control-flag rule, unique cards, and
            // cards with a non-zero classification.
            List<int> upgrads = App.my.cardlist.FindAll(c => ExceptUpgradeFromControlFlag(c)
                                                             || c.rarity == Def.RARITY.unique
                                                             || c.classfiy != 0)
                .Select(c => c.carduid).ToList();

            foreach (int u in upgrads)
            {
                if (_uids.Any(uid => uid == u) == false)
                {
                    _uids.Add(u);
                }
            }
        }

        if ((state & Def.EXCEPTUID_STATE.DARKEXPLORE) != 0)
        {
            // Cards whose status is DARKEXPLORE are added unless already listed.
            List<int> darkexplores = App.my.cardlist.FindAll(c => c.status == Def.CARD_STATE.DARKEXPLORE)
                .Select(c => c.carduid).ToList();

            foreach (int u in darkexplores)
            {
                if (_uids.Any(uid => uid == u) == false)
                {
                    _uids.Add(u);
                }
            }
        }

        return _uids;
    }

    /// <summary>
    /// Decides which rare cards the upgrade group excludes: rank 5 while the SIXSTAR control flag
    /// is off, ranks 6 and 7 once it is on.
    /// </summary>
    private bool ExceptUpgradeFromControlFlag (Card c)
    {
        if (!App.sv.CheckControlFlag(Def.CONTROL_FLAG.SIXSTAR))
        {
            return c.rank == 5 && c.rarity == Def.RARITY.rare;
        }
        else
        {
            return (c.rank == 6 && c.rarity == Def.RARITY.rare) ||
                   (c.rank == 7 && c.rarity == Def.RARITY.rare);
        }
    }

    public void CashCharge()
    {
        // Closes the top modal before showing the cash shop panel, so the shop does not open
        // underneath it.
        App.mdm.Pop();
        App.sm.Hover("pnl_cash_shop", null);
    }

    public void ConfirmForPnlCash(string msg)
    {
        DlgConfirm dlg = App.mdm.Confirm(msg, -40f);
        // The dialog's local position is forced to (0, 0, -165) after it is created.
        dlg.transform.localPosition = new Vector3(0f, 0f, -165f);
    }

    public void GcLoop()
    {
        // Requests a full garbage collection eight times in a row.
        for (int i = 0; i < 8; i++)
        {
            System.GC.Collect();
        }
    }	
	
    /// <summary>
    /// Sets up a rank badge: keeps the one child group that fits the rank, destroys the others, and
    /// sets the digit sprites for ranks of 4 or more.
    /// </summary>
    public void SetRankNum (GameObject base_go, int rank)
    {
        GameObject grp_1 = base_go.GetGobj("grp_rank_1");
        GameObject grp_2 = base_go.GetGobj("grp_rank_2");
        GameObject grp_3 = base_go.GetGobj("grp_rank_3");
        GameObject grp_n = base_go.GetGobj("grp_rank_n");
        GameObject grp_nn = base_go.GetGobj("grp_rank_nn");
        GameObject grp_nnn = base_go.GetGobj("grp_rank_nnn");
        GameObject grp_nnnn = base_go.GetGobj("grp_rank_nnnn");

        // The four-digit group is always removed, whatever the rank.
        if (grp_nnnn)
        {
            GameObject.Destroy(grp_nnnn);
        }

        // Ranks 1, 2 and 3 keep their own fixed groups; 0, negative ranks and 4 to 9 go to the
        // single-digit branch; 1000 and above matches no branch and leaves every other group in
        // place.
        if (rank == 1)
        {
            ///1. rank-1, 2, 3, n, nn, nnn의 오브젝트 그룹 중 rank_1을 제외하고 Destroy
            if (grp_2)
            {
                // GameObject.Destroy takes effect after the current update, so the removed groups
                // still exist for the rest of this frame.
                GameObject.Destroy(grp_2);
            }
            if (grp_3)
            {
                GameObject.Destroy(grp_3);
            }
            if (grp_n)
            {
                GameObject.Destroy(grp_n);
            }
            if (grp_nn)
            {
                GameObject.Destroy(grp_nn);
            }
            if (grp_nnn)
            {
                GameObject.Destroy(grp_nnn);
            }
        }
        else if (rank == 2)
        {
            ///2. rank-1, 2, 3, n, nn, nnn의 오브젝트 그룹 중 rank_2을 제외하고 Destroy
            if (grp_1)
            {
                GameObject.Destroy(grp_1);
            }
            if (grp_3)
            {
                GameObject.Destroy(grp_3);
            }
            if (grp_n)
            {
                GameObject.Destroy(grp_n);
            }
            if (grp_nn)
            {
                GameObject.Destroy(grp_nn);
            }
            if (grp_nnn)
            {
                GameObject.Destroy(grp_nnn);
            }
        }
        else if (rank == 3)
        {
            ///3. rank-1, 2, 3, n, nn, nnn의 오브젝트 그룹 중 rank_3을 제외하고 Destroy
            if (grp_1)
            {
                GameObject.Destroy(grp_1);
            }
            if (grp_2)
            {
                GameObject.Destroy(grp_2);
            }
            if (grp_n)
            {
                GameObject.Destroy(grp_n);
            }
            if (grp_nn)
            {
                GameObject.Destroy(grp_nn);
            }
            if (grp_nnn)
            {
                GameObject.Destroy(grp_nnn);
            }
        }
        else if (rank < 10)
        {
            ///4. rank-1, 2, 3, n, nn, nnn의 오브젝트 그룹 중 rank_n을 제외하고 Destroy
            if (grp_1)
            {
                GameObject.Destroy(grp_1);
            }
            if (grp_2)
            {
                GameObject.Destroy(grp_2);
            }
            if (grp_3)
            {
                GameObject.Destroy(grp_3);
            }
            if (grp_nn)
            {
                GameObject.Destroy(grp_nn);
            }
            if (grp_nnn)
            {
                GameObject.Destroy(grp_nnn);
            }

            // grp_n must exist here; the rank itself is the digit, e.g. 7 gives "white_number_7",
            // and 0 gives "white_number_0".
            UISprite rank_num = grp_n.FGetComp<UISprite>("dspr_white_number_n");
            rank_num.spriteName = string.Format("white_number_{0}", rank);
        }
        else if (rank < 100)
        {
            ///1. rank-1, 2, 3, n, nn, nnn의 오브젝트 그룹 중 rank_nn을 제외하고 Destroy
            if (grp_1)
            {
                GameObject.Destroy(grp_1);
            }
            if (grp_2)
            {
                GameObject.Destroy(grp_2);
            }
            if (grp_3)
            {
                GameObject.Destroy(grp_3);
            }
            if (grp_n)
            {
                GameObject.Destroy(grp_n);
            }
            if (grp_nnn)
            {
                GameObject.Destroy(grp_nnn);
            }

            UISlicedSprite rank_num_1 = grp_nn.FGetComp<UISlicedSprite>("dspr_white_number_nn_1");
            UISprite rank_num_2 = grp_nn.FGetComp<UISprite>("dspr_white_number_nn_2");

            // Tens and units are split by division and remainder: 47 gives "white_number_4" and
            // "white_number_7".
            rank_num_1.spriteName = string.Format("white_number_{0}", rank / 10);
            rank_num_2.spriteName = string.Format("white_number_{0}", rank % 10);
        }
        else if (rank < 1000)
        {
            ///1. rank-1, 2, 3, n, nn, nnn의 오브젝트 그룹 중 rank_nnn을 제외하고 Destroy
            if (grp_1)
            {
                GameObject.Destroy(grp_1);
            }
            if (grp_2)
            {
                GameObject.Destroy(grp_2);
            }
            if (grp_3)
            {
                GameObject.Destroy(grp_3);
            }
            if (grp_n)
            {
                GameObject.Destroy(grp_n);
            }
            if (grp_nn)
            {
                GameObject.Destroy(grp_nn);
            }

            UISprite rank_num_1 = grp_nnn.FGetComp<UISprite>("dspr_white_number_nnn_1");
            UISprite rank_num_2 = grp_nnn.FGetComp<UISprite>("dspr_white_number_nnn_2");
            UISprite rank_num_3 = grp_nnn.FGetComp<UISprite>("dspr_white_number_nnn_3");
            // Hundreds, tens and units: 305 gives digits 3, 0 and 5.
            rank_num_1.spriteName = string.Format("white_number_{0}", rank / 100);
            rank_num_2.spriteName = string.Format("white_number_{0}", (rank % 100) / 10);
            rank_num_3.spriteName = string.Format("white_number_{0}", (rank % 10));
        }
    }

    /// <summary>
    /// Fills the player's own row on a social ranking or invite panel, depending on which state is
    /// being shown.
    /// </summary>
    public void UpdateFacebookMyInfo(GameObject base_go, Def.FACEBOOK_UI_STATE stat, GameObject heart_go = null)
    {
        switch (stat)
        {
            case Def.FACEBOOK_UI_STATE.FRIEND_RANKING:
                UILabel lbl_name = base_go.FGetComp<UILabel>("lbl_name");
                UILabel lbl_rank = base_go.FGetComp<UILabel>("lbl_rank");
                UILabel lbl_score = base_go.FGetComp<UILabel>("lbl_score");
                UILabel lbl_remain_date = base_go.FGetComp<UILabel>("lbl_date");
                // Both ranking cases read heart labels from heart_go, so it must be passed for
                // them; only the invite case can work without it.
                UILabel lbl_now_heart = heart_go.FGetComp<UILabel>("lbl_heart_now");
                UILabel lbl_tot_heart = heart_go.FGetComp<UILabel>("lbl_heart_total");
                UserInfo myInfo = App.my.user_info;

                UISprite alpha_sprite = base_go.FGetComp<UISprite>("dspr_my_kakao_profile");
                // The profile slot shows the player's leader card thumbnail.
                AppTools.ChangeCardSpriteAtlas(alpha_sprite, App.my.GetMyLeaderCard(), Def.SPRITE_SUBSET._thumbnail_image, true);

                lbl_name.SetTextWithDots(260f, myInfo.Get_nickname());

                ScFacebook scFacebook = App.sm.PeekComp<ScFacebook>();

                // The rank number comes from the ScFacebook screen component found by PeekComp.
                lbl_rank.SetText(scFacebook.grp_friends_rank.my_rank + App.db.GetLocale(LOCALE_DB.UI_LOCALE.WHO_RANK));

                lbl_score.SetText(string.Format("{0}M", App.my.user_info.Get_dungeon_record().ToString()));

                // The day difference to season end is multiplied by -1 before it is formatted into
                // the "days left" text.
                lbl_remain_date.SetText(string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.A_FEW_DAYS_LEFT), (App.clock.GetBetweenDays(App.my.facebook_info.season_over_time, true) * -1)));

                lbl_now_heart.SetText(App.my.facebook_info.heart_cnt);

                lbl_tot_heart.SetText("/" + App.my.facebook_info.heart_max);

                break;

            case Def.FACEBOOK_UI_STATE.TOTAL_RANKING:
                UILabel All_name = base_go.FGetComp<UILabel>("lbl_name");
                UILabel All_rank = base_go.FGetComp<UILabel>("lbl_rank");
                UILabel All_score = base_go.FGetComp<UILabel>("lbl_score");
                UILabel All_remain_date = base_go.FGetComp<UILabel>("lbl_date");
                UILabel All_now_heart = heart_go.FGetComp<UILabel>("lbl_heart_now");
                UILabel All_tot_heart = heart_go.FGetComp<UILabel>("lbl_heart_total");
                UserInfo All_myInfo = App.my.user_info;

                UISprite All_alpha_sprite = base_go.FGetComp<UISprite>("dspr_my_kakao_profile");
                AppTools.ChangeCardSpriteAtlas(All_alpha_sprite, App.my.GetMyLeaderCard(), Def.SPRITE_SUBSET._thumbnail_image, true);

                All_name.SetTextWithDots(260f, All_myInfo.Get_nickname());


                // A record rank of 0 is shown as out of ranking instead of a number.
                if(App.my.user_info.Get_record_rank() == 0)
                {
                    All_rank.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ARENA_OUTOF_RANK));
                }
                else
                {
                    All_rank.SetText(App.my.user_info.Get_record_rank() + App.db.GetLocale(LOCALE_DB.UI_LOCALE.WHO_RANK));
                }

                All_score.SetText(string.Format("{0}M", App.my.user_info.Get_dungeon_record().ToString()));

                All_remain_date.SetText(string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.A_FEW_DAYS_LEFT), (App.clock.GetBetweenDays(App.my.facebook_info.season_over_time, true) * -1)));

                All_now_heart.SetText(App.my.facebook_info.heart_cnt);

                All_tot_heart.SetText("/" + App.my.facebook_info.heart_max);
                break;

            case Def.FACEBOOK_UI_STATE.FACEBOOK_INVITE:
                UILabel lbl_invite_cnt_now = base_go.FGetComp<UILabel>("lbl_invite_now");
                UILabel lbl_invite_cnt_total = base_go.FGetComp<UILabel>("lbl_invite_total");
                UILabel my_name = base_go.FGetComp<UILabel>("lbl_name");
                UserInfo full_name = App.my.user_info;

                UISprite invite_alpha_sprite = base_go.FGetComp<UISprite>("dspr_my_kakao_profile");
                AppTools.ChangeCardSpriteAtlas(invite_alpha_sprite, App.my.GetMyLeaderCard(), Def.SPRITE_SUBSET._thumbnail_image, true);

                my_name.SetTextWithDots(260f, full_name.Get_nickname());

                // Shows sent invites against the maximum as "now" and "/max".
                lbl_invite_cnt_now.SetText(App.my.facebook_info.total_invite_count);
                lbl_invite_cnt_total.SetText("/" + App.my.facebook_info.invite_count_max);
                break;
        }
    }

    /// <summary>
    /// Fills the player's own row on Kakao ranking, invite and raid rank panels, depending on
    /// kkstat.
    /// </summary>
    public void UpdateKakaoMyInfo(GameObject base_go, Def.KAKAO_STATE kkstat)
    {
        switch (kkstat)
        {
            case Def.KAKAO_STATE.FRIEND_RANKING:
                UILabel lbl_name = base_go.FGetComp<UILabel>("lbl_name");
                UILabel lbl_rank = base_go.FGetComp<UILabel>("lbl_rank");
                UILabel lbl_score = base_go.FGetComp<UILabel>("lbl_score");
                UILabel lbl_remain_date = base_go.FGetComp<UILabel>("lbl_date");
                UILabel lbl_kakao_nick = base_go.FGetComp<UILabel>("lbl_kakao_nick");

                UITexture tex_my_kakao_profile = base_go.FGetComp<UITexture>("dspr_my_kakao_profile");
                // The profile image is loaded from the player's Kakao profile URL.
                GoTextureLinker.Inst.KKLinkImage(tex_my_kakao_profile, App.my.kakao_info.mykko.kk_URL);

                lbl_name.SetText(App.my.user_info.Get_nickname());
                lbl_kakao_nick.SetTextWithDots(240f, App.my.kakao_info.mykko.kknick);
                // The rank suffix here is a fixed Korean literal rather than a locale lookup,
                // unlike the Facebook version.
                lbl_rank.SetText(string.Format("{0}위", App.my.kakao_info.mykko.fri_rank));
                lbl_score.SetText(string.Format("{0}M", App.my.user_info.Get_dungeon_record().ToString()));

                //시즌 만료 남은 날짜 표기
                lbl_remain_date.SetText(string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.A_FEW_DAYS_LEFT), (App.clock.GetBetweenDays(App.my.kakao_info.seasonovertime, true) * -1)));
                break;

            case Def.KAKAO_STATE.TOTAL_RANKING:
                UILabel all_lbl_name = base_go.FGetComp<UILabel>("lbl_name");
                UILabel all_lbl_rank = base_go.FGetComp<UILabel>("lbl_rank");
                UILabel all_lbl_score = base_go.FGetComp<UILabel>("lbl_score");
                UILabel all_lbl_remain_date = base_go.FGetComp<UILabel>("lbl_date");

                UserInfo myInfo = App.my.user_info;

                UISprite alpha_sprite = base_go.FGetComp<UISprite>("dspr_my_kakao_profile");
            
                AppTools.ChangeCardSpriteAtlas(alpha_sprite, App.my.GetMyLeaderCard(), Def.SPRITE_SUBSET._thumbnail_image, true);

                all_lbl_name.SetText(myInfo.Get_nickname());

                // Rank 0 means unranked and shows a fixed Korean literal.
                if(App.my.kakao_info.mykko.rank == 0)
                {
                    all_lbl_rank.SetText("순위권 밖");
                }
                else
                {
                    all_lbl_rank.SetText(string.Format("{0}위", App.my.kakao_info.mykko.rank));
                }

                all_lbl_score.SetText(string.Format("{0}M", App.my.user_info.Get_dungeon_record().ToString()));

                //시즌 만료 남은 날짜 표기
                all_lbl_remain_date.SetText(string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.A_FEW_DAYS_LEFT), (App.clock.GetBetweenDays(App.my.kakao_info.seasonovertime, true) * -1)));

                break;

            case Def.KAKAO_STATE.KAKAO_INVITE:
                UITexture dspr_my_kakao_profile = base_go.FGetComp<UITexture>("dspr_my_kakao_profile");
                UILabel lbl_invite_num = base_go.FGetComp<UILabel>("lbl_invite_num");
                UILabel invite_name = base_go.FGetComp<UILabel>("lbl_name");
                UILabel invite_nick = base_go.FGetComp<UILabel>("lbl_kakao_nick");

                GoTextureLinker.Inst.KKLinkImage(dspr_my_kakao_profile, App.my.kakao_info.mykko.kk_URL);

                invite_name.SetText(App.my.user_info.Get_nickname());
                invite_nick.SetTextWithDots(260f, App.my.kakao_info.mykko.kknick);

                // The invite count uses a fixed Korean counter suffix.
                lbl_invite_num.SetText(string.Format("{0}회", App.my.kakao_info.total_invite_send_cnt));
                break;

            case Def.KAKAO_STATE.RAID_RANK:
                UILabel r_lbl_name = base_go.FGetComp<UILabel>("lbl_name");
                UILabel r_lbl_rank = base_go.FGetComp<UILabel>("lbl_rank");
                UILabel r_lbl_score = base_go.FGetComp<UILabel>("lbl_my_damage");
                UILabel r_lbl_kakao_nick = base_go.FGetComp<UILabel>("lbl_kakao_nick");

                UITexture r_tex_my_kakao_profile = base_go.FGetComp<UITexture>("dspr_my_kakao_profile");
                GoTextureLinker.Inst.KKLinkImage(r_tex_my_kakao_profile, App.my.kakao_info.mykko.kk_URL);

                r_lbl_name.SetText(App.my.user_info.Get_nickname());
                r_lbl_kakao_nick.SetTextWithDots(240f, App.my.kakao_info.mykko.kknick);
                // The raid row uses the friend rank and the raid record; its score shows no "M"
                // suffix.
                r_lbl_rank.SetText(string.Format("{0}위", App.my.kakao_info.mykko.fri_rank));
                r_lbl_score.SetText(string.Format("{0}", App.my.user_info.Get_raid_record().ToString()));
                break;
        }
    }

    /// <summary>
    /// Shows a reward entry keyed by its first key, either a card or an item code with a count.
    /// </summary>
    public void UpdateItemInfo(Dictionary<string, object> info, UISprite spr_image, UILabel lbl_name, UILabel lbl_cnt = null)
    {
        string first_key = info.Keys.First();
        if(first_key.Equals("card"))
        {
            List<object> card = info["card"] as List<object>;

            // In a card entry the card id sits at index 1 of the list, the same slot as in
            // GetCard's layout; lbl_cnt is not used in this branch.
            int card_id = card.Get<int>(1);

            string str_name = App.fn.GetCardName(card_id);
            AppTools.ChangeCardSpriteAtlas(spr_image, card_id, Def.SPRITE_SUBSET._thumbnail_image, true);
            lbl_name.SetText(str_name);
        }
        else
        {
            AppTools.ChangeUIThumnail(spr_image, first_key);

            int cost = info.Get<int>(first_key);

            string cnt;

            // Without a count label the count is added to the name, e.g. "<item name> X3"; with
            // one, the name and "X3" go to separate labels.
            if (lbl_cnt == null)
            {
                cnt = App.fn.GetItemLocale(first_key) + " X" + cost;
                lbl_name.SetText(cnt);
            }
            else
            {
                cnt = "X" + cost;
                string name = App.fn.GetItemLocale(first_key);
                lbl_name.SetText(name);
                lbl_cnt.SetText(cnt); 
            }   
        }
    }

    /// <summary>
    /// Raises cur_lvl while the next level's cumulative threshold is reached and the level cap is
    /// not. With thresholds of 100 for level 2 and 250 for level 3, level 1 with 260 exp returns 3,
    /// and with 249 exp returns 2.
    /// </summary>
    public int GetLevelFromExp(int cur_lvl, int cur_exp)
    {
        // The cap check comes first, so the table is never read past the maximum level.
        while (cur_lvl < App.my.user_info.Get_MAX_LEVEL() &&
               cur_exp >= App.db.Get<int>(DATA_DB.DT.USER_EXP, DATA_DB.USER_EXP.user_exp, cur_lvl + 1))
        {
            cur_lvl++;
        }
        return cur_lvl;
    }

    public int GetMinExp(int lvl)
    {
        // The cumulative exp needed to reach lvl, i.e. the lower end of that level's bar.
        return App.db.Get<int>(DATA_DB.DT.USER_EXP, DATA_DB.USER_EXP.user_exp, lvl);
    }

    public int GetMaxExp(int lvl)
    {
        // Below the cap this is the next level's threshold; at the cap it is the cap's own
        // threshold plus one, so the bar has a non-zero range.
        return ((lvl < App.my.user_info.Get_MAX_LEVEL()) ?
                 App.db.Get<int>(DATA_DB.DT.USER_EXP, DATA_DB.USER_EXP.user_exp, lvl + 1) :
                 App.db.Get<int>(DATA_DB.DT.USER_EXP, DATA_DB.USER_EXP.user_exp, App.my.user_info.Get_MAX_LEVEL()) + 1);
    }

    /// <summary>
    /// True when drawing gacha_cnt more cards would exceed the owned-card limit; reaching the limit
    /// exactly is allowed, e.g. 95 + 5 against a limit of 100 is false.
    /// </summary>
    public bool IsGachaOverMax(int gacha_cnt)
    {
        int cur_owned_card_cnt = App.my.GetCardCountWithoutTrade() + gacha_cnt;
        int max_owned_cnt = App.my.user_info.GetMaxOwnCardCnt();

        return cur_owned_card_cnt > max_owned_cnt;
    }

    public void WriteFeed()
    {
        // Closes every open modal, then logs.
        App.mdm.PopAll();
        Debug.Log("Write Feed");
    }

    /// <summary>
    /// Extension cost takes two steps: the item row gives an amount_cash key, which picks the row
    /// in CASH_COST.
    /// </summary>
    public int GetCardNumPlusCost(int item_id)
    {
        int amount = App.db.Get<int>(DATA_DB.DT.LIMIT_ITEM, DATA_DB.LIMIT_ITEM.amount_cash, item_id);
        int cost = App.db.Get<int>(DATA_DB.DT.CASH_COST, DATA_DB.CASH_COST.cost, amount);

        return cost;
    }

    /// <summary>
    /// Same two-step cost lookup, using the LIMIT_STORAGE_ITEM table.
    /// </summary>
    public int GetStorageNumPlusCost(int item_id)
    {
        int amount = App.db.Get<int>(DATA_DB.DT.LIMIT_STORAGE_ITEM, DATA_DB.LIMIT_STORAGE_ITEM.amount_cash, item_id);
        int cost = App.db.Get<int>(DATA_DB.DT.CASH_COST, DATA_DB.CASH_COST.cost, amount);

        return cost;
    }

    /// <summary>
    /// Same two-step cost lookup, using the LIMIT_FRIEND_ITEM table.
    /// </summary>
    public int GetMaxFriendNumPlusCost(int item_id)
    {
        int amount = App.db.Get<int>(DATA_DB.DT.LIMIT_FRIEND_ITEM, DATA_DB.LIMIT_FRIEND_ITEM.amount_cash, item_id);
        int cost = App.db.Get<int>(DATA_DB.DT.CASH_COST, DATA_DB.CASH_COST.cost, amount);

        return cost;
    }

    /// <summary>
    /// A card counts as a boss when its classification is "B" or "RD"; the id is passed as a
    /// string.
    /// </summary>
    public bool IsBossCard(string card_id)
    {
        return ("B" == App.db.Get<string>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.card_classfiy, card_id)) ||
                ("RD" == App.db.Get<string>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.card_classfiy, card_id)); 
    }

    /// <summary>
    /// Posts a friend-point request feed to the player's own wall, then closes the top modal.
    /// </summary>
    public void FacebookFeed_ReqFP()
    {
        // The eight locale ids must stay in this order, since SendFaceBookFeed reads them by
        // position as message, name, link, caption, description, picture, properties title and
        // properties link.
        List<object> locales = new List<object>();
        
        locales.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_REQFP_MSG);
        locales.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_REQFP_NAME);
        locales.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_REQFP_LINK);
        locales.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_REQFP_CAPTION);
        locales.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_REQFP_DESCRIPTION);
        locales.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_INVITE_PICTURE);
        locales.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_PROPERTIESTITLE);
        locales.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_INVITE_PROPERTIESLINK);

        SendFaceBookFeed(NortatorFeedType.FEED_FACEBOOK_TO_ME, Def.FEED_TYPE.REQ_FP, locales);
            
        App.mdm.Pop();
    }

    /// <summary>
    /// FP 부족 메시지 다른 버전
    /// </summary>
    public void SetDlg_NotEnoughFP()
    {
        // Korean locale shows a plain notice; English, Japan and Taiwan offer a dialog whose
        // confirm action posts the FP request feed; any other country shows nothing.
        switch (App.conf.country_code)
        {
            case Conf.LOCALE_COUNTRY.Korean:
                App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_FP));
                break;

            case Conf.LOCALE_COUNTRY.English:
                App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_REQUEST_FP), () => FacebookFeed_ReqFP(), null);
                break;

            case Conf.LOCALE_COUNTRY.Japan:
                App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_REQUEST_FP), () => FacebookFeed_ReqFP(), null);
                break;

            case Conf.LOCALE_COUNTRY.Taiwan:
                App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_REQUEST_FP), () => FacebookFeed_ReqFP(), null);
                break;

        }
    }

    public GameObject ParticleInstance (string path)
    {
        // Instantiates a prefab and then attaches textures to any particle materials that lack
        // one.
        GameObject ret = App.prefab.InstantiatePrefab(path);
        ParticleLink(ret);
        return ret;
    }

    public GameObject ParticleInstance (string path, Vector3 p)
    {
        // Same as the one-argument overload, with a position passed to the instantiation.
        GameObject ret = App.prefab.InstantiatePrefab(path, p);
        ParticleLink(ret);
        return ret;
    }

    /// <summary>
    /// Covers both ParticleSystem and ParticleRenderer components in all children; only materials
    /// whose main texture is null get a texture linked.
    /// </summary>
    private void ParticleLink (GameObject particle)
    {
        ParticleSystem[] pss = particle.GetComponentsInChildren<ParticleSystem>();
        ParticleRenderer[] prs = particle.GetComponentsInChildren<ParticleRenderer>();
        
        foreach (ParticleSystem ps in pss)
        {
            if (ps.renderer.material.mainTexture == null)
            {
                GoTextureLinker.Inst.LinkTexture(ps.renderer.material, string.Empty, true);
            }
        }

        foreach (ParticleRenderer pr in prs)
        {
            if (pr.material.mainTexture == null)
            {
                GoTextureLinker.Inst.LinkTexture(pr.material, string.Empty, true);
            }
        }
    }

    /// <summary>
    /// Guild-name check: the name is passed to App.sp.IsValidStr, and a rejection is logged as an
    /// error and returns false.
    /// </summary>
    public bool CheckGuildName(string name)
    {
        Debug.Log("Guild name is " + name);

        if (!App.sp.IsValidStr(name))
        {
            Debug.LogError("error char : " + name);
            return false;
        }

        return true;
    }

    private bool IsKorChar(char c)
    {
        // 0xAC00 to 0xD7A3 is the Unicode Hangul Syllables block.
        return 0xAC00 <= c && c <= 0xD7A3;
    }

    private bool IsEngChar(char c)
    {
        // ASCII letters only; accented letters fail this test.
        return (('A' <= c && c <= 'Z') || ('a' <= c && c <= 'z'));
    }

    private bool IsNumChar(char c)
    {
        // ASCII digits only.
        return ('0' <= c && c <= '9');
    }

    //메시지 형태와, DB_LOCALE.UI_LOCALE의 열거형을 인자로 가져와야한다. FacebookFeedType에 따른 순서 및 혹시 모를 상황
    public void SendFaceBookFeed(NortatorFeedType pp_feed_type, Def.FEED_TYPE type, List<object> locales, Card card = null, int record = 0)
    {
        // Builds the feed fields from eight locale ids given by position, formatting some of them
        // with the player's nickname, record, leader card or card data, then sends them through
        // App.pc.
        Dictionary<string, string> feed_dic = new Dictionary<string, string> ();
        switch (type)
        {
        //정보를 출력하기 위한 FACEBOOK_FEED_TYPE.RANK_INFO
            case Def.FEED_TYPE.RANK_INFO: //DB에서 데이터 가져온다.(+,in_my_deck)제외
                // Rank feeds put the dungeon record into the message and caption, and the nickname
                // into the name and properties link.
                feed_dic.Add ("message", string.Format (App.db.GetLocale ((LOCALE_DB.UI_LOCALE)locales.Get<int> (0)), App.my.user_info.Get_dungeon_record().ToString()));
                feed_dic.Add ("name", string.Format (App.db.GetLocale ((LOCALE_DB.UI_LOCALE)locales.Get<int> (1)), App.my.user_info.Get_nickname()));
                feed_dic.Add ("link", App.db.GetLocale ((LOCALE_DB.UI_LOCALE)locales.Get<int> (2)));
                feed_dic.Add ("caption", string.Format (App.db.GetLocale ((LOCALE_DB.UI_LOCALE)locales.Get<int> (3)), App.my.user_info.Get_dungeon_record().ToString()));
                feed_dic.Add ("description", App.db.GetLocale ((LOCALE_DB.UI_LOCALE)locales.Get<int> (4)));
                feed_dic.Add ("picture", App.db.GetLocale ((LOCALE_DB.UI_LOCALE)locales.Get<int> (5)));
                feed_dic.Add ("propertiesTitle", App.db.GetLocale ((LOCALE_DB.UI_LOCALE)locales.Get<int> (6)));
                feed_dic.Add ("propertiesLink", string.Format (App.db.GetLocale ((LOCALE_DB.UI_LOCALE)locales.Get<int> (7)), App.my.user_info.Get_nickname()));
            
                break;
            
            case Def.FEED_TYPE.FRIEND_INVITE:
                feed_dic.Add ("message", App.db.GetLocale ((LOCALE_DB.UI_LOCALE)locales.Get<int> (0)));
                feed_dic.Add ("name", string.Format (App.db.GetLocale ((LOCALE_DB.UI_LOCALE)locales.Get<int> (1)), App.my.user_info.Get_nickname()));
                feed_dic.Add ("link", App.db.GetLocale ((LOCALE_DB.UI_LOCALE)locales.Get<int> (2)));
                feed_dic.Add ("caption", App.db.GetLocale ((LOCALE_DB.UI_LOCALE)locales.Get<int> (3)));
                feed_dic.Add ("description", App.db.GetLocale ((LOCALE_DB.UI_LOCALE)locales.Get<int> (4)));
                // Invite and FP-request feeds put the leader card into the picture format string.
                feed_dic.Add ("picture", string.Format (App.db.GetLocale ((LOCALE_DB.UI_LOCALE)locales.Get<int> (5)), App.my.GetMyLeaderCard()));
                feed_dic.Add ("propertiesTitle", App.db.GetLocale ((LOCALE_DB.UI_LOCALE)locales.Get<int> (6)));
                feed_dic.Add ("propertiesLink", string.Format (App.db.GetLocale ((LOCALE_DB.UI_LOCALE)locales.Get<int> (7)), App.my.user_info.Get_nickname()));
                
                break;
            
            case Def.FEED_TYPE.CARD_GET:
                feed_dic.Add ("message", App.db.GetLocale ((LOCALE_DB.UI_LOCALE)locales.Get<int> (0)));
                feed_dic.Add ("name", string.Format (App.db.GetLocale ((LOCALE_DB.UI_LOCALE)locales.Get<int> (1)), App.my.user_info.Get_nickname()));
                // Card feeds dereference card, so card must be non-null for CARD_GET; the caption
                // formats rank, rarity name and card name.
                feed_dic.Add ("link", string.Format (App.db.GetLocale ((LOCALE_DB.UI_LOCALE)locales.Get<int> (2)), card.id));
                feed_dic.Add ("caption", string.Format (App.db.GetLocale ((LOCALE_DB.UI_LOCALE)locales.Get<int> (3)), card.rank, App.fn.GetRarityLocale(card.rarity), App.fn.GetCardName(card.id)));
                feed_dic.Add ("description", App.db.GetLocale ((LOCALE_DB.UI_LOCALE)locales.Get<int> (4)));
                feed_dic.Add ("picture", string.Format (App.db.GetLocale ((LOCALE_DB.UI_LOCALE)locales.Get<int> (5)), card.id));
                feed_dic.Add ("propertiesTitle", App.db.GetLocale ((LOCALE_DB.UI_LOCALE)locales.Get<int> (6)));
                feed_dic.Add ("propertiesLink", string.Format (App.db.GetLocale ((LOCALE_DB.UI_LOCALE)locales.Get<int> (7)), App.my.user_info.Get_nickname()));
                
                break;
            
            case Def.FEED_TYPE.REQ_FP:
                feed_dic.Add ("message", string.Format (App.db.GetLocale ((LOCALE_DB.UI_LOCALE)locales.Get<int> (0)), App.my.user_info.Get_nickname()));
                feed_dic.Add ("name", string.Format (App.db.GetLocale ((LOCALE_DB.UI_LOCALE)locales.Get<int> (1)), App.my.user_info.Get_nickname()));
                feed_dic.Add ("link", App.db.GetLocale ((LOCALE_DB.UI_LOCALE)locales.Get<int> (2)));
                feed_dic.Add ("caption", App.db.GetLocale ((LOCALE_DB.UI_LOCALE)locales.Get<int> (3)));
                feed_dic.Add ("description", App.db.GetLocale ((LOCALE_DB.UI_LOCALE)locales.Get<int> (4)));
                feed_dic.Add ("picture", string.Format (App.db.GetLocale ((LOCALE_DB.UI_LOCALE)locales.Get<int> (5)), App.my.GetMyLeaderCard()));
                feed_dic.Add ("propertiesTitle", App.db.GetLocale ((LOCALE_DB.UI_LOCALE)locales.Get<int> (6)));
                feed_dic.Add ("propertiesLink", string.Format (App.db.GetLocale ((LOCALE_DB.UI_LOCALE)locales.Get<int> (7)), App.my.user_info.Get_nickname()));
                
                break;
        }
        
        // A feed type not handled above leaves the dictionary empty, and then nothing is sent.
        if (feed_dic.Count != 0)
        {
            App.pc.SendFecebookFeed(pp_feed_type, feed_dic);
        }
    }
    
    /// <summary>
    /// True when navigation entry id is enabled for the current country; its state list holds the
    /// country codes where it is disabled.
    /// </summary>
    public bool CheckNavigagionState(int id)
    {
        //id로 판별
        List<object> tmp = App.db.Get<List<object>>(DATA_DB.DT.NAVI_INFO, DATA_DB.NAVI_INFO.state, id);

        //npc인 경우 그냥 false
        if (tmp == null)
            return false;

        //disable state 인 것들은 건너뛴다.
        foreach (var state in tmp)
        {
            // Country codes are compared by their integer value.
            if ((int)state == (int)App.conf.country_code) return false;
        }

        return true;
    }

    /// <summary>
    /// A Comparison for sorting navigation ids by their sort_num column, ascending.
    /// </summary>
    public int NaviSort(int x, int y)
    {
        int x_index = App.db.Get<int>(DATA_DB.DT.NAVI_INFO, DATA_DB.NAVI_INFO.sort_num, x);
        int y_index = App.db.Get<int>(DATA_DB.DT.NAVI_INFO, DATA_DB.NAVI_INFO.sort_num, y);
                    
        return x_index - y_index;
    }

    public int ConvertDay(int day)
    {
        // Days from 0 to 5 are shifted up by one (5 gives 6); anything above 5 becomes 0, and
        // negative days are shifted too, so -1 gives 0.
        if (day <= 5) return day + 1;
        else return 0;
    }
}
