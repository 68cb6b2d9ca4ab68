/*
 * Plain data holders for values the game passes around: gift mail entries, dungeon entry and clear
 * state, hired cards, step rewards, friend, raid and guild rows, boost items and chat messages.
 * Most types only copy constructor arguments into public fields, sometimes casting ints to enums
 * or scaling a value on the way in. StepReward is the one reusable object: its Clear method resets
 * counters so the same instance can carry the next step's result. No type here validates or copies
 * its input, and lists and dictionaries are stored by reference.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public struct GiftData
{
	public int mailuid;
	public int wuseruid;
	public string wnickname;
	public int wuserlevel;

	public List<object>	msg;
	public string atype;
	public int aqty;
	public int status;
	public int card_id;
	public uint unix_timestamp;

	/// <summary>
	/// Arguments are assigned by position: _card_id comes before _time here, while card_id is the
	/// last field assigned, and _time lands in unix_timestamp.
	/// </summary>
	public GiftData(int _mailuid, int _wuseruid, string _wnickname, int _wuserlevel, List<object> _msg, string _atype, int _aqty, int _status, int _card_id, uint _time)
	{
		mailuid = _mailuid;
		wuseruid = _wuseruid;
		wnickname = _wnickname;
		wuserlevel = _wuserlevel;
		// The list reference is stored, so later changes to the caller's list show through msg.
		msg = _msg;
		atype = _atype;
		aqty = _aqty;
		status = _status;
		unix_timestamp = _time;
        card_id = _card_id;
	}
}

public class DungeonData
{
	public int dun_id;
	public int name_id;
	public int area_id;
 	public bool is_cleared;
	public bool is_event;
	public int[] need_resource;
    /// <summary>
    /// The values double as indexes into need_resource: MAX is the array length, and AP is an alias
    /// for ENERGY, so both read slot 0.
    /// </summary>
    public enum ENTERANCE_COST
    {
        ENERGY = 0, 
        FP = 1,
        EVENT_COIN = 2,
        SILVER = 3,
        MAX = 4,
        AP = ENERGY,
    }
    public int need_level;
    public int max_level;
	public int clear_count;
	public Dictionary<string, object> clear_point;
	public int current_cnt;
	public int limit_cnt;
	public DUNGEON.DUN_TYPE type;

	public DungeonData(int id, int _name_id, int _area_id, bool clear, bool _event, int energy, int fp, int coin, int silver, 
		int min_level, int max_level, int count,
		Dictionary<string, object> _clear_point, int cur_cnt, int limit, int _type)
	{
		dun_id = id;
		name_id = _name_id;
		area_id = _area_id;
		is_cleared = clear;
		is_event = _event;
		// Slot order must match the enum values 0 to 3; for example,
		// need_resource[(int)ENTERANCE_COST.SILVER] returns the silver argument. The explicit size
		// MAX must equal the number of initializers or the code does not compile, so a new cost
		// needs both changed.
		need_resource = new int[(int)ENTERANCE_COST.MAX] { energy, fp, coin, silver }; 
		need_level = min_level;
        // The this qualifier is required because the parameter shadows the field; need_level
        // instead comes from min_level.
        this.max_level = max_level;
		clear_count = count;
		clear_point = _clear_point;
		current_cnt = cur_cnt;
		limit_cnt = limit;
		// Any int is cast without a range check, so an unknown value becomes an unnamed DUN_TYPE.
		type = (DUNGEON.DUN_TYPE)_type;
	}
}

public class Mercenary
{
	public int id;
	public int cost;
	public string nickname;
	public int level;
	public Card card;
	public uint utime;

	public Mercenary(int _id, int _cost, string _nickname, int _level, Card _card, uint _utime = 0)
	{		
		id = _id;
		cost = _cost;
		nickname = _nickname;
		level = _level;
		card = _card;
		utime = _utime;
	}	
}

public class Pair<T, V>
{
	/// <summary>
	/// Both members are public and writable, so a Pair can be changed after construction.
	/// </summary>
	public T k;
	public V v;
	public Pair(T k, V v)
	{
		this.k = k;
		this.v = v;
	}
}

public class StepReward
{
	public bool is_player_win;
	public DUNGEON.DUNGEON_STEP_TYPE step_type;
	
	public Def.BATTLE_TYPE brt;
	public Def.LOOTING_TYPE lrt;
	public Def.DISCOVERY_TYPE drt;
	
	/// <summary>
	/// Goods is a value type held in fields, so goods.coin = 0 in Clear updates this object's copy
	/// in place.
	/// </summary>
	public struct Goods { public int coin, exp, FP, PP, fp, eventcoin, cash, hpo, phpo, wppo, epo, lpo, c_p; }
	public Goods goods;
	public Goods lose_goods;

	public struct Lose_Reward { public int exp, coin, fp, eventcoin; }
	public Lose_Reward lose_reward;

	/// <summary>
	/// Only jackpot_reward is created here; kind_amount and rank_heal_info start null and must be
	/// assigned before Clear is called.
	/// </summary>
	public List<object> jackpot_reward = new List<object>();
	public int watchpoint;
	public int pos;
	public int energy;

	public string type_string;
	public Card card;

	public int hp_heal_without_death;
	public int hp_heal;	
	
	public List<int> kind_amount;

	public Dictionary<int, List<int>> rank_heal_info;

	public int boss_id;
	public Def.JACKPOT_TYPE jackpot_type;
	
	public StepReward()
	{
	}
	
	/// <summary>
	/// Resets the win flag, the goods counters, and the heal, boss, energy, lose_reward and jackpot
	/// fields so one instance can be reused per step. lose_goods, goods.c_p, step_type, the three
	/// result types and type_string keep their earlier values.
	/// </summary>
	public void Clear()
	{
		is_player_win = false;
		
		goods.coin = 0;
		goods.exp = 0;
		goods.FP = 0;
		goods.PP = 0;
		goods.fp = 0;
		goods.cash = 0;
		goods.eventcoin = 0;
		goods.hpo = 0;
		goods.phpo = 0;
		goods.wppo = 0;
		goods.epo = 0;
		goods.lpo = 0;
		watchpoint = 0;
		pos = 0;
		card = null;
		
		hp_heal_without_death = 0;
		hp_heal = 0;
		
		// The lists are emptied rather than replaced, so any other holder of these references sees
		// them empty too.
		kind_amount.Clear();
		
		rank_heal_info.Clear();
		
		boss_id = 0;
		energy = 0;
		
		lose_reward.exp = 0;
		lose_reward.coin = 0;
		lose_reward.fp = 0;
		lose_reward.eventcoin = 0;

		jackpot_type = Def.JACKPOT_TYPE.NONE;
		jackpot_reward.Clear();
	}
}

public class MiniAlbumInfo
{	
	public int album_id;
	public bool is_complete;
	public List<int> album_card_ids;
	public List<int> matchers;
	public bool has_reward;
}

public class KakaoFriend
{
	public int rank;
	public int fri_rank;
	public int devil_id;
	public string nickname;
	public int process;
	public long MemberNo;
	public string party_rank;
	public int is_vip;
	
	public bool is_giftable;
	/// <summary>
	/// This is the only flag that starts true; the other bools default to false.
	/// </summary>
	public bool is_invitable = true;
	public bool is_kakaoMsgBlocked;
	public string kknick;
	public string kkuid;
	public string kk_URL;
	
	public uint inviteitme;
	public uint heartcooltime;

	public int uid;//서버id
}

public class RaidFriend
{
	public int uid;
	public string nickname;
	public int level;
	public int leader_id;
	public string party_rank;
	public long cur_damage;
	public int try_count;	
	public int is_vip;
	public int profile;
}

public class DungeonInfo
{
	public int id;
	public int need_energy;
	public int min_user_level;
	public int max_user_level;
	public int length;
	public string name;
}

public class BoostItem
{
	public Def.BOOST_ITEM_TYPE boost_type;
	public DateTime end_time;
	public float rate;

	public BoostItem(Def.BOOST_ITEM_TYPE _boost_type, DateTime _end_time, float _rate)
	{
		boost_type = _boost_type;
		end_time = _end_time;
		// Converts a percentage to a fraction: a _rate of 150 is stored as 1.5f.
		rate = _rate * 0.01f;
	}
}

public struct USER
{
    public string uid;
    public string nickname;    
    public string profile;

    public USER(string _uid, string _nick, string _profile )
    {
        uid = _uid;
        nickname = _nick;        
        profile = _profile;
    }
}

public struct MESSAGE
{
    public Def.MSG_CATEGORY category;
    public string            text;

    public MESSAGE( Def.MSG_CATEGORY _type, string _text )
    {
        category = _type;
        text = _text;
    }
}

public struct CHATMSG
{
    public USER     user;
    public MESSAGE  msg;

    /// <summary>
    /// _type is stored as the user's profile, not as the message category.
    /// </summary>
    public CHATMSG( string _uid, string _nick, string _type, Def.MSG_CATEGORY _category, string _msg )
    {        
        user = new USER( _uid, _nick, _type );
        msg = new MESSAGE( _category, _msg );
    }

    public CHATMSG( USER _user, MESSAGE _message)
    {
        user = _user;
        msg = _message;
    }    
}

public struct GuildListData
{
	public string guildName;
	public int level;
	public string helloMsg;
	public int guild_now;
	public int guild_max;
	public int card_uid;
	public Def.GUILD_SIMBOL simbol;

	public int crewUid;
	public int leaderId;
	public string leaderName;

	public GuildListData(string _guildName, int _level, string _helloMsg, int _guild_now, int _guild_max, int _card_uid, Def.GUILD_SIMBOL _simbol, int _crewUid, int _leaderId, string _leaderName)
	{
		guildName = _guildName;
		level  = _level;
		helloMsg  = _helloMsg;
		guild_now = _guild_now;
		guild_max = _guild_max;
		card_uid  = _card_uid;
		simbol = _simbol;
		crewUid  = _crewUid;
		leaderId  = _leaderId;
		leaderName  = _leaderName;
	}
}

public struct GuildMemberData
{
	public int userid;
	public int level;
	public string name;
	public int card_uid;
	public uint last_login;
	public Def.GUILD_GRADE grade;
	public Def.PARTY_RANK rank;
	public int day_point;
	public int week_point;
 	public int last_week_point;
	public int total_cont;
	public int donation_upgrade;
	public int donation_coin;
	public bool is_badge_receive_on;
	public int is_vip;

	/// <summary>
	/// Parameter order differs from field order: _last_login is followed by _last_week_point, and
	/// _is_vip comes before the optional badge flag, which defaults to false.
	/// </summary>
	public GuildMemberData(int _userid, int _level, string _name, int _card_uid, uint _last_login, int _last_week_point, Def.GUILD_GRADE _grade, Def.PARTY_RANK _rank, 
		int _day_point, int _week_point, int _total_cont, int _donation_upgrade, int _donation_coin, int _is_vip, bool _is_badge_receive_on = false)
	{
		userid = _userid;
		level = _level;
		name = _name;
		card_uid = _card_uid;
		last_login = _last_login;
		last_week_point = _last_week_point;
		grade = _grade;
		rank = _rank;
		day_point = _day_point;
		week_point = _week_point;
		total_cont = _total_cont;
		donation_upgrade = _donation_upgrade;
		donation_coin = _donation_coin;
		is_badge_receive_on = _is_badge_receive_on;
		is_vip = _is_vip;
	}
}

public class PvpRankingUser
{
	public int guilduid;
	public int leader;
	public Def.GUILD_SIMBOL guild_symbol;

	public int ranking;
	public int point;
	public int guild_num_now;
	public int level;
	public string name;

	public PvpRankingUser(int _guilduid, int _leader, int _guild_symbol, int _ranking, int _point, int _guild_num_now, int _level, string _name)
	{
		guilduid = _guilduid;
		leader = _leader;
		// The symbol arrives as an int and is cast without a range check.
		guild_symbol = (Def.GUILD_SIMBOL)_guild_symbol;
		ranking = _ranking;
		point = _point;
		guild_num_now = _guild_num_now;
		level = _level;
		name = _name;
	}
}
