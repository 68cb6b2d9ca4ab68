/*
 * Scene-persistent singleton that holds the current GuildInfo and the player's list of disused
 * bonus ids, and answers guild questions from them: registration, grade permissions, grade labels,
 * symbols, usable bonuses and the chat channel id. Callers must set the guild info, and for battle
 * bonuses the disused list, before using the checks, since each check reads those fields directly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GuildManager : MonoBehaviour
{
    static GuildManager m_GuildMgr = null;
    public static GuildManager instance
    {
        get { return m_GuildMgr; }
    }

    public void SetGuildInfo(GuildInfo info)
    {
        m_GuildInfo = info;
    }

    public void SetMyDisuseBonus(List<object> disuseBonus)
    {
        m_myDisuseBonus = disuseBonus;
    }

    public GuildInfo m_GuildInfo = null;
    public List<object> m_myDisuseBonus = null;

    // Use this for initialization
    void Awake()
    {
        // Only the first instance becomes instance and survives scene loads; a later one leaves
        // the existing instance in place.
        if (null == m_GuildMgr)
        {
            DontDestroyOnLoad(gameObject);
            m_GuildMgr = this;

            InitFlag();
        }
    }

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public bool IsGuildRegisted()
    {
        // A guildUid of 0 means no guild; any other value counts as registered.
        if (m_GuildInfo.guildUid == 0)
        {
            return false;
        }
        return true;
    }

    [NonSerialized]
    Def.GUILD_USE_FLAG[] type_state = new Def.GUILD_USE_FLAG[10];

    /// <summary>
    /// Permission masks per grade, indexed by the grade's integer value. Slots that are never set
    /// keep the enum's zero value, so a grade that maps there gets no permissions.
    /// </summary>
    void InitFlag()
    {
        type_state[0] = Def.GUILD_USE_FLAG.NONE;
        type_state[1] = Def.GUILD_USE_FLAG.ALL;
        type_state[2] = (Def.GUILD_USE_FLAG)15601;
        type_state[9] = (Def.GUILD_USE_FLAG)1040;
    }

    public bool CheckGuildFlag(Def.GUILD_USE_FLAG flag)
    {
        // True if the grade's mask shares any bit with flag, so passing several flags asks whether
        // at least one of them is allowed.
        if ((type_state[(int)m_GuildInfo.myGrade] & flag) != 0)
        {
            return true;
        }
        return false;
    }

    public String CheckGradeText(Def.GUILD_GRADE grade)
    {
        string result = string.Empty;

        switch (grade)
        {
        case Def.GUILD_GRADE.LEADER:
            result = App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_LEADER);
            break;
        case Def.GUILD_GRADE.SEMILEADER:
            result = App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_SEMIFEADER);
            break;
        case Def.GUILD_GRADE.CREW:
            result = App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_USER);
            break;
        }
        // Grades without a case return an empty string.
        return result;
    }

    //grade
    public Def.GUILD_GRADE CheckMyGread()
    {
        // Recomputed from the current leader and semileader ids instead of read from myGrade,
        // using the same leader-first order as GuildInfo.SetGrade.
        if (App.my.user_info._useruid.Equals(m_GuildInfo.leader.ToString()))
        {
            return Def.GUILD_GRADE.LEADER;
        }
        else if (App.my.user_info._useruid.Equals(m_GuildInfo.semileader.ToString()))
        {
            return Def.GUILD_GRADE.SEMILEADER;
        }

        return Def.GUILD_GRADE.CREW;
    }

    public Def.GUILD_SIMBOL CheckSimbol(int kind)
    {
        switch (kind)
        {
        case 0:
            return Def.GUILD_SIMBOL.MOON;
        case 1:
            return Def.GUILD_SIMBOL.SKYPIA;
        case 2:
            return Def.GUILD_SIMBOL.DEVIL;
        }
        return Def.GUILD_SIMBOL.NONE;
    }

    public Dictionary<int, int> GetGuildBonus(bool battle_bonus = true)
    {
        // For battle use, builds a new dictionary that skips disused bonuses and any whose
        // CREW_BONUS apply_type is not 0; e.g. {101:5, 102:3} with 102 disused keeps 101 only if
        // its apply_type is 0. Otherwise the guild's own dictionary is returned, so changes to it
        // alter the guild info.
        if (battle_bonus)
        {
            Dictionary<int, int> result = new Dictionary<int, int>();
            foreach (KeyValuePair<int, int> data in m_GuildInfo.guildBonus)
            {
                if (IsDisuseBonus(data.Key) == true)
                {
                    continue;
                }

                int crew_Bonus_id = data.Key;
                int apply_type = App.db.Get<int>(DATA_DB.DT.CREW_BONUS, DATA_DB.CREW_BONUS.apply_type, crew_Bonus_id);
                if (apply_type == 0)
                {
                    result.Add(data.Key, data.Value);
                }
            }
            return result;
        }

        return m_GuildInfo.guildBonus;
    }

    public bool IsDisuseBonus(int bonus_id)
    {
        // Linear scan in which each boxed entry is unboxed to int as it is compared.
        foreach (int id in m_myDisuseBonus)
        {
            if (bonus_id == id)
            {
                return true;
            }
        }
        return false;
    }

    public GameObject itmSend;

    public long GUILD_UPGRADEPOINT = 9999999999;
    public long GUILD_SILVER = 9999999999;

    public int GetGuildChID()
    {
        // Offsets the guild uid by 10000, so uid 37 gives channel 10037.
        return m_GuildInfo.guildUid + 10000;
    }
}
