/*
 * Sets up and launches the request screen's battles, plus one fixed tutorial battle script.
 * TutorialBattle4 builds that script with no battle logic. The other methods hide this panel,
 * build a fresh dungeon state and write battle settings into the scene context. They then open a
 * battle, boss, dungeon or card-result panel. The start methods, except the arena one, keep their
 * intro panel in the shared field go, and the execute methods destroy it when the battle panel
 * replaces it. ReturnRequest restores this panel and clears is_tutorial, which every entry method
 * sets.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class GoRequestFuncMgr : MonoBehaviour {
    // =============================================
    //TUTORIAL

    private BattleSequence TutorialBattle4(){
        // Builds the complete script for the fourth tutorial battle by hand. Every card, attack,
        // sound, effect and HP change is listed explicitly, and the winner is assigned rather than
        // computed. A sequence like this is what BattleExecuteSeq and BossBattleSeq accept and
        // store under the "seq" context key.
        BattleSequence seq = new BattleSequence();

        // Creation calls place a card in every slot before any step of the script. The first
        // number after the slot is the card id, which later calls repeat for the same slot.
        seq.AddCreateCard( BattleSequence.CardPos.P_1, 198, 2255, 2255, 0, 0, 5815, 6295, new int[]{15, 73, 0},  Def.RARITY.common);
        
        seq.AddCreateCard( BattleSequence.CardPos.P_2, 207, 1600, 1600, 0, 0, 3400, 3400, new int[]{2, 0, 0},   Def.RARITY.common);
        // Japan and Taiwan get different cards in P_3 to P_5. The same check is repeated for the
        // update calls and, negated, for the P_5 death further down. All three checks must stay in
        // step.
        if(App.conf.country_code == Conf.LOCALE_COUNTRY.Japan ||
           App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan)
        {
	        seq.AddCreateCard( BattleSequence.CardPos.P_3, 39, 955, 955, 0, 0, 1395, 1785, new int[]{4, 0, 0},   Def.RARITY.common);
	        seq.AddCreateCard( BattleSequence.CardPos.P_4, 57, 980, 980, 15, 15, 1635, 1635, new int[]{8, 0, 0},  Def.RARITY.common);
	        seq.AddCreateCard( BattleSequence.CardPos.P_5, 96, 1640, 1640, 0, 0, 2510, 2510, new int[]{4, 0, 0},  Def.RARITY.common);    
	    }
	    else{
	        seq.AddCreateCard( BattleSequence.CardPos.P_3, 6, 905, 905, 0, 0, 1045, 1435, new int[]{4, 0, 0},   Def.RARITY.common);
	        seq.AddCreateCard( BattleSequence.CardPos.P_4, 9, 780, 780, 35, 35, 1435, 1435, new int[]{8, 0, 0},  Def.RARITY.common);
	        seq.AddCreateCard( BattleSequence.CardPos.P_5, 18, 930, 930, 0, 0, 1385, 1385, new int[]{4, 0, 0},  Def.RARITY.common);
	    }
        // M_1 is created here but, unlike the P and B slots, gets no AddUpdateCardInfo call below.
        seq.AddCreateCard( BattleSequence.CardPos.M_1, 526, 5680, 5680, 0, 0, 1435, 1435, new int[]{57, 0, 0},   Def.RARITY.common);
        
        // For each B slot, the two numbers before the array equal the total HP damage the script
        // later adds to it. For example, B_1 is created with 1400 and takes 885 then 515. Its
        // Death effect is added only once that total is reached.
        seq.AddCreateCard( BattleSequence.CardPos.B_1, 24, 400, 400, 0, 0, 1400, 1400, new int[]{8, 0, 0},  Def.RARITY.common);
        seq.AddCreateCard( BattleSequence.CardPos.B_2, 33, 550, 550, 0, 0, 1100, 1100, new int[]{1, 0, 0},  Def.RARITY.common);
        seq.AddCreateCard( BattleSequence.CardPos.B_3, 432, 1000, 1000, 0, 0, 2000, 2000, new int[]{30, 0, 0},  Def.RARITY.common);
        seq.AddCreateCard( BattleSequence.CardPos.B_4, 6, 600, 600, 0, 0, 1000, 1000, new int[]{12, 0, 0},  Def.RARITY.common);
        seq.AddCreateCard( BattleSequence.CardPos.B_5, 60, 100, 100, 0, 0, 2000, 2000, new int[]{7, 0, 0},  Def.RARITY.common);
        
        // The update calls replace the created slots' data with full Card objects. They repeat
        // each slot's card id and the first value of its creation array, e.g. 198 and 15 for P_1.
        seq.AddUpdateCardInfo( BattleSequence.CardPos.P_1, new BattleCard(new Card(0, 198, 21750, 2255, 0, 6295, new int[]{15, 73, 38},  new int[4], Def.CARD_STATE.NORMAL, Def.POWER.D)));
        seq.AddUpdateCardInfo( BattleSequence.CardPos.P_2, new BattleCard(new Card(0, 207, 0, 1600, 0, 3400, new int[]{2 , 49, 3},  new int[4], Def.CARD_STATE.NORMAL, Def.POWER.D)));
        if(App.conf.country_code == Conf.LOCALE_COUNTRY.Japan ||
           App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan)
        {
	        seq.AddUpdateCardInfo( BattleSequence.CardPos.P_3, new BattleCard(new Card(0, 39, 1125, 955, 0, 1785, new int[]{4 , 12, 14}, new int[4], Def.CARD_STATE.NORMAL, Def.POWER.D)));
	        seq.AddUpdateCardInfo( BattleSequence.CardPos.P_4, new BattleCard(new Card(0, 57, 1125, 980, 15, 1635, new int[]{8 , 37, 20}, new int[4], Def.CARD_STATE.NORMAL, Def.POWER.D)));
	        seq.AddUpdateCardInfo( BattleSequence.CardPos.P_5, new BattleCard(new Card(0, 96, 2250, 1640, 0, 2510, new int[]{4 , 25, 27}, new int[4], Def.CARD_STATE.NORMAL, Def.POWER.D)));
	    }
	    else{
	        seq.AddUpdateCardInfo( BattleSequence.CardPos.P_3, new BattleCard(new Card(0, 6, 1125, 905, 0, 1435, new int[]{4 , 12, 14}, new int[4], Def.CARD_STATE.NORMAL, Def.POWER.D)));
	        seq.AddUpdateCardInfo( BattleSequence.CardPos.P_4, new BattleCard(new Card(0, 9, 1125, 780, 35, 1435, new int[]{8 , 37, 20}, new int[4], Def.CARD_STATE.NORMAL, Def.POWER.D)));
	        seq.AddUpdateCardInfo( BattleSequence.CardPos.P_5, new BattleCard(new Card(0, 18, 1125, 930, 0, 1385, new int[]{4 , 25, 27}, new int[4], Def.CARD_STATE.NORMAL, Def.POWER.D)));
	    }            
        seq.AddUpdateCardInfo( BattleSequence.CardPos.B_1, new BattleCard(new Card(0, 24, 0, 400, 0, 1400, new int[]{8 , 25, 37}, new int[4], Def.CARD_STATE.NORMAL, Def.POWER.D)));
        seq.AddUpdateCardInfo( BattleSequence.CardPos.B_2, new BattleCard(new Card(0, 33, 0, 550, 0, 1100, new int[]{1 , 15, 63}, new int[4], Def.CARD_STATE.NORMAL, Def.POWER.D)));
        // B_3 is the only card here given a filled fourth array; every other update passes new
        // int[4], whose elements are all zero.
        seq.AddUpdateCardInfo( BattleSequence.CardPos.B_3, new BattleCard(new Card(0, 432, 0, 1000, 0, 2000, new int[]{30, 15, 49}, new int[]{31, 43, 0, 0} , Def.CARD_STATE.NORMAL, Def.POWER.D)));
        seq.AddUpdateCardInfo( BattleSequence.CardPos.B_4, new BattleCard(new Card(0, 6, 0, 600, 0, 1000, new int[]{12 , 13, 12}, new int[4], Def.CARD_STATE.NORMAL, Def.POWER.D)));
        seq.AddUpdateCardInfo( BattleSequence.CardPos.B_5, new BattleCard(new Card(0, 60, 0, 100, 0, 2000, new int[]{7 , 22, 21}, new int[4], Def.CARD_STATE.NORMAL, Def.POWER.D)));
        
        // Separators split the script into stages: the calls between two AddSeperator calls form
        // one stage. Moving a separator changes which steps, sounds, effects and HP changes are
        // grouped together.
        seq.AddSeperator();
        
        // 戦闘開始
        seq.AddBattleStart();
        seq.AddSeperator();
        
        // B_4 - '198のP_1'
        seq.AddStepForward( BattleSequence.CardPos.P_1 );
        seq.AddSeperator();
        seq.AddEffect( BattleSequence.CardPos.P_1, BattleSequence.Effect.Invoke );
        seq.AddSeperator();
        seq.AddSound( Def.SOUND.se_normal_damage );
        seq.AddEffect( BattleSequence.CardPos.B_4, BattleSequence.Effect.Attacked );
        seq.AddEffect( BattleSequence.CardPos.B_4, BattleSequence.Effect.Shake_by_attack ); // 白黒点滅
        // Each single attack follows one pattern. The attacker steps forward and plays Invoke. The
        // target gets the hit sound, Attacked and Shake_by_attack, then loses HP, and the attacker
        // steps back. Here the 1000 equals B_4's full creation value, so the card-break sound and
        // Death follow.
        seq.AddHPDamage( BattleSequence.CardPos.B_4, -1000 ); 

        seq.AddSeperator();
        seq.AddStepBackward( BattleSequence.CardPos.P_1 );
        seq.AddSeperator();
        seq.AddSound( Def.SOUND.se_cardbreak );
        seq.AddEffect( BattleSequence.CardPos.B_4, BattleSequence.Effect.Death );
                
        // B_2 - '207のP_2'
        seq.AddSeperator();
        seq.AddStepForward( BattleSequence.CardPos.P_2 );
        seq.AddSeperator();
        seq.AddEffect( BattleSequence.CardPos.P_2, BattleSequence.Effect.Invoke );
        seq.AddSeperator();
        seq.AddSound( Def.SOUND.se_normal_damage );
        seq.AddEffect( BattleSequence.CardPos.B_2, BattleSequence.Effect.Attacked );
        seq.AddEffect( BattleSequence.CardPos.B_2, BattleSequence.Effect.Shake_by_attack ); // 白黒点滅
        // 1100 is B_2's full creation value, so B_2 breaks after P_2 steps back.
        seq.AddHPDamage( BattleSequence.CardPos.B_2, -1100 ); 
                
        seq.AddSeperator();
        seq.AddStepBackward( BattleSequence.CardPos.P_2 );
        seq.AddSeperator();
        seq.AddSound( Def.SOUND.se_cardbreak );
        seq.AddEffect( BattleSequence.CardPos.B_2, BattleSequence.Effect.Death );
        
        // B_1  - 'P_3'
        seq.AddSeperator();
        seq.AddStepForward( BattleSequence.CardPos.P_3 );
        seq.AddSeperator();
        seq.AddEffect( BattleSequence.CardPos.P_3, BattleSequence.Effect.Invoke );
        seq.AddSeperator();
        seq.AddSound( Def.SOUND.se_normal_damage );
        seq.AddEffect( BattleSequence.CardPos.B_1, BattleSequence.Effect.Attacked );
        seq.AddEffect( BattleSequence.CardPos.B_1, BattleSequence.Effect.Shake_by_attack ); // 白黒点滅
        // 885 leaves B_1 at 1400 - 885 = 515, so no Death is added yet. B_1 still gets its own
        // attack before P_4 finishes it.
        seq.AddHPDamage( BattleSequence.CardPos.B_1, -885 ); 
        
        // B_1  - 'P_2'
        seq.AddSeperator();
        // P_3 steps back before B_1 steps forward. As elsewhere in this script, only one card is
        // stepped forward at a time.
        seq.AddStepBackward( BattleSequence.CardPos.P_3 );
        seq.AddSeperator();
        seq.AddStepForward( BattleSequence.CardPos.B_1 );
        seq.AddSeperator();
        seq.AddEffect( BattleSequence.CardPos.B_1, BattleSequence.Effect.Invoke );
        seq.AddSeperator();
        seq.AddSound( Def.SOUND.se_normal_damage );
        seq.AddEffect( BattleSequence.CardPos.P_2, BattleSequence.Effect.Attacked );
        seq.AddEffect( BattleSequence.CardPos.P_2, BattleSequence.Effect.Shake_by_attack ); // 白黒点滅
        // P_2 survives this hit. With the 245 from the mass attack below, its total loss is 320 +
        // 245 = 565 against a creation value of 1600.
        seq.AddHPDamage( BattleSequence.CardPos.P_2, -320 );
                                                
        // B_1  - 'P_4'
        seq.AddSeperator();
        seq.AddStepBackward( BattleSequence.CardPos.B_1 );
        seq.AddSeperator();
        seq.AddStepForward( BattleSequence.CardPos.P_4 );
        seq.AddSeperator();
        seq.AddEffect( BattleSequence.CardPos.P_4, BattleSequence.Effect.Invoke );
        seq.AddSeperator();
        seq.AddSound( Def.SOUND.se_normal_damage );
        seq.AddEffect( BattleSequence.CardPos.B_1, BattleSequence.Effect.Attacked );
        seq.AddEffect( BattleSequence.CardPos.B_1, BattleSequence.Effect.Shake_by_attack ); // 白黒点滅
        // 515 is exactly what the earlier 885 hit left of B_1's 1400, so B_1 breaks after P_4
        // steps back.
        seq.AddHPDamage( BattleSequence.CardPos.B_1, -515 );
        
        seq.AddSeperator();
        seq.AddStepBackward( BattleSequence.CardPos.P_4 );
        seq.AddSeperator();
        seq.AddSound( Def.SOUND.se_cardbreak );
        seq.AddEffect( BattleSequence.CardPos.B_1, BattleSequence.Effect.Death );
        
        
        // 全体攻撃  - 'B_3'
        seq.AddSeperator();
        seq.AddStepForward( BattleSequence.CardPos.B_3 );
        seq.AddSeperator();
        // The mass attack plays one area sound, then Attacked on all six player-side slots, then
        // their Shake_by_attack effects, then one HP change per slot, all in a single stage. No
        // Invoke effect is added for B_3 here.
        seq.AddSound( Def.SOUND.se_mass_normal_damage );
        seq.AddEffect( BattleSequence.CardPos.P_1, BattleSequence.Effect.Attacked );
        seq.AddEffect( BattleSequence.CardPos.P_2, BattleSequence.Effect.Attacked );
        seq.AddEffect( BattleSequence.CardPos.P_3, BattleSequence.Effect.Attacked );
        seq.AddEffect( BattleSequence.CardPos.P_4, BattleSequence.Effect.Attacked );
        seq.AddEffect( BattleSequence.CardPos.P_5, BattleSequence.Effect.Attacked );
        seq.AddEffect( BattleSequence.CardPos.M_1, BattleSequence.Effect.Attacked );
        seq.AddEffect( BattleSequence.CardPos.P_1, BattleSequence.Effect.Shake_by_attack ); // 白黒点滅
        seq.AddEffect( BattleSequence.CardPos.P_2, BattleSequence.Effect.Shake_by_attack ); // 白黒点滅
        seq.AddEffect( BattleSequence.CardPos.P_3, BattleSequence.Effect.Shake_by_attack ); // 白黒点滅
        seq.AddEffect( BattleSequence.CardPos.P_4, BattleSequence.Effect.Shake_by_attack ); // 白黒点滅
        seq.AddEffect( BattleSequence.CardPos.P_5, BattleSequence.Effect.Shake_by_attack ); // 白黒点滅
        seq.AddEffect( BattleSequence.CardPos.M_1, BattleSequence.Effect.Shake_by_attack ); // 白黒点滅
        seq.AddHPDamage( BattleSequence.CardPos.P_1, -240 );
        seq.AddHPDamage( BattleSequence.CardPos.P_2, -245 );
        seq.AddHPDamage( BattleSequence.CardPos.P_3, -300 );
        seq.AddHPDamage( BattleSequence.CardPos.P_4, -312 );
        // P_5's 309 is the first of two hits on it; the second comes from B_3's skill below.
        seq.AddHPDamage( BattleSequence.CardPos.P_5, -309 );
        seq.AddHPDamage( BattleSequence.CardPos.M_1, -160 );
        
        seq.AddSeperator();
        seq.AddStepBackward( BattleSequence.CardPos.B_3 );
        seq.AddSeperator();
        // B_3 steps back and at once forward again, so its skill cut scene begins from a new
        // forward step.
        seq.AddStepForward( BattleSequence.CardPos.B_3 );
        
        // オパールの「じょうれん」演出
        seq.AddSeperator();
        // The cut scene arguments repeat B_3's card id 432 and the first value, 30, of the array
        // it was created with. M_1's cut scene below does the same with 526 and 57.
        seq.AddSkillCutScene( BattleSequence.CardPos.B_3, 432, 30 );
        seq.AddSeperator();    
        seq.AddSkill( BattleSequence.CardPos.P_5, 30 );
        seq.AddSeperator();
        seq.AddEffect( BattleSequence.CardPos.P_5, BattleSequence.Effect.Shake_by_attack ); // 白黒点滅
        // Outside Japan and Taiwan, P_5 was created with 1385, so 309 + 1076 = 1385 breaks it and
        // the block below adds its death. In those two locales it was created with 2510 and keeps
        // 2510 - 1385 = 1125, so no death is added.
        seq.AddHPDamage( BattleSequence.CardPos.P_5, -1076 );
        
        seq.AddSeperator();
        seq.AddStepBackward( BattleSequence.CardPos.B_3 );
        seq.AddSeperator();
        
        // This must stay the exact negation of the locale checks that chose which P_5 card was
        // created.
        if(App.conf.country_code != Conf.LOCALE_COUNTRY.Japan &&
           App.conf.country_code != Conf.LOCALE_COUNTRY.Taiwan)
        {
	        seq.AddSound( Def.SOUND.se_cardbreak );
	        seq.AddEffect( BattleSequence.CardPos.P_5, BattleSequence.Effect.Death );
	        seq.AddSeperator();
        }
        
        
        // かたひざてんかくらい演出   
        seq.AddStepForward( BattleSequence.CardPos.M_1 );
        seq.AddSeperator();
        seq.AddSkillCutScene( BattleSequence.CardPos.M_1, 526, 57 );
        seq.AddSeperator();    
        // The skill targets the enemy zone rather than a slot. The hits that follow land on B_3
        // and B_5, the two enemies still standing after B_4, B_2 and B_1 broke.
        seq.AddSkillZone( BattleSequence.ZonePos.EnemyZone, 57 ); 
        seq.AddSeperator();
        seq.AddEffect( BattleSequence.CardPos.B_3, BattleSequence.Effect.Shake_by_attack ); // 白黒点滅
        seq.AddEffect( BattleSequence.CardPos.B_5, BattleSequence.Effect.Shake_by_attack ); // 白黒点滅
        seq.AddHPDamage( BattleSequence.CardPos.B_3, -2000 );
        // 2000 is the full creation value of both B_3 and B_5. Both break below, each in its own
        // stage.
        seq.AddHPDamage( BattleSequence.CardPos.B_5, -2000 );
        
        seq.AddSeperator();
        seq.AddStepBackward( BattleSequence.CardPos.M_1 );
        seq.AddSeperator();
        
        seq.AddSound( Def.SOUND.se_cardbreak );
        seq.AddEffect( BattleSequence.CardPos.B_3, BattleSequence.Effect.Death );
        
        seq.AddSeperator();
        seq.AddSound( Def.SOUND.se_cardbreak );
        seq.AddEffect( BattleSequence.CardPos.B_5, BattleSequence.Effect.Death );
        
        // 戦闘終了
        seq.AddBattleEnd();
        seq.AddSeperator();
        
        // The winner is set directly rather than derived from the HP changes above, so editing the
        // damage figures does not change it.
        seq.winner = BATTLE_WINNER.PLAYER;
        return seq;
    }

    /// <summary>
    /// Opens an arena-style intro panel without creating a dungeon or battle logic. The panel is
    /// held only in the local event_btn, not in go, so the execute methods below do not destroy it.
    /// </summary>
    private void BattleStartExecute4PVP(string finish_fun, int my_pl, int user_pl, string user_nickname, int user_lvl, string user_msg){

        is_tutorial = true;
        var pnl = this.gameObject.FGetComp<UIPanelAlpha>();
        var anm = this.gameObject.FGetComp<Animan>();
        // All entry methods except CardGetPnl play this same "dial_out" animation on this panel
        // before another panel takes over.
        anm.PlayAnimation("dial_out", false, false);
        
        // Quick mode on the ScRequest component at the top of App.sm is switched off before any
        // battle panel appears.
        App.sm.PeekComp<ScRequest>().SetQuick( false );

        var _atlas_lst = new List<string>();
        // Atlas names are built from the two player ids. For example, my_pl 3 and user_pl 7 give
        // "3_character_image" and "7_character_image". Neither loading coroutine is waited on
        // before the panel is created.
        _atlas_lst.Add(string.Format("{0}_character_image", my_pl));
        _atlas_lst.Add(string.Format("{0}_character_image", user_pl));
        StartCoroutine( GoScreenManager.Inst.SingleAtlasLoding(_atlas_lst) );
        StartCoroutine( GoScreenManager.Inst.CoBattleAtlasLoding() );

        GameObject event_btn = App.prefab.InstantiatePrefab( "Panels/pnl_battle_start_arena_replay" );
        var a_coli = event_btn.FGetComp<BoxCollider>();
        // The box collider is moved to z -100 and enlarged to 2000 by 2000, so the start panel's
        // click area extends far beyond a small default box.
        a_coli.center = new Vector3(0, 0, -100);
        a_coli.size = new Vector3(2000, 2000, 1);
        var gbs = event_btn.FGetComp<GoArenaBattleStart>();
        // Only the first five arguments come from the caller. The rest are fixed: 0, an empty
        // string, false, -1 and NONE tiers.
        gbs.InvalidateData( my_pl, user_pl, user_nickname, user_lvl, user_msg, 0, string.Empty, false, -1, Def.CREW_PVP_TIER.NONE, -1, Def.CREW_PVP_TIER.NONE, false);
        // The panel is handed this game object and the method name finish_fun.
        gbs.AddArenaBattleEvent( this.gameObject, finish_fun );   

        // Every panel created here is added to App.tr.t_res; ReturnRequest calls
        // App.tr.TutorialUnload when control comes back.
        App.tr.t_res.Add(event_btn);
        
    }

    // 戦闘開始
    private void BattleStartExecute( string finish_fun, bool rare_battle = false){

        // Opens the normal battle intro panel; the battle itself is set up later by BattleExecute
        // or BattleExecuteSeq.
        is_tutorial = true;
        var pnl = this.gameObject.FGetComp<UIPanelAlpha>();
        var anm = this.gameObject.FGetComp<Animan>();
        anm.PlayAnimation("dial_out", false, false);
        
        App.sm.PeekComp<ScRequest>().SetQuick( false );
        
        StartCoroutine( GoScreenManager.Inst.CoBattleAtlasLoding() );
        
        // The intro panel is kept in go so that the execute method called afterwards destroys it
        // when the battle panel replaces it.
        go = App.prefab.InstantiatePrefab( "Panels/pnl_battle_start" );
        App.tr.t_res.Add(go);
        go.FGetComp<GoBattleStart>().AddEvent( this.gameObject, finish_fun );   
        // rare_battle only adds the encounter effect to the intro panel; the battle type is
        // written to the context later by the execute method.
        if( rare_battle ){
            go.FGetComp<GoBattleStart>().ShowEncounterDirecting(rare_battle);
        }
    }
    
    /// <summary>
    /// Inserts or overwrites ctx[key]. Dictionary.Add alone would throw ArgumentException when a
    /// key such as "seq" is still present from an earlier battle on the same context.
    /// </summary>
    private void SetCTX( Dictionary<string,object> ctx, string key, object data ){
        if( ctx.ContainsKey(key) )
            ctx[key] = data;
        else
            ctx.Add( key, data );
    }
    
    /// <summary>
    /// Simulates a battle against battle_card and opens the normal battle panel. The old go is
    /// destroyed and a fresh dungeon replaces App.my.dungeon. The whole battle is then initialized
    /// and stepped, and the context keys are written before StartReqSwap.
    /// </summary>
    private void BattleExecute(List<BattleCard> battle_card, int continue_in_failure, bool rare_battle = false){
        is_tutorial = true;
        var pnl = this.gameObject.FGetComp<UIPanelAlpha>();
        var anm = this.gameObject.FGetComp<Animan>();
        anm.PlayAnimation("dial_out", false, false);
        
        App.sm.PeekComp<ScRequest>().SetQuick( false );
        
        // Removes the intro panel left in go by a start method; the null check covers a call made
        // without one.
        if( go != null ){
            GameObject.Destroy(go);
            go = null;
        }

        // Each battle gets a new Dungeon with a checked mission, a new Explorer and a BATTLE step
        // reward holding an empty Card. These replace whatever App.my.dungeon held before.
        DUNGEON.Dungeon dg = new DUNGEON.Dungeon();
        App.my.dungeon = dg;
        App.my.dungeon.mission = new DUNGEON.Mission();
        App.my.dungeon.mission.is_checked = true;
        App.my.dungeon.explorer = new Explorer();

        var sr = App.my.dungeon.step_reward = new StepReward();
        sr.step_type = DUNGEON.DUNGEON_STEP_TYPE.BATTLE;
        sr.brt = Def.BATTLE_TYPE.NORMAL;
        sr.card = new Card();
        
        BattleLogic.BATTLE_USER_INFO b0;
        // Side 0 is the player's current party with their title, guild bonus and guild name. Side
        // 1 is the caller's cards with title 0, no guild bonus and an empty guild name.
        b0.cards = App.my.GetPartyBattleCards();
        b0.title_id = App.my.user_info.Get_Title();
        b0.guild_bonus = App.gm.GetGuildBonus(true);
        b0.guild_name = App.gm.m_GuildInfo.guildName;
        BattleLogic.BATTLE_USER_INFO b1;
        b1.cards = battle_card ;
        b1.title_id = 0;
        b1.guild_bonus = new Dictionary<int, int>();
        b1.guild_name = string.Empty;

        // The seed is reset before InitBattle, so both initialization and StepAll use the new
        // random state. StepAll runs the whole battle here, before the battle panel exists.
        App.rand.ResetSeed_Time();
        App.my.dungeon.battle_logic.InitBattle(b0, b1, false);
        App.my.dungeon.battle_logic.StepAll();

        App.my.dungeon.is_stepable = true;

        var ctx = App.sm.PeekCTX();
        SetCTX(ctx, "battle_mode", Def.BATTLE_MODE.REQUEST);
        // rare_battle selects only the battle_type key; the step reward's brt stays NORMAL either
        // way.
        if( rare_battle ){
            SetCTX(ctx, "battle_type", Def.BATTLE_TYPE.RARE);
        }else{
            SetCTX(ctx, "battle_type", Def.BATTLE_TYPE.NORMAL);
        }        
        // dungeon_id is fixed at 0, and continue_in_failure is passed through from the caller
        // unchanged.
        SetCTX(ctx, "dungeon_id", 0);
        SetCTX(ctx, "continue_in_failure", continue_in_failure);
        
        // Atlases are derived from the enemy cards; the swapped-in panel becomes the new go and is
        // tracked in t_res.
        var _atlas_lst = GetReqBattleAtlases(battle_card);
        go = GoScreenManager.Inst.StartReqSwap("pnl_battle_normal", _atlas_lst );
        App.tr.t_res.Add(go);
    }
    
    /// <summary>
    /// Same setup as BattleExecute but with no battle logic. The prepared seq is stored under
    /// "seq", and the caller supplies the atlas list because there are no cards to derive it from.
    /// </summary>
    private void BattleExecuteSeq(BattleSequence seq, int continue_in_failure, List<string> atlas_lst, bool rare_battle = false){
        is_tutorial = true;
        var pnl = this.gameObject.FGetComp<UIPanelAlpha>();
        var anm = this.gameObject.FGetComp<Animan>();
        anm.PlayAnimation("dial_out", false, false);
        
        App.sm.PeekComp<ScRequest>().SetQuick( false );
        
        if( go != null ){
            GameObject.Destroy(go);
            go = null;
        }

        DUNGEON.Dungeon dg = new DUNGEON.Dungeon();
        App.my.dungeon = dg;
        App.my.dungeon.mission = new DUNGEON.Mission();
        App.my.dungeon.mission.is_checked = true;
        App.my.dungeon.explorer = new Explorer();

        var sr = App.my.dungeon.step_reward = new StepReward();
        sr.step_type = DUNGEON.DUNGEON_STEP_TYPE.BATTLE;
        sr.brt = Def.BATTLE_TYPE.NORMAL;
        sr.card = new Card();

        App.rand.ResetSeed_Time();
        App.my.dungeon.is_stepable = true;

        var ctx = App.sm.PeekCTX();
        SetCTX(ctx, "battle_mode", Def.BATTLE_MODE.REQUEST);
        // seq is written before StartReqSwap, so the context already holds it when the battle
        // panel starts.
        SetCTX(ctx, "seq", seq);
        if( rare_battle ){
            SetCTX(ctx, "battle_type", Def.BATTLE_TYPE.RARE);
        }else{
            SetCTX(ctx, "battle_type", Def.BATTLE_TYPE.NORMAL);
        }        
        SetCTX(ctx, "dungeon_id", 0);
        SetCTX(ctx, "continue_in_failure", continue_in_failure);
        
        go = GoScreenManager.Inst.StartReqSwap("pnl_battle_normal", atlas_lst);
        App.tr.t_res.Add(go);
    }

    // ボス戦闘開始
    private void BossBattleStartExecute( string finish_fun, int boss_id){
        
        // Opens the boss intro for boss_id. Unlike BattleStartExecute, it writes battle_mode
        // REQUEST into the context already here. The panel is kept in go for the boss execute
        // methods to destroy.
        is_tutorial = true;
        var pnl = this.gameObject.FGetComp<UIPanelAlpha>();
        var anm = this.gameObject.FGetComp<Animan>();
        anm.PlayAnimation("dial_out", false, false);
        
		App.sm.PeekComp<ScRequest>().SetQuick( false );
        
		var ctx = App.sm.PeekCTX();
        SetCTX(ctx, "battle_mode", Def.BATTLE_MODE.REQUEST);
		StartCoroutine( GoScreenManager.Inst.CoBattleAtlasLoding() );

        go = App.prefab.InstantiatePrefab( "Panels/pnl_battle_start_boss" );
        App.tr.t_res.Add(go);
        var gbb = go.FGetComp<GoBattleStartBoss>();
        // The click event is registered before Play, so the callback is in place before the intro
        // starts.
        gbb.AddClickEvent(this.gameObject, finish_fun);
        gbb.Play(boss_id);
    }
    
    /// <summary>
    /// Boss version of BattleExecute. The context keys are written first, the step type is
    /// BOSS_BATTLE and no battle_type key is set. The optional supporters choose between two
    /// InitBattle calls.
    /// </summary>
    private void BossBattleExecute(List<BattleCard> battle_card, int continue_in_failure, List<BattleCard> supporters = null){
        is_tutorial = true;
        var pnl = this.gameObject.FGetComp<UIPanelAlpha>();
        var anm = this.gameObject.FGetComp<Animan>();
        anm.PlayAnimation("dial_out", false, false);
        
        App.sm.PeekComp<ScRequest>().SetQuick( false );
        
        if( go != null ){
            GameObject.Destroy(go);
            go = null;
        }
        
        var ctx = App.sm.PeekCTX();
        SetCTX(ctx, "battle_mode", Def.BATTLE_MODE.REQUEST);
        SetCTX(ctx, "dungeon_id", 0);
        SetCTX(ctx, "continue_in_failure", continue_in_failure);

        DUNGEON.Dungeon dg = new DUNGEON.Dungeon();
        App.my.dungeon = dg;
        App.my.dungeon.mission = new DUNGEON.Mission();
        App.my.dungeon.mission.is_checked = true;
        App.my.dungeon.explorer = new Explorer();
        var sr = App.my.dungeon.step_reward = new StepReward();
        sr.step_type = DUNGEON.DUNGEON_STEP_TYPE.BOSS_BATTLE;
        sr.brt = Def.BATTLE_TYPE.NORMAL;
        sr.card = new Card();
        
        BattleLogic.BATTLE_USER_INFO b0;
        b0.cards = App.my.GetPartyBattleCards();
        b0.title_id = App.my.user_info.Get_Title();
        b0.guild_bonus = App.gm.GetGuildBonus(true);
        b0.guild_name = App.gm.m_GuildInfo.guildName;
        BattleLogic.BATTLE_USER_INFO b1;
        b1.cards = battle_card ;
        b1.title_id = 0;
        b1.guild_bonus = new Dictionary<int, int>();
        b1.guild_name = string.Empty;        
        App.rand.ResetSeed_Time();
        
        // With supporters, the list is passed to InitBattle; without them, the same call with
        // false as in BattleExecute is used.
        if( supporters != null ){
            App.my.dungeon.battle_logic.InitBattle(b0, b1, supporters);
        }else{
            App.my.dungeon.battle_logic.InitBattle(b0, b1, false);
        }
        App.my.dungeon.battle_logic.StepAll();
        App.my.dungeon.is_stepable = true;
        // supporters, null or not, is also passed to GetReqBattleAtlases along with the enemy
        // cards.
        var _atlas_lst = GetReqBattleAtlases(battle_card, supporters);
        go = GoScreenManager.Inst.StartReqSwap("pnl_battle_boss", _atlas_lst );
        App.tr.t_res.Add(go);
    }
    
    /// <summary>
    /// Boss counterpart of BattleExecuteSeq. The scripted seq goes into the context, and the boss
    /// panel is swapped in with the caller's atlases without initializing battle logic.
    /// </summary>
    private void BossBattleSeq(BattleSequence seq, int continue_in_failure, List<string> atlas_lst){
        is_tutorial = true;
        var pnl = this.gameObject.FGetComp<UIPanelAlpha>();
        var anm = this.gameObject.FGetComp<Animan>();
        anm.PlayAnimation("dial_out", false, false);
        
        App.sm.PeekComp<ScRequest>().SetQuick( false );
        
        if( go != null ){
            GameObject.Destroy(go);
            go = null;
        }
        
        var ctx = App.sm.PeekCTX();
        SetCTX(ctx, "battle_mode", Def.BATTLE_MODE.REQUEST);
        SetCTX(ctx, "dungeon_id", 0);
        SetCTX(ctx, "continue_in_failure", continue_in_failure);
        SetCTX(ctx, "seq", seq);

        DUNGEON.Dungeon dg = new DUNGEON.Dungeon();
        App.my.dungeon = dg;
        App.my.dungeon.mission = new DUNGEON.Mission();
        App.my.dungeon.mission.is_checked = true;
        App.my.dungeon.explorer = new Explorer();
        var sr = App.my.dungeon.step_reward = new StepReward();
        sr.step_type = DUNGEON.DUNGEON_STEP_TYPE.BOSS_BATTLE;
        sr.brt = Def.BATTLE_TYPE.NORMAL;
        sr.card = new Card();
        
        App.rand.ResetSeed_Time();
        App.my.dungeon.is_stepable = true;
        go = GoScreenManager.Inst.StartReqSwap("pnl_battle_boss", atlas_lst );
        App.tr.t_res.Add(go);
    }

    // エクスプローラ
    private void ExplorerExecute( StepReward sr, string finish_fun ){
        // Opens the dungeon panel for one prepared step. The caller's StepReward is installed as
        // given instead of a built battle reward. finish_fun is registered on ScRequestDungeon
        // together with this game object.
        is_tutorial = true;
        var pnl = this.gameObject.FGetComp<UIPanelAlpha>();
        var anm = this.gameObject.FGetComp<Animan>();
        anm.PlayAnimation("dial_out", false, false);
        
        App.sm.PeekComp<ScRequest>().SetQuick( false );
        
        if( go != null ){
            GameObject.Destroy(go);
            go = null;
        }
        
        DUNGEON.Dungeon dg = new DUNGEON.Dungeon();
        App.my.dungeon = dg;
        App.my.dungeon.mission = new DUNGEON.Mission();
        App.my.dungeon.mission.is_checked = true;
        App.my.dungeon.explorer = new Explorer();

        App.my.dungeon.step_reward = sr;

        App.rand.ResetSeed_Time();
        App.my.dungeon.is_stepable = true;
        go = App.prefab.InstantiatePrefab( "Panels/pnl_dungeon" );
        go.FGetComp<ScRequestDungeon>().AddEvent( this.gameObject, finish_fun );   
        App.tr.t_res.Add( go );
    }
    
    /// <summary>
    /// Brings this panel back after any method above. It unloads tutorial resources, restores full
    /// alpha (CardGetPnl sets it to 0) and unit scale, refreshes the background and clears
    /// is_tutorial.
    /// </summary>
    public void ReturnRequest(){
        App.tr.TutorialUnload();
        this.gameObject.FGetComp<UIPanelAlpha>().alpha = 1;
        this.gameObject.transform.localScale = Vector3.one;
        this.FGetComp<ScRequest>().RefreshBackGround();
        is_tutorial = false;
    }
    
    /// <summary>
    /// Hides this panel and plays the card-get movie. Only in the movie's callback is cd stored
    /// under "card" and the result panel opened.
    /// </summary>
    private void CardGetPnl( Card cd, string ok_fn){
        is_tutorial = true;
        this.FGetComp<UIPanelAlpha>().alpha = 0;
        App.movie.PlayExternal( Def.MOVIE.normal_card_get, ()=>{
            var ctx = App.sm.PeekCTX();
            SetCTX(ctx, "card", cd);
            // The preload coroutine is started but not awaited; the prefab is instantiated right
            // after it.
            StartCoroutine( GoScreenManager.Inst.PreLoading("pnl_result_getcard") );
            go = App.prefab.InstantiatePrefab( "Panels/pnl_result_getcard" );
            App.tr.t_res.Add(go);
            go.FGetComp<GuiResultGetCard>().AddEvent( ()=>{
                // ok_fn is a method name sent to this game object. DontRequireReceiver keeps
                // SendMessage from logging an error when no component here has a method by that
                // name.
                SendMessage(ok_fn, SendMessageOptions.DontRequireReceiver);
            });
        }, false );
    }        
}
