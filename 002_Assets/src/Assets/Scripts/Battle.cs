/*
 * Records a battle as an ordered list of untyped rows for playback, and models a collectible card
 * whose derived values come from the game tables. ListOfObjectList holds each row as a list of
 * objects. BattleSequence appends rows whose first field is an opcode and whose later fields are
 * that opcode's arguments; many helpers first append a PLAY_SOUND row, so a reader meets the sound
 * before the action. Card reads its base values from CARD_BIRTH through App.db. init then stores
 * them and derives the set item effect, couple effects and cost from the three equipped items.
 * init needs a three-slot equiped_item array with no null entries, because those checks index
 * slots 0 to 2 directly.
 */
using System.Collections.Generic;
using System;
using System.Linq;

using DT = DATA_DB.DT;
using CARD_BIRTH = DATA_DB.CARD_BIRTH;
using CARD_ITEM_LIST = DATA_DB.CARD_ITEM_LIST;

/// <summary>
/// Rows are never checked, so each reader must know the field layout that the matching writer used.
/// </summary>
public class ListOfObjectList
{
	/// <summary>
	/// Each inner list is one row, and the number of fields differs between rows.
	/// </summary>
	List<List<object> > ll = new List<List<object> >();

	public ListOfObjectList()
	{
	}
	public int Count()
	{
		return ll.Count;
	}
	/// <summary>
	/// Each call adds exactly one row; a call with only an opcode gives a row of one field.
	/// </summary>
	public void Add(params object[] args)
	{
		ll.Add(new List<object>(args));
	}
	public T Get<T>(int rownum, int fieldnum)
	{
		// Unboxes the stored field, so T must be the exact boxed type (a float field cannot be
		// read as double). An out-of-range row or field index throws ArgumentOutOfRangeException.
		return (T)ll[rownum][fieldnum];
	}
}

public class BattleSequence : ListOfObjectList
{
	/// <summary>
	/// Stored as field 0 of every BattleSequence row. Values count up from 0 in declaration order,
	/// so inserting a member changes the numeric value of every later member.
	/// </summary>
	public enum opcode : byte
	{
		COMMENT = 0, // string
		SEPARATOR,
		CREATE_CARD,
		STEP_FORWARD_CARD,
		PLAY_SKILL_ON_CARD,
		PLAY_SKILL_ON_ZONE,
		PLAY_EFFECT_ON_CARD,
		PLAY_EFFECT_ON_ZONE,
		STEP_BACKWARD_CARD,
		KILL_CARD,
		RELOCATION,
		SET_CARD_AP,
		SET_CARD_DP,
		SET_CARD_HP,
		PLAY_SKILL_CUT_SCENE,
		PLAY_BONUS_CUT_SCENE,
		BATTLE_START,
		BATTLE_END,

		// other
			PLAY_SOUND,
		UPDATE_CARD_INFO,
		BOSS_RAID_START_ANI,
		HIT,
		BOSS_RAID_PART_DESTORY,
		PLAY_BOSS_WEAK_CUT_SCENE,
		BOSS_RAID_DAMAGE,
		BOSS_RAID_BERSERKER,
	};

	public enum CardPos
	{
		P_1,P_2,P_3,P_4,P_5,P_6,
		E_1,E_2,E_3,E_4,E_5,E_6,
		B_1,B_2,B_3,B_4,B_5,
		/// <summary>
		/// Values run P_1..P_6 = 0..5, E_1..E_6 = 6..11, B_1..B_5 = 12..16, M_1 = 17 and M_2 = 18.
		/// E_B_1 is set to B_1, so both names share 12 and compare equal.
		/// </summary>
		M_1,M_2,E_B_1 = B_1
	};

	public enum ZonePos : byte
	{
		PlayerZone,WholeZone,EnemyZone
	};

	public enum Effect
	{
		None,
		DamageUp,IgnoreDP,IgnoreReaction,DamageDown,Dodge,DamageReflect,Revive,Invoke,
		Shake_by_attack,
		Shake_by_reaction,
		PartyBonus,
		Attacked,
		Cri_Attacked,
		Death,
		burf
	};

	/// <summary>
	/// No method in this class assigns it.
	/// </summary>
	public BATTLE_WINNER winner;
	
	public BattleSequence()
	{
	}

	public void AddComment(string comment)
	{
		Add(opcode.COMMENT, comment);
	}
	
