/*
 * Simulates an entire card battle in one call and records every step it takes (card creation,
 * attacks, option effects, damage numbers, deaths, cut scenes) into the BattleSequence held in
 * battle_seq, which is public for later playback. A caller sets up both sides with InitBattle,
 * then calls StepAll. StepAll applies party bonuses, emits the opening records and loops Step and
 * TokenProcess, alternating attacks between the sides until one side has no living card or the
 * turn limit ends the fight. Each Attack picks an action by random roll, resolves targets, then
 * runs the attacker's A options, the hit itself and the defenders' R options. Every change is
 * first collected in a card's ap_damage, dp_damage and hp_damage fields, then committed by
 * ApplyDamage and cleared by the reset methods. Most numbers come from App.db tables keyed by
 * skill or option id, and variable_id selects the PvP or normal row of STATE_VARIABLE.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;



/// <summary>
/// Holds the state of one battle. Clear and InitBattle reset the turn state. total_damage, cur_hit,
/// part_destroy_level, s_cards and tmp_cards are not touched by Clear; they keep their values until
/// their own setters or init methods run.
/// </summary>
public class BattleLogic
{
    /// <summary>
    /// These values are compared as ints against BattleCard.classfiy next to Def.CLASSIFY values,
    /// so BOSS stands for classfiy 1 and NORMAL for 0.
    /// </summary>
    public enum CARD_CLASSIFY
    {
        NORMAL,
        BOSS
    }

    public enum PART_DESTROY_EVT
    {
        YES,
        NO
    }
    /// <summary>
    /// Only LEVEL_1 is read here, as the starting value of part_destroy_level, which is then
    /// counted up as a plain int.
    /// </summary>
    public enum PART_DESTROY_NUM
    {
        NONE,
        LEVEL_1,
        LEVEL_2,        
    }

    /// <summary>
    /// Step produces only the EMPTY, IS_DEAD and ATTACKED values. TokenProcess gives the IS_DEAD
    /// values their own handling and treats all the others alike.
    /// </summary>
    public enum STEP_RESULT
    {
        NONE,
        P1_WIN,
        P2_WIN,
        P1_IS_DEAD,
        P2_IS_DEAD,
        P1_EMPTY,
        P2_EMPTY,
        P1_ATTACKED,
        P2_ATTACKED,        
    }

    /// <summary>
    /// Side whose card acts next. GetAttackCard draws from that side's list, and several checks use
    /// it to decide which list counts as "mine" and which as the opponent's.
    /// </summary>
    public enum Token { Player, Enemy }

    /// <summary>
    /// Because this is a struct, assigning it copies title_id and guild_name, but the cards list
    /// and the guild_bonus dictionary stay shared references to the same objects.
    /// </summary>
    public struct BATTLE_USER_INFO
    {
        public int title_id;
        public List<BattleCard> cards;
        public Dictionary<int, int> guild_bonus;
        public string guild_name;

        void Init()
        {
            title_id = 0;
            cards = null;
            guild_bonus = new Dictionary<int, int>();
            guild_name = string.Empty;
        }
    }

    /// <summary>
    /// p1_info is the player side and p2_info the enemy side. Changes to the lists behind
    /// PlayerCards and EnemyCards change these cards lists directly.
    /// </summary>
    public BattleLogic.BATTLE_USER_INFO p1_info;
    public BattleLogic.BATTLE_USER_INFO p2_info;

    /// <summary>
    /// Supporter cards. The second InitBattle overload appends them to the player list. GetCardPos
    /// places them from slot M_1, and StepAll takes them back out of the player list when the
    /// battle ends.
    /// </summary>
    List<BattleCard> s_cards = new List<BattleCard>();

    /// <summary>
    /// Filled only by the first InitBattle overload when make_temp_list is set; it is otherwise
    /// exposed only through TempCards.
    /// </summary>
    List<BattleCard> tmp_cards = new List<BattleCard>();

    /// <summary>
    /// In both InitBattle overloads this is the same list object as p1_info.cards, so supporters
    /// appended there appear here too until StepAll removes them. SetParty instead gives
    /// p1_info.cards its own copy of the list.
    /// </summary>
    List<BattleCard> party;
    public List<BattleCard> PlayerCards { get { return p1_info.cards; } }
    public List<BattleCard> EnemyCards { get { return p2_info.cards; } }
    public List<BattleCard> SupportCards { get { return s_cards;} }

	public List<BattleCard> TempCards { get { return tmp_cards; } }

    
    
    /// <summary>
    /// Recreated by each InitBattle call; every visual step of the simulation is appended to it in
    /// order.
    /// </summary>
    public BattleSequence battle_seq;
    
    /// <summary>
    /// Stays NONE until the StepAll loop finds a side with no living card, or TokenProcess reaches
    /// the turn limit.
    /// </summary>
    BATTLE_WINNER winner;

    public BATTLE_WINNER Winner { get { return winner; } }

    /// <summary>
    /// _turn starts at 1 in Clear and grows by one each time both sides have used up their attack
    /// order.
    /// </summary>
    Token token;
    int _turn;

    /// <summary>
    /// Index of each side's next card to act. GetAttackCard advances it even for dead cards, so a
    /// dead card still uses up its place in the order.
    /// </summary>
    int p1_current_order = 0;
    int p2_current_order = 0;

    /// <summary>
    /// Row of the STATE_VARIABLE table used for every tuning factor: 2 for PvP and 1 otherwise.
    /// </summary>
    int variable_id;

    /// <summary>
    /// Starts at 1. Check_Part_Destroy raises it, and StartBattle plays one part destroy animation
    /// for each level above 1. Clear does not reset it.
    /// </summary>
    int part_destroy_level = (int)PART_DESTROY_NUM.LEVEL_1;

    /// <summary>
    /// Number of player bonus cut scenes found in StartBattle; the PARTY_BONUS_CNT damage increase
    /// reads it.
    /// </summary>
    int party_bonus_cnt;

    bool is_boss_battle;
    bool is_boss_raid_battle;
    bool is_guardian_battle;
    bool is_pvp;

    /// <summary>
    /// Set once, when the berserker turn is reached. After that GetActionType returns
    /// CRITICAL_ATTACK for every boss-class card.
    /// </summary>
    public bool is_boss_berserker;

    /// <summary>
    /// Counts player attacks in raid and guardian battles. Only InitHit resets it.
    /// </summary>
    int cur_hit = 0;
    /// <summary>
    /// Running sum of the damage dealt to an RD card in a boss raid or a B card in a guardian
    /// battle. Only InitTotalDamge resets it.
    /// </summary>
    public long total_damage = 0;

    /// <summary>
    /// Read by Check_Part_Destroy, starting at index 1, to swap the boss card's id.
    /// </summary>
    public List<int> raid_boss_ids;

    /// <summary>
    /// Built from each card before the PvP stat multipliers run. They are paired with the card
    /// lists by index and read back by ResetCardRevision.
    /// </summary>
    List<BattleCard> new_bc_1 = new List<BattleCard>();
    List<BattleCard> new_bc_2 = new List<BattleCard>();

    /// <summary>
    /// Despite its name this checks a single card. Cards of class RD, 1 (BOSS), R or B count as
    /// boss-class: they attack twice per turn, sit at slot B_3, and can roll BOSS_SPECIAL_ATTACK.
    /// </summary>
    public bool IsBossBattle( BattleCard bc)
    {
        return bc.classfiy == (int)Def.CLASSIFY.RD || bc.classfiy == (int)CARD_CLASSIFY.BOSS || bc.classfiy == (int)Def.CLASSIFY.R ||bc.classfiy == (int)Def.CLASSIFY.B;
    }

    /// <summary>
    /// Only class R counts here. TokenProcess uses it to apply the core berserker turn threshold to
    /// the first enemy.
    /// </summary>
    public bool IsCoreBattle(BattleCard bc)
    {
        return bc.classfiy == (int)Def.CLASSIFY.R;
    }
    /// <summary>
    /// Resets the turn state only. InitBattle calls this first and then sets the card lists, so
    /// Clear must run before the lists are assigned.
    /// </summary>
    public void Clear()
    {
        p1_info.cards = null;
        p2_info.cards = null;
        token = Token.Player;
        _turn = 1;
        winner = BATTLE_WINNER.NONE;
        p1_current_order = p2_current_order = 0;

        is_boss_berserker = false;
        
    }

    /// <summary>
    /// p1_info.cards becomes a new list holding the same card objects, so adding or removing
    /// members later does not change the caller's list.
    /// </summary>
    public void SetParty(List<BattleCard> party)
    {
        this.party = party;
        p1_info.cards = new List<BattleCard>();
        p1_info.cards.AddRange(party);
    }

    /// <summary>
    /// enemy.cards must hold at least one card, because index 0 is read for the guardian check.
    /// When make_temp_list is false, tmp_cards is cleared; when it is true, the party cards are
    /// appended to whatever tmp_cards already holds.
    /// </summary>
    public void InitBattle(BATTLE_USER_INFO party, BATTLE_USER_INFO enemy, bool make_temp_list = false, bool is_boss_raid_battle = false, bool is_pvp = false)
    {
        Clear();
        this.party = party.cards;
        p1_info = party;
        p2_info = enemy;

        // One card of class 1 (BOSS) anywhere in the enemy list is enough to move all enemy slots
        // in GetCardPos to start from E_B_1.
        is_boss_battle = (p2_info.cards.Find(c => c.classfiy == (int)CARD_CLASSIFY.BOSS) == null) ? false : true;

        battle_seq = new BattleSequence();
        this.is_boss_raid_battle = is_boss_raid_battle;
        this.is_pvp = is_pvp;

        // Only the first enemy card is inspected. A class B card there turns on the guardian
        // berserker threshold and boss damage tracking.
        is_guardian_battle = (enemy.cards[0].classfiy == (int)Def.CLASSIFY.B) ? true : false;

        variable_id = is_pvp ? 2 : 1;

        if (make_temp_list)
            tmp_cards.AddRange(party.cards);
        else
            tmp_cards.Clear();
    }

	/// <summary>
	/// Supporters are appended to party.cards itself, which is also the caller's list and
	/// this.party, so they act after the party cards in turn order. is_boss_raid_battle is forced
	/// off for this overload.
	/// </summary>
	public void InitBattle(BATTLE_USER_INFO party, BATTLE_USER_INFO enemy, List<BattleCard> supporters, bool is_pvp=false)
	{
        is_boss_raid_battle = false;
		Clear();
		this.party = party.cards;
		p1_info = party;
		p1_info.cards.AddRange(supporters);
        p2_info = enemy;

        // s_cards keeps a reference to the caller's supporters list, which StepAll later uses to
        // remove those cards from p1_info.cards.
        s_cards = supporters;

		is_boss_battle = (p2_info.cards.Find(c => c.classfiy == (int)CARD_CLASSIFY.BOSS) == null) ? false : true;
        is_guardian_battle = (enemy.cards[0].classfiy == (int)Def.CLASSIFY.B) ? true : false;

		battle_seq = new BattleSequence();
        this.is_pvp = is_pvp;

        variable_id = is_pvp ? 2 : 1;
	}

    public int GetHitCount()
    {
        return cur_hit;
    }

    public  void InitHit()
    {
        cur_hit = 0;
    }

    /// <summary>
    /// Each of pd_1 and pd_2 is read at element 0 and element 1 through Get&lt;int&gt;. A non-zero
    /// element 0 with element 1 equal to 0 raises part_destroy_level. A non-zero element 1 instead
    /// counts one destroy and gives the boss card the id at raid_boss_ids[count]. Example: pd_1
    /// {1,0} and pd_2 {1,5} raise the level from 1 to 2 and set the boss id to raid_boss_ids[1].
    /// raid_boss_ids therefore needs an entry at each index up to the number of destroys.
    /// </summary>
    public void Check_Part_Destroy(List<object> pd_1, List<object> pd_2)
    {
        List<object> pd_val = pd_1;
        int destroy_cnt = 0;

        // The loop runs exactly twice, first over pd_1 and then, after the swap at its end, over
        // pd_2.
        for (int i = 0; i < 2; ++i)
        {
            if (pd_val.Get<int>(0) != 0)
            {
                if (pd_val.Get<int>(1) == 0)
                    part_destroy_level++;
                else
                {
                    ++destroy_cnt;
                    p2_info.cards[0].id = raid_boss_ids[destroy_cnt];
                }
            }
            pd_val = pd_2;
        }
    }

    /// <summary>
    /// Maps a card to its slot on the field by adding its list index to the first slot of its
    /// group. This relies on each group's CardPos values being consecutive. Example: the third
    /// enemy in a normal battle gets E_1 + 2.
    /// </summary>
    public BattleSequence.CardPos GetCardPos(BattleCard bc)
    {
        bool is_mine = p1_info.cards.Contains(bc);
        List<BattleCard> cards;
        BattleSequence.CardPos start_pos;
        // Supporters are checked before the player list, because the second InitBattle also puts
        // them in p1_info.cards; indexing them in s_cards keeps them in their own M_ slots.
        if (s_cards.Contains(bc))
        {
            cards = s_cards;
            start_pos = BattleSequence.CardPos.M_1;
        }
        else if (is_mine)
        {
            cards = p1_info.cards;
            start_pos = BattleSequence.CardPos.P_1;
        }
        else
        {
            cards = p2_info.cards;
            start_pos = (is_boss_battle ? BattleSequence.CardPos.E_B_1 : BattleSequence.CardPos.E_1);
        }

        // A boss-class card gets B_3 whichever side it is on, and this overrides the index
        // computed above.
        if (IsBossBattle(bc))
            return BattleSequence.CardPos.B_3;

        return start_pos + cards.IndexOf(bc);
    }

    #region STEP
    /// <summary>
    /// Returns true when the player wins. The order matters: bonuses are applied before StartBattle
    /// so the creation records show boosted stats. Supporters are removed before ClearBattleEffect,
    /// so that only the party's own cards and the enemy cards are reverted. PvP stats are restored
    /// last.
    /// </summary>
    public bool StepAll()
    {
		// 파티 보너스
        App.fm.party_bonus_effect.EffectOn(p1_info, p2_info.cards, is_boss_raid_battle);

        // In PvP the enemy also gets its party bonuses, checked against the player's party list.
        if(is_pvp)
            App.fm.party_bonus_effect.EffectOn(p2_info, party, false);

        // 파티 보너스로 인한 카드 스텟 change
        party.ForEach(bc => { bc.ApplyPartyBonus(); });
        p2_info.cards.ForEach(bc => { bc.ApplyPartyBonus(); });
        // StartBattle has to follow the bonus application, because it records each card's current
        // stats when the cards are created.
        StartBattle();

        // The guild leader's guardian strikes once, before the first turn, and only in the guild
        // PvP guardian battle type.
        if (App.my.dungeon != null && App.my.dungeon.step_reward != null &&
            App.my.dungeon.step_reward.brt == Def.BATTLE_TYPE.GUILD_PVP_SUHO)
            GuardianAssist();
        
        // Each loop checks the enemy side first, so if both sides have no living card the player
        // is declared the winner. TokenProcess can also set winner when the turn limit is reached.
        while (winner == BATTLE_WINNER.NONE)
        {
            // 상대 체력이 0일때에는 winner 판정을 해준다
            if (p2_info.cards.Find(c => !c.isDeath) == null)    winner = BATTLE_WINNER.PLAYER;

            // 내가 체력이 0일때에도 winner 판정을 해준다
            else if(p1_info.cards.Find(c => !c.isDeath) == null)
            {
                winner = BATTLE_WINNER.ENEMY; 
               
            }
            else
            {
                // Each Step is a single draw for the side holding the token; TokenProcess then
                // decides who draws next.
                TokenProcess(Step()); // 전투  결과 .. 
            }
          

        }

        bool isWin = winner == BATTLE_WINNER.PLAYER;
        battle_seq.AddSound(isWin ? Def.SOUND.se_battle_victory : Def.SOUND.se_battle_defeat);
        battle_seq.AddBattleEnd();
        battle_seq.winner = winner;
        // Removing the supporters also removes them from party, which is the same list, and
        // restores the caller's original member list.
        s_cards.ForEach(s => p1_info.cards.Remove(s));


        ClearBattleEffect();
        if(is_pvp)
        {
            // Restores the pre-scaling stats saved in StartBattle; the snapshot lists are then
            // cleared so the next PvP battle pairs indexes with fresh entries.
            ResetCardRevision();
            new_bc_1.Clear();
            new_bc_2.Clear();
        }

        return isWin;
    }

    /// <summary>
    /// Collects the first enemy card's non-zero option ids as strings for the weakness cut scene.
    /// </summary>
    List<string> GetBossWeak()
    {
        List<string> bossWeak = new List<string>();
        foreach (int idx in p2_info.cards[0].all_options)
        {
            if (idx != 0)
                bossWeak.Add(idx.ToString());
        }

        return bossWeak;
    }

    /// <summary>
    /// A side with no undrawn card returns EMPTY. A drawn card that is already dead returns IS_DEAD
    /// without acting, and its place in the order is still used up.
    /// </summary>
    BattleLogic.STEP_RESULT Step()
    {
        bool is_player_token = token == Token.Player;

        // 턴 카드 꺼내기

        BattleCard token_card = GetAttackCard();
        if (token_card == null)
            return is_player_token ? BattleLogic.STEP_RESULT.P1_EMPTY : STEP_RESULT.P2_EMPTY;

        // 턴 카드가 사망했을때
        if (token_card.isDeath)
            return is_player_token ? BattleLogic.STEP_RESULT.P1_IS_DEAD : STEP_RESULT.P2_IS_DEAD;      

        BattleCardAction(is_player_token, token_card);
        
        return is_player_token ? STEP_RESULT.P1_ATTACKED : STEP_RESULT.P2_ATTACKED;
    }
    #endregion

    #region STEP_LOGIC
    /// <summary>
    /// An option that has been triggered but not yet applied. actor is the attacker for A options
    /// and the reacting defender for R options. actee_list holds the cards that receive the effect,
    /// and dead_reaction marks options with the DIED requirement, which are held back until deaths
    /// are known.
    /// </summary>
    public struct SavedOption
    {
        public int option_id;
        public BattleCard actor;
        public List<BattleCard> actee_list;
        public bool dead_reaction;
        public SavedOption(int option_id, BattleCard actor, List<BattleCard> actee_list, bool dead_reaction)
        {
            this.option_id = option_id;
            this.actor = actor;
            this.actee_list = actee_list;
            this.dead_reaction = dead_reaction;
        }
    }

    /// <summary>
    /// Enemy cards are created before player cards. In PvP each card's current and base AP, DP and
    /// HP are first multiplied by the STATE_VARIABLE factors. The following AddUpdateCardInfo then
    /// receives the snapshot taken before scaling, not the scaled card. The stage then moves
    /// through raid intro and part destroys, weakness and bonus cut scenes, and finally the battle
    /// start marker.
    /// </summary>
    void StartBattle()
	{
        if (is_pvp)
        {
            float ap = App.db.Get<float>(DATA_DB.DT.STATE_VARIABLE, DATA_DB.STATE_VARIABLE.ap, variable_id);
            float dp = App.db.Get<float>(DATA_DB.DT.STATE_VARIABLE, DATA_DB.STATE_VARIABLE.dp, variable_id);
            float hp = App.db.Get<float>(DATA_DB.DT.STATE_VARIABLE, DATA_DB.STATE_VARIABLE.hp, variable_id);

			foreach(var item in p2_info.cards)
            {
				Card c = item;
                Card new_card = new Card(c);
                BattleCard new_bc = new BattleCard(new_card);
                new_bc_2.Add(new_bc);
				// Upper-case fields are current values and lower-case fields are the base values
				// that ApplyDamage clamps against (HP up to hp, AP between 0.7 and 2 times ap), so
				// both are scaled together to keep that ratio.
				item.AP = item.AP.Multi(ap);
                item.DP = item.DP.Multi(dp);
                item.HP = item.HP.Multi(hp);
                item.ap = item.ap.Multi(ap);
                item.dp = item.dp.Multi(dp);
                item.hp = item.hp.Multi(hp);
            }
            
            // new_bc_2 was filled in the same order as p2_info.cards, so index i pairs each card
            // with its own snapshot.
            p2_info.cards.ForEach(bc => battle_seq.AddCreateCard(GetCardPos(bc), bc.id, bc.AP, bc.ap, bc.DP, bc.dp, bc.HP, bc.hp, bc.Skills, bc.rarity));
            for (int i = 0; i < p2_info.cards.Count; ++i)
            {
                battle_seq.AddUpdateCardInfo(GetCardPos(p2_info.cards[i]), new_bc_2[i]);
            }
   
        }
        else
        {
            p2_info.cards.ForEach(bc => battle_seq.AddCreateCard(GetCardPos(bc), bc.id, bc.AP, bc.ap, bc.DP, bc.dp, bc.HP, bc.hp, bc.Skills, bc.rarity));
            p2_info.cards.ForEach(bc => battle_seq.AddUpdateCardInfo(GetCardPos(bc), bc));
        }


        if (is_boss_raid_battle || is_guardian_battle)
        {
            battle_seq.AddBossRaidStartAni();
            battle_seq.AddSeperator();
            // Plays one destroy record for each level above 1, using ids after the boss id. With
            // part_destroy_level 3 and boss id 100 it records 101 and then 102.
            for (int i = 1; i < part_destroy_level; ++i)
            {
                battle_seq.AddBossRaidPartDestory(p2_info.cards[0].id + i);
                battle_seq.AddSeperator();
            }
            List<string> bossWeak = GetBossWeak();
            // The weakness cut scene is skipped in guardian battles and when the boss has no
            // non-zero options; it is recorded twice, once with true and once with false.
            if (!is_guardian_battle && bossWeak.Count != 0)
            {
                battle_seq.AddBossWeakCutScene(bossWeak, true);
                battle_seq.AddBossWeakCutScene(bossWeak, false);
            }
        }

        if(is_pvp)
        {
            float ap = App.db.Get<float>(DATA_DB.DT.STATE_VARIABLE, DATA_DB.STATE_VARIABLE.ap, variable_id);
            float dp = App.db.Get<float>(DATA_DB.DT.STATE_VARIABLE, DATA_DB.STATE_VARIABLE.dp, variable_id);
            float hp = App.db.Get<float>(DATA_DB.DT.STATE_VARIABLE, DATA_DB.STATE_VARIABLE.hp, variable_id);

			foreach (var item in p1_info.cards)
			{
				Card c = item;
                Card new_card = new Card(c);
                BattleCard new_bc = new BattleCard(new_card);
                new_bc_1.Add(new_bc);
				item.AP = item.AP.Multi(ap);
                item.DP = item.DP.Multi(dp);
                item.HP = item.HP.Multi(hp);
                item.ap = item.ap.Multi(ap);
                item.dp = item.dp.Multi(dp);
                item.hp = item.hp.Multi(hp);
            }

            p1_info.cards.ForEach(bc => battle_seq.AddCreateCard(GetCardPos(bc), bc.id, bc.AP, bc.ap, bc.DP, bc.dp, bc.HP, bc.hp, bc.Skills, bc.rarity));
            for(int i =0;i < p1_info.cards.Count; ++i)
            {
                battle_seq.AddUpdateCardInfo(GetCardPos(p1_info.cards[i]), new_bc_1[i]);
            }
           
        }
        else
        {
            p1_info.cards.ForEach(bc => battle_seq.AddCreateCard(GetCardPos(bc), bc.id, bc.AP, bc.ap, bc.DP, bc.dp, bc.HP, bc.hp, bc.Skills, bc.rarity));
            p1_info.cards.ForEach(bc => battle_seq.AddUpdateCardInfo(GetCardPos(bc), bc));
        }
        
        battle_seq.AddSeperator();

        // Bonus conditions are checked on new BattleCard instances built from the living party
        // members, with the guild bonus taken from App.gm rather than p1_info.guild_bonus. The
        // second argument tells whether party[0] is alive, so party must not be empty.
        List<BattleCard> liveParty = party.FindAll(c => !c.isDeath);
        List<Card> liveCards = liveParty.ConvertAll(c => (Card)c);
        BATTLE_USER_INFO user;
        user.cards = liveCards.ConvertAll(c => new BattleCard(c));
        user.title_id = p1_info.title_id;
        user.guild_bonus = App.gm.GetGuildBonus(true);
        user.guild_name = p1_info.guild_name;
        
        List<string> cuts = App.fm.party_bonus_cond.GetValidBattleBonus(user, !party[0].isDeath);
        if (cuts.Count != 0)
        {
            battle_seq.AddBonusCutScene(cuts, true, false, false, user.guild_name);
            battle_seq.AddBonusCutScene(cuts, false, false, false, user.guild_name);
        }
        // Only the player's own cut scene count is kept here, for the PARTY_BONUS_CNT skill
        // scaling; enemy PvP bonuses are not added to it.
        party_bonus_cnt = cuts.Count;

        // In PvP the enemy's bonuses are checked the same way, but with the guild bonus stored in
        // p2_info.
        if (is_pvp)
        {
            List<BattleCard> liveEnemyParty = p2_info.cards.FindAll(c => !c.isDeath);
            List<Card> liveEnemyCards = liveEnemyParty.ConvertAll(c => (Card)c);
            BATTLE_USER_INFO enemy;
            enemy.cards = liveEnemyCards.ConvertAll(c => new BattleCard(c));
            enemy.title_id = p2_info.title_id;
            enemy.guild_bonus = p2_info.guild_bonus;
            enemy.guild_name = p2_info.guild_name;
            List<string> f_cuts = App.fm.party_bonus_cond.GetValidBattleBonus(enemy, !p2_info.cards[0].isDeath);
            if (f_cuts.Count != 0)
            {
                battle_seq.AddBonusCutScene(f_cuts, true, true, false, enemy.guild_name);
                battle_seq.AddBonusCutScene(f_cuts, false, true, false, enemy.guild_name);
            }

        }
       

        battle_seq.AddSeperator();
        battle_seq.AddBattleStart();
        battle_seq.AddSeperator();
    }

    /// <summary>
    /// The guardian card is built fresh here and belongs to neither side's list. It attacks through
    /// the GUARDIAN_ASSIST path, which skips the step forward and back records, R options and
    /// attacker reaction damage.
    /// </summary>
    void GuardianAssist()
    {
        BattleCard guardian = new BattleCard(App.gm.m_GuildInfo.leader_guardian);

        List<BattleCard> enemies = p2_info.cards.FindAll(bc => !bc.isDeath);
        List<BattleCard> allies = p1_info.cards.FindAll(bc => !bc.isDeath);
        // With no living enemy there is nothing to strike, so the assist is skipped.
        if (enemies.Count <= 0)
            return;
        Attack(guardian, enemies, allies, STEP_TYPE.GUARDIAN_ASSIST);
    }

    /// <summary>
    /// Both lists are narrowed to living cards before the attack, so targeting, slot-free checks
    /// and damage passes see only cards that are still alive.
    /// </summary>
    void BattleCardAction(bool is_p1_token, BattleCard srcc)
    {
        // 대상 카드 뭉치 찾기
        List<BattleCard> target_list = is_p1_token ? p2_info.cards : p1_info.cards;
        List<BattleCard> partner_list = is_p1_token ? p1_info.cards : p2_info.cards;

        //카드 뭉치에서 활성화 상태를 분류.
        target_list = target_list.FindAll(bc => !bc.isDeath);
        partner_list = partner_list.FindAll(bc => !bc.isDeath);

        //공격 수행.
        Attack(srcc, target_list, partner_list);

        // Hits are counted only for player attacks, and only in raid and guardian battles.
        if (is_p1_token)
        {
            if (is_boss_raid_battle || is_guardian_battle)
            {
                battle_seq.AddHit();
                cur_hit++;
            }
        }

        // 보스 또는 두번 공격 카드는 한번 더 공격
        if (IsBossBattle(srcc) || srcc.isAttckTwice)
        {
            // The second attack happens only if the attacker survived reactions to the first, and
            // the target list is filtered again so that cards killed by the first attack are
            // skipped. isAttckTwice is used up here; boss-class cards attack twice every turn
            // regardless.
            if (!srcc.isDeath)
            {
                BattleCard boss = srcc;
                target_list = target_list.FindAll(bc => !bc.isDeath);
                if (target_list.Count > 0)
                    Attack(boss, target_list, partner_list);
 
                srcc.isAttckTwice = false;
                
            }
           
        }
    }

    // MARK: Attack -----------------------------------------------------------
    void Attack(BattleCard srcc, List<BattleCard> dst_cards, List<BattleCard> party_cards, STEP_TYPE step_type = STEP_TYPE.NORMAL)
    {
        
        // 공격 모션
        if (step_type != STEP_TYPE.GUARDIAN_ASSIST)
        {
            // Step forward and back and the Invoke marker are skipped for guardian assists, whose
            // actor is in neither side's list.
            battle_seq.AddStepForward(GetCardPos(srcc));
            battle_seq.AddSeperator();
        }

        // Choosing targets also sets srcc.action_type and action_id, which every later step in
        // this method reads.
        List<BattleCard> target_cards = GetTargetBattleCards(srcc, dst_cards, party_cards, step_type);

        // A options are triggered and shown before the hit, but applied only after
        // AttackApplyProcess, so options that scale hp_damage see the hit's damage.
        List<SavedOption> a_opts = AOptionEffectProcess(srcc, target_cards, party_cards, dst_cards);

        if (step_type != STEP_TYPE.GUARDIAN_ASSIST)
        {
            battle_seq.AddEffect(GetCardPos(srcc), BattleSequence.Effect.Invoke);
            battle_seq.AddSeperator();
        }


        List<SavedOption> dsts_opts = new List<SavedOption>();

        if (step_type != STEP_TYPE.GUARDIAN_ASSIST)
        {
            dsts_opts = ROptionEffectProcess(srcc, target_cards, party_cards, dst_cards);
        }


        // The order matters here. The hit writes hp_damage first. A options then build on it, for
        // example DMG_PER multiplying it. R options whose actor was given ignore_roption by an A
        // option are then dropped, and the remaining R options are applied, leaving death
        // reactions for later.
        AttackApplyProcess(srcc, target_cards, party_cards, dst_cards);
        AOptionApplyProcess(a_opts);
        IgnoreROptionDelete(dsts_opts);
        ROptionApplyProcess(dsts_opts);


        // Visual records come only after all pending values are set, so the damage numbers include
        // every option.
        AttackerDamageEffectProcess(srcc, party_cards, target_cards, dst_cards);

        ROptionInvokeEffectProcess(dsts_opts);

        // Records the attacker's own pending changes caused by reactions against it.
        SrccDamageEffectProcess(srcc);

        // 공격 이벤트 이후 버프 상태 검사
        srcc.UpdateBuffState();

        // 이펙트/애니 끝, 데미지 반영.
        party_cards.ForEach(p_bc => ApplyDamage(p_bc, false));
        // The first commit of pending values; deaths resulting from it are recorded just below.
        dst_cards.ForEach(e_bc => ApplyDamage(e_bc, true));

        // Pending values are cleared so the death-reaction pass below starts from zero. ignore_dp
        // and dmg_reduce_per are kept until ResetBattleFactor.
        party_cards.ForEach(p_bc => ResetDamageFactor(p_bc));
        dst_cards.ForEach(dstc => ResetDamageFactor(dstc));


        // Both lists keep only the cards still alive after the first damage pass. The second death
        // announcement further down covers only cards from them that die in that second pass.
        List<BattleCard> dead_enemys = dst_cards.FindAll(cd => !cd.isDeath);
        List<BattleCard> dead_parts = party_cards.FindAll(cd => !cd.isDeath);

        foreach (BattleCard dpc in party_cards)
        {
            if (dpc.isDeath)
            {
                battle_seq.Death(GetCardPos(dpc));
                battle_seq.AddSeperator();
            }
        }

        foreach (BattleCard ddc in dst_cards)
        {
            if (ddc.isDeath)
            {
                battle_seq.Death(GetCardPos(ddc));
                battle_seq.AddSeperator();
            }
        }

        // Death reactions are applied only now, because they need to know who died in the first
        // pass. Their results go through a second visual and damage pass.
        DiedOptionApplyProcess(dsts_opts);
        AfterROptionDamageEffectProcess(dsts_opts);
        AfterDeadDamageEffectProcess(srcc, dead_parts, target_cards, dead_enemys);

        // Death reactions can target the attacker, so its reaction damage is shown again before
        // the second commit.
        SrccDamageEffectProcess(srcc);

        party_cards.ForEach(p_bc => ApplyDamage(p_bc, false));
        dst_cards.ForEach(e_bc => ApplyDamage(e_bc, true));

        party_cards.ForEach(p_bc => ResetDamageFactor(p_bc));
        dst_cards.ForEach(dstc => ResetDamageFactor(dstc));

        foreach (var card in dead_enemys)
        {
            if (card.isDeath)
            {
                battle_seq.Death(GetCardPos(card));
                battle_seq.AddSeperator();
            }
        }
        foreach (var card in dead_parts)
        {
            if (card.isDeath)
            {
                battle_seq.Death(GetCardPos(card));
                battle_seq.AddSeperator();
            }
        }



        // Clears action type, pending values, DP ignore and reaction flags on every card involved,
        // including the targets, before the next attack.
        party_cards.ForEach(p_bc => ResetBattleFactor(p_bc));
        dst_cards.ForEach(e_bc => ResetBattleFactor(e_bc));

        foreach (var target in target_cards) ResetBattleFactor(target);

        // 공격 종료.
        if (step_type != STEP_TYPE.GUARDIAN_ASSIST)
        {
            // If reactions killed the attacker, its death is recorded after it steps back.
            battle_seq.AddStepBackward(GetCardPos(srcc));
            if (srcc.isDeath)
                battle_seq.Death(GetCardPos(srcc));
            battle_seq.AddSeperator();
        }
    }
    #endregion

    #region TOKEN_LOGIC
    /// <summary>
    /// IS_DEAD keeps the token so that the same side draws its next card, unless that side's order
    /// is used up. Other results pass the token from player to enemy. On the enemy's result, if
    /// both orders are used up, a new round starts. Example, three player cards against two
    /// enemies: P0, E0, P1, E1, P2, then the enemy draw is EMPTY, both orders are used up, so the
    /// orders reset and _turn goes up by one.
    /// </summary>
    void TokenProcess(STEP_RESULT step_result)
    {
        switch (step_result)
        {
            case STEP_RESULT.P1_IS_DEAD:
                if (p1_current_order >= p1_info.cards.Count)
                    token = Token.Enemy;
                break;
            case STEP_RESULT.P2_IS_DEAD:
                if (p2_current_order >= p2_info.cards.Count)
                    token = Token.Player;
                break;
            default:
                if (token == Token.Player)
                    token = Token.Enemy;
                else
                {
                    if(p2_current_order >= p2_info.cards.Count && p1_current_order >= p1_info.cards.Count)
                    {
                        p1_current_order = p2_current_order = 0;
                        ++_turn;

                        // The berserker switch happens once per battle. The first enemy's current
                        // and base AP are both set to boss_berserker_ap. Raid and guardian battles
                        // use their own turn thresholds; otherwise a class R first enemy uses the
                        // core threshold.
                        if ((is_boss_raid_battle && !is_boss_berserker && _turn >= Def.BOSS_BERSERKER_TURN)
                         || (is_guardian_battle && !is_boss_berserker && _turn >= Def.GUARDIAN_BERSERKER_TURN))
                        {
                            is_boss_berserker = true;
                            p2_info.cards[0].AP = Convert.ToInt32(p2_info.cards[0].boss_berserker_ap);
                            p2_info.cards[0].ap = Convert.ToInt32(p2_info.cards[0].boss_berserker_ap);
                            battle_seq.AddBossRaidBerserker();
                        }
                        else if(p2_info.cards[0] != null && IsCoreBattle(p2_info.cards[0])
                            && !is_boss_berserker && _turn >= Def.CORE_BERSERKER_TURN)
                        {
                            is_boss_berserker = true;
                            p2_info.cards[0].AP = Convert.ToInt32(p2_info.cards[0].boss_berserker_ap);
                            p2_info.cards[0].ap = Convert.ToInt32(p2_info.cards[0].boss_berserker_ap);
                            battle_seq.AddBossRaidBerserker();
                        }

                        // At the turn limit PvP is given to the player and any other battle to the
                        // enemy.
                        if(_turn >= Def.BATTLE_TURN_LIMIT)
                        {
                            winner = is_pvp ? BATTLE_WINNER.PLAYER : BATTLE_WINNER.ENEMY;
                        }

                        // Each new round adds a relocation record before the player acts again.
                        battle_seq.AddReLocation();
                        battle_seq.AddSeperator();
                    }
                    token = Token.Player;
                }
                break;
        }

    }

    /// <summary>
    /// Post-increment moves the order past the returned card, whether it is alive or dead.
    /// </summary>
    BattleCard GetAttackCard()
    {
        if (token == Token.Player)
        {
            if (p1_current_order >= p1_info.cards.Count)
                return null;
            return p1_info.cards[p1_current_order++];
        }
        else
        {
            if (p2_current_order >= p2_info.cards.Count)
                return null;
            return p2_info.cards[p2_current_order++];
        }
    }
    #endregion

    #region OPTION_PROCESS

    /// <summary>
    /// Boss special attacks hit every living opponent. Guardian assists use the skill in Skills[0].
    /// Skill actions index Skills with the enum's integer value, so SKILL_1 to SKILL_3 must map to
    /// the same slots GetActionType reads. Normal and critical attacks hit one random living
    /// opponent, so dst_cards must not be empty on that path.
    /// </summary>
    List<BattleCard> GetTargetBattleCards(BattleCard srcc, List<BattleCard> dst_cards, List<BattleCard> party_cards, STEP_TYPE step_type = STEP_TYPE.NORMAL)
    {
        List<BattleCard> target_cards = new List<BattleCard>();

        Def.ACTION_TYPE at = (step_type != STEP_TYPE.GUARDIAN_ASSIST) ? GetActionType(srcc) : Def.ACTION_TYPE.GUARDIAN_ASSIST;

        srcc.action_type = at;
        // 보스 특수공격
        if( at == Def.ACTION_TYPE.BOSS_SPECIAL_ATTACK)
            target_cards = dst_cards;
        else if(at == Def.ACTION_TYPE.GUARDIAN_ASSIST)
        {
            int skill_id = srcc.Skills[0];
            srcc.action_id = skill_id;
            Def._TARGET target = App.db.Get<Def._TARGET>(DATA_DB.DT.CARD_SKILL, DATA_DB.CARD_SKILL.target, skill_id);
            target_cards = Find_Skill_Target(target, srcc, null, party_cards, dst_cards);
        }
        // 기술 혹은 스페셜 기술
        else if (at == Def.ACTION_TYPE.SKILL_1 || at == Def.ACTION_TYPE.SKILL_2 || at == Def.ACTION_TYPE.SKILL_3)
        {
            // 기술 정보 적재
            int skill_id = srcc.Skills[(int)at];
            srcc.action_id = skill_id;
            Def._TARGET ostarget = App.db.Get<Def._TARGET>(DATA_DB.DT.CARD_SKILL, DATA_DB.CARD_SKILL.target, skill_id);
            target_cards = Find_Skill_Target(ostarget, srcc, null, party_cards, dst_cards);
        }
        else
        {
            int target_idx = App.rand.Range(0, dst_cards.Count);
            target_cards.Add(dst_cards[target_idx]);
        }
        return target_cards;

    }

    /// <summary>
    /// Records the attack's presentation: a skill cut scene and skill effect placed by the table's
    /// effect_pos, or an attack sound and hit effect per target. Then, for every ally except the
    /// attacker and every enemy with pending changes, it records a buff effect if any change is
    /// positive, otherwise a damage shake, followed by the numbers.
    /// </summary>
    void AttackerDamageEffectProcess(BattleCard srcc, List<BattleCard> party, List<BattleCard> dstcs, List<BattleCard> enemy_list)
    {
        Def.ACTION_TYPE at = srcc.action_type;

        bool is_skill = at == Def.ACTION_TYPE.SKILL_1 || at == Def.ACTION_TYPE.SKILL_2 || at == Def.ACTION_TYPE.SKILL_3 || Def.ACTION_TYPE.GUARDIAN_ASSIST == at;

        //스킬 발현
        if (is_skill)
        {
            int skill_id = srcc.action_id;

            // 기술 컷신
            battle_seq.AddSkillCutScene(GetCardPos(srcc), srcc.id, skill_id);
            battle_seq.AddSeperator();

            // 기술 이펙트
            Def._EFFECT_POS effect_pos = (Def._EFFECT_POS)App.db.Get<int>(DATA_DB.DT.CARD_SKILL, DATA_DB.CARD_SKILL.effect_pos, skill_id);
            switch (effect_pos)
            {
                case Def._EFFECT_POS.NONE:
                    break;
                case Def._EFFECT_POS.SINGLE:
                    dstcs.ForEach(dstc => battle_seq.AddSkill(GetCardPos(dstc), srcc.action_id));
                    break;
                case Def._EFFECT_POS.GROUP:
                    // The zone side is taken from the first target's side, so a GROUP skill needs
                    // at least one target.
                    BattleSequence.ZonePos zpos = p1_info.cards.Contains(dstcs[0]) ? BattleSequence.ZonePos.PlayerZone : BattleSequence.ZonePos.EnemyZone;
                    battle_seq.AddSkillZone(zpos, skill_id);
                    break;
                case Def._EFFECT_POS.WHOLE:
                    battle_seq.AddSkillZone(BattleSequence.ZonePos.WholeZone, skill_id);
                    break;
            }
            battle_seq.AddSeperator();
        }
        // 일반공격과 특수공격 이펙트
        else
        {
            SoundEffectProcess(at);

            foreach (BattleCard dstc in dstcs)
            {
                BattleSequence.Effect eff = srcc.action_type == Def.ACTION_TYPE.CRITICAL_ATTACK ? BattleSequence.Effect.Cri_Attacked : BattleSequence.Effect.Attacked;
                battle_seq.AddEffect(GetCardPos(dstc), eff);
            }
        }

        for (int i = 0; i < party.Count; ++i)
        {
            BattleCard bc = party[i];
            if (srcc != bc)
            {
                // A card with one positive and one negative pending change still gets the buff
                // sound and effect, because one positive value is enough.
                if (bc.ap_damage != 0 || bc.dp_damage != 0 || bc.hp_damage != 0)
                {
                    BattleSequence.Effect do_eff;
                    if (bc.ap_damage > 0 || bc.dp_damage > 0 || bc.hp_damage > 0)
                    {
                        battle_seq.AddSound(Def.SOUND.se_burf);
                        do_eff = BattleSequence.Effect.burf;
                    }
                    else
                    {
                        battle_seq.AddSound(Def.SOUND.se_normal_damage);
                        do_eff = BattleSequence.Effect.Shake_by_attack;
                    }

                    battle_seq.AddEffect(GetCardPos(bc), do_eff);
                    DamageEffectProcess(bc, false);
                }
            }
        }

        for (int i = 0; i < enemy_list.Count; ++i)
        {
            BattleCard bc = enemy_list[i];
            if (bc.ap_damage != 0 || bc.dp_damage != 0 || bc.hp_damage != 0)
            {
                BattleSequence.Effect do_eff;
                if (bc.ap_damage > 0 || bc.dp_damage > 0 || bc.hp_damage > 0)
                {
                    battle_seq.AddSound(Def.SOUND.se_burf);
                    do_eff = BattleSequence.Effect.burf;
                }
                else
                {
                    battle_seq.AddSound(Def.SOUND.se_normal_damage);
                    do_eff = BattleSequence.Effect.Shake_by_attack;
                }

                battle_seq.AddEffect(GetCardPos(bc), do_eff);
                DamageEffectProcess(bc, false);
            }
        }

        battle_seq.AddSeperator();
    }

    /// <summary>
    /// Called with the card lists saved after the first damage pass, so only cards that were alive
    /// then can show death-reaction changes here.
    /// </summary>
    void AfterDeadDamageEffectProcess(BattleCard srcc, List<BattleCard> party, List<BattleCard> dstcs, List<BattleCard> enemy_list)
    {
        // MARK: PROCESS PART OF DEAD DAMAGE PROCESS
        // AFTER OPTION DAMAGE PROCESSING ON TARGET
        for (int i = 0; i < party.Count; ++i)
        {
            BattleCard bc = party[i];
            if (srcc != bc)
            {
                if (bc.ap_damage != 0 || bc.dp_damage != 0 || bc.hp_damage != 0)
                {
                    BattleSequence.Effect do_eff;
                    if (bc.ap_damage > 0 || bc.dp_damage > 0 || bc.hp_damage > 0)
                    {
                        battle_seq.AddSound(Def.SOUND.se_burf);
                        do_eff = BattleSequence.Effect.burf;
                    }
                    else
                    {
                        battle_seq.AddSound(Def.SOUND.se_normal_damage);
                        do_eff = BattleSequence.Effect.Shake_by_attack;
                    }

                    battle_seq.AddEffect(GetCardPos(bc), do_eff);
                    DamageEffectProcess(bc, false);
                }
            }
        }

        for (int i = 0; i < enemy_list.Count; ++i)
        {
            BattleCard bc = enemy_list[i];
            if (bc.ap_damage != 0 || bc.dp_damage != 0 || bc.hp_damage != 0)
            {
                BattleSequence.Effect do_eff;
                if (bc.ap_damage > 0 || bc.dp_damage > 0 || bc.hp_damage > 0)
                {
                    battle_seq.AddSound(Def.SOUND.se_burf);
                    do_eff = BattleSequence.Effect.burf;
                }
                else
                {
                    battle_seq.AddSound(Def.SOUND.se_normal_damage);
                    do_eff = BattleSequence.Effect.Shake_by_attack;
                }

                battle_seq.AddEffect(GetCardPos(bc), do_eff);
                DamageEffectProcess(bc, false);
            }
        }

        battle_seq.AddSeperator();
    }

    /// <summary>
    /// After DiedOptionApplyProcess the list holds only the death reactions that were applied. For
    /// entries whose effect_type equals 7 and whose actor is still marked dead, because its healing
    /// has not been committed yet, Invoke and Revive records are added before the numbers.
    /// </summary>
    void AfterROptionDamageEffectProcess(List<SavedOption> saved_roption_lst)
    {
        foreach (SavedOption roption in saved_roption_lst)
        {
            BattleCard bc = roption.actor;
            int val = App.db.Get<int>(DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.effect_type, roption.option_id);
            // die revival action
            if (val == 7 && bc.isDeath)
            {
                battle_seq.AddEffect(GetCardPos(bc), BattleSequence.Effect.Invoke);
                battle_seq.AddSeperator();
                battle_seq.AddEffect(GetCardPos(bc), BattleSequence.Effect.Revive);
                battle_seq.AddSeperator();
                DamageEffectProcess(bc, false);
            }
        }
    }

    /// <summary>
    /// Only normal, critical and boss special attacks have a sound; any other action adds no sound
    /// record.
    /// </summary>
    void SoundEffectProcess(Def.ACTION_TYPE at)
    {
        Def.SOUND snd = GetSound(at);
        if (snd == Def.SOUND.se_none)
            return;

        battle_seq.AddSound(snd);
    }

    Def.SOUND GetSound(Def.ACTION_TYPE at)
    {
        switch (at)
        {
            case Def.ACTION_TYPE.NORMAL_ATTACK: return Def.SOUND.se_normal_damage;
            case Def.ACTION_TYPE.CRITICAL_ATTACK: return Def.SOUND.se_cri_damage;
            case Def.ACTION_TYPE.BOSS_SPECIAL_ATTACK: return Def.SOUND.se_mass_normal_damage;
            default: return Def.SOUND.se_none;
        }
    }

    /// <summary>
    /// Skills subtract damage per target and then apply their benefits once. The other actions
    /// assign a negative hp_damage rather than adding to it; in Attack no earlier step has written
    /// hp_damage at this point.
    /// </summary>
    void AttackApplyProcess(BattleCard srcc, List<BattleCard> dstcs, List<BattleCard> party_list, List<BattleCard> enemy_list)
    {
        switch (srcc.action_type)
        {
            case Def.ACTION_TYPE.SKILL_1:
            case Def.ACTION_TYPE.SKILL_2:
            case Def.ACTION_TYPE.SKILL_3:
            case Def.ACTION_TYPE.GUARDIAN_ASSIST:
                dstcs.ForEach(dstc => SkillProcess(srcc.action_id, srcc, dstc, party_list, enemy_list));
                SkillBenefitProcess(srcc.action_id, srcc, dstcs, party_list, enemy_list);
                break;
            case Def.ACTION_TYPE.NORMAL_ATTACK:
                dstcs.ForEach(dstc => dstc.hp_damage = -GetNormalAttackDamage(srcc, dstc));
                break;
            case Def.ACTION_TYPE.BOSS_SPECIAL_ATTACK:
                dstcs.ForEach(dstc => dstc.hp_damage = -GetTotalAttackDamage(srcc, dstc));
                break;
            case Def.ACTION_TYPE.CRITICAL_ATTACK:
                dstcs.ForEach(dstc => dstc.hp_damage = -GetCriticalAttackDamage(srcc, dstc));
                break;
        }
    }

    /// <summary>
    /// The numbers shown come from the Get*Damage helpers, so they match what ApplyDamage will
    /// commit, including the defense reduction for HP.
    /// </summary>
    void DamageEffectProcess(BattleCard bc, bool is_reaction)
    {
        BattleSequence.CardPos pos = GetCardPos(bc);

        if (bc.ap_damage != 0)
            battle_seq.AddAPDamage(pos, GetApDamage(bc), is_reaction);
        if (bc.dp_damage != 0)
            battle_seq.AddDPDamage(pos, GetDpDamage(bc), is_reaction);
        if (bc.hp_damage != 0)
        {
            battle_seq.AddHPDamage(pos, GetHpDamage(bc), is_reaction);
        }
    }

    /// <summary>
    /// Guardian assists and attackers with no pending change record nothing. A positive change
    /// shows as a buff; otherwise a hit and a reaction shake are shown.
    /// </summary>
    void SrccDamageEffectProcess(BattleCard srcc)
    {
        if (srcc.action_type == Def.ACTION_TYPE.GUARDIAN_ASSIST || (srcc.ap_damage == 0 && srcc.dp_damage == 0 && srcc.hp_damage == 0))
        {
            return;
        }
        // 발동 이벤트에 의한 특수발동으로 능력치가 증가하는 경우
        if (srcc.ap_damage > 0 || srcc.dp_damage > 0 || srcc.hp_damage > 0)
        {
            battle_seq.AddSound(Def.SOUND.se_burf);
            battle_seq.AddEffect(GetCardPos(srcc), BattleSequence.Effect.burf);
        }
        else
        {
            battle_seq.AddSound(Def.SOUND.se_normal_damage);
            BattleSequence.Effect eff = srcc.action_type == Def.ACTION_TYPE.CRITICAL_ATTACK ? BattleSequence.Effect.Cri_Attacked : BattleSequence.Effect.Attacked;
            battle_seq.AddEffect(GetCardPos(srcc), eff);
            battle_seq.AddEffect(GetCardPos(srcc), BattleSequence.Effect.Shake_by_reaction);
        }


        DamageEffectProcess(srcc, true);
        battle_seq.AddSeperator();
    }

    //DEFENDER Option 처리 여부 플래그 
    bool Check_DP_Ignore_Exception(int skill_id, BattleCard c)
    {
        bool ignore_flag = false;
        // DP_ZERO is the only exception handled. It is true when the target's current DP is 0 or
        // less, read before any DP ignore is subtracted.
        Def.SKILL_EXCEPTION exception = (Def.SKILL_EXCEPTION)App.db.Get<int>(DATA_DB.DT.CARD_SKILL, DATA_DB.CARD_SKILL.exception, skill_id);

        switch (exception)
        {
            case Def.SKILL_EXCEPTION.DP_ZERO:
                {
                    if (c.DP <= 0)
                        ignore_flag = true;
                }
                break;
        }
        return ignore_flag;
    }

    void SkillProcess(int skill_id, BattleCard srcc, BattleCard dst, List<BattleCard> party_list, List<BattleCard> enemy_list)
    {
        // 무시 능력치 해결 
        Def.SKILL_IGNORE_DP ignore_type = (Def.SKILL_IGNORE_DP)App.db.Get<int>(DATA_DB.DT.CARD_SKILL, DATA_DB.CARD_SKILL.ignore_dp, skill_id);
        // The damage is built up in steps: DP ignore on the target, sum of base stats, bonus
        // ratio, overrides, increase factor, relation, revisions. The result is subtracted as raw
        // damage; defense applies later in GetHpDamage. Example: base [AP] with AP 1000 and
        // damage_amount [1.5] gives 1500; an advantaged relation makes it 1650; with
        // skill_revision 1 hp_damage drops by 1650.
        float ignore_amount = 0;
        if (ignore_type != Def.SKILL_IGNORE_DP.NONE)
        {
            ignore_amount = App.db.Get<float>(DATA_DB.DT.CARD_SKILL, DATA_DB.CARD_SKILL.ignore_amount, skill_id);

            // ignore_dp adds up over every skill hit in the same attack and is cleared only by
            // ResetBattleFactor.
            Apply_Ignore_DP(dst, ignore_type, ignore_amount);
        }

        // 고정 능력치 계산 
        List<Def.SKILL_DAMAGE_BASE> base_cls = App.db.Get<List<object>>(DATA_DB.DT.CARD_SKILL, DATA_DB.CARD_SKILL.damage_base, skill_id).ConvertAll(o => (Def.SKILL_DAMAGE_BASE)(int)o);

        // base_cls must hold at least one entry, because its first element decides below whether
        // the bonus is added or multiplied.
        float dmg = 0.0f;

        base_cls.ForEach(d => dmg += ConvertDmgBaseToStatus(d, srcc));

        // 고정 능력치 증감비율 계산 

        List<float> dmg_cls = App.db.Get<List<object>>(DATA_DB.DT.CARD_SKILL, DATA_DB.CARD_SKILL.damage_amount, skill_id).ConvertAll(o => System.Convert.ToSingle(o));

        float bonus = 1;

        // Two amounts give a random ratio between them, one amount a fixed ratio, and anything
        // else a ratio of 1.
        if (dmg_cls.Count == 2)
        {
            bonus = App.rand.Range(dmg_cls[0], dmg_cls[1]);
        }
        else if (dmg_cls.Count == 1)
        {
            bonus = dmg_cls[0];
        }
        else
        {
            bonus = 1;
        }

        // 오브젝트 특수발동 조건을 체크
        Def.SKILL_REQ_SPECIALIZE specialize_type = (Def.SKILL_REQ_SPECIALIZE)App.db.Get<int>(DATA_DB.DT.CARD_SKILL, DATA_DB.CARD_SKILL.req_specialize, skill_id);
        // A specialize condition takes precedence: when the skill has one, the DP exception is
        // never checked. Either override replaces the bonus only when its condition holds.
        if (specialize_type != Def.SKILL_REQ_SPECIALIZE.NONE)
        {
            float special_damage_amount = App.db.Get<float>(DATA_DB.DT.CARD_SKILL, DATA_DB.CARD_SKILL.special_damage, skill_id);
            if (Check_Req_Specilize(srcc, dst, specialize_type))
            {
                bonus = special_damage_amount;
            }
        }
        else if (ignore_type != Def.SKILL_IGNORE_DP.NONE)
        {
            if (Check_DP_Ignore_Exception(skill_id, dst))
            {
                float exception_damage_amount = App.db.Get<float>(DATA_DB.DT.CARD_SKILL, DATA_DB.CARD_SKILL.exception_dmg_per, skill_id);
                bonus = exception_damage_amount;
            }
        }

        // 고정 능력치 증감비율 반영 
        if (base_cls[0] == Def.SKILL_DAMAGE_BASE.STATIC)
        {
            // STATIC contributes 0 in ConvertDmgBaseToStatus, so the bonus acts as a flat amount.
            // Example: STATIC with amount 300 gives dmg 300, while an AP base of 1000 with amount
            // 1.5 gives 1500.
            dmg += bonus;
        }
        else
        {
            dmg *= bonus;
        }

        // 옵션에 의한 증감비율 처리 
        Def.SKILL_DMG_INCREASE_TYPE dmg_increase_type = (Def.SKILL_DMG_INCREASE_TYPE)App.db.Get<int>(DATA_DB.DT.CARD_SKILL, DATA_DB.CARD_SKILL.dmg_increase_type, skill_id);

        float norm_factor = 1f;
        if (dmg_increase_type != Def.SKILL_DMG_INCREASE_TYPE.NONE)
        {
            // Check_Dmg_Increase returns an extra fraction added to 1. A return of 0.2 multiplies
            // the damage by 1.2.
            norm_factor += Check_Dmg_Increase(srcc, dst, dmg_increase_type, skill_id);
        }

        dmg *= norm_factor;

        //  속성 상성 계산 
        float rel_factor = ( GetCheckRelation(srcc, dst) ) ? 1.1f : 1f;
        dmg *= rel_factor;
        
        // Only bases whose integer value lies from 3 to 7 inclusive get the static skill revision.
        if(Check_Static_Skill_Revision(base_cls[0]))
        {
            float revision = App.db.Get<float>(DATA_DB.DT.STATE_VARIABLE, DATA_DB.STATE_VARIABLE.static_skill_revision, variable_id);
            dmg *= revision;
        }
        
       
        // 모든 스킬
        float s_revision = App.db.Get<float>(DATA_DB.DT.STATE_VARIABLE, DATA_DB.STATE_VARIABLE.skill_revision, variable_id);
        dmg *= s_revision;
        
        if (srcc.action_type == Def.ACTION_TYPE.GUARDIAN_ASSIST)
            dmg *= Def.GUARDIAN_ASSIST_DAMAGE;

        // The cast to int truncates toward zero before the damage is added to the pending value.
        dst.hp_damage -= (int)dmg;

    }

    /// <summary>
    /// Which list counts as "mine" follows the token, not srcc itself. The value is turned into
    /// whole units and scaled: MY_AP 2350, unit 1000 and amount 0.1 give (int)2.35 = 2, so 0.2.
    /// MY_HP and TARGET_HP read hp, the cap that ApplyDamage holds HP to.
    /// </summary>
    float Check_Dmg_Increase(BattleCard srcc, BattleCard dst,  Def.SKILL_DMG_INCREASE_TYPE type, int skill_id)
    {
        float unit = App.db.Get<float>(DATA_DB.DT.CARD_SKILL, DATA_DB.CARD_SKILL.dmg_increase_per, skill_id);
        float amount = App.db.Get<float>(DATA_DB.DT.CARD_SKILL, DATA_DB.CARD_SKILL.dmg_increase_amount , skill_id);

        bool istoken = token == Token.Player;

        List<BattleCard> my_cards = istoken ? p1_info.cards : p2_info.cards;
        List<BattleCard> enemy_cards = istoken ? p2_info.cards : p1_info.cards;

        float result = 0;

        switch (type)
        {
            case Def.SKILL_DMG_INCREASE_TYPE.MY_AP:
                result = srcc.AP;
                break;
            case Def.SKILL_DMG_INCREASE_TYPE.MY_DP:
                result = srcc.DP;
                break;
            case Def.SKILL_DMG_INCREASE_TYPE.MY_HP:
                result = srcc.hp;
                break;
            case Def.SKILL_DMG_INCREASE_TYPE.TARGET_AP:
                result = dst.AP;
                break;
            case Def.SKILL_DMG_INCREASE_TYPE.TARGET_DP:
                result = dst.DP;
                break;
            case Def.SKILL_DMG_INCREASE_TYPE.TARGET_HP:
                result = dst.hp;
                break;
            case Def.SKILL_DMG_INCREASE_TYPE.PARTY_ATTRIBUT_OUTER:
                result = KindCount(Def.KIND.outer, my_cards);
                break;
            case Def.SKILL_DMG_INCREASE_TYPE.PARTY_ATTRIBUT_HEAVEN:
                result = KindCount(Def.KIND.heaven, my_cards);
                break;
            case Def.SKILL_DMG_INCREASE_TYPE.PARTY_ATTRIBUT_DEVILDOM:
                result = KindCount(Def.KIND.devildom, my_cards);
                break;
            case Def.SKILL_DMG_INCREASE_TYPE.ENEMY_ATTRIBUT_OUTER:
                result = KindCount(Def.KIND.outer, enemy_cards);
                break;
            case Def.SKILL_DMG_INCREASE_TYPE.ENEMY_ATTRIBUT_HEAVEN:
                result = KindCount(Def.KIND.heaven, enemy_cards);
                break;
            case Def.SKILL_DMG_INCREASE_TYPE.ENEMY_ATTRIBUT_DEVILDOM:
                result = KindCount(Def.KIND.devildom, enemy_cards);
                break;
            case Def.SKILL_DMG_INCREASE_TYPE.PARTY_7GRADE_CNT:
                result = RankCount(7,my_cards);
                break;
            case Def.SKILL_DMG_INCREASE_TYPE.ENEMY_7GRADE_CNT:
                result = RankCount(7, enemy_cards);
                break;
            case Def.SKILL_DMG_INCREASE_TYPE.PARTY_BONUS_CNT:
                result = party_bonus_cnt;
                break;
            case Def.SKILL_DMG_INCREASE_TYPE.INVENTORY_EMPTY_CNT:
                result = App.my.GetInventoryCount(true);
                break;
            case Def.SKILL_DMG_INCREASE_TYPE.INVENTORY_CARD_CNT:
                result = App.my.GetInventoryCount(false);
                break;
                
        }

        return Cal_Increase_amount(result, unit, amount);

    }

    float Cal_Increase_amount(float _base, float unit, float amount)
    {
        // The cast truncates, so partial units count for nothing: 999 with unit 1000 gives 0.
        int ret = (int)(_base / unit); 

        return ret * amount;
    }

    /// <summary>
    /// Counts over the whole list, dead cards included.
    /// </summary>
    int KindCount(Def.KIND kind, List<BattleCard> card_list)
    {
        List<BattleCard> list = card_list.FindAll(card => card.kind == kind);
        return list.Count;
    }

    int RankCount(int rank, List<BattleCard> card_list)
    {
        List<BattleCard> list = card_list.FindAll(card => card.rank == rank);
        return list.Count;
    }






    bool Check_Static_Skill_Revision(Def.SKILL_DAMAGE_BASE dmg_base)
    {
        int begin_index = 3;
        int end_index = 7;

        int check_val = (int)dmg_base;

        return begin_index <= check_val && check_val <= end_index;
    }

    /// <summary>
    /// Unknown requirement types fail. The AP, DP and HP thresholds compare current values, with
    /// MORE inclusive and UNDER exclusive.
    /// </summary>
    bool Check_Benefit_Req(BattleCard _target, Def._BENEFIT_REQ_TYPE type, int _value)
    {
        bool ret = false;

        switch(type)
        {
            case Def._BENEFIT_REQ_TYPE.NONE:
                ret = true;
                break;
            case Def._BENEFIT_REQ_TYPE.GRADE_EQUAL:
                ret = CheckReq_Rank(_target, _value);
                break;
            case Def._BENEFIT_REQ_TYPE.KIND_EQUAL:
                ret = CheckReq_Kind(_target, (Def.KIND)_value);
                break;
            case Def._BENEFIT_REQ_TYPE.AP_MORE:
                ret = _target.AP >= Convert.ToSingle(_value);
                break;
            case Def._BENEFIT_REQ_TYPE.AP_UNDER:
                ret = _target.AP < Convert.ToSingle(_value);
                break;
            case Def._BENEFIT_REQ_TYPE.DP_MORE:
                ret = _target.DP >= Convert.ToSingle(_value);
                break;
            case Def._BENEFIT_REQ_TYPE.DP_UNDER:
                ret = _target.DP < Convert.ToSingle(_value);
                break;
            case Def._BENEFIT_REQ_TYPE.HP_MORE:
                ret = _target.HP >= Convert.ToSingle(_value);
                break;
            case Def._BENEFIT_REQ_TYPE.HP_UNDER:
                ret = _target.HP < Convert.ToSingle(_value);
                break;
        }

        return ret;
    }

    /// <summary>
    /// Benefit columns are parallel lists read at the same index. Only four of them are checked for
    /// equal length; the value, amount and duration lists are indexed without a check, so the table
    /// must give them the same length. benefit_list must not be empty, and skill_dsts[0] is passed
    /// as the reference target, so skill_dsts must not be empty either.
    /// </summary>
    void SkillBenefitProcess(int skill_id, BattleCard srcc, List<BattleCard> skill_dsts, List<BattleCard> party_list, List<BattleCard> enemy_list)
    {
        List<Def._BENEFIT_TYPE> benefit_list = App.db.Get<List<object>>(DATA_DB.DT.CARD_SKILL, DATA_DB.CARD_SKILL.benefit_type, skill_id).ConvertAll(o => (Def._BENEFIT_TYPE)(int)o);

        if (benefit_list != null && benefit_list[0] != Def._BENEFIT_TYPE.NONE)
        {
            List<Def._BENEFIT_REQ_TYPE> bft_req_list = App.db.Get<List<object>>(DATA_DB.DT.CARD_SKILL, DATA_DB.CARD_SKILL.benefit_req, skill_id).ConvertAll(o => (Def._BENEFIT_REQ_TYPE)(int)o);

            List<int> bft_req_value_list = App.db.Get<List<object>>(DATA_DB.DT.CARD_SKILL, DATA_DB.CARD_SKILL.benefit_req_value, skill_id).ConvertAll(o => Convert.ToInt32(o));

            List<Def._TARGET> bft_tgt_list = App.db.Get<List<object>>(DATA_DB.DT.CARD_SKILL, DATA_DB.CARD_SKILL.benefit_target, skill_id).ConvertAll(o => (Def._TARGET)(int)o);
            List<Def.SKILL_BENEFIT_DMG_BASE> bft_dmg_base_list = App.db.Get<List<object>>(DATA_DB.DT.CARD_SKILL, DATA_DB.CARD_SKILL.benefit_dmg_base, skill_id).ConvertAll(o => (Def.SKILL_BENEFIT_DMG_BASE)(int)o);
            List<object> temp = App.db.Get<List<object>>(DATA_DB.DT.CARD_SKILL, DATA_DB.CARD_SKILL.benefit_amount, skill_id);
            List<float> bft_amount_list = temp.ConvertAll(o => System.Convert.ToSingle(o));

            List<int> duriation_list = App.db.Get<List<object>>(DATA_DB.DT.CARD_SKILL, DATA_DB.CARD_SKILL.benefit_duriation, skill_id).ConvertAll(o => Convert.ToInt32(o));

            if (benefit_list.Count == bft_tgt_list.Count && bft_tgt_list.Count == bft_dmg_base_list.Count &&
                bft_tgt_list.Count == bft_req_list.Count)
            {
                bool isapply = false;
                List<BattleCard> destctmp = new List<BattleCard>();

                for (int i=0;i<benefit_list.Count;++i)
                {
                    // The requirement is checked against the caster, not the recipients.
                    if (Check_Benefit_Req(srcc, bft_req_list[i], bft_req_value_list[i]))
                    {
                        List<BattleCard> target_cards = new List<BattleCard>();
                        target_cards = Find_Skill_Target(bft_tgt_list[i], srcc, skill_dsts[0], party_list, enemy_list);

                        // 첫번째 효과의 대상이 한명인 경우 이후 효과도 같은 대상에게 적용
                        if (0 == i)
                        {
                            // If the first benefit chooses one random card (PARTY_ONE or
                            // ENEMY_RANDOM), that choice is reused for every later benefit. If the
                            // first requirement fails, this never turns on, and each later benefit
                            // uses its own targets.
                            if (bft_tgt_list[0] == Def._TARGET.PARTY_ONE || bft_tgt_list[0] == Def._TARGET.ENEMY_RANDOM)
                            {
                                destctmp = target_cards;
                                isapply = true;
                            }
                        }
                        if (isapply == true)
                        {
                            destctmp.ForEach(bc => Apply_Benefit(skill_id, benefit_list[i], srcc, bc, bft_amount_list[i], bft_dmg_base_list[i], duriation_list[i]));
                        }
                        else
                        {
                            target_cards.ForEach(bc => Apply_Benefit(skill_id, benefit_list[i], srcc, bc, bft_amount_list[i], bft_dmg_base_list[i], duriation_list[i]));
                        }


                    }
                }
            }
        }

    }

    /// <summary>
    /// With one of the six PER bases, amount is a fraction of a stat: MY_AP_PER 0.3 with caster AP
    /// 1000 gives 300, which the AP type adds to ap_damage. Without a base, amount is used
    /// directly, and the _PER types scale the recipient's stat by amount minus 1: AP_PER 1.2 on AP
    /// 500 adds 100. CRITICAL_RATE, CRITICAL_DMG and SKILL_OPERATING_RATE use the raw amount in
    /// both branches.
    /// </summary>
    void Apply_Benefit(int skill_id, Def._BENEFIT_TYPE type, BattleCard srcc, BattleCard dstc, float amount, Def.SKILL_BENEFIT_DMG_BASE dmg_base, int duriation)
    {
        float dmg = 1;
        bool is_bounus_exist = true;

        switch (dmg_base)
        {
            case Def.SKILL_BENEFIT_DMG_BASE.MY_AP_PER:
                dmg = srcc.AP.Multi(amount);
                break;
            case Def.SKILL_BENEFIT_DMG_BASE.MY_DP_PER:
                dmg = srcc.DP.Multi(amount);
                break;
            case Def.SKILL_BENEFIT_DMG_BASE.MY_HP_PER:
                dmg = srcc.hp.Multi(amount);
                break;
            case Def.SKILL_BENEFIT_DMG_BASE.TARGET_AP_PER:
                dmg = dstc.AP.Multi(amount);
                break;
            case Def.SKILL_BENEFIT_DMG_BASE.TARGET_DP_PER:
                dmg = dstc.DP.Multi(amount);
                break;
            case Def.SKILL_BENEFIT_DMG_BASE.TARGET_HP_PER:
                dmg = dstc.hp.Multi(amount);
                break;
            default:
                is_bounus_exist = false;
                break;
        }

        if (is_bounus_exist)
        {
            switch (type)
            {
                case Def._BENEFIT_TYPE.AP:
                    dstc.ap_damage += (int)dmg;
                    break;
                case Def._BENEFIT_TYPE.DP:
                    dstc.dp_damage += (int)dmg;
                    break;
                case Def._BENEFIT_TYPE.HP:
                    dstc.hp_damage += (long)dmg;
                    break;
                case Def._BENEFIT_TYPE.DMG:
                    dstc.hp_damage += (long)dmg;
                    break;
                case Def._BENEFIT_TYPE.AP_PER:
                    dstc.ap_damage += (int)dmg;
                    break;
                case Def._BENEFIT_TYPE.DP_PER:
                    dstc.dp_damage += (int)dmg;
                    break;
                case Def._BENEFIT_TYPE.HP_PER:
                    dstc.hp_damage += (long)dmg;
                    break;
                case Def._BENEFIT_TYPE.DMG_PER:
                    dstc.hp_damage += (long)dmg;
                    break;
                case Def._BENEFIT_TYPE.CRITICAL_RATE:
                    dstc.critical_rate += amount;
                    break;
                case Def._BENEFIT_TYPE.CRITICAL_DMG:
                    dstc.critical_amount_damage += amount;
                    break;
                case Def._BENEFIT_TYPE.SKILL_OPERATING_RATE:
                    dstc.AddBuff_Benefit(skill_id, amount, Def._BENEFIT_TYPE.SKILL_OPERATING_RATE, duriation);
                    break;
                case Def._BENEFIT_TYPE.ATTACK_TWICE:
                    dstc.isAttckTwice = true;
                    break;
            }
        }
        else
        {
            switch (type)
            {
                case Def._BENEFIT_TYPE.AP:
                    dstc.ap_damage += (int)amount;
                    break;
                case Def._BENEFIT_TYPE.DP:
                    dstc.dp_damage += (int)amount;
                    break;
                case Def._BENEFIT_TYPE.HP:
                    dstc.hp_damage += (long)amount;
                    break;
                case Def._BENEFIT_TYPE.DMG:
                    dstc.hp_damage += (long)amount;
                    break;
                case Def._BENEFIT_TYPE.AP_PER:
                    dstc.ap_damage += dstc.AP.Multi(amount-1f);
                    break;
                case Def._BENEFIT_TYPE.DP_PER:
                    dstc.dp_damage += dstc.DP.Multi(amount-1f);
                    break;
                case Def._BENEFIT_TYPE.HP_PER:
                    dstc.hp_damage += dstc.HP.Multi(amount - 1f);
                    break;
                case Def._BENEFIT_TYPE.DMG_PER:
                    // This grows the pending damage in proportion: hp_damage -800 with amount 1.5
                    // becomes -1200. It therefore depends on the hit damage having been written
                    // already.
                    dstc.hp_damage += dstc.hp_damage.Multi(amount - 1f);
                    break;
                case Def._BENEFIT_TYPE.CRITICAL_RATE:
                    dstc.critical_rate += amount;
                    break;
                case Def._BENEFIT_TYPE.CRITICAL_DMG:
                    dstc.critical_amount_damage += amount;
                    break;
                case Def._BENEFIT_TYPE.SKILL_OPERATING_RATE:
                    dstc.AddBuff_Benefit(skill_id, amount, Def._BENEFIT_TYPE.SKILL_OPERATING_RATE, duriation);
                    break;
            }
        }
        
    }

    //스킬의 무시 능력치 분기.
    void Apply_Ignore_DP(BattleCard c, Def.SKILL_IGNORE_DP ignore_type, float ignore_amount)
    {
        // The amount adds up in ignore_dp, and GetHpDamage subtracts it from DP with a floor of 0.
        // Example: DP 400 with PROPORTION 0.25 adds 100, so damage is computed against DP 300.
        switch (ignore_type)
        {
            // 고정값 무시
            case Def.SKILL_IGNORE_DP.CONST:
                c.ignore_dp += (int)ignore_amount;
                break;
            // 비율 무시
            case Def.SKILL_IGNORE_DP.PROPORTION:
                c.ignore_dp += c.DP.Multi(ignore_amount);
                break;
            // 무시
            case Def.SKILL_IGNORE_DP.IGNORE:
                c.ignore_dp += c.DP;
                break;
        }

    }

    // MARK: 스킬 목표 타깃 확인.
    List<BattleCard> Find_Skill_Target(Def._TARGET target, BattleCard srcc, BattleCard dstc,List<BattleCard> party_list, List<BattleCard> enemy_list)
    {
		// PARTY_ALL and ENEMY_ALL return the passed list object itself rather than a new list.
		// Random picks need a non-empty list. ENEMY_TARGET falls back to a random enemy when no
		// reference card is given. The EXCEPT_ME targets remove the actor once from the combined
		// list.
		List<BattleCard> dstcs = new List<BattleCard>();
		switch (target)
		{
		    case Def._TARGET.MYSELF:
				dstcs.Add(srcc);
				break;
			case Def._TARGET.PARTY_ONE:
				int pos_idx = App.rand.Range(0, party_list.Count);
				dstcs.Add(party_list[pos_idx]);
				break;
			case Def._TARGET.PARTY_ALL:
				dstcs = party_list;
				break;
			case Def._TARGET.ATTACKER:
				dstcs.Add (dstc);
				break;
			case Def._TARGET.ENEMY_TARGET:
                if (dstc == null)
                {
				    int enemy_idx = App.rand.Range(0, enemy_list.Count);
				    dstcs.Add(enemy_list[enemy_idx]);
                }
                else
                {
                    dstcs.Add(dstc);
                }
				break;
			case Def._TARGET.ENEMY_RANDOM:
				int e_idx = App.rand.Range(0, enemy_list.Count);
				dstcs.Add(enemy_list[e_idx]);
				break;
			case Def._TARGET.ENEMY_ALL:
				dstcs = enemy_list;
				break;
			case Def._TARGET.EVERYONE:
				party_list.ForEach(d=> dstcs.Add(d));
				enemy_list.ForEach(d => dstcs.Add (d));
				break;
			case Def._TARGET.EXCEPT_ME_PARTY:
                party_list.ForEach(d => dstcs.Add(d));
                dstcs.Remove(srcc);
                break;
            case Def._TARGET.EXCEPT_ME_ALL:
                party_list.ForEach(d => dstcs.Add(d));
                enemy_list.ForEach(d => dstcs.Add(d));
                dstcs.Remove(srcc);
                break;
		}
        return dstcs;
    }

    /// <summary>
    /// Which lists count as "mine" and "enemy" follows the token. ENERGYMAX and COLLEAGUE read the
    /// local account through App.my, whichever side is casting. Example: AP_OPPONENT_DEAD with AP
    /// 800 and two dead opponents gives 1600.
    /// </summary>
    float ConvertDmgBaseToStatus(Def.SKILL_DAMAGE_BASE b, BattleCard srcc)
    {
        float f = 0;

        bool istoken = token == Token.Player;

        List<BattleCard> my_cards = istoken ? p1_info.cards : p2_info.cards;
        List<BattleCard> enemy_cards = istoken ? p2_info.cards : p1_info.cards;


        switch (b)
        {
            case Def.SKILL_DAMAGE_BASE.AP:
                f = srcc.AP;
                break;
            case Def.SKILL_DAMAGE_BASE.DP:
                f = srcc.DP;
                break;
            case Def.SKILL_DAMAGE_BASE.HP:
                f = srcc.hp;
                break;
            case Def.SKILL_DAMAGE_BASE.STATIC:
                f = 0;
                break;

            case Def.SKILL_DAMAGE_BASE.PLAYER_DEAD:
                f = GetDeadCount(my_cards, true);
                break;

            case Def.SKILL_DAMAGE_BASE.PLAYER_ALIVE:
                f = GetDeadCount(my_cards, false);
                break;

            case Def.SKILL_DAMAGE_BASE.OPPONENT_DEAD:
                f = GetDeadCount(enemy_cards, true);
                break;

            case Def.SKILL_DAMAGE_BASE.OPPONENT_ALIVE:
                f = GetDeadCount(enemy_cards, false);
                break;

            case Def.SKILL_DAMAGE_BASE.ENERGYMAX:
                f = App.my.energy_info.Get_energy_max();
                break;
            case Def.SKILL_DAMAGE_BASE.COLLEAGUE:
                f = App.my.asset_info.Get_numfriend();
                break;

                 
            case Def.SKILL_DAMAGE_BASE.AP_PLAYER_DEAD:
                f = srcc.AP * GetDeadCount(my_cards, true);
                break;

            case Def.SKILL_DAMAGE_BASE.AP_PLAYER_ALIVE:
                f = srcc.AP * GetDeadCount(my_cards, false);
                break;

            case Def.SKILL_DAMAGE_BASE.AP_OPPONENT_DEAD:
                f = srcc.AP * GetDeadCount(enemy_cards, true);
                break;

            case Def.SKILL_DAMAGE_BASE.AP_OPPONENT_ALIVE:
                f = srcc.AP * GetDeadCount(enemy_cards, false);
                break;

               
        }

        return f;
    }

    float GetDeadCount(List<BattleCard> plist, bool isDeath)
    {
        // true counts dead cards and false counts living ones, so the name covers both cases.
        if (isDeath)
            return (int)plist.FindAll(bc => bc.isDeath).Count;
        else
            return (int)plist.FindAll(bc => !bc.isDeath).Count;
    }

    // A 옵션 처리 루틴
    // 여러 대상에 대한 준비와 대상들에게 주어지는 처리.
    List<SavedOption> AOptionEffectProcess(BattleCard srcc, List<BattleCard> dstcs, List<BattleCard> party_list, List<BattleCard> enemy_list)
    {
        // Every option is checked once per target: trigger type, a chance roll and its
        // requirement. So a three-target attack rolls each option three times. Triggered options
        // become SavedOption entries, which AOptionApplyProcess applies after the hit.
        List<SavedOption> saved_options = new List<SavedOption>();

        List<int> activateOptions = new List<int>();

        foreach (BattleCard dstc in dstcs)
        {
            foreach (int id in srcc.all_options)
            {
                if (IsValidAOption(id) && IsOptionChanced(id)) // 발동 할 수 있는 옵션
                {
                    bool dmymyparam = false;
                    if (Check_Option_Trig_Req(id, srcc, dstc, ref dmymyparam, true))
                    {
                        Def._TARGET target_type = (Def._TARGET)App.db.Get<int>(DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.target, id);

                        List<BattleCard> target_list = new List<BattleCard>();
                        switch (target_type)
                        {
                            // An ATTACKER target leaves the recipient list empty here, so the
                            // Count check below drops the option.
                            case Def._TARGET.ATTACKER:
                                break;
                            case Def._TARGET.ALL_ATT_TARGET:
                                // 모든 타겟
                                target_list = dstcs;
                                break;
                            case Def._TARGET.NORMAL_ATT_TARGET:
                                // 일반공격 타겟
                                if (srcc.action_type == Def.ACTION_TYPE.NORMAL_ATTACK || srcc.action_type == Def.ACTION_TYPE.CRITICAL_ATTACK)
                                    target_list = dstcs;
                                break;
                            case Def._TARGET.SKILL_ATT_TARGET:
                                // 스킬공격 타겟
                                if (srcc.action_type == Def.ACTION_TYPE.SKILL_1 || srcc.action_type == Def.ACTION_TYPE.SKILL_2 || srcc.action_type == Def.ACTION_TYPE.SKILL_3)
                                    target_list = dstcs;
                                break;
                            default:
                                target_list = Find_Option_ApplyTarget(target_type, srcc, dstc, party_list, enemy_list);
                                break;
                        }

                        // A guardian assist's own card is removed from its option recipients.
                        if (srcc.action_type == Def.ACTION_TYPE.GUARDIAN_ASSIST)
                            target_list.Remove(srcc);

                        // 협동 옵션이면 대상 카드 아이디를 확인한다.
                        if (IsCopAOption(id))
                        {
                            // A cooperation option with listed card ids keeps only the current
                            // target, and only if that target's id is listed; otherwise the option
                            // is skipped for this target. An empty id list leaves the recipients
                            // unchanged.
                            bool is_exist = false;
                            List<int> target_cards_idx = App.db.Get<List<object>>(DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.target_card, id).ConvertAll(delegate(object o) { return Convert.ToInt32(o); });

                            if (target_cards_idx.Count > 0)
                            {
                                target_list = new List<BattleCard>();

                                foreach (int item2 in target_cards_idx)
                                {
                                    if (dstc.id == item2)
                                    {
                                        target_list.Add(dstc);
                                        is_exist = true;
                                    }
                                }
                                // 목표로 하는 옵션 카드가 아니면 건너뛴다.
                                if (!is_exist) continue;
                            }
                        }

                        if (target_list.Count != 0)
                        {
                            if (srcc.action_type != Def.ACTION_TYPE.GUARDIAN_ASSIST)
                            {
                                // The option's effect is recorded once per option id per attack,
                                // however many targets trigger it. An effect_type of 0 records
                                // nothing.
                                if (!activateOptions.Contains(id))
                                {
                                    activateOptions.Add(id);
                                    int val = App.db.Get<int>(DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.effect_type, id);
                                    if (val != 0)
                                    {
                                        BattleSequence.Effect eft = (BattleSequence.Effect)val;
                                        battle_seq.AddEffect(GetCardPos(srcc), eft);
                                        battle_seq.AddSeperator();
                                    }
                                }
                            }

                            // Entries with the same option id, actor and recipient sequence are
                            // kept once. An ALL_ATT_TARGET option on three targets yields the same
                            // list each time, so it is applied once, not three times.
                            if (!saved_options.Any(so => so.option_id == id && so.actor.carduid == srcc.carduid && CheckActeeList(so.actee_list, target_list)))
                                saved_options.Add(new SavedOption(id, srcc, target_list, dmymyparam));

                        }
                    }
                }
            }
        }
        return saved_options;
    }

    /// <summary>
    /// Equal only when both lists have the same length and the same carduid at each index, so order
    /// matters.
    /// </summary>
    bool CheckActeeList(List<BattleCard> actee_list, List<BattleCard> target_list)
    {
        if (actee_list.Count == target_list.Count)
        {
            for (int i = 0; i < actee_list.Count; ++i)
            {
                if (actee_list[i].carduid != target_list[i].carduid)
                {
                    return false;
                }
            }
        }
        else
        {
            return false;
        }

        return true;
    }

    //옵션발동 체크
    bool Check_Option_Trig_Req(int id, BattleCard srcc, BattleCard dstc, ref bool dead_reaction, bool is_Aopt = true)
    {
        // For A options srcc is the attacker and dstc the target. ROptionEffectProcess passes the
        // defender as srcc and the attacker as dstc, and is_Aopt false makes the action-type
        // checks read dstc, so they always read the attacker's action. partner_list is the list of
        // the side not holding the token.
        bool is_option_trigger = false;

        Def.OPT_REQUIRE option_require = (Def.OPT_REQUIRE)App.db.Get<int>(DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.require, id);

        List<BattleCard> partner_list = (token == Token.Player) ? p2_info.cards : p1_info.cards;

        switch (option_require)
        {
            case Def.OPT_REQUIRE.NONE: is_option_trigger = true; break;

            case Def.OPT_REQUIRE.HIGHER_RANKER:
            case Def.OPT_REQUIRE.LOWER_RANKER:
            case Def.OPT_REQUIRE.SAME_RANKER:
                // A HIGHER_RANKER requirement holds when srcc outranks dstc.
                is_option_trigger = (option_require == CheckReq_Rank_Compare(srcc, dstc));
                break;

            case Def.OPT_REQUIRE.NONESKILL:
                is_option_trigger = CheckReq_Attack_NoneSkill(is_Aopt ? srcc : dstc);
                break;

            case Def.OPT_REQUIRE.SKILL:
                is_option_trigger = CheckReq_Attack_Skill(is_Aopt ? srcc : dstc);
                break;

            case Def.OPT_REQUIRE.HIGHER_AP:
            case Def.OPT_REQUIRE.LOWER_AP:
                // HIGHER_AP holds when dstc's AP is above srcc's and LOWER_AP when it is below;
                // equal AP meets neither.
                is_option_trigger = (option_require == CheckReq_AP_Compare(srcc, dstc));
                break;

            case Def.OPT_REQUIRE.HP_90PER:
                // Holds when current HP is at or below the fraction of hp. With hp 1000 and HP
                // 480, HP_HALF holds and HP_90PER holds too.
                is_option_trigger = CheckReq_health(0.9f, srcc);
                break;

            case Def.OPT_REQUIRE.HP_HALF:
                is_option_trigger = CheckReq_health(0.5f, srcc);
                break;

            case Def.OPT_REQUIRE.HP_15PER:
                is_option_trigger = CheckReq_health(0.15f, srcc);
                break;

            case Def.OPT_REQUIRE.RARITY_UQ_R:
                is_option_trigger = CheckReq_Rarity(dstc, new List<Def.RARITY>() { Def.RARITY.unique, Def.RARITY.rare });
                break;

            case Def.OPT_REQUIRE.RARITY_C_UC:
                is_option_trigger = CheckReq_Rarity(dstc, new List<Def.RARITY>() { Def.RARITY.uncommon, Def.RARITY.common });
                break;

            case Def.OPT_REQUIRE.KIND_HEAVEN:
                is_option_trigger = CheckReq_Kind(dstc, Def.KIND.heaven);
                break;

            case Def.OPT_REQUIRE.KIND_DEVILDOM:
                is_option_trigger = CheckReq_Kind(dstc, Def.KIND.devildom);
                break;

            case Def.OPT_REQUIRE.KIND_OUTER:
                is_option_trigger = CheckReq_Kind(dstc, Def.KIND.outer);
                break;

            case Def.OPT_REQUIRE.DIED:
                // Only the revive limit is checked here. Whether the card has actually died is
                // checked in DiedOptionApplyProcess, after the first damage pass.
                if (srcc.revive_count < Def.REVIVE_LIMIT)
                {
                    dead_reaction = true;
                    is_option_trigger = true;
                }
                break;

            case Def.OPT_REQUIRE.CORP_BOSS_CARD:
                is_option_trigger = CheckReq_CardClassfy(dstc, Def.CLASSIFY.R);
                break;

            case Def.OPT_REQUIRE.RAID_BOSS_CARD:
                is_option_trigger = CheckReq_CardClassfy(dstc, Def.CLASSIFY.RD);
                break;

            case Def.OPT_REQUIRE.BOSS_CARD:
                is_option_trigger = CheckReq_CardClassfy(dstc, Def.CLASSIFY.B);
                break;

            case Def.OPT_REQUIRE.NORMAL_CARD:
                is_option_trigger = CheckReq_CardClassfy(dstc, Def.CLASSIFY.N);
                break;

            case Def.OPT_REQUIRE.SLOT_POS_1:
                is_option_trigger = CheckReq_Slot(dstc, partner_list, 0);
                break;

            case Def.OPT_REQUIRE.SLOT_POS_2:
                is_option_trigger = CheckReq_Slot(dstc, partner_list, 1);
                break;

            case Def.OPT_REQUIRE.SLOT_POS_3:
                is_option_trigger = CheckReq_Slot(dstc, partner_list, 2);
                break;

            case Def.OPT_REQUIRE.SLOT_POS_4:
                is_option_trigger = CheckReq_Slot(dstc, partner_list, 3);
                break;

            case Def.OPT_REQUIRE.SLOT_POS_5:
                is_option_trigger = CheckReq_Slot(dstc, partner_list, 4);
                break;

            case Def.OPT_REQUIRE.SLOT_POS_6:
                is_option_trigger = CheckReq_Slot(dstc, partner_list, 5);
                break;

            case Def.OPT_REQUIRE.EQUP_ITEM_CNT_0:
                is_option_trigger = CheckReq_EquipCnt(srcc, 0);
                break;

            case Def.OPT_REQUIRE.EQUP_ITEM_CNT_1:
                is_option_trigger = CheckReq_EquipCnt(srcc, 1);
                break;

            case Def.OPT_REQUIRE.EQUP_ITEM_CNT_2:
                is_option_trigger = CheckReq_EquipCnt(srcc, 2);
                break;

            case Def.OPT_REQUIRE.EQUP_ITEM_CNT_3:
                is_option_trigger = CheckReq_EquipCnt(srcc, 3);
                break;

            case Def.OPT_REQUIRE.RARITY_UQ:
                is_option_trigger = CheckReq_Rarity(dstc, new List<Def.RARITY>() { Def.RARITY.unique });
                break;

            case Def.OPT_REQUIRE.RARITY_R:
                is_option_trigger = CheckReq_Rarity(dstc, new List<Def.RARITY>() { Def.RARITY.rare });
                break;

            case Def.OPT_REQUIRE.RARITY_U:
                is_option_trigger = CheckReq_Rarity(dstc, new List<Def.RARITY>() { Def.RARITY.uncommon });
                break;

            case Def.OPT_REQUIRE.RARITY_C:
                is_option_trigger = CheckReq_Rarity(dstc, new List<Def.RARITY>() { Def.RARITY.common });
                break;
            case Def.OPT_REQUIRE.NOMAL_ATT:
                is_option_trigger = CheckReq_Attack_Nomal(is_Aopt ? srcc : dstc);
                break;
            case Def.OPT_REQUIRE.CRITICAL_ATT:
                is_option_trigger = CheckReq_Attack_Critical(is_Aopt ? srcc : dstc);
                break;
        }
        return is_option_trigger;
    }

    bool CheckReq_CardClassfy(BattleCard dstc, Def.CLASSIFY type)
    {
        return dstc.classfiy == (int)type;
    }

    bool CheckReq_EquipCnt(BattleCard dstc, int cnt)
    {
        int equip_cnt = 0;

        // Counts slots with a non-null item whose id is non-zero; the count must equal cnt
        // exactly.
        foreach (var item in dstc.equiped_item)
        {
            if (item != null)
            {
                if (item.id != 0)
                    ++equip_cnt;
            }
        }

        return equip_cnt == cnt;
    }

    List<BattleCard> Find_Option_ApplyTarget(Def._TARGET type, BattleCard srcc, BattleCard dstc, List<BattleCard> party_list, List<BattleCard> enemy_list)
    {
        return Find_Skill_Target(type, srcc, dstc, party_list, enemy_list);
    }

    //승급 비교
    Def.OPT_REQUIRE CheckReq_Rank_Compare(BattleCard srcc, BattleCard dstc)
    {
        if (srcc.rank > dstc.rank)
            return (Def.OPT_REQUIRE.HIGHER_RANKER);
        else if (srcc.rank < dstc.rank)
            return (Def.OPT_REQUIRE.LOWER_RANKER);

        return (Def.OPT_REQUIRE.SAME_RANKER);
    }

    //AP비교
    Def.OPT_REQUIRE CheckReq_AP_Compare(BattleCard srcc, BattleCard dstc)
    {
        if (srcc.AP < dstc.AP)
            return (Def.OPT_REQUIRE.HIGHER_AP);
        else if (srcc.AP > dstc.AP)
            return (Def.OPT_REQUIRE.LOWER_AP);

        return Def.OPT_REQUIRE.NONE;
    }

    //스킬 사용 여부
    bool CheckReq_Attack_Skill(BattleCard bc)
    {
        if (bc.action_type == Def.ACTION_TYPE.SKILL_1 || bc.action_type == Def.ACTION_TYPE.SKILL_2 || bc.action_type == Def.ACTION_TYPE.SKILL_3)
            return true;

        return false;
    }

    //스킬 미사용 여부
    bool CheckReq_Attack_NoneSkill(BattleCard bc)
    {
        if (bc.action_type == Def.ACTION_TYPE.NORMAL_ATTACK || bc.action_type == Def.ACTION_TYPE.BOSS_SPECIAL_ATTACK || bc.action_type == Def.ACTION_TYPE.CRITICAL_ATTACK)
            return true;

        return false;
    }

    // 일반공격만 체크. 
    bool CheckReq_Attack_Nomal(BattleCard bc)
    {
        if (bc.action_type == Def.ACTION_TYPE.NORMAL_ATTACK)
            return true;
        return false;
    }
    bool CheckReq_Attack_Critical(BattleCard bc)
    {
        if (bc.action_type == Def.ACTION_TYPE.CRITICAL_ATTACK)
            return true;
        return false;
    }


    //체력상태 
    bool CheckReq_health(float per, BattleCard bc)
    {
        // Compares current HP against a fraction of hp.
        return bc.HP <= bc.hp * per;
    }

    //등급 여부 
    bool CheckReq_Rarity(BattleCard bc, List<Def.RARITY> rarity_list)
    {
        return rarity_list.Contains(bc.rarity);
    }

    /// <summary>
    /// The list searched is the side not holding the token. SLOT_N_k holds when the target is at
    /// index k-1 of that list; SLOT_N_1 means the first card.
    /// </summary>
    bool Check_Req_Specilize(BattleCard srcc, BattleCard dst, Def.SKILL_REQ_SPECIALIZE req)
    {
        bool istoken = token == Token.Player;

        List<BattleCard> party_list = istoken ? p2_info.cards : p1_info.cards;

        switch (req)
        {
            case Def.SKILL_REQ_SPECIALIZE.ATTRIBUT_OUTER: return CheckReq_Kind(dst, Def.KIND.outer);
            case Def.SKILL_REQ_SPECIALIZE.ATTRIBUT_HEAVEN: return CheckReq_Kind(dst, Def.KIND.heaven);
            case Def.SKILL_REQ_SPECIALIZE.ATTRIBUT_DEVILDOM: return CheckReq_Kind(dst, Def.KIND.devildom);

            case Def.SKILL_REQ_SPECIALIZE.SLOT_N_1: return CheckReq_Slot(dst, party_list, 0);
            case Def.SKILL_REQ_SPECIALIZE.SLOT_N_2: return CheckReq_Slot(dst, party_list, 1);
            case Def.SKILL_REQ_SPECIALIZE.SLOT_N_3: return CheckReq_Slot(dst, party_list, 2);
            case Def.SKILL_REQ_SPECIALIZE.SLOT_N_4: return CheckReq_Slot(dst, party_list, 3);
            case Def.SKILL_REQ_SPECIALIZE.SLOT_N_5: return CheckReq_Slot(dst, party_list, 4);
            case Def.SKILL_REQ_SPECIALIZE.SLOT_N_6: return CheckReq_Slot(dst, party_list, 5);

        }
        return false;
    }

    //속성 체크
    bool CheckReq_Kind(BattleCard bc, Def.KIND kind)
    {
        return bc.kind == kind;
    }

    //승급 체크
    bool CheckReq_Rank(BattleCard bc, int rank)
    {
        return bc.rank == rank;
    }

    //슬롯 순번.
    bool CheckReq_Slot(BattleCard bc, List<BattleCard> enemy_list, int slot)
    {
        // IndexOf runs on the full list, dead cards included, so slots do not shift when earlier
        // cards die.
        int src_pos = enemy_list.IndexOf(bc);

        return src_pos == slot;
    }



    void AOptionApplyProcess(List<SavedOption> sos)
    {
        sos.ForEach(so => OptionProcess(so, true));
    }

    

    /// <summary>
    /// Applies one saved option to each of its recipients. For item options the amount comes from
    /// the actor's item and is used both as the DP ignore and as the multiplier. For A options srcc
    /// is the actor and tgtc the recipient; for R options srcc is the recipient and tgtc the
    /// reacting actor.
    /// </summary>
    void OptionProcess(SavedOption so, bool isAOption)
    {
        // DB 컬럼 명으로 통일한것 뿐
        Def._BENEFIT_TYPE target_status = (Def._BENEFIT_TYPE)App.db.Get<int>(DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.target_status, so.option_id);

        Def.OPT_DMG_BASE dmg_base = (Def.OPT_DMG_BASE)App.db.Get<int>(DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.opt_dmg_base, so.option_id);

        Def.SKILL_IGNORE_DP ignore_type = (Def.SKILL_IGNORE_DP)App.db.Get<int>(DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.dp_ignore, so.option_id);
        float ignore_amount = 0;
        float mul_factor = 0;

        if (IsItemOption(so.option_id))
        {
            if (ignore_type != Def.SKILL_IGNORE_DP.NONE)
                ignore_amount = so.actor.GetItemAmount(so.option_id)[0];
            mul_factor = so.actor.GetItemAmount(so.option_id)[0];
        }
        else
        {
            ignore_amount = App.db.Get<float>(DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.dp_ignore_amount, so.option_id);

            mul_factor = App.db.Get<float>(DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.opt_work, so.option_id);
        }

        foreach (BattleCard dstc in so.actee_list)
        {
            BattleCard srcc = isAOption ? so.actor : dstc;
            BattleCard tgtc = isAOption ? dstc : so.actor;

            float dmg = mul_factor;
            if (dmg_base != Def.OPT_DMG_BASE.NONE)
            {
                // The unit is read as an int and then used as a float divisor.
                float opt_dmg_unit = App.db.Get<int>(DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.opt_dmg_unit, so.option_id);

                switch (dmg_base)
                {
                    case Def.OPT_DMG_BASE.ATTACKER_DMG_PER:
                        // The multiplier counts whole units of the chosen value. opt_work 10 with
                        // ATTACKER_AP_PER, unit 100 and AP 1234 gives 10 × 12 = 120. For hp_damage
                        // -950 with unit 100, Truncate gives -9, so the result turns negative.
                        dmg *= Truncate(srcc.hp_damage / opt_dmg_unit);
                        break;
                    case Def.OPT_DMG_BASE.VICTIM_DMG_PER:
                        dmg *= Truncate(tgtc.hp_damage / opt_dmg_unit);
                        break;
                    // 기준이 AP, DP, HP 인 경우 능력치 계산
                    case Def.OPT_DMG_BASE.ATTACKER_AP_PER:
                        dmg *= Truncate(srcc.AP / opt_dmg_unit);
                        break;
                    case Def.OPT_DMG_BASE.VICTIM_AP_PER:
                        dmg *= Truncate(tgtc.AP / opt_dmg_unit);
                        break;

                    case Def.OPT_DMG_BASE.ATTACKER_DP_PER:
                        dmg *= Truncate(srcc.DP / opt_dmg_unit);
                        break;
                    case Def.OPT_DMG_BASE.VICTIM_DP_PER:
                        dmg *= Truncate(tgtc.DP / opt_dmg_unit);
                        break;

                    case Def.OPT_DMG_BASE.ATTACKER_HP_PER:
                        dmg *= Truncate(srcc.hp / opt_dmg_unit);
                        break;
                    case Def.OPT_DMG_BASE.VICTIM_HP_PER:
                        dmg *= Truncate(tgtc.hp / opt_dmg_unit);
                        break;
                }
            }

            switch (target_status)
            {
                case Def._BENEFIT_TYPE.AP:
                    dstc.ap_damage += (int)dmg;
                    break;
                case Def._BENEFIT_TYPE.DP:
                    dstc.dp_damage += (int)dmg;
                    break;
                case Def._BENEFIT_TYPE.HP:
                    dstc.hp_damage += (long)dmg;
                    break;

                case Def._BENEFIT_TYPE.AP_PER:
                    // The _PER statuses add the stat scaled by dmg minus 1: 1.1 on AP 500 adds 50.
                    // HP_PER here scales hp, while Apply_Benefit's HP_PER scales HP.
                    dstc.ap_damage += dstc.AP.Multi(dmg - 1f);
                    break;
                case Def._BENEFIT_TYPE.DP_PER:
                    dstc.dp_damage += dstc.DP.Multi(dmg - 1f);
                    break;
                case Def._BENEFIT_TYPE.HP_PER:
                    dstc.hp_damage += dstc.hp.Multi(dmg - 1f);
                    break;

                case Def._BENEFIT_TYPE.CRITICAL_RATE:
                    // 크리티컬 확률은 0~1f로 표현되며 합연산이 이루어집니다.
                    dstc.critical_rate += dmg;
                    break;

                case Def._BENEFIT_TYPE.CRITICAL_DMG:
                    // 크리티컬 데미지는 1f가 100%이며 합연산이 이루어집니다.
                    dstc.critical_amount_damage += dmg;
                    break;
                case Def._BENEFIT_TYPE.SKILL_OPERATING_RATE:
                    dstc.skill_operating_rate += dmg;
                    break;
                case Def._BENEFIT_TYPE.IGNORE_REACTION:
                    dstc.ignore_roption = true;
                    break;
                case Def._BENEFIT_TYPE.ATTACK_TWICE:
                    dstc.isAttckTwice = true;
                    break;
                case Def._BENEFIT_TYPE.DMG_REDUCE:
                    dstc.dmg_reduce_per += dmg;
                    break;
                case Def._BENEFIT_TYPE.DMG:
                    dstc.hp_damage += (long)dmg;
                    break;
                case Def._BENEFIT_TYPE.DMG_PER:
                    // Replaces the pending damage with its product rather than adding to it: 0.5
                    // halves the pending hit. For that reason it depends on the hit having been
                    // applied first.
                    dstc.hp_damage = dstc.hp_damage.Multi(dmg);
                    break;
            }

            if (ignore_type != Def.SKILL_IGNORE_DP.NONE)
                Apply_Ignore_DP(dstc, ignore_type, ignore_amount);
        }
    }

    float Truncate(float val)
    {
        // Rounds toward zero, so -9.5 becomes -9 and 9.5 becomes 9.
        double value = Math.Truncate((double)val);
        return Convert.ToSingle(value);
    }

    // 옵션 상태 체크
    bool Check_Opt_Status(int opt_id, Def.OPT_STATUS_FLAG check)
    {
        // The table value is cast to short and tested as a bit mask; any shared bit counts as set.
        Def.OPT_STATUS_FLAG status = (Def.OPT_STATUS_FLAG)(short)App.db.Get<int>(DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.opt_status_client, opt_id);

        if (((short)status & (short)check) != 0)
            return true;
        else
            return false;
    }

     /// <summary>
     /// On a critical attack only options carrying the IGNORED_IN_CRETICAL bit pass this check; on
     /// every other action all options pass.
     /// </summary>
     bool CheckCriticalIgnore(Def.ACTION_TYPE type, int opt_id)
    {
        if (type == Def.ACTION_TYPE.CRITICAL_ATTACK)
            return Check_Opt_Status(opt_id, Def.OPT_STATUS_FLAG.IGNORED_IN_CRETICAL);
        else
            return true;
    }

    /// <summary>
    /// Checks each defender's reaction options against the attacker. The roles are swapped in the
    /// requirement check, and the targets are resolved from the defender's side, with the two lists
    /// passed in reverse. Unlike A options, these entries are not deduplicated.
    /// </summary>
    List<SavedOption> ROptionEffectProcess(BattleCard srcc, List<BattleCard> dstcs, List<BattleCard> party_list, List<BattleCard> enemy_list)
    {
        List<SavedOption> saved_roption_lst = new List<SavedOption>();

        foreach (BattleCard dstc in dstcs)
        {
            foreach (int id in dstc.all_options)
            {
                if (IsValidROption(id) && IsOptionChanced(id) && CheckCriticalIgnore(srcc.action_type, id))
                {
                    bool dead_reaction = false;

                    if (Check_Option_Trig_Req(id, dstc, srcc, ref dead_reaction, false))
                    {
                        Def._TARGET target_type = (Def._TARGET)App.db.Get<int>(DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.target, id);

                        // The lists are passed swapped, so PARTY targets mean the defender's own
                        // side and ENEMY targets mean the attacker's side.
                        List<BattleCard> target_cards = Find_Option_ApplyTarget(target_type, dstc, srcc, enemy_list, party_list);

                        int effect_type = App.db.Get<int>(DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.effect_type, id);

                        BattleSequence.Effect eff = (BattleSequence.Effect)effect_type;

                        // 협동 옵션이면 대상 카드 아이디를 확인한다.
                        if (IsCopROption(id))
                        {
                            bool is_exist = false;
                            
                            // A cooperation reaction with listed ids is kept only if the
                            // attacker's id is listed, and then it is aimed at the attacker alone.
                            List<int> target_cards_idx = App.db.Get<List<object>>(DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.target_card, id).ConvertAll(delegate(object o) { return Convert.ToInt32(o); });

                            if (target_cards_idx.Count > 0)
                            {
                                target_cards = new List<BattleCard>();
                                foreach (int item2 in target_cards_idx)
                                {
                                    if (srcc.id == item2)
                                    {
                                        target_cards.Add(srcc);
                                        is_exist = true;
                                    }
                                }
                                // 목표로 하는 옵션 카드가 아니면 건너뛴다.
                                if (!is_exist) continue;
                            }
                        }

                        // Death reactions show no effect now; their effect is recorded when they
                        // fire, in AfterROptionDamageEffectProcess.
                        if (!dead_reaction)
                        {
                            battle_seq.AddEffect(GetCardPos(dstc), eff);
                            battle_seq.AddSeperator();
                        }

                        saved_roption_lst.Add(new SavedOption(id, dstc, target_cards, dead_reaction));
                    }
                }
            }
        }

        return saved_roption_lst;
    }

    void ROptionApplyProcess(List<SavedOption> saved_roption_lst)
    {
        foreach (SavedOption roption in saved_roption_lst)
        {
            // Skipped entries stay in the list so that DiedOptionApplyProcess can apply them once
            // deaths are known.
            if (roption.dead_reaction) // 사망 반응 옵션은 사망 처리 때 적용
            {
                continue;
            }
            else
            {
                OptionProcess(roption, false);
            }
        }
    }

    void IgnoreROptionDelete(List<SavedOption> saved_roption_lst)
    {
        // Walking backward lets entries be removed without skipping the next one. The flag is set
        // by the IGNORE_REACTION status in OptionProcess, which runs first, in
        // AOptionApplyProcess.
        for (int i = saved_roption_lst.Count - 1; i >= 0; --i)
        {
            SavedOption roption = saved_roption_lst[i];
            if (roption.actor.ignore_roption)
            {
                saved_roption_lst.Remove(roption);
            }
        }
    }

    void DiedOptionApplyProcess(List<SavedOption> saved_roption_lst)
    {
        List<SavedOption> lst = new List<SavedOption>();

        foreach (SavedOption roption in saved_roption_lst)
        {
            // Fires only for reacting cards that actually died and are still under the revive
            // limit, then counts the revive on the card. Every entry not applied here is then
            // removed, so afterwards the list holds only the death reactions that fired.
            if (roption.actor.isDeath && roption.dead_reaction && roption.actor.revive_count < Def.REVIVE_LIMIT)
            {
                OptionProcess(roption, false);
                ++roption.actor.revive_count;
            }
            else
            {
                lst.Add(roption);
            }
        }

        lst.ForEach(lst_roption => saved_roption_lst.Remove(lst_roption));
    }


    /// <summary>
    /// For DamageReflect reactions whose actor survives its pending damage, records one Invoke and
    /// returns, so at most one such record is added per attack.
    /// </summary>
    void ROptionInvokeEffectProcess(List<SavedOption> saved_roption_lst)
    {
        foreach (SavedOption roption in saved_roption_lst)
        {
            int val = App.db.Get<int>(DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.effect_type, roption.option_id);
            BattleSequence.Effect eff_type = (BattleSequence.Effect)val;

            switch (eff_type)
            {
                case BattleSequence.Effect.DamageReflect:
                    BattleCard bc = roption.actor;

                    if ((bc.HP + GetHpDamage(bc)) > 0)
                    {
                        battle_seq.AddEffect(GetCardPos(bc), BattleSequence.Effect.Invoke);
                        battle_seq.AddSeperator();
                        return;
                    }
                    break;
            }
        }
    }

    bool IsItemAOption(int action_id)
    {
        if (action_id == 0)
            return false;

        Def.OPT_TRIGGER_TYPE type = (Def.OPT_TRIGGER_TYPE)App.db.Get<int>(DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.opt_trigger_type, action_id);
        return type == Def.OPT_TRIGGER_TYPE.ITM_ACTIVE;
   
    }


    /// <summary>
    /// Either item trigger type sends OptionProcess to the actor's item for the option amounts.
    /// </summary>
    bool IsItemOption(int action_id)
    {
        if (action_id == 0)
            return false;

        Def.OPT_TRIGGER_TYPE type = (Def.OPT_TRIGGER_TYPE)App.db.Get<int>(DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.opt_trigger_type, action_id);

        return (type == Def.OPT_TRIGGER_TYPE.ITM_ACTIVE || type == Def.OPT_TRIGGER_TYPE.ITM_REACTIVE);
    }

    bool IsCopROption(int action_id)
    {
        if (action_id == 0)
            return false;

        Def.OPT_TRIGGER_TYPE type = (Def.OPT_TRIGGER_TYPE)App.db.Get<int>(DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.opt_trigger_type, action_id);

        return type == Def.OPT_TRIGGER_TYPE.COP_REACTIVE;
    }

    bool IsCopAOption(int action_id)
    {
        if (action_id == 0)
            return false;

        Def.OPT_TRIGGER_TYPE type = (Def.OPT_TRIGGER_TYPE)App.db.Get<int>(DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.opt_trigger_type, action_id);

        return type == Def.OPT_TRIGGER_TYPE.COP_ACTIVE;
    }

    /// <summary>
    /// A trigger type of NONE also counts as an attacker option.
    /// </summary>
    bool IsValidAOption(int action_id)
    {
        if (action_id == 0)
            return false;

        Def.OPT_TRIGGER_TYPE type = (Def.OPT_TRIGGER_TYPE)App.db.Get<int>(DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.opt_trigger_type, action_id);

        return (type == Def.OPT_TRIGGER_TYPE.NONE || type == Def.OPT_TRIGGER_TYPE.ITM_ACTIVE || type == Def.OPT_TRIGGER_TYPE.COP_ACTIVE || type == Def.OPT_TRIGGER_TYPE.SET_ACTIVE);
    }

    bool IsAOptionChanced(int action_id)
    {
        if (action_id == 0)
            return false;

        float val = App.db.Get<float>(DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.chance_act, action_id);
        float randValue = App.rand.Range(0f, 1f);

        return 0f <= randValue && randValue <= val;
    }
    /// <summary>
    /// Id 0 is the empty option slot. Otherwise the option fires when a roll from
    /// App.rand.Range(0f, 1f) is at or below chance_act; a chance_act of 0.3 fires on rolls up to
    /// 0.3.
    /// </summary>
    bool IsOptionChanced(int id)
    {
        if (id == 0)
            return false;

        float val = App.db.Get<float>(DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.chance_act, id);
        float randValue = App.rand.Range(0f, 1f);

        return 0f <= randValue && randValue <= val;
    }

    /// <summary>
    /// Only these four reactive trigger types are evaluated on the defenders.
    /// </summary>
    bool IsValidROption(int action_id)
    {
        if (action_id == 0)
            return false;

        Def.OPT_TRIGGER_TYPE type = (Def.OPT_TRIGGER_TYPE)App.db.Get<int>(DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.opt_trigger_type, action_id);

        return type == Def.OPT_TRIGGER_TYPE.REACTIVE || 
            type == Def.OPT_TRIGGER_TYPE.ITM_REACTIVE || 
            type == Def.OPT_TRIGGER_TYPE.COP_REACTIVE || 
            type == Def.OPT_TRIGGER_TYPE.SET_REACTIVE;
    }

    bool IsROptionChanced(int action_id)
    {
        if (action_id == 0)
            return false;

        float val = App.db.Get<float>(DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.chance_act, action_id);
        float randValue = App.rand.Range(0f, 1f);

        return 0f <= randValue && randValue <= val;
    }

    #endregion

    /// <summary>
    /// One roll is compared with cumulative thresholds. Skill chances of 0.1, 0.05 and 0 with rate
    /// 0 give limits 0.1, 0.15 and 0.15. A critical rate of 0.2 gives 0.2 + 0.8 × 0.15 = 0.32. A
    /// roll of 0.12 picks SKILL_2, 0.3 critical, and 0.5 normal. For a boss, the normal limit is
    /// 0.5 + 0.32 / 2 = 0.66, so 0.8 gives BOSS_SPECIAL_ATTACK. Skills must hold at least three
    /// entries.
    /// </summary>
    Def.ACTION_TYPE GetActionType(BattleCard bc)
    {
        if (is_boss_berserker && IsBossBattle(bc))
        {
            return Def.ACTION_TYPE.CRITICAL_ATTACK;
        }

        int attack_skill = bc.Skills[0];
        int attack2_skill = bc.Skills[1];
        int attack3_skill = bc.Skills[2];

        float skill_operating_rate = bc.skill_operating_rate;
        if (skill_operating_rate < 100f)
        {
            DebugEmptyLogger.Log(string.Format(" {0} 침묵 중", bc.Name));
        }

        // An empty skill slot (id 0) has chance 0 whatever the rate is. For a filled slot,
        // skill_operating_rate is added directly to chance_act and the sum is floored at 0.
        float optact1 = (attack_skill == 0) ? 0 : App.db.Get<float>(DATA_DB.DT.CARD_SKILL, DATA_DB.CARD_SKILL.chance_act, attack_skill) + skill_operating_rate;
        optact1 = System.Math.Max(0, optact1);

        float optact2 = (attack2_skill == 0) ? 0 : App.db.Get<float>(DATA_DB.DT.CARD_SKILL, DATA_DB.CARD_SKILL.chance_act, attack2_skill) + skill_operating_rate;
        optact2 = System.Math.Max(0, optact2);

        float optact3 = (attack3_skill == 0) ? 0 : App.db.Get<float>(DATA_DB.DT.CARD_SKILL, DATA_DB.CARD_SKILL.chance_act, attack3_skill) + skill_operating_rate;
        optact3 = System.Math.Max(0, optact3);

        float ret_attack_state = bc.critical_rate;

        float rand_value = App.rand.Range(0f, 1f);

        float optact1_factor = optact1;
        float optact2_factor = optact1 + optact2;
        float optact3_factor = optact1 + optact2 + optact3;

        float attack_c_factor = ret_attack_state + (1 - ret_attack_state) * optact3_factor;
        float boss_sp_act = 1;



        if (IsBossBattle(bc))
        {
            // Non-boss cards keep boss_sp_act at 1, so every roll above the critical limit becomes
            // a normal attack.
            boss_sp_act = 0.5f + (attack_c_factor / 2);
        }

        if (rand_value <= optact1_factor)
            return Def.ACTION_TYPE.SKILL_1;
        else if(rand_value <= optact2_factor)
            return Def.ACTION_TYPE.SKILL_2;
        else if(rand_value <= optact3_factor)
            return Def.ACTION_TYPE.SKILL_3;
        else if(rand_value <= attack_c_factor)
            return Def.ACTION_TYPE.CRITICAL_ATTACK;
        else if (rand_value <= boss_sp_act)
            return Def.ACTION_TYPE.NORMAL_ATTACK;
        else
            return Def.ACTION_TYPE.BOSS_SPECIAL_ATTACK;
    }

    // 속성 상성 
    bool GetCheckRelation(BattleCard srcc, BattleCard dstc)
    {
        if (srcc.kind == Def.KIND.outer && dstc.kind == Def.KIND.heaven)
            return true;
        else if (srcc.kind == Def.KIND.heaven && dstc.kind == Def.KIND.devildom)
            return true;
        else if (srcc.kind == Def.KIND.devildom && dstc.kind == Def.KIND.outer)
            return true;
        else
            return false;
    }

    /// <summary>
    /// AP × random 0.95–1.05 × (1 + rank gap / 10) × relation × attack_revision. Example: AP 1000,
    /// roll 1.0, rank gap +2, advantage and revision 1 give 1000 × 1.2 × 1.1 = 1320, truncated to
    /// int.
    /// </summary>
    int GetNormalAttackDamage(BattleCard srcc, BattleCard dstc)
    {
        float HIT_RATIO = App.rand.Range(0.95f, 1.05f);

        bool is_rel = GetCheckRelation(srcc, dstc);

        float rel_factor = (is_rel ? 1.1f : 1f);

        float revision = App.db.Get<float>(DATA_DB.DT.STATE_VARIABLE, DATA_DB.STATE_VARIABLE.attack_revision, variable_id);

        int result = (int)(srcc.AP * HIT_RATIO * (1f + ((float)(srcc.rank - dstc.rank)/10)) * rel_factor * revision) ;
        return result;
    }

    /// <summary>
    /// Deals 25–45% of AP to every living opponent, with the rank and relation factors but no
    /// revision.
    /// </summary>
    int GetTotalAttackDamage(BattleCard srcc, BattleCard dstc)
    {
        float HIT_RATIO = App.rand.Range(0.25f, 0.45f);
        bool is_rel = GetCheckRelation(srcc, dstc);

        float rel_factor = (is_rel ? 1.1f : 1f);

        return (int)(srcc.AP * HIT_RATIO * (1f + ((float)(srcc.rank - dstc.rank)/10)) * rel_factor);
    }

    /// <summary>
    /// The full current DP is added to ignore_dp, so GetHpDamage computes the hit against a DP of
    /// 0. The result is then scaled by critical_amount_damage and cri_revision. Example: AP 1000,
    /// roll 1.0, equal ranks, critical_amount_damage 1.5 and revision 1 give 1500.
    /// </summary>
    int GetCriticalAttackDamage(BattleCard srcc, BattleCard dstc)
    {
        bool is_rel = GetCheckRelation(srcc, dstc);

        float ignore_amount = 1;

        Apply_Ignore_DP(dstc, Def.SKILL_IGNORE_DP.PROPORTION, ignore_amount);

        float HIT_RATIO = App.rand.Range(0.95f, 1.05f);

        float rel_factor = (is_rel ? 1.1f : 1f);

        float revision = App.db.Get<float>(DATA_DB.DT.STATE_VARIABLE, DATA_DB.STATE_VARIABLE.cri_revision, variable_id);

        return (int)(srcc.AP * HIT_RATIO * (1f + ((float)(srcc.rank - dstc.rank)/ 10)) * srcc.critical_amount_damage * rel_factor * revision);
    }

    /// <summary>
    /// AP is kept between 0.7 and 2 times ap: with ap 500 that is 350 to 1000. HP is only capped at
    /// hp, because GetHpDamage never takes more than the remaining HP. DP is kept between 0 and 2
    /// times dp.
    /// </summary>
    void ApplyDamage(BattleCard c, bool is_enemy = false)
    {
        if (c.ap_damage != 0)
        {
            int ap_max = c.ap.Multi(2);
            int ap_min = c.ap.Multi(0.7f);
            c.AP += GetApDamage(c);
            if (c.AP > ap_max)
                c.AP = ap_max;
            else if (c.AP < ap_min)
                c.AP = ap_min;
        }
        if (c.hp_damage != 0)
        {
            // total_damage is updated before HP changes, so both GetHpDamage calls see the same HP
            // and return the same value.
            if (is_boss_raid_battle && c.classfiy == (int)Def.CLASSIFY.RD || is_guardian_battle && c.classfiy == (int)Def.CLASSIFY.B)
                total_damage -= GetHpDamage(c);
            

            c.HP += GetHpDamage(c);

			if (c.HP > c.hp)
				c.HP = c.hp;
        }
        if (c.dp_damage != 0)
        {
            int dp_max = c.dp.Multi(2);
            int dp_min = 0;
            c.DP += GetDpDamage(c);
            if (c.DP > dp_max)
                c.DP = dp_max;
            else if (c.DP < dp_min)
                c.DP = dp_min;
        }

        c.critical_amount_damage = System.Math.Min(Def.CRI_DMG_MAX, c.critical_amount_damage);


        // 보스 전투의 누적 데미지 표시
        if (is_boss_raid_battle && c.classfiy == (int)Def.CLASSIFY.RD || is_guardian_battle && c.classfiy == (int)Def.CLASSIFY.B)
        {
			// The running total is recorded whenever a tracked boss card passes through here with
			// a positive total, even if this call changed nothing on it.
			if (total_damage > 0)
	            battle_seq.AddBossRaidDamage(total_damage);
        }
    }

    /// <summary>
    /// Limits a loss to the current AP, so AP never drops below 0 before ApplyDamage clamps it.
    /// </summary>
    int GetApDamage(BattleCard c)
    {
        if (c.AP + c.ap_damage < 0)
            return -c.AP;
        else
            return c.ap_damage;
    }
    int GetDpDamage(BattleCard c)
    {  
        if (c.DP + c.dp_damage < 0)
            return -c.DP;   
        else
            return c.dp_damage;
    }

    // MARK: HP 대미지
    long GetHpDamage(BattleCard c)
    {
        // Healing passes unchanged. Damage is first reduced by dmg_reduce_per, whose cap is
        // written back onto the card, and then by defense using DP minus ignore_dp. Example: -1000
        // with reduction 0.2 gives -800. DP 300 with defense_arg 700 gives a factor of 0.3, so 800
        // - 240 = 560; with dp_arg 0.1 that is 560 - 30 = 530. The method returns -530, limited to
        // -HP.
        long dmg = c.hp_damage;

        // 힐은 체크 대상이 아님.
        if (dmg >= 0)
            return dmg;

        float limit_per = App.db.Get<float>(DATA_DB.DT.STATE_VARIABLE, DATA_DB.STATE_VARIABLE.dmg_reduce_limit_per, variable_id);
        c.dmg_reduce_per = System.Math.Min(c.dmg_reduce_per, limit_per);

        long defalut_DMG = dmg;
        dmg = dmg.Multi(1 - c.dmg_reduce_per);

        DebugEmptyLogger.Log(string.Format("{0} : defalut_DMG {1} ( DMG_R_PER {2} ) => result_DMG {3}", c.Name, defalut_DMG, c.dmg_reduce_per, dmg));

        int dp = c.DP;
        dp -= c.ignore_dp;
        if (dp < 0)
            dp = 0;



        float defense_arg = App.db.Get<float>(DATA_DB.DT.STATE_VARIABLE, DATA_DB.STATE_VARIABLE.defense_arg, variable_id);
        float dp_arg = App.db.Get<float>(DATA_DB.DT.STATE_VARIABLE, DATA_DB.STATE_VARIABLE.dp_arg, variable_id);
        // 데미지 = |DMG| - |DMG| * (DP / (DP + defense_arg)) - DP * dp_arg

        float dp_reduce_factor = (float)(dp) / ((float)dp + defense_arg);
        long abs_dmg = -dmg;
        dmg = -(abs_dmg - abs_dmg.Multi(dp_reduce_factor) - dp.Multi(dp_arg));

        // When the reductions outweigh the damage the hit deals nothing; otherwise it is limited
        // to the card's remaining HP.
        if (dmg >= 0)
            return 0;
        else if (c.HP + dmg < 0)    // 남은 체력을 초과하지 않는다
            return -c.HP;
        else
            return dmg;
    }

    // 데미지 수치 초기화.
    void ResetDamageFactor(BattleCard c)
    {
        // Clears only the pending values. ignore_dp, dmg_reduce_per and the action fields stay in
        // place for the second damage pass in Attack.
        c.ap_damage = c.dp_damage = 0;
        c.hp_damage = 0;
    }

    /// <summary>
    /// Runs after StepAll removes the supporters from the shared player list, so it reverts the
    /// party's own cards and the enemy cards.
    /// </summary>
    void ClearBattleEffect()
    {
        // 파티 보너스 해제
        party.ForEach(bc => { bc.RevertPartyBonus(); });
        p2_info.cards.ForEach(bc => { bc.RevertPartyBonus(); });

        // 스킬 버프 효과 삭제
        party.ForEach(bc => { bc.ClearBuffAll(); });
        p2_info.cards.ForEach(bc => { bc.ClearBuffAll(); });

        // 지속 효과 삭제 
        party.ForEach(bc => { bc.PassiveRevert(); });
        p2_info.cards.ForEach(bc => { bc.PassiveRevert(); });

        // 상태 효과 삭제
        party.ForEach(bc => { bc.ClearStatus(); });
        p2_info.cards.ForEach(bc => { bc.ClearStatus(); });

        // 관계 효과 삭제
        party.ForEach(bc => { bc.ClearPartyOptions(); });
        p2_info.cards.ForEach(bc => { bc.ClearPartyOptions(); });
    }

    void ResetBattleFactor(BattleCard c)
    {
        c.action_type = Def.ACTION_TYPE.NONE;
        // -1 marks that no skill or option is selected until GetTargetBattleCards sets a new one.
        c.action_id = -1;
        c.ap_damage = c.dp_damage = 0;
        c.hp_damage = 0;
        c.ignore_dp = 0;
        c.revive_hp = 0;
        c.ignore_roption = false;
        c.dmg_reduce_per = 0;
    }

    public long GetTotalDamge() 
    {
        return System.Convert.ToInt64(total_damage);
    }


    public void InitTotalDamge()
    {
        total_damage = 0;
    }

    /// <summary>
    /// Pairs each card with its snapshot by index and restores ap, AP, dp and DP, but not HP.
    /// Supporters were appended after the party and have already been removed, so the remaining
    /// player indexes still line up with new_bc_1.
    /// </summary>
    void ResetCardRevision()
    {
        for (int i = 0; i < p1_info.cards.Count; ++i)
        {
            if (new_bc_1[i] != null && p1_info.cards[i] != null)
            {
                p1_info.cards[i].ap = new_bc_1[i].ap;
                p1_info.cards[i].AP = new_bc_1[i].AP;
                p1_info.cards[i].dp = new_bc_1[i].dp;
                p1_info.cards[i].DP = new_bc_1[i].DP;
            }
        }
		for (int i = 0; i < p2_info.cards.Count; ++i)
		{
            if (new_bc_2[i] != null && p2_info.cards[i] != null)
            {
			    p2_info.cards[i].ap = new_bc_2[i].ap;
			    p2_info.cards[i].AP = new_bc_2[i].AP;
			    p2_info.cards[i].dp = new_bc_2[i].dp;
			    p2_info.cards[i].DP = new_bc_2[i].DP;
		    }
	    }
    }
}
