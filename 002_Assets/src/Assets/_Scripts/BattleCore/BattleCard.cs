/*
 * Builds the in-dungeon combat state for a character or guardian card and tracks how it changes
 * during a battle. A constructor copies base stats from a Card or GuardianCard, gathers every
 * option id the card carries into all_options, and applies the passive ones to the critical and
 * skill-rate fields. During play, timed buffs live in buff_list, count down through
 * UpdateBuffState, and are undone when they expire or on ClearBuffAll. Party effects build up in a
 * nested PartyBonus through the UpdatePartyBonus calls, are applied once by ApplyPartyBonus with
 * stat limits, and are taken back by RevertPartyBonus using the amounts that were actually
 * applied.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
///<summary>
///던전내에서 사용되는 캐릭터, 가디언 카드 객체.
///던전에서 char, guard  구분주지 않고  사용함
///보스카드는 BossCard.cs
///</summary>
public class BattleCard : Card
{

    /// <summary>
    /// Filled by both constructors from GetOpenedSkills on the source card.
    /// </summary>
    public int[] Skills;
    public Def.ACTION_TYPE action_type;       //발동할 행동. 스킬
    public int action_id;                       //보스가 행동중에 발동할 스킬,skillgroup.csv   id
    public float boss_berserker_ap;

    //////////////////////////////////////////////////////////////////
    //발동된 스킬 lv
    public int ap_damage = 0;      //공격력 만큼 피해.
    public int dp_damage = 0;      //방어력 만큼 피해
    public long hp_damage = 0;      //%체력비례 피해

    public int ignore_dp = 0;      //방어력을 n% 무시한다.
    public bool ignore_roption = false;  //회피 옵션 무시
    /// ///////////////////////////////////////////////////////////////////

    public int revive_count = 0;    //부활 옵션을 가지고 있음. 즉,1턴 펫한다.
    public long revive_hp = 0;      //부활 하면서 회복하는 체력

    /// <summary>
    /// The live skill trigger rate, changed by buffs, passives and party bonuses;
    /// ori_skill_operating_rate holds the value after passives, which PassiveRevert restores.
    /// </summary>
    public float skill_operating_rate;
    public float ori_skill_operating_rate;

    /// <summary>
    /// The three core stats are kept in SafeInt and SafeInt64 holders, and the AP, DP and HP
    /// properties below read and write them only through Get and Set.
    /// </summary>
    private SafeInt s_ap = new SafeInt();
    private SafeInt s_dp = new SafeInt();
    private SafeInt64 s_hp = new SafeInt64();

    public int AP
    {
        get { return s_ap.Get(); }
        set { s_ap.Set(value); }
    }
    public int DP
    {
        get { return s_dp.Get(); }
        set { s_dp.Set(value); }
    }

    public long HP
    {
        get { return s_hp.Get(); }
        set { s_hp.Set(value); }
    }

    public bool isAttckTwice = false;   //2연타 공격
    public float dmg_reduce_per = 0;  //데미지 경감 받는 행동 경감 %

    //패시브 옵션에 대한 최초 보관용
    public HashSet<int> Add_op = new HashSet<int>();

    /// <summary>
    /// The ori_ copies below start equal to these defaults; ApplyPassive4Client(int) moves both
    /// together, so PassiveRevert returns to the post-passive values rather than to 0.05 and 2.0.
    /// </summary>
    public float critical_rate = 0.05f;    // 치명 확률 5%
    public float critical_amount_damage = 2.0f;    // 치명시 데미지 증가 배율

    public float ori_critical_rate = 0.05f;    // 최초 치명 확률 5%
    public float ori_critical_amount_damage = 2.0f;    // 최초 치명시 데미지 증가 배율

    /// <summary>
    /// Stack Item을 사용할 때 이미 있는 Buff가 적용될 내용을  담을 Data Structure.
    /// </summary>
    public class Buff
    {
        private int duration;            //지속시간 (남은턴수)

        public int buff_id;             //skillgroup.csv 을 참조한다 
        public Def._BENEFIT_TYPE status;           //버프또는 상태 변화 타입
        public float _value;            //변화값
        

        /// <summary>
        /// A new Buff starts with id 0, zero duration and NONE status, so IsEnd is true until
        /// InitData sets a duration.
        /// </summary>
        public Buff()
        {
            ResetData();
        }

        public void SetStatusType(Def._BENEFIT_TYPE _status)
        {
            status = _status;
        }

        public void SetSetAmount(float _val)
        {
            _value = _val;
        }

        public Def._BENEFIT_TYPE GetStatusType()
        {
            return status;
        }

        public float GetAmount()
        {
            return _value;
        }

        /// <summary>
        /// buff data 를 초기화
        /// </summary>
        public void ResetData()
        {
            buff_id = 0;
            duration = 0;
            status = Def._BENEFIT_TYPE.NONE;
            _value = 0;
        }

        //buff 데이터 초기화
        public void InitData(int id, int _dur, Def._BENEFIT_TYPE _type, float _val)
        {
            buff_id = id;
            duration = _dur;
             status = _type;
            _value = _val;
        }
        //duration 업데이트
        public void UpdateDuration(int turn)
        {
            // turn is negative when counting down, and the floor at 0 keeps IsEnd stable once
            // reached; for example, duration 2 becomes 1 after the first UpdateBuffState call and
            // 0 after the second, when the buff ends.
            duration += turn;
            if (duration < 0)
            {
                duration = 0;
            }
        }
        //버프의 지속시간이 끝났는지
        public bool IsEnd()
        {
            return duration <= 0;
        }

   
    }
    /// <summary>
    /// Holds party-effect totals for one card, summed over UpdatePartyBonus calls until
    /// RevertPartyBonus sets them back to zero.
    /// </summary>
    public class PartyBonus
    {
        public bool has_party_bonus = false;
        public int ap = 0;
        public int dp = 0;
        public long hp = 0;
        public float skill_rate = 0;
        public float critical_rate = 0;
        public float critical_dmg = 0;
        public long backuped_hp = 0;

        public PartyBonus()
        {

        }

        public void UpdatePartyBonus(long backuped_hp ,int ap, int dp, long hp, float skill_rate, float critical_rate, float critical_dmg, bool is_raid_boss_target, bool is_guardian_target)
        {
            // Only the first call after a revert records backuped_hp, so it keeps the HP the card
            // had before any bonus of this round was added.
            if (has_party_bonus == false)
            {
                has_party_bonus = true;
                this.backuped_hp = backuped_hp;
            }

            this.ap += ap;
            this.dp += dp;
            this.hp += hp;

            this.skill_rate += skill_rate;
            this.critical_rate += critical_rate;
            this.critical_dmg += critical_dmg;
            if(App.my.dungeon != null)
            {
                // Bonus HP given to a classfiy 7 or 8 target is subtracted from the dungeon's
                // running total_damage; this is skipped when no dungeon is open.
                if(is_raid_boss_target || is_guardian_target)
                {
                    App.my.dungeon.battle_logic.total_damage -= hp;
                }
            }
        }

        public void ApplyPartyBonus(ref int AP, ref int DP, ref long HP, ref float skill_rate, ref float critical_rate, ref float critical_dmg_amount)
        {
            AP = AP + ap;
            DP = DP + dp;
            HP = HP + hp;
            skill_rate = skill_rate + this.skill_rate;
            critical_rate = critical_rate + this.critical_rate;
            critical_dmg_amount = critical_dmg_amount + critical_dmg;
            // AP, DP and HP are floored at zero here, but the rate values can still go below zero;
            // the caller puts its own limits on them.
            if(AP < 0)
            {
                AP = 0;
            }
            if(DP < 0)
            {
                DP = 0;
            }
            if(HP < 0)
            {
                HP = 0;
            }
        }

        public void RevertPartyBonus( ref long want_revert_HP , ref float skl_rate , ref float cri_rate , ref float cri_dmg )
        {
            ap = 0;
            dp = 0;
            hp = 0;
            // HP after the revert can't be above the pre-bonus value; for example, backuped 1000
            // and current 1200 gives 1000, while current 800 stays 800, so damage taken under the
            // bonus is kept.
            want_revert_HP = Math.Min(want_revert_HP, backuped_hp);
            backuped_hp = 0;
            skl_rate = skl_rate - skill_rate;
            cri_rate = cri_rate - critical_rate;
            cri_dmg = cri_dmg - critical_dmg;
            skill_rate = 0;
            critical_rate = 0;
            critical_dmg = 0;
            has_party_bonus = false;
        }
    }

 

    /// <summary>
    /// //버프 데이터를 담는 Attribute 
    /// </summary>
    private Dictionary<int, Buff> buff_list = new Dictionary<int, Buff>();

    /// <summary>
    /// Boss에게 적용시킬 파티 효과(대리)를 캡슐화 시킴.
    /// </summary>
    public PartyBonus party_bonus = new PartyBonus();

    /// <summary>
    /// all_options is the combined option list built by the constructors; remove_options records
    /// the ids that ApplyPartyBonus adds, so ClearPartyOptions can take them out again.
    /// </summary>
    public List<int> all_options;
    public List<int> remove_options;
    public BattleCard(Card c)
    {
        init(c);
        AP = c.ap;
        DP = c.dp;
        HP = c.hp;
        // A plain card scales its berserker attack by BOSS_BERSERKER_AP, while the guardian
        // constructor uses GUARDIAN_BERSERKER_AP.
        boss_berserker_ap = c.ap * Def.BOSS_BERSERKER_AP;
        Skills = c.GetOpenedSkills();

        this.ApplyPassive4Client();
    }
    public BattleCard(GuardianCard g_c)
    {
        Card c = (Card)g_c;
        init(c);
        AP = c.ap;
        DP = c.dp;
        HP = c.hp;
        boss_berserker_ap = c.ap * Def.GUARDIAN_BERSERKER_AP;
        Skills = c.GetOpenedSkills();

        // Unlike the Card constructor, this path doesn't call SetItemAmount or read equipped items
        // and couple effects; all_options starts as the guardian's g_options only.
        all_options = new List<int>();
        remove_options = new List<int>();
      
        foreach (var opt in g_c.g_options)
        {
            all_options.Add(opt);
        }

        foreach (var act in all_options)
        {
            if (IsPassiveOption(act))
            {
                this.ApplyPassive4Client(act);
  
            }
        }
    }

    //버프및 데미지 값 갱신
    public void UpdateBuffState()
    {
        // Expired ids are collected first and removed in a second loop, because a Dictionary can't
        // be changed while it is being enumerated.
        List<int> end_buff_ids = new List<int>();
        foreach (var v in buff_list)
        {
            v.Value.UpdateDuration(-1);
            if (v.Value.IsEnd())
            {
                end_buff_ids.Add(v.Key);
            }

        }

        foreach (var id in end_buff_ids)
        {
            Buff buff_data = buff_list[id];
            if (buff_data != null)
            {
                // ApplyBuff runs before Remove because it looks the buff up in buff_list to learn
                // the amount it must undo.
                this.ApplyBuff(id, true);
                buff_list.Remove(id);
            }
        }
        end_buff_ids.Clear();


    }
    public void AddBuff_Benefit(int skill_id, float amount, Def._BENEFIT_TYPE benefit_type, int duriation)
    {
        // A buff that is already present is neither refreshed nor stacked; the new call is
        // ignored.
        if (buff_list.ContainsKey(skill_id))
        {
            DebugEmptyLogger.Log(string.Format("AddBuff_Benefit:  걸려있는 디버프 : {0}", skill_id));
            return;
        }
        if (duriation <= 0)
        {
            DebugEmptyLogger.LogError(string.Format("AddBuff_Benefit :  {0}은 버프류 스킬이 아닙니다. ( 지속시간 = 0 )", skill_id));
            return;
        }

        Buff buff_data = new Buff();
        buff_data.InitData(skill_id, duriation, benefit_type, amount);

        buff_list.Add(skill_id, buff_data);
        ApplyBuff(skill_id);

    }
    public void AddBuff_option(int buff_id)
    {
        if (buff_list.ContainsKey(buff_id))
        {
            DebugEmptyLogger.Log(string.Format("이미 걸려있는 디버프 : {0}", buff_id));

            return;
        }

        // The buff's length in turns comes from the option table's remarkable column; a value of
        // zero or less means the option is not a timed buff.
        int buff_duriation = App.db.Get<int>(
                                         DATA_DB.DT.CARD_OPTION
                                       , DATA_DB.CARD_OPTION.remarkable
                                       , buff_id);

        if (buff_duriation <= 0)
        {
            DebugEmptyLogger.LogError(string.Format(" {0}은 버프류 스킬이 아닙니다. ( 지속시간 = 0 )", buff_id));
            return;
        }

        Def._BENEFIT_TYPE benefit_type = (Def._BENEFIT_TYPE)App.db.Get<int>(
                                                                            DATA_DB.DT.CARD_OPTION
                                                                            , DATA_DB.CARD_OPTION.target_status
                                                                            , buff_id
                                                                           );
        var amount = App.db.Get<float>(
                                  DATA_DB.DT.CARD_OPTION
                                  , DATA_DB.CARD_OPTION.opt_work
                                  , buff_id);
        switch ((Def._BENEFIT_TYPE)benefit_type)
        {
            // Percentage types become an absolute change; for example, AP 200 and opt_work 1.2
            // store 200 × 0.2 = 40. HP_PER uses the base hp field, not the current HP.
            case Def._BENEFIT_TYPE.AP_PER: { amount = AP * (amount - 1.0f); } break;
            case Def._BENEFIT_TYPE.DP_PER: { amount = DP * (amount - 1.0f); } break;
            case Def._BENEFIT_TYPE.HP_PER: { amount = hp * (amount - 1.0f); } break;
            default: break;
        }
        Buff buff_data = new Buff();
        buff_data.InitData(buff_id, buff_duriation, benefit_type, amount);

        buff_list.Add(buff_id, buff_data);
        ApplyBuff(buff_id);

    }
    public void RefreshBuff()
    {
        
    }


    /// <summary>
    /// Reverting uses the same stored amount with its sign flipped, so applying +10 and later
    /// reverting gives a net change of 0. Only SKILL_OPERATING_RATE changes a stat here; buffs of
    /// other types are stored but leave the card unchanged.
    /// </summary>
    public void ApplyBuff(int buff_id, bool is_revert = false)
    {
        Buff buff_data = buff_list[buff_id];
        if (buff_data == null)
        {
            DebugEmptyLogger.Log("");
            return;
        }

        float amount = buff_data.GetAmount() * (is_revert ? -1.0f : 1.0f);
        Def._BENEFIT_TYPE buf_status = buff_data.GetStatusType();
        switch (buf_status)
        {
            case Def._BENEFIT_TYPE.SKILL_OPERATING_RATE: { skill_operating_rate += amount; DebugEmptyLogger.Log(string.Format("(디)버프 {0} 에게 스킬발동 확률 {1} % : {2}",Name,amount, is_revert ? "해제" : "적용")); } break;
            default: break;
        }
    }



    public void ClearPartyOptions()
    {
        // remove_options is null only if no constructor path created it. List.Remove drops one
        // occurrence per recorded id, so copies that were present before ApplyPartyBonus keep
        // their count.
        if (remove_options == null) return;
        foreach (int ro in remove_options)
            all_options.Remove(ro);
        remove_options.Clear();
    }

    public void ClearBuffAll()
    {
        // Buffs that already reached zero duration were reverted by UpdateBuffState, so only
        // active ones are reverted again before the list is emptied.
        foreach (var xv in buff_list)
        {
            if (xv.Value.IsEnd() == false)
                this.ApplyBuff(xv.Key, is_revert: true);
            
        }
        buff_list.Clear();
    }
    public void ClearStatus()
    {
        // Only the double-attack flag and revive count are reset; buffs, passives and party
        // bonuses have their own clear methods.
        isAttckTwice = false;
        revive_count = 0;
    }
    /// <summary>
    /// Death means HP is exactly zero; the party bonus code floors HP at zero, so it doesn't go
    /// negative on that path.
    /// </summary>
    public bool isDeath { get { return HP == 0; } }
    
    public void PassiveRevert()
    {
        critical_rate = ori_critical_rate;
        critical_amount_damage = ori_critical_amount_damage;
        skill_operating_rate = ori_skill_operating_rate;
    }
    public bool IsNormalAttack() { return action_type == Def.ACTION_TYPE.NORMAL_ATTACK; }
    public bool IsSkillAttack() { return action_type == Def.ACTION_TYPE.SKILL_ATTACK ||
                                         action_type == Def.ACTION_TYPE.SKILL_2 || 
                                         action_type == Def.ACTION_TYPE.SKILL_3; }


    // 아이템 옵션 수치 셋팅 함수
    public void SetItemAmount()
    {
        // Each equipped item with a non-zero id adds one ItemAmount to itmamounts; entries are
        // appended, never replaced, and GetItemAmount returns the first match.
        foreach (CardItem ci in equiped_item)
        {
            // 장착한 아이템이 없는 경우 건너 뜁니다.
            if (ci.id == 0) continue;

            // 아이템 장착 옵션 id.
            int itm_opt_id = App.db.Get<int>(
                                    DATA_DB.DT.CARD_ITEM_LIST
                                     , DATA_DB.CARD_ITEM_LIST.itm_opt_id
                                     , ci.id);

            // 옵션 효과 수치.
            List<float> amounts = App.db.Get<List<object>>(
                                            DATA_DB.DT.CARD_ITEM_LIST
                                             , DATA_DB.CARD_ITEM_LIST.itm_amount_1 + (ci.upgrade - 1)
                                             , ci.id
                                    ).ConvertAll<float>(o => System.Convert.ToSingle(o));

         

            // The amount column moves with the upgrade level: upgrade 3 reads the column two
            // places after itm_amount_1.
            itmamounts.Add(new ItemAmount(itm_opt_id, amounts));
        }
    }

        //인자로 받은 아이템 옵션에 대한 수치를 가져 옵니다.
        //GetItemAmount() 를 호출하기 전에 SetItemAmount()가 선행되어야 합니다.
    public List<float> GetItemAmount(int option_id)
    {
        return itmamounts.Find(ia => ia.opt_id == option_id).amount_list;
    }
    //인자로 받은 옵션 ID가 아이템 옵션인지 아닌지.
    public bool IsItem(int opt_id)
    {
        // Item options occupy the id range 30000 to 39999; 30500 is an item option and 40000 is
        // not.
        if(30000 <= opt_id && opt_id < 40000)
        {
            return true;
        }
        return false;
    }
    public void ApplyPassive4Client()
    {

        // all_options is rebuilt from the card's options, then the option ids of equipped items,
        // non-zero couple effects and a non-zero set effect. SetItemAmount runs first so item
        // passives can find their upgrade-scaled values.
        all_options = new List<int>();
        remove_options = new List<int>();

        //아이템 수치 셋팅
        this.SetItemAmount();



        foreach (var opt in options) all_options.Add(opt);
        

        /// <summary>
        /// 이후 패시브 옵션 처리,
        /// 캐릭터에 설정된 패시브 옵션을 
        /// 기본 Spec 상승에 합산 적용 시킨다.
        /// </summary>
    

        foreach (var ci in equiped_item)
        {
            if (ci.id != 0)
            {
                int itm_opt_id = App.db.Get<int>(
                                  DATA_DB.DT.CARD_ITEM_LIST
                                  , DATA_DB.CARD_ITEM_LIST.itm_opt_id
                                  , ci.id);

                all_options.Add(itm_opt_id);
            }
        }

        //카드 장착 옵션 효과
        foreach (var ce in couple_effect)
        {
            if(ce != 0)
                all_options.Add(ce);
        }

        //세트 아이템효과 
        if (set_item_effect != 0)
            all_options.Add(set_item_effect);

        // The client passive pass changes only the critical and skill-rate fields; AP, DP and HP
        // keep the values copied in the constructor.
        foreach (var act in all_options)
        {
            if (IsPassiveOption(act))
            {
                this.ApplyPassive4Client(act);
            }
        }


    }
    /// <summary>
    /// The option's target statuses and its values are paired by index. For example, statuses
    /// [CRITICAL_RATE, SKILL_OPERATING_RATE] with values [0.1] raise only critical_rate by 0.1, and
    /// the unmatched status is skipped.
    /// </summary>
    void ApplyPassive4Client(int opt_id)
    {
        
        var list = App.db.Get<List<object>>(
                                      DATA_DB.DT.CARD_OPTION
                                    , DATA_DB.CARD_OPTION.target_status
                                    , opt_id).ConvertAll<Def._BENEFIT_TYPE>(o => (Def._BENEFIT_TYPE)((int)o));

        if (list == null) return;

        List<float> vlist;
        // Item options take their values from the upgrade-scaled itmamounts list; other options
        // read opt_work from the option table.
        if (IsItem(opt_id))
        {
            vlist = GetItemAmount(opt_id);
        }
        else
        {
            vlist = App.db.Get<List<object>>(
                     DATA_DB.DT.CARD_OPTION
                   , DATA_DB.CARD_OPTION.opt_work
                   , opt_id).ConvertAll<float>(o => System.Convert.ToSingle(o));
        }



        for (int i = 0; i < list.Count; ++i)
        {
            if (vlist.Count <= i) continue;

            float value = vlist[i];

            switch (list[i])
            {
                // Each change is mirrored into its ori_ field, so the post-passive value becomes
                // the baseline that PassiveRevert restores.
                case Def._BENEFIT_TYPE.CRITICAL_RATE: { critical_rate += value; ori_critical_rate = critical_rate; }
                    break;
                case Def._BENEFIT_TYPE.CRITICAL_DMG: { critical_amount_damage += value; ori_critical_amount_damage = critical_amount_damage; }
                    break;
                case Def._BENEFIT_TYPE.SKILL_OPERATING_RATE: { skill_operating_rate += value; ori_skill_operating_rate = skill_operating_rate; }
                    break;

                default: break;
            }

        }
    }
    /// <summary>
    /// Unlike ApplyPassive4Client, this version also raises AP, DP and HP, flat or through Multi.
    /// It always reads opt_work, even for item ids, and it leaves the ori_ baselines untouched.
    /// </summary>
    void ApplyPassive(int opt_id)
    {

        var list = App.db.Get<List<object>>(
                                      DATA_DB.DT.CARD_OPTION
                                    , DATA_DB.CARD_OPTION.target_status
                                    , opt_id).ConvertAll<Def._BENEFIT_TYPE>(o => (Def._BENEFIT_TYPE)((int)o));

        if (list == null) return;

       var vlist = App.db.Get<List<object>>(
                                DATA_DB.DT.CARD_OPTION
                              , DATA_DB.CARD_OPTION.opt_work
                              , opt_id).ConvertAll<float>(o => System.Convert.ToSingle(o));
        

        for (int i = 0; i < list.Count; ++i)
        {
            if (vlist.Count <= i) continue;

            float value = vlist[i];

            switch (list[i])
            {
                case Def._BENEFIT_TYPE.AP: { AP += (int)value;              }break;
                case Def._BENEFIT_TYPE.DP: { DP += (int)value;              }break;
                case Def._BENEFIT_TYPE.HP: { HP += (long)value;             }break;
                case Def._BENEFIT_TYPE.AP_PER: { AP = AP.Multi(value);  }break;
                case Def._BENEFIT_TYPE.DP_PER: { DP = DP.Multi(value); }break;
                case Def._BENEFIT_TYPE.HP_PER: { HP = HP.Multi(value); }break;

                case Def._BENEFIT_TYPE.CRITICAL_RATE: { critical_rate += value; }
                    break;
                case Def._BENEFIT_TYPE.CRITICAL_DMG: { critical_amount_damage += value; }
                    break;
                case Def._BENEFIT_TYPE.SKILL_OPERATING_RATE: { skill_operating_rate += value; }
                    break;

                default: break;
            }

        }
    }

    private bool IsPassiveOption(int op_num)
    {
        // Zero marks an empty slot and is rejected without a table lookup.
        if(op_num == 0) return false;

        int option_trigger_type = (int)App.db.Get<int>(
                                    DATA_DB.DT.CARD_OPTION
                                  , DATA_DB.CARD_OPTION.opt_trigger_type
                                  , op_num);

        Def.OPT_TRIGGER_TYPE trey = (Def.OPT_TRIGGER_TYPE)option_trigger_type;
        // Four trigger types count as passive: plain, item, couple and set passives.
        if (trey == Def.OPT_TRIGGER_TYPE.PASSIVE 
                || trey == Def.OPT_TRIGGER_TYPE.ITM_PASSIVE
                || trey == Def.OPT_TRIGGER_TYPE.COP_PASSIVE
                || trey == Def.OPT_TRIGGER_TYPE.SET_PASSIVE)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only the card's own options are used here; item, couple and set options that were gathered
    /// into all_options are not applied by this method.
    /// </summary>
    public void ApplyPassive()
    {
        foreach (var act in options)
        {
            if (IsPassiveOption(act))
            {
                this.ApplyPassive(act);
            }
         
        }
    }
    //인자로 받은 pOption에서, Passive에 해당하는 옵션만 골라 list에 추가 시킨다.
    public List<int> GetPassiveOptions()
    {
        return options.Where(op_num => IsPassiveOption(op_num)).ToList();
    }
    //itm 옵션에 포함된 패시브 옵션.
    public List<int> GetPassiveItmOptions()
    {
        // Reads all_options, so it depends on a constructor having built that list.
        return all_options.FindAll(bc => IsPassiveOption(bc));
    }

    public void UpdatePartyBonus(object ap, object dp, object hp, object skill_rate, object cricital_rate, object critical_dmg)
    {
        // Each stat argument may be an int, used as a flat amount, or a float ratio applied with
        // Multi to the current AP or DP, or to the base hp for HP. An ap, dp or hp of any other
        // type contributes zero. The three rate arguments must be boxed floats, because an
        // unboxing cast needs the exact type.
        int _ap = 0, _dp = 0;
        long _hp = 0;
        float _srt = 0, _crt = 0 ,_crd=0;


        if (ap != null)
        {
            if (ap is int) { _ap = (int)ap; }
            else if (ap is float) _ap = this.AP.Multi((float)ap);
        }
        if (dp != null)
        {
            if (dp is int) _dp = (int)dp;
            else if (dp is float) _dp = this.DP.Multi((float)dp);
        }
        if (hp != null)
        {
            if (hp is int) _hp = (int)hp;
            else if (hp is float) _hp = this.hp.Multi((float)hp);
        }
        if (skill_rate != null)
        {
            _srt = (float)skill_rate;
        }
        if (cricital_rate != null)
        {
            _crt = (float)cricital_rate;
        }
        if (critical_dmg != null)
            _crd = (float)critical_dmg;

        bool is_raid_boss_target = false;
        bool is_guardian_target = false;
        // classfiy 7 sets is_raid_boss_target and classfiy 8 sets is_guardian_target; PartyBonus
        // uses these to adjust total_damage.
        if(this.classfiy == 7)
        {
            is_raid_boss_target = true;
        }
        if (this.classfiy == 8)
        {
            is_guardian_target = true;
        }
        // The current HP is passed as the backup value, but it is kept only if no bonus is present
        // yet.
        party_bonus.UpdatePartyBonus(HP, _ap, _dp, _hp, _srt, _crt,_crd, is_raid_boss_target, is_guardian_target);
    }
    public void UpdatePartyBonusWithDeathCnt(object ap, object dp, object hp, object skill_rate, object cricital_rate, object critical_dmg , int death_cnt)
    {
        int _ap = 0, _dp = 0;
        long _hp = 0;
        float _srt = 0, _crt = 0, _crd = 0;


        if (ap != null)
        {
            if (ap is int) { _ap = (int)ap; }
            else if (ap is float) _ap = this.AP.Multi((float)ap);
        }
        if (dp != null)
        {
            if (dp is int) _dp = (int)dp;
            else if (dp is float) _dp = this.DP.Multi((float)dp);
        }
        if (hp != null)
        {
            if (hp is int) _hp = (int)hp;
            else if (hp is float) _hp = this.hp.Multi((float)hp);
        }
        if (skill_rate != null)
        {
            _srt = (float)skill_rate;
        }
        if (cricital_rate != null)
        {
            _crt = (float)cricital_rate;
        }
        if (critical_dmg != null)
            _crd = (float)critical_dmg;


        // Every bonus is scaled by death_cnt; for example, ap 10 with death_cnt 3 adds 30. A
        // death_cnt of 0 zeroes them but still marks the bonus as present, and a negative count
        // leaves them unscaled.
        if (death_cnt >= 0)
        {
            _ap *= death_cnt;
            _dp *= death_cnt;
            _hp *= death_cnt;
            _srt *= death_cnt;
            _crt *= death_cnt;
            _crd *= death_cnt;
        }

        bool is_raid_boss_target = false;
        bool is_guardian_target = false;
        if (this.classfiy == 7)
        {
            is_raid_boss_target = true;
        }
        if (this.classfiy == 8)
        {
            is_guardian_target = true;
        }
        party_bonus.UpdatePartyBonus(HP, _ap, _dp, _hp, _srt, _crt, _crd, is_raid_boss_target, is_guardian_target);
    }

    public void ApplyPartyBonus()
    {
        // Does nothing until one of the UpdatePartyBonus methods has recorded a bonus.
        if ( party_bonus.has_party_bonus == false)
        {
            return;
        }
        /////////////////////////////////////////////////////////////////////////////
        int _ap = AP;
        int _dp = DP;
        long _hp = HP;
        int ap_before = AP;
        int dp_before = DP;

        // The rate fields are passed by ref and changed directly; only AP, DP and HP go through
        // the locals so their limits can be applied below.
        party_bonus.ApplyPartyBonus(ref _ap, ref _dp, ref _hp , ref skill_operating_rate ,ref critical_rate, ref critical_amount_damage);
        


        // AP is kept between ap.Multi(0.7f) and ap.Multi(2f) of the base attack, and DP between
        // dp.Multi(0.0f) and dp.Multi(2f). If the base ap is 100 and Multi(2f) gives 200, a bonus
        // of +150 on AP 100 ends at 200.
        AP = Math.Min(_ap, this.ap.Multi(2f));
        AP = Math.Max(AP, this.ap.Multi(0.7f));
        DP = Math.Min(_dp, this.dp.Multi(2f));
        DP = Math.Max(DP, this.dp.Multi(0.0f));
        // Critical rate can't drop below 0.05 and critical damage can't drop below 0.5; skill rate
        // has no limit here.
        critical_rate = Math.Max(critical_rate, 0.05f);
        critical_amount_damage = Math.Max(critical_amount_damage, 0.5f);


        HP = (_hp >= hp ? hp : _hp);   //체력은 HP 최대치 이상 올라가지 못한다.
        party_bonus.ap = AP - ap_before;   // what the limits let through is what the revert takes back
        party_bonus.dp = DP - dp_before;
        
        _ap = _dp = 0;
        _hp = 0;


        // Options in Add_op go into all_options for the duration of the bonus and are also
        // recorded in remove_options, so ClearPartyOptions can take them out later.
        foreach (int pol in Add_op)
        {
            all_options.Add(pol);
            remove_options.Add(pol);
        }
        
    }

    public void RevertPartyBonus()
    {
        if(this.party_bonus.has_party_bonus == false)
        {
            return;
        }

        // AP and DP are lowered by the amounts recorded after limiting, floored at zero. This must
        // run before party_bonus.RevertPartyBonus, which sets those recorded amounts back to zero.
        AP = Math.Max(AP - this.party_bonus.ap, 0);
        DP = Math.Max(DP - this.party_bonus.dp, 0);
        // HP goes through a local because a property can't be passed by ref. The inner revert caps
        // it at the HP recorded before the first bonus.
        long set_one = this.HP;
        this.party_bonus.RevertPartyBonus(ref set_one , ref skill_operating_rate, ref critical_rate, ref critical_amount_damage);
        this.HP = set_one;
        set_one = 0;
    }
}