	/// <summary>
	/// Uses the same CREATE_CARD opcode as AddCreateCard but writes a 3-field row (opcode, byte
	/// pos, byte card). AddCreateCard writes 13 fields, so a reader of CREATE_CARD rows meets two
	/// layouts.
	/// </summary>
	public void SetCard(byte pos, byte card)
	{
		Add(opcode.CREATE_CARD, pos, card);
	}
	
	public void AddBossRaidBerserker()
	{
		Add(opcode.BOSS_RAID_BERSERKER);
	}
	
	// for bossraid auto attack damage popup
	public void AddBossRaidDamage(long damage)
	{
		Add(opcode.BOSS_RAID_DAMAGE, damage);
	}
	
	// for boss weak cut scene
	public void AddBossWeakCutScene( List<string> option_ids, bool is_in )
	{
		// The sound row is added only for the "in" transition; the "out" call adds the cut-scene
		// row alone.
		if (is_in == true)
		{
			Add(opcode.PLAY_SOUND, Def.SOUND.se_party);
		}
		Add(opcode.PLAY_BOSS_WEAK_CUT_SCENE, option_ids, is_in);
	}

	// for Boss chage
	public void AddBossRaidStartAni()
	{
		Add(opcode.PLAY_SOUND, Def.SOUND.se_raid_boss_battle);
		Add(opcode.BOSS_RAID_START_ANI);
	}
	
	// for card partdestory
	public void AddBossRaidPartDestory( int card_id )
	{
		Add(opcode.PLAY_SOUND, Def.SOUND.se_raid_boss_demolition);
		Add(opcode.BOSS_RAID_PART_DESTORY, card_id);
	}
	
	// for BCAttachable on attak
	public void AddHit()
	{
		Add(opcode.HIT);
	}

	/// <summary>
	/// Row layout: opcode, position, card id, current and max AP, DP and HP as six floats, three
	/// skill icons, and rarity, 13 fields in all.
	/// </summary>
	public void AddCreateCard(CardPos cp,
	                          int card_id, float cur_ap, float max_ap,
	                          float cur_dp, float max_dp, float cur_hp, float max_hp,
	                          int[] skill_icons,
	                          Def.RARITY rarity = default(Def.RARITY))
	{
		// skill_icons needs at least three elements or this throws IndexOutOfRangeException;
		// elements after the third are dropped.
		Add(opcode.CREATE_CARD, cp, card_id, cur_ap, max_ap, cur_dp, max_dp, cur_hp, max_hp, skill_icons[0], skill_icons[1], skill_icons[2], rarity);
	}
	
	public void AddUpdateCardInfo(CardPos cp , BattleCard bc )
	{
		Add(opcode.UPDATE_CARD_INFO, cp, bc);
	}
	
	public void AddSeperator()
	{
		Add(opcode.SEPARATOR);
	}

	public void AddStepForward(CardPos cp)
	{
		Add(opcode.STEP_FORWARD_CARD, cp);
	}
	
	public void AddEffect(CardPos cp, int action_id)
	{
		// The int is cast without a range check. For example, 2 becomes IgnoreDP, and a value with
		// no Effect member is stored as a bare number.
		Add(opcode.PLAY_EFFECT_ON_CARD, cp, (Effect)action_id);
	}
	
	public void AddEffect(CardPos cp, Effect effect)
	{
		Add(opcode.PLAY_EFFECT_ON_CARD, cp, effect);
	}

	public void AddStepBackward(CardPos cp)
	{
		Add(opcode.STEP_BACKWARD_CARD, cp);
	}
	
	/// <summary>
	/// delta is stored as passed, and is_reaction is kept as field 3 of the row.
	/// </summary>
	public void AddAPDamage(CardPos cp, float delta, bool is_reaction)
	{
		Add(opcode.SET_CARD_AP, cp, delta, is_reaction);
	}

	public void AddDPDamage(CardPos cp, float delta, bool is_reaction)
	{
		Add(opcode.SET_CARD_DP, cp, delta, is_reaction);
	}

	public void AddHPDamage(CardPos cp, float delta, bool is_reaction = false)
	{
		Add(opcode.SET_CARD_HP, cp, delta, is_reaction);
	}
	
