/*
 * Holds the client's copy of one guild's state: name, texts, symbol, member counts, level, leader
 * ids, wallet, bonuses and guardian cards. SetInfo fills most fields at once, then derives the
 * player's grade, the member cap and a default notice from the values it just stored. SetWallet
 * later updates only the currency keys that a server dictionary carries. Caps for members and
 * guardian inventory come from the CREW_LEVEL table, keyed by the stored guild level, and
 * GuildWallet keeps the currencies, with honor as another name for fame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GuildInfo
{
    /// <summary>
    /// Numeric fields start at -1 and texts at empty until SetInfo or a caller assigns them;
    /// guardianList and leader_guardian are not set here.
    /// </summary>
    public GuildInfo()
    {
        guildName = string.Empty;
        guildMsg = string.Empty;
        guildNotice = string.Empty;
        myGrade = Def.GUILD_GRADE.none;
        guildSimbol = Def.GUILD_SIMBOL.NONE;
        guildApplyState = Def.GUILD_JOIN_APPLY_STATE.NONE;
        member = -1;
        guildlevel = -1;
        memberMax = -1;
        guildUid = -1;
        guildBonus = new Dictionary<int, int>();
        bGuildRaidEnable = false;

        crewRaidGauge = 0;
    }

    /// <summary>
    /// Grade, member cap and notice default are computed last because they read leader, semileader,
    /// guildlevel and guildNotice as just assigned. guildUid, guildBonus and guildApplyState are
    /// left untouched.
    /// </summary>
    public void SetInfo(string _guildName, string _guildMsg, string _guildNotice, Def.GUILD_SIMBOL _guildSimbol, int _member, int _guildlevel, int _leader_id, long _silver, long _upgradepoint, long _fame, long _exp, int _leader, int _semileader)
    {
        this.guildName = _guildName;
        this.guildMsg = _guildMsg;
        this.guildNotice = _guildNotice;
        this.guildSimbol = _guildSimbol;
        this.member = _member;
        this.guildlevel = _guildlevel;
        this.leader_id = _leader_id;
        this.Wallet.silver = _silver;
        this.Wallet.upgradepoint = _upgradepoint;
        this.Wallet.fame = _fame;
        this.Wallet.c_exp = _exp;
        this.leader = _leader;
        this.semileader = _semileader;
        this.SetGrade(this.leader, this.semileader);
        this.SetMemberMax();
        this.SetNoticeDefault();
    }

    public void SetGuardianLeader(GuardianCard card)
    {
        // Re-initialises the card already in guardianList that has the same carduid from the
        // passed card, then records the passed card as leader and takes its id as leader_id.
        guardianList.Find(c => c.carduid == card.carduid).G_Init(card);
        this.leader_guardian = card;
        this.leader_id = card.id;
    }

    void SetNoticeDefault()
    {
        // An empty notice is replaced by the localized default text, so callers get a message even
        // when the guild set none.
        if (guildNotice.Length == 0) guildNotice = App.db.GetLocale(LOCALE_DB.UI_LOCALE.GUILD_NOTICE_DEFAULT);
    }

    void SetMemberMax()
    {
        memberMax = App.db.Get<int>(DATA_DB.DT.CREW_LEVEL, DATA_DB.CREW_LEVEL.join_limited, guildlevel);
    }

    /// <summary>
    /// Same CREW_LEVEL lookup as SetMemberMax, but for any level and without storing the result,
    /// e.g. to read the cap of another level.
    /// </summary>
    public int GetMemberMax(int guild_level)
    {
        return App.db.Get<int>(DATA_DB.DT.CREW_LEVEL, DATA_DB.CREW_LEVEL.join_limited, guild_level);
    }

    /// <summary>
    /// Compares the player's uid string with each id's decimal text. Leader is tested first, so if
    /// both ids match, LEADER wins; anyone else is CREW.
    /// </summary>
    void SetGrade(int leader, int semilesder)
    {
        string user_uid = App.my.user_info._useruid;
        if (user_uid.Equals(leader.ToString()))
        {
            myGrade = Def.GUILD_GRADE.LEADER;
        }
        else if (user_uid.Equals(semilesder.ToString()))
        {
            myGrade = Def.GUILD_GRADE.SEMILEADER;
        }
        else
        {
            myGrade = Def.GUILD_GRADE.CREW;
        }
    }

    public int GetMaxGuardianCount()
    {
        return App.db.Get<int>(DATA_DB.DT.CREW_LEVEL, DATA_DB.CREW_LEVEL.inventory_size, guildlevel);
    }

    /// <summary>
    /// True when adding count more cards would pass the inventory cap for the current level; e.g.
    /// cap 20 with 19 held gives 21 &gt; 20 (true) for count 2, and 20 (false) for count 1.
    /// </summary>
    public bool IsGachaOverMax(int count = 1)
    {
        int max_cnt = GetMaxGuardianCount();
        int cur_cnt = guardianList.Count;
        return ((cur_cnt + count) > max_cnt);
    }

    // Public Members
    public int guildUid;
    public string guildName;
    public string guildMsg;
    public string guildNotice;
    public GuildWallet Wallet = new GuildWallet();
    public Def.GUILD_GRADE myGrade;
    public Def.GUILD_SIMBOL guildSimbol;
    public Def.GUILD_JOIN_APPLY_STATE guildApplyState;
    public int member;
    public int guildlevel;
    public int memberMax;
    public int leader_id;
    public int leader;
    public int semileader;
    public Dictionary<int, int> guildBonus;

    public List<GuardianCard> guardianList;
    public GuardianCard leader_guardian;

    public bool bGuildRaidEnable;
    public long crewRaidGauge;

    private int crewPushCount;
    public int CrewPushCount
    {
        get { return crewPushCount; }
        set { crewPushCount = value; }
    }

    /// <summary>
    /// Only the four known keys are applied: c_up to upgradepoint, c_fm to fame, c_coin to silver,
    /// c_exp to c_exp. Other keys are ignored, and absent keys leave the previous amounts in place.
    /// </summary>
    public void SetWallet(Dictionary<string, object> wallet)
    {
        foreach (KeyValuePair<string, object> pair in wallet)
        {
            string key = pair.Key;
            switch (key)
            {
            case "c_up":
                this.Wallet.upgradepoint = wallet.Get<long>(key);
                break;
            case "c_fm":
                this.Wallet.fame = wallet.Get<long>(key);
                break;
            case "c_coin":
                this.Wallet.silver = wallet.Get<long>(key);
                break;
            case "c_exp":
                this.Wallet.c_exp = wallet.Get<long>(key);
                break;
            }
        }
    }
}

[System.Serializable]
public class GuildWallet
{
    public GuildWallet()
    {
        this.fame = 0;
        this.upgradepoint = 0;
        this.silver = 0;
    }

    public long upgradepoint;
    public long silver;
    public long fame;
    public long c_exp;
    public long c_energe;

    /// <summary>
    /// honor reads and writes the same storage as fame.
    /// </summary>
    public long honor { get { return fame; } set { fame = value; } }
}