	public void AddReLocation()
	{
		Add(opcode.RELOCATION);
	}

	
	// game type에 상관없이 지금 세팅되어있는 바견 skill에 대해
	// 누구의 몇번째 스킬인지만 있으면 된다.
	public void AddSkillCutScene(CardPos cp, int card_id, int skill_id)
	{
		Add(opcode.PLAY_SOUND, Def.SOUND.se_cutin);
		Add(opcode.PLAY_SKILL_CUT_SCENE, cp, card_id, skill_id);
	}

	/// <summary>
	/// Row fields after the opcode are bonus_ids, is_in, is_enemy, is_boss and guildname. The sound
	/// row is added only when is_in is true.
	/// </summary>
	public void AddBonusCutScene(List<string> bonus_ids, bool is_in, bool is_enemy = false, bool is_boss = false, string guildname = "")
	{
		if (is_in == true)
		{
			Add(opcode.PLAY_SOUND, Def.SOUND.se_party);
		}
		Add(opcode.PLAY_BONUS_CUT_SCENE, bonus_ids, is_in, is_enemy, is_boss, guildname);
	}
	
	public void AddSkill(CardPos cp, int skill_id)
	{
		// The sound comes from the CARD_SKILL row for skill_id, and that int is cast to Def.SOUND.
		// The sound row is appended before the skill row.
		Def.SOUND sound_name = (Def.SOUND)App.db.Get<int>(DATA_DB.DT.CARD_SKILL, DATA_DB.CARD_SKILL.sound_name, skill_id);
		Add(opcode.PLAY_SOUND, sound_name);
		Add(opcode.PLAY_SKILL_ON_CARD, cp, skill_id);
	}
	
	public void AddSkillZone(ZonePos zp, int skill_id )
	{
		Def.SOUND sound_name = (Def.SOUND)App.db.Get<int>(DATA_DB.DT.CARD_SKILL, DATA_DB.CARD_SKILL.sound_name, skill_id);
		Add(opcode.PLAY_SOUND, sound_name);
		Add(opcode.PLAY_SKILL_ON_ZONE, zp, skill_id);
	}

	public void AddBattleStart()
	{
		Add(opcode.PLAY_SOUND, Def.SOUND.se_battle_start);
		Add(opcode.BATTLE_START);
	}
	
	public void AddBattleEnd()
	{
		Add(opcode.BATTLE_END);
	}

	public void AddSound(Def.SOUND sound)
	{
		Add(opcode.PLAY_SOUND, sound);
	}
	
	/// <summary>
	/// Adds two rows: the break sound, then the Death effect on that position.
	/// </summary>
	public void Death(CardPos cp)
	{
		Add(opcode.PLAY_SOUND, Def.SOUND.se_cardbreak);
		Add(opcode.PLAY_EFFECT_ON_CARD, cp, Effect.Death);
	}

}

public class Card
{
	public int carduid;
	public int id;
	public int exp;
	public int[] options = null;
	
	// 아이템
	public CardItem[] equiped_item = new CardItem[3]; // 장비, 3개
	public CardItem own_item; // 소지 아이템
	public int     set_item_effect; // 세트 아이템 효과 발동
	public int     cost;
	public Def.CARD_STATE status;
	public uint utime;
	
	public Def.POWER power;
	
	// 교환,포션 교환 처리후 상태를 나타냄
	public Def.CARD_STATE_DETAIL status_detail;
	
	public int rank;
	public Def.RARITY rarity;
	public Def.KIND kind;
	public int level;
	public int classfiy;
	public int grid_idx;	// place in the card grid of the sell screen
	/// <summary>
	/// Passing int.MaxValue as the exp makes GetCardLevel return the highest level reachable for
	/// this rank.
	/// </summary>
	public int max_level { get { return App.fm.GetCardLevel(rank, int.MaxValue); } }
	/// <summary>
	/// The CARD_EXP column is offset from LV_1_100 by rank - 1 (rank 3 reads LV_1_100 + 2), and the
	/// row key is max_level.
	/// </summary>
	public int max_exp { get { return App.db.Get<int>(DT.CARD_EXP, (DATA_DB.CARD_EXP)(DATA_DB.CARD_EXP.LV_1_100 + (rank - 1)), max_level); } }

	public List<ItemAmount> itmamounts = new List<ItemAmount>();
	
	/// <summary>
	/// ap, dp and hp are read and written only through these SafeInt and SafeInt64 wrappers, never
	/// held as plain fields.
	/// </summary>
	SafeInt s_ap = new SafeInt();
	public int ap
	{
		get{return s_ap.Get();}
		set{s_ap.Set(value);}
	}
	
	SafeInt s_dp = new SafeInt();
	public int dp
	{
		get{return s_dp.Get();}
		set{s_dp.Set(value);}
	}
	
	SafeInt64 s_hp = new SafeInt64();
	public long hp
	{
		get{return s_hp.Get();}
		set{s_hp.Set(value);}
	}
	
	// 흡수효과
	public CardAbsorb[] equiped_absorb = new CardAbsorb[3];
	
	// 커플 옵션검색
	public int[] couple_effect = new int[3];
	
	// 스킬
	public int[] skills = new int[3];

	public string Name{get {return App.fn.GetCardName(id);}}
	
	// 빈카드(에디터용)
	public Card()
	{
	}
	
	// 새로운 카드(에디터용)
	public Card(int card_id)
	{
		// Editor card built from the birth table's maximum stats. exp is still its field default
		// of 0 when passed to init, and level is fixed at 1. options and skills are zero-filled,
		// items use id 0 and absorbs use id -1.
		int _rank = App.db.Get<int>(DT.CARD_BIRTH, CARD_BIRTH.card_rank, card_id);
		Def.RARITY _rarity = (Def.RARITY)App.db.Get<int>(DT.CARD_BIRTH, CARD_BIRTH.rarity, card_id);
		Def.KIND _kind = (Def.KIND)App.db.Get<int>(DT.CARD_BIRTH, CARD_BIRTH.card_kind, card_id);
		Def.CLASSIFY _classfiy = App.fn.GetStringToClassify(App.db.Get<string>(DT.CARD_BIRTH, CARD_BIRTH.card_classfiy, card_id));
		int _ap = App.db.Get<int>(DT.CARD_BIRTH, CARD_BIRTH.ap_max, card_id);
		int _dp = App.db.Get<int>(DT.CARD_BIRTH, CARD_BIRTH.dp_max, card_id);
		long _hp = App.db.Get<long>(DT.CARD_BIRTH, CARD_BIRTH.hp_max, card_id);
		
		init( 0, card_id, _rank, _rarity, _kind, _ap, _dp, _hp, exp, 1, (int)_classfiy, new int[4], new int[3], 
			 Def.CARD_STATE.NORMAL, Def.POWER.S, new CardItem[]{new CardItem(0,0), new CardItem(0,0), new CardItem(0,0)}, new CardItem(0,0), 
			 new CardAbsorb[]{new CardAbsorb(-1,0,0,0), new CardAbsorb(-1,0,0,0), new CardAbsorb(-1,0,0,0)});
		
	}
	
	/// <summary>
	/// init assigns the arrays and item objects by reference, so the copy shares options, skills,
	/// equipped items and absorbs with c.
	/// </summary>
	public Card(Card c)
	{
		init(c.carduid, c.id, c.rank, c.rarity, c.kind, c.ap, c.dp, c.hp, c.exp, c.level, c.classfiy, c.options, c.skills, c.status, c.power, c.equiped_item, c.own_item, c.equiped_absorb, c.status_detail, c.utime);
	}
	
	// local중간데이터(같은 card_id가 존재한다고 가정하고 데이터 불일치시 문제가 생겼슴..체크필요)
	// 기존construtor 그대로 사용하기 때문에 추가하지 않고 이름만 붙였습니다
	
	public Card(int carduid, int card_id, int exp, int ap, int dp, long hp, int[] skls, int[] opts, Def.CARD_STATE status = Def.CARD_STATE.NORMAL, Def.POWER power = Def.POWER.S, CardItem[] equiped_item = null, CardItem own_item = null, CardAbsorb[] equiped_absorbs = null, Def.CARD_STATE_DETAIL status_detail = 0, uint utime = 0)
	{
		// 존재하는 id인지 확인하기 위해...
		if(App.db.GetKeys(DT.CARD_BIRTH).ConvertAll(o=>Convert.ToInt32(o)).Contains(card_id) == false)
		{
			// Runs when card_id is not a CARD_BIRTH key. It logs and shows a confirm dialog, and
			// the table lookups below still run with this card_id.
			DebugEmptyLogger.Log(string.Format("carduid : {0}, cardid : {1}", carduid, card_id));
			App.mdm.Confirm(string.Format("card id error {0}", card_id), -40);
		}
		
		// Level here is derived from exp and rank through App.fm.GetCardLevel. The constructor
		// that takes a level uses the given value instead.
		int _rank = App.db.Get<int>(DT.CARD_BIRTH, CARD_BIRTH.card_rank, card_id);
		Def.RARITY _rarity = (Def.RARITY)App.db.Get<int>(DT.CARD_BIRTH, CARD_BIRTH.rarity, card_id);
		Def.KIND _kind = (Def.KIND)App.db.Get<int>(DT.CARD_BIRTH, CARD_BIRTH.card_kind, card_id);
		Def.CLASSIFY _classfiy = App.fn.GetStringToClassify(App.db.Get<string>(DT.CARD_BIRTH, CARD_BIRTH.card_classfiy, card_id));
		
		// 아이템 장착옵션
		CardItem[] _equiped_item;
		// A null argument becomes three empty slots with id 0. init's set and couple checks read
		// every slot, so a null slot would throw.
		if(equiped_item == null) _equiped_item = new CardItem[]{new CardItem(0,0), new CardItem(0,0), new CardItem(0,0)};
		else _equiped_item = equiped_item;
		
		// 소유아이템은 타입이정의되지 않았기 때문에..그냥 넣었슴
		CardItem _own_item;
		if(own_item == null) _own_item = new CardItem(0,0);
		else _own_item = own_item;
		
		// 흡수효과
		CardAbsorb[] _equiped_absorbs;
		if(equiped_absorbs == null) _equiped_absorbs = new CardAbsorb[]{new CardAbsorb(-1,0,0,0), new CardAbsorb(-1,0,0,0), new CardAbsorb(-1,0,0,0)};
		else _equiped_absorbs = equiped_absorbs;
		
		init( carduid, card_id, _rank, _rarity, _kind, ap, dp, hp, exp, App.fm.GetCardLevel(_rank, exp), (int)_classfiy, opts, skls, status, power, _equiped_item, _own_item, _equiped_absorbs, status_detail, utime);
	}

	// local의 중간데이터를 정렬하는 상황에서 레벨이 데이터에 저장된 exp의 상태를 불일치 하는 레벨로 변경할 필요일때
	public Card(int carduid, int card_id, int level, int exp, int ap, int dp, long hp, int[] skls, int[] opts, Def.CARD_STATE status, Def.POWER power, CardItem[] equiped_item = null, CardItem own_item = null, CardAbsorb[] equiped_absorbs = null, Def.CARD_STATE_DETAIL status_detail = 0, uint utime = 0)
	{
		// Same as the constructor above, except level is taken as given instead of computed from
		// exp, and card_id is not checked against the key list.
		int _rank = App.db.Get<int>(DT.CARD_BIRTH, CARD_BIRTH.card_rank, card_id);
		Def.RARITY _rarity = (Def.RARITY)App.db.Get<int>(DT.CARD_BIRTH, CARD_BIRTH.rarity, card_id);
		Def.KIND _kind = (Def.KIND)App.db.Get<int>(DT.CARD_BIRTH, CARD_BIRTH.card_kind, card_id);
		Def.CLASSIFY _classfiy = App.fn.GetStringToClassify(App.db.Get<string>(DT.CARD_BIRTH, CARD_BIRTH.card_classfiy, card_id));
		
		// 아이템 장착옵션
		CardItem[] _equiped_item;
		if(equiped_item == null) _equiped_item = new CardItem[]{new CardItem(0,0), new CardItem(0,0), new CardItem(0,0)};
		else _equiped_item = equiped_item;
		
		// 소유아이템은 타입이정의되지 않았기 때문에..그냥 넣었슴
		CardItem _own_item;
		if(own_item == null) _own_item = new CardItem(0,0);
		else _own_item = own_item;
		
		// 흡수효과
		CardAbsorb[] _equiped_absorbs;
		if(equiped_absorbs == null) _equiped_absorbs = new CardAbsorb[]{new CardAbsorb(-1,0,0,0), new CardAbsorb(-1,0,0,0), new CardAbsorb(-1,0,0,0)};
		else _equiped_absorbs = equiped_absorbs;
		
		init( carduid, card_id, _rank, _rarity, _kind, ap, dp, hp, exp, level, (int)_classfiy, opts, skls, status, power, _equiped_item, _own_item, _equiped_absorbs, status_detail, utime);
	}
	
	/// <summary>
	/// References from c are shared, not copied, like the copy constructor.
	/// </summary>
	public void init(Card c)
	{
		init(c.carduid, c.id, c.rank, c.rarity, c.kind, c.ap, c.dp, c.hp, c.exp, c.level, c.classfiy, c.options, c.skills, c.status, c.power, c.equiped_item, c.own_item, c.equiped_absorb, c.status_detail, c.utime);
	}
	
	// 현재는 LocalDATA만 사용한 경우임
	public void init(int carduid, int card_id, int rank, Def.RARITY rarity, Def.KIND knd,
	                 int ap, int dp, long hp, 
	                 int exp, int level, int flg,
	                 int[] opts, int[] skls,
	                 Def.CARD_STATE status,
	                 Def.POWER power,
	                 CardItem[] equiped_item, CardItem own_item, CardAbsorb[] equiped_absorbs, Def.CARD_STATE_DETAIL status_detail = 0, uint utime = 0)
	{
		this.carduid = carduid;
		this.id = card_id;
		
		this.rank = rank;
		this.rarity = rarity;
		this.kind = knd;
		this.ap = ap;
		this.dp = dp;
		this.hp = hp;
		this.exp = exp;
		this.level = level;
		this.classfiy = flg;
		
		this.options = opts;
		this.skills = skls;
		
		this.status = status;
		this.power = power;
		this.utime = utime;
		this.status_detail = status_detail;
		
		this.equiped_item = equiped_item;
		this.own_item = own_item;
		// Both checks read this.equiped_item, id, rank and kind. They must run after those fields
		// are assigned above, or they would see the old values.
		set_item_effect = SetOptionCheck();
		couple_effect = CoupleOptionCheck();
		
		// Cost is the card's base cost plus the cost of each equipped item, skipping id 0. For
		// example, a base of 5 with items costing 2 and 3 and one empty slot gives 10.
		cost = App.db.Get<int>(DT.CARD_BIRTH, CARD_BIRTH.card_cost, card_id);
		foreach(CardItem itm in equiped_item)
		{
			if(itm.id == 0) continue;
			
			int i_cost = App.db.Get<int>(DT.CARD_ITEM_LIST, CARD_ITEM_LIST.cost, itm.id);
			cost += i_cost;
		}
		this.equiped_absorb = equiped_absorbs;
	}
	
	// party에 들어가있는 카드인지 확인
	public bool hasParty()
	{
		// True only for the IN_PARTY state; every other state returns false.
		return (status == Def.CARD_STATE.IN_PARTY);
	}

	#region ITEM_OP
	// 소유 아이템
	public class CardItem
	{
		public int	  id;
		public int   upgrade;
		
		/// <summary>
		/// An id of 0 marks an empty slot: cost, set and couple checks all skip it.
		/// </summary>
		public CardItem(int _id, int _upgrade)
		{
			id = _id;
			upgrade = _upgrade;
		}
	}

	#endregion
	
	#region ABSORB_OP
	// 흡수효과
	public class CardAbsorb
	{
		public int id;
		public int ap;
		public int dp;
		public long hp;
		
		/// <summary>
		/// The defaults built in Card use id -1 with zero stats for an unused absorb slot.
		/// </summary>
		public CardAbsorb(int _id, int _ap = 0, int _dp = 0, long _hp = 0)
		{
			id = _id;
			ap = _ap;
			dp = _dp;
			hp = _hp;
		}
	}
	#endregion
	
	public int[] GetOpenedSkills()
	{
		// Takes as many skills as the level allows and pads the result to three with 0. For
		// example, a count of 2 with skills {11,12,13} gives {11,12,0}.
		int cnt = App.fm.GetCardSkillCnt(level);
		
		int[] ret = skills.Take(cnt).ToArray();
		Array.Resize(ref ret, 3);
		return ret;
	}
	
	/// <summary>
	/// Adds exp, recomputes the level, and on a change raises ap and hp by rank * 10 per level
	/// gained; dp is unchanged. For example, rank 2 going from level 4 to 6 gives diff 2, so ap and
	/// hp each rise by 40. A negative diff lowers them.
	/// </summary>
	public virtual void ApplyExp(int exp)
	{
		// add exp
		this.exp += exp;
		
		// calc level
		int n_level = App.fm.GetCardLevel(rank, this.exp);
		// if level
		if(n_level != level)
		{
			// calculate diff
			int diff = n_level - level;
			// inc level
			level = n_level;
			// add ap
			ap += (rank * 10) * diff;
			// add hp
			hp += (rank * 10) * diff;
		}
	}

	// 카드 커플 옵션체크(short or long임)
	public struct ItemAmount
	{
		public int opt_id;
		public List<float> amount_list;
		
		public ItemAmount(int _opt_id, List<float> _amount_list)
		{
			opt_id = _opt_id;
			amount_list = _amount_list;
		}
	}

	/// <summary>
	/// For each equipped slot, req_couple picks the test: 1 checks the card id, 2 the rank and 3
	/// the kind against the item's couple list. A match stores couple_opt_id at that slot's index,
	/// and any other case leaves 0.
	/// </summary>
	private int[] CoupleOptionCheck()
	{
		int c_id = this.id;
		int[] check_list = new int[3];
		
		for (int index = 0 ; index < 3 ; index++)
		{
			// 아이템이 있을경우
			if(equiped_item[index].id != 0)
			{
				int _coupleType = App.db.Get<int>(DT.CARD_ITEM_LIST, CARD_ITEM_LIST.req_couple, equiped_item[index].id);
				int _couple_id = App.db.Get<int>(DT.CARD_ITEM_LIST, CARD_ITEM_LIST.couple_opt_id, equiped_item[index].id);
				List<object> couple_objs = App.db.Get<List<object> >(DT.CARD_ITEM_LIST, CARD_ITEM_LIST.couple_itms, equiped_item[index].id);
				List<int> couple_itms = couple_objs == null ? null : couple_objs.ConvertAll(o=>Convert.ToInt32(o));
				
				// null check(해당 id가 정의되지 않은 곳이 있음)
				if(couple_itms != null)
				{
				
					// In this switch, break leaves only the switch and continue goes to the next
					// slot; since nothing follows the switch, both move on to the next slot.
					switch (_coupleType)
					{
							// 없음
						case 0:
							continue;
							// colors
						case 1 :
							if(couple_itms.Contains(c_id))
							{
								check_list[index] = _couple_id;
								break;
							}
							continue;
							// grades
						case 2 :
							if(couple_itms.Contains(rank))
							{
								check_list[index] = _couple_id;
								break;
							}
							continue;
							// types
						case 3 :
							if ( couple_itms.Contains((int)kind) )
							{
								check_list[index] = _couple_id;
								break;
							}
							continue;
						default :
							continue;
					}
				}
				else
				{
					// A missing couple list leaves this slot's entry at 0.
					DebugEmptyLogger.Log("App.db.Get<JLST>(DT.CARD_ITEM_LIST, CARD_ITEM_LIST.couple_itms, " + equiped_item[index].id + ") is null");
				}
			}
		}		
		// Sorting ascending drops the slot positions. For example, {0,7,3} becomes {0,3,7}, so
		// zeros come first.
		Array.Sort(check_list);
		return check_list;
	}
	
	#region ITEMS
	// 카드 세트아이템효과 확인
	private int SetOptionCheck()
	{
		// Checks slots in order and returns at the first match. A slot matches when the number of
		// equipped ids found in its item's set list equals the list's length. For example, list
		// {101,102} with equipped {101,102,0} counts 2, which equals 2.
		for(int i = 0; i < 3; i++)
		{
			int paid = equiped_item[i].id;
			if(paid == 0)
			{
				continue;
			}
			// set option item
			List<int> setItems = App.db.Get<List<object> >(DT.CARD_ITEM_LIST, CARD_ITEM_LIST.set_itms, paid).ConvertAll(o=>Convert.ToInt32(o));

			if(setItems.Count > 0)
			{
				int correctsetItem = 0;
				for(int t = 0 ; t < 3 ; t++)
				{
					int aid = equiped_item[t].id;
					// col?..이정도는 인정해 줍시다..^^; 배열 크기대로 검사하고
					if(setItems.Contains(aid))
					{
						correctsetItem++;
					}
				}
				// 검탄 효과 아이템과 장착한 아이템개수가 같다면 해당 항목의 설정값을 리턴한다.
				if(correctsetItem == setItems.Count)
				{
					// return set item option id
					return App.db.Get<int>(DT.CARD_ITEM_LIST, CARD_ITEM_LIST.set_opt_id, paid);
				}
			}
		}
		
		// 0 means no set effect: every slot was empty, had an empty set list, or was not fully
		// matched.
		return 0;
	}
	#endregion
}
