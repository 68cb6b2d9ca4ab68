/*
 * Builds two fixed tutorial battles as BattleSequence objects, each returned by a private method
 * of this partial MonoBehaviour. Both methods follow the same order: create every card slot with
 * AddCreateCard, attach full card data to the same slots with AddUpdateCardInfo, append the
 * timeline of steps, attacks, skills, sounds, HP changes and deaths, then close with AddBattleEnd
 * and a fixed winner. The only runtime input is App.conf.country_code, which swaps the cards
 * placed in P_3 to P_5 and, in the first battle, the cut-scene shown for P_3. Nothing is computed
 * or random, so the numbers must be kept consistent with each other by hand.
 */
using UnityEngine;
using static Def;

/// <summary>
/// GoRequestFuncMgrのホルダの役割をするのみ
/// </summary>
public partial class GoRequestFuncMgr : MonoBehaviour {


	/// <summary>
	/// Scripts a battle of five player cards against four enemy cards that ends with every enemy
	/// slot, E_1 to E_4, given a Death effect and the player as winner. Player cards take damage
	/// but none is knocked out. Each call builds and returns a new BattleSequence.
	/// </summary>
	private BattleSequence TutorialBattle1()
	{
		// Every Add call below goes to this one object, and the order matters: cards are created
		// and filled in before AddBattleStart, so each later step names a slot that already holds
		// a card.
		BattleSequence BSeq = new BattleSequence();
		
		// P_1 and P_2 are the same in every region; only P_3 to P_5 depend on the country check
		// that follows.
		BSeq.AddCreateCard( BattleSequence.CardPos.P_1 	,	 198 	,	 2255.0f 	,	 2255.0f 	,	 0.00f 	,	 0.00f 	,	 6295.0f 	,	 6295.0f 	,	new int[3]{ 15 		,	 73  	,  	 0 }	,	 Def.RARITY.common);// data_id
		BSeq.AddCreateCard( BattleSequence.CardPos.P_2 	,	 3 	,	 805.0f 	,	 805.0f 	,	 0.00f 	,	 0.00f 	,	 1635.0f 	,	 1635.0f 	,	new int[3]{ 8 		,	 0  	,  	 0 }	,	 Def.RARITY.common);
		// Japan and Taiwan get card ids 39, 57 and 96 in P_3 to P_5 with their own stats, while
		// every other country gets 6, 9 and 18. This same test is repeated for AddUpdateCardInfo
		// and for the P_3 cut-scene, and all three must take the same branch, or a slot's card
		// data would not match its creation or its cut-scene.
		if(App.conf.country_code==Conf.LOCALE_COUNTRY.Japan||App.conf.country_code==Conf.LOCALE_COUNTRY.Taiwan)
		{
			BSeq.AddCreateCard( BattleSequence.CardPos.P_3 	,	 39 	,	 955.0f 	,	 955.0f 	,	 0.00f 	,	 0.00f 	,	 1785.0f 	,	 1785.0f 	,	new int[3]{ 4 		,	 0  	,  	 0 }	,	 Def.RARITY.common);
			BSeq.AddCreateCard( BattleSequence.CardPos.P_4 	,	 57 	,	 980.0f 	,	 980.0f 	,	 15.00f 	,	 15.00f 	,	 1635.0f 	,	 1635.0f 	,	new int[3]{ 8 		,	 0  	,  	 0 }	,	 Def.RARITY.common);
			BSeq.AddCreateCard( BattleSequence.CardPos.P_5 	,	 96 	,	 1640.0f 	,	 1640.0f 	,	 0.00f 	,	 0.00f 	,	 2510.0f 	,	 2510.0f 	,	new int[3]{ 4 		,	 0  	,  	 0 }	,	 Def.RARITY.common);
		}
		else
		{
			BSeq.AddCreateCard( BattleSequence.CardPos.P_3 	,	 6 	,	 905.0f 	,	 905.0f 	,	 0.00f 	,	 0.00f 	,	 1435.0f 	,	 1435.0f 	,	new int[3]{ 4 		,	 0  	,  	 0 }	,	 Def.RARITY.common);
			BSeq.AddCreateCard( BattleSequence.CardPos.P_4 	,	 9 	,	 780.0f 	,	 780.0f 	,	 35.00f 	,	 35.00f 	,	 1435.0f 	,	 1435.0f 	,	new int[3]{ 8 		,	 0  	,  	 0 }	,	 Def.RARITY.common);
			BSeq.AddCreateCard( BattleSequence.CardPos.P_5 	,	 18 	,	 930.0f 	,	 930.0f 	,	 0.00f 	,	 0.00f 	,	 1385.0f 	,	 1385.0f 	,	new int[3]{ 4 		,	 0  	,  	 0 }	,	 Def.RARITY.common);
		}
		// For each enemy, the last float pair is exactly what the later AddHPDamage calls on that
		// slot remove before its Death effect: E_1 1100 = 936 + 164, E_2 400, E_3 2000 and E_4
		// 1600 in single hits. Changing one of these values means changing that enemy's damage
		// calls to the same total.
		BSeq.AddCreateCard( BattleSequence.CardPos.E_1 	,	 33 	,	 550.0f 	,	 550.0f 	,	 0.00f 	,	 0.00f 	,	 1100.0f 	,	 1100.0f 	,	new int[3]{ 1 		,	 0  	,  	 0 }	,	 Def.RARITY.common);
		BSeq.AddCreateCard( BattleSequence.CardPos.E_2 	,	 48 	,	 900.0f 	,	 900.0f 	,	 0.00f 	,	 0.00f 	,	 400.0f 	,	 400.0f 	,	new int[3]{ 4 		,	 0  	,  	 0 }	,	 Def.RARITY.common);
		BSeq.AddCreateCard( BattleSequence.CardPos.E_3 	,	 60 	,	 100.0f 	,	 100.0f 	,	 0.00f 	,	 0.00f 	,	 2000.0f 	,	 2000.0f 	,	new int[3]{ 7 		,	 0  	,  	 0 }	,	 Def.RARITY.common);
		BSeq.AddCreateCard( BattleSequence.CardPos.E_4 	,	 63 	,	 900.0f 	,	 900.0f 	,	 0.00f 	,	 0.00f 	,	 1600.0f 	,	 1600.0f 	,	new int[3]{ 8 		,	 0  	,  	 0 }	,	 Def.RARITY.common);
		
		// Second pass over the same slots: the Card's second argument repeats the id passed to
		// AddCreateCard, and for P_1 its fourth and sixth arguments, 2255 and 6295, repeat the
		// first and last float values given there. The trailing comment names the character for
		// the slot.
		BSeq.AddUpdateCardInfo(BattleSequence.CardPos.P_1 , new BattleCard(new Card(	 0 	,	 198 	,	 21750 	,	 2255 	,	 0 	,	 6295 	,	new int[3]{ 15 		,	 73  	,  	 38 }	,	new int[4]{ 0 	,	 0 	,	 0 	,	 0 }	,	Def.CARD_STATE.NORMAL 	,	 Def.POWER.D 	,	null	,	null	,	null	,	Def.CARD_STATE_DETAIL.NONE 	,	0//player_kerb
		)));
		BSeq.AddUpdateCardInfo(BattleSequence.CardPos.P_2 , new BattleCard(new Card(	 0 	,	 3 	,	 1125 	,	 805 	,	 0 	,	 1635 	,	new int[3]{ 8 		,	 19 	,	 10 }	,	new int[4]{ 0 	,	 0 	,	 0 	,	 0 }	,	Def.CARD_STATE.NORMAL 	,	 Def.POWER.D 	,	null	,	null	,	null	,	Def.CARD_STATE_DETAIL.NONE 	,	0//player_lako
		)));
		// Must stay the same condition as the AddCreateCard branch above so each of P_3 to P_5
		// gets the card data for the id it was created with.
		if(App.conf.country_code==Conf.LOCALE_COUNTRY.Japan||App.conf.country_code==Conf.LOCALE_COUNTRY.Taiwan)
		{
			BSeq.AddUpdateCardInfo(BattleSequence.CardPos.P_3 , new BattleCard(new Card(	 0 	,	 39 	,	 1125 	,	 955 	,	 0 	,	 1785 	,	new int[3]{ 4 		,	 12 	,	 14 }	,	new int[4]{ 0 	,	 0 	,	 0 	,	 0 }	,	Def.CARD_STATE.NORMAL 	,	 Def.POWER.D 	,	null	,	null	,	null	,	Def.CARD_STATE_DETAIL.NONE 	,	0//player_pango
			)));
			BSeq.AddUpdateCardInfo(BattleSequence.CardPos.P_4 , new BattleCard(new Card(	 0 	,	 57 	,	 1125 	,	 980 	,	 15 	,	 1635 	,	new int[3]{ 8 		,	 37 	,	 20 }	,	new int[4]{ 0 	,	 0 	,	 0 	,	 0 }	,	Def.CARD_STATE.NORMAL 	,	 Def.POWER.D 	,	null	,	null	,	null	,	Def.CARD_STATE_DETAIL.NONE 	,	0//player_robin
			)));
			BSeq.AddUpdateCardInfo(BattleSequence.CardPos.P_5 , new BattleCard(new Card(	 0 	,	 96 	,	 2250 	,	 1640 	,	 0 	,	 2510 	,	new int[3]{ 4 		,	 25 	,	 27 }	,	new int[4]{ 0 	,	 0 	,	 0 	,	 0 }	,	Def.CARD_STATE.NORMAL 	,	 Def.POWER.D 	,	null	,	null	,	null	,	Def.CARD_STATE_DETAIL.NONE 	,	0//player_vell
			)));
		}
		else
		{
			BSeq.AddUpdateCardInfo(BattleSequence.CardPos.P_3 , new BattleCard(new Card(	 0 	,	 6 	,	 1125 	,	 905 	,	 0 	,	 1435 	,	new int[3]{ 4 		,	 12 	,	 14 }	,	new int[4]{ 0 	,	 0 	,	 0 	,	 0 }	,	Def.CARD_STATE.NORMAL 	,	 Def.POWER.D 	,	null	,	null	,	null	,	Def.CARD_STATE_DETAIL.NONE 	,	0//player_pango
			)));
			BSeq.AddUpdateCardInfo(BattleSequence.CardPos.P_4 , new BattleCard(new Card(	 0 	,	 9 	,	 1125 	,	 780 	,	 35 	,	 1435 	,	new int[3]{ 8 		,	 37 	,	 20 }	,	new int[4]{ 0 	,	 0 	,	 0 	,	 0 }	,	Def.CARD_STATE.NORMAL 	,	 Def.POWER.D 	,	null	,	null	,	null	,	Def.CARD_STATE_DETAIL.NONE 	,	0//player_robin
			)));
			BSeq.AddUpdateCardInfo(BattleSequence.CardPos.P_5 , new BattleCard(new Card(	 0 	,	 18 	,	 1125 	,	 930 	,	 0 	,	 1385 	,	new int[3]{ 4 		,	 25 	,	 27 }	,	new int[4]{ 0 	,	 0 	,	 0 	,	 0 }	,	Def.CARD_STATE.NORMAL 	,	 Def.POWER.D 	,	null	,	null	,	null	,	Def.CARD_STATE_DETAIL.NONE 	,	0//player_vell
			)));
		}
		// Enemy cards are updated with the same ids they were created with; the third Card
		// argument is 0 for every enemy, unlike the player cards.
		BSeq.AddUpdateCardInfo(BattleSequence.CardPos.E_1 , new BattleCard(new Card(	 0 	,	 33 	,	 0 	,	 500 	,	 0 	,	 1100 	,	new int[3]{ 1 		,	 15 	,	 63 }	,	new int[4]{ 0 	,	 0 	,	 0 	,	 0 }	,	Def.CARD_STATE.NORMAL 	,	 Def.POWER.D 	,	null	,	null	,	null	,	Def.CARD_STATE_DETAIL.NONE 	,	0//enemy_andre
		)));
		BSeq.AddUpdateCardInfo(BattleSequence.CardPos.E_2 , new BattleCard(new Card(	 0 	,	 48 	,	 0 	,	 900 	,	 0 	,	 400 	,	new int[3]{ 4 		,	 19 	,	 57 }	,	new int[4]{ 0 	,	 0 	,	 0 	,	 0 }	,	Def.CARD_STATE.NORMAL 	,	 Def.POWER.D 	,	null	,	null	,	null	,	Def.CARD_STATE_DETAIL.NONE 	,	0//enemy_desk
		)));
		BSeq.AddUpdateCardInfo(BattleSequence.CardPos.E_3 , new BattleCard(new Card(	 0 	,	 60 	,	 0 	,	 100 	,	 0 	,	 2000 	,	new int[3]{ 7 		,	 22 	,	 21 }	,	new int[4]{ 0 	,	 0 	,	 0 	,	 0 }	,	Def.CARD_STATE.NORMAL 	,	 Def.POWER.D 	,	null	,	null	,	null	,	Def.CARD_STATE_DETAIL.NONE 	,	0//enemy_nina
		)));
		BSeq.AddUpdateCardInfo(BattleSequence.CardPos.E_4 , new BattleCard(new Card(	 0 	,	 63 	,	 0 	,	 900 	,	 0 	,	 1600 	,	new int[3]{ 8 		,	 25 	,	 37 }	,	new int[4]{ 0 	,	 0 	,	 0 	,	 0 }	,	Def.CARD_STATE.NORMAL 	,	 Def.POWER.D 	,	null	,	null	,	null	,	Def.CARD_STATE_DETAIL.NONE 	,	0//enemy_sion
		)));
		// This separator closes the setup block so the battle start is a group of its own.
		BSeq.AddSeperator();
		
		// Battle steps start here; nothing above this point is a battle action.
		BSeq.AddBattleStart();
		BSeq.AddSeperator();
		
		// Ordinary attacks follow one pattern: the attacker steps forward, plays Invoke, then a
		// damage sound, Attacked and Shake_by_attack on the target with AddHPDamage, then steps
		// back, with AddSeperator between each phase. A knockout adds se_cardbreak and Death for
		// the target right after the step back.
		BSeq.AddStepForward(BattleSequence.CardPos.P_1);
		BSeq.AddSeperator();
		BSeq.AddEffect(BattleSequence.CardPos.P_1, BattleSequence.Effect.Invoke);
		BSeq.AddSeperator();
		BSeq.AddSound(Def.SOUND.se_normal_damage);
		BSeq.AddEffect(BattleSequence.CardPos.E_3, BattleSequence.Effect.Attacked);
		BSeq.AddEffect(BattleSequence.CardPos.E_3, BattleSequence.Effect.Shake_by_attack);//	1
		// -2000 equals all of E_3's value from its AddCreateCard call, so this single hit knocks
		// E_3 out and is followed by its Death effect.
		BSeq.AddHPDamage(BattleSequence.CardPos.E_3, -2000, false);
		BSeq.AddSeperator();
		BSeq.AddStepBackward(BattleSequence.CardPos.P_1);
		BSeq.AddSeperator();
		BSeq.AddSound(Def.SOUND.se_cardbreak);
		// No separator sits between E_3's Death and P_2 stepping forward, so both land in the same
		// group.
		BSeq.AddEffect(BattleSequence.CardPos.E_3, BattleSequence.Effect.Death);
		BSeq.AddStepForward(BattleSequence.CardPos.P_2);
		BSeq.AddSeperator();
		BSeq.AddEffect(BattleSequence.CardPos.P_2, BattleSequence.Effect.Invoke);
		BSeq.AddSeperator();
		BSeq.AddSound(Def.SOUND.se_normal_damage);
		BSeq.AddEffect(BattleSequence.CardPos.E_2, BattleSequence.Effect.Attacked);
		BSeq.AddEffect(BattleSequence.CardPos.E_2, BattleSequence.Effect.Shake_by_attack);//	2
		// -400 is all of E_2's value, so P_2 knocks it out in one hit.
		BSeq.AddHPDamage(BattleSequence.CardPos.E_2, -400, false);
		BSeq.AddSeperator();
		BSeq.AddStepBackward(BattleSequence.CardPos.P_2);
		BSeq.AddSeperator();
		BSeq.AddSound(Def.SOUND.se_cardbreak);
		BSeq.AddEffect(BattleSequence.CardPos.E_2, BattleSequence.Effect.Death);
		BSeq.AddStepForward(BattleSequence.CardPos.P_3);
		BSeq.AddSeperator();
		// The cut-scene's card id must match the card in P_3 for the region: 39 for Japan and
		// Taiwan, 6 elsewhere. Its 4 equals the first entry of P_3's int array and the skill
		// number given to the AddSkill that follows.
		if(App.conf.country_code==Conf.LOCALE_COUNTRY.Japan||App.conf.country_code==Conf.LOCALE_COUNTRY.Taiwan)
			BSeq.AddSkillCutScene(BattleSequence.CardPos.P_3,39 ,4);
		else
			BSeq.AddSkillCutScene(BattleSequence.CardPos.P_3,6 ,4);
		
		
		BSeq.AddSeperator();
		// The skill lands on E_1 with only Shake_by_attack and damage, no damage sound or Attacked
		// effect. -936 leaves E_1 at 1100 - 936 = 164, which P_4 removes later.
		BSeq.AddSkill(BattleSequence.CardPos.E_1, 4);
		BSeq.AddSeperator();
		BSeq.AddEffect(BattleSequence.CardPos.E_1, BattleSequence.Effect.Shake_by_attack);//		BOOST!!
		BSeq.AddHPDamage(BattleSequence.CardPos.E_1, -936, false);
		BSeq.AddSeperator();
		BSeq.AddStepBackward(BattleSequence.CardPos.P_3);
		BSeq.AddSeperator();
		// E_1 answers with its own skill: cut-scene id 33 is E_1's card id and skill 1 is the
		// first entry of E_1's int array.
		BSeq.AddStepForward(BattleSequence.CardPos.E_1);
		BSeq.AddSeperator();
		BSeq.AddSkillCutScene(BattleSequence.CardPos.E_1,33 ,1);
		BSeq.AddSeperator();
		BSeq.AddSkill(BattleSequence.CardPos.P_3,1);
		BSeq.AddSeperator();
		BSeq.AddEffect(BattleSequence.CardPos.P_3, BattleSequence.Effect.Shake_by_attack);//		BOOST!!
		// -660 on P_3 leaves 1785 - 660 = 1125 in the Japan and Taiwan branch or 1435 - 660 = 775
		// elsewhere, so P_3 survives in both.
		BSeq.AddHPDamage(BattleSequence.CardPos.P_3, -660, false);
		BSeq.AddSeperator();
		BSeq.AddStepBackward(BattleSequence.CardPos.E_1);
		BSeq.AddSeperator();
		// E_4 makes an ordinary attack on P_5 before P_4 and P_5 act.
		BSeq.AddStepForward(BattleSequence.CardPos.E_4);
		BSeq.AddSeperator();
		BSeq.AddEffect(BattleSequence.CardPos.E_4, BattleSequence.Effect.Invoke);
		BSeq.AddSeperator();
		BSeq.AddSound(Def.SOUND.se_normal_damage);
		BSeq.AddEffect(BattleSequence.CardPos.P_5, BattleSequence.Effect.Attacked);
		BSeq.AddEffect(BattleSequence.CardPos.P_5, BattleSequence.Effect.Shake_by_attack);//	3
		// -900 leaves P_5 at 2510 - 900 = 1610 in the Japan and Taiwan branch or 1385 - 900 = 485
		// elsewhere, so P_5 is still able to act next.
		BSeq.AddHPDamage(BattleSequence.CardPos.P_5, -900, false);
		BSeq.AddSeperator();
		BSeq.AddStepBackward(BattleSequence.CardPos.E_4);
		BSeq.AddSeperator();
		BSeq.AddStepForward(BattleSequence.CardPos.P_4);
		BSeq.AddSeperator();
		BSeq.AddEffect(BattleSequence.CardPos.P_4, BattleSequence.Effect.Invoke);
		BSeq.AddSeperator();
		BSeq.AddSound(Def.SOUND.se_normal_damage);
		BSeq.AddEffect(BattleSequence.CardPos.E_1, BattleSequence.Effect.Attacked);
		BSeq.AddEffect(BattleSequence.CardPos.E_1, BattleSequence.Effect.Shake_by_attack);//	4
		// -164 takes E_1 from the 164 left by the skill down to zero (936 + 164 = 1100), which is
		// why its Death follows.
		BSeq.AddHPDamage(BattleSequence.CardPos.E_1, -164, false);
		BSeq.AddSeperator();
		BSeq.AddStepBackward(BattleSequence.CardPos.P_4);
		BSeq.AddSeperator();
		BSeq.AddSound(Def.SOUND.se_cardbreak);
		BSeq.AddEffect(BattleSequence.CardPos.E_1, BattleSequence.Effect.Death);
		BSeq.AddStepForward(BattleSequence.CardPos.P_5);
		BSeq.AddSeperator();
		BSeq.AddEffect(BattleSequence.CardPos.P_5, BattleSequence.Effect.Invoke);
		BSeq.AddSeperator();
		// A critical hit swaps se_normal_damage and Attacked for se_cri_damage and Cri_Attacked;
		// the rest of the pattern is unchanged.
		BSeq.AddSound(Def.SOUND.se_cri_damage);
		BSeq.AddEffect(BattleSequence.CardPos.E_4, BattleSequence.Effect.Cri_Attacked);
		BSeq.AddEffect(BattleSequence.CardPos.E_4, BattleSequence.Effect.Shake_by_attack);//	5
		// -1600 is all of E_4's value, so this single critical hit removes the last enemy.
		BSeq.AddHPDamage(BattleSequence.CardPos.E_4, -1600, false);
		BSeq.AddSeperator();
		BSeq.AddStepBackward(BattleSequence.CardPos.P_5);
		BSeq.AddSeperator();
		BSeq.AddSound(Def.SOUND.se_cardbreak);
		BSeq.AddEffect(BattleSequence.CardPos.E_4, BattleSequence.Effect.Death);
		// The battle ends right after the fourth enemy's Death; by here E_1 to E_4 have all
		// received one.
		BSeq.AddBattleEnd();
		BSeq.AddSeperator();
		
		// The winner is set directly, not worked out from the steps, so it must be kept in line
		// with the script above.
		BSeq.winner = BATTLE_WINNER.PLAYER;
		
		return BSeq;
	}
	
	/// <summary>
	/// Scripts a battle of five player cards against five enemy cards in which E_5 uses its skill
	/// right after the first knockout, and every enemy slot ends with a Death effect and the player
	/// as winner. Only enemy skill cut-scenes appear here, so the country check is needed just for
	/// the card setup, not for any cut-scene. Each call returns a new BattleSequence.
	/// </summary>
	private BattleSequence TutorialBattle2()
	{
		BattleSequence BSeq = new BattleSequence();
		
		BSeq.AddCreateCard( BattleSequence.CardPos.P_1 	,	 198 	,	 2255.0f 	,	 2255.0f 	,	 0.00f 	,	 0.00f 	,	 6295.0f 	,	 6295.0f 	,	new int[3]{ 15 		,	 73  	,  	 0 }	,	 Def.RARITY.common);// data_id
		BSeq.AddCreateCard( BattleSequence.CardPos.P_2 	,	 3 	,	 805.0f 	,	 805.0f 	,	 0.00f 	,	 0.00f 	,	 1635.0f 	,	 1635.0f 	,	new int[3]{ 8 		,	 0  	,  	 0 }	,	 Def.RARITY.common);
		// Same region split as in the first battle, and it must agree with the AddUpdateCardInfo
		// branch below.
		if(App.conf.country_code==Conf.LOCALE_COUNTRY.Japan||App.conf.country_code==Conf.LOCALE_COUNTRY.Taiwan)
		{
			BSeq.AddCreateCard( BattleSequence.CardPos.P_3 	,	 39 	,	 955.0f 	,	 955.0f 	,	 0.00f 	,	 0.00f 	,	 1785.0f 	,	 1785.0f 	,	new int[3]{ 4 		,	 0  	,  	 0 }	,	 Def.RARITY.common);
			BSeq.AddCreateCard( BattleSequence.CardPos.P_4 	,	 57 	,	 980.0f 	,	 980.0f 	,	 15.00f 	,	 15.00f 	,	 1635.0f 	,	 1635.0f 	,	new int[3]{ 8 		,	 0  	,  	 0 }	,	 Def.RARITY.common);
			BSeq.AddCreateCard( BattleSequence.CardPos.P_5 	,	 96 	,	 1640.0f 	,	 1640.0f 	,	 0.00f 	,	 0.00f 	,	 2510.0f 	,	 2510.0f 	,	new int[3]{ 4 		,	 0  	,  	 0 }	,	 Def.RARITY.common);
		}
		else
		{
			BSeq.AddCreateCard( BattleSequence.CardPos.P_3 	,	 6 	,	 905.0f 	,	 905.0f 	,	 0.00f 	,	 0.00f 	,	 1435.0f 	,	 1435.0f 	,	new int[3]{ 4 		,	 0  	,  	 0 }	,	 Def.RARITY.common);
			BSeq.AddCreateCard( BattleSequence.CardPos.P_4 	,	 9 	,	 780.0f 	,	 780.0f 	,	 35.00f 	,	 35.00f 	,	 1435.0f 	,	 1435.0f 	,	new int[3]{ 8 		,	 0  	,  	 0 }	,	 Def.RARITY.common);
			BSeq.AddCreateCard( BattleSequence.CardPos.P_5 	,	 18 	,	 930.0f 	,	 930.0f 	,	 0.00f 	,	 0.00f 	,	 1385.0f 	,	 1385.0f 	,	new int[3]{ 4 		,	 0  	,  	 0 }	,	 Def.RARITY.common);
		}
		// Enemy totals drained later by AddHPDamage: E_1 1000 = 795 + 205, E_2 1200, E_3 1000, E_4
		// 1400, and E_5 1100 = 1000 + 100. Keep these and the damage calls in step when changing
		// either.
		BSeq.AddCreateCard( BattleSequence.CardPos.E_1 	,	 6 	,	 600.0f 	,	 600.0f 	,	 0.00f 	,	 0.00f 	,	 1000.0f 	,	 1000.0f 	,	new int[3]{ 12 		,	 0  	,  	 0 }	,	 Def.RARITY.common);
		BSeq.AddCreateCard( BattleSequence.CardPos.E_2 	,	 15 	,	 500.0f 	,	 500.0f 	,	 0.00f 	,	 0.00f 	,	 1200.0f 	,	 1200.0f 	,	new int[3]{ 4 		,	 0  	,  	 0 }	,	 Def.RARITY.common);
		BSeq.AddCreateCard( BattleSequence.CardPos.E_3 	,	 21 	,	 600.0f 	,	 600.0f 	,	 0.00f 	,	 0.00f 	,	 1000.0f 	,	 1000.0f 	,	new int[3]{ 7 		,	 0  	,  	 0 }	,	 Def.RARITY.common);
		BSeq.AddCreateCard( BattleSequence.CardPos.E_4 	,	 24 	,	 400.0f 	,	 400.0f 	,	 0.00f 	,	 0.00f 	,	 1400.0f 	,	 1400.0f 	,	new int[3]{ 8 		,	 0  	,  	 0 }	,	 Def.RARITY.common);
		BSeq.AddCreateCard( BattleSequence.CardPos.E_5 	,	 33 	,	 550.0f 	,	 550.0f 	,	 0.00f 	,	 0.00f 	,	 1100.0f 	,	 1100.0f 	,	new int[3]{ 1 		,	 0  	,  	 0 }	,	 Def.RARITY.common);
		
		BSeq.AddUpdateCardInfo(BattleSequence.CardPos.P_1 , new BattleCard(new Card(	 0 	,	 198 	,	 21750 	,	 2255 	,	 0 	,	 6295 	,	new int[3]{ 15 		,	 73  	,  	 38 }	,	new int[4]{ 0 	,	 0 	,	 0 	,	 0 }	,	Def.CARD_STATE.NORMAL 	,	 Def.POWER.D 	,	null	,	null	,	null	,	Def.CARD_STATE_DETAIL.NONE 	,	0//player_kerb
		)));
		BSeq.AddUpdateCardInfo(BattleSequence.CardPos.P_2 , new BattleCard(new Card(	 0 	,	 3 	,	 1125 	,	 805 	,	 0 	,	 1635 	,	new int[3]{ 8 		,	 19 	,	 10 }	,	new int[4]{ 0 	,	 0 	,	 0 	,	 0 }	,	Def.CARD_STATE.NORMAL 	,	 Def.POWER.D 	,	null	,	null	,	null	,	Def.CARD_STATE_DETAIL.NONE 	,	0//player_lako
		)));
		// Must match the AddCreateCard branch above so P_3 to P_5 keep the ids they were created
		// with.
		if(App.conf.country_code==Conf.LOCALE_COUNTRY.Japan||App.conf.country_code==Conf.LOCALE_COUNTRY.Taiwan)
		{
			BSeq.AddUpdateCardInfo(BattleSequence.CardPos.P_3 , new BattleCard(new Card(	 0 	,	 39 	,	 1125 	,	 955 	,	 0 	,	 1785 	,	new int[3]{ 4 		,	 12 	,	 14 }	,	new int[4]{ 0 	,	 0 	,	 0 	,	 0 }	,	Def.CARD_STATE.NORMAL 	,	 Def.POWER.D 	,	null	,	null	,	null	,	Def.CARD_STATE_DETAIL.NONE 	,	0//player_pango
			)));
			BSeq.AddUpdateCardInfo(BattleSequence.CardPos.P_4 , new BattleCard(new Card(	 0 	,	 57 	,	 1125 	,	 980 	,	 15 	,	 1635 	,	new int[3]{ 8 		,	 37 	,	 20 }	,	new int[4]{ 0 	,	 0 	,	 0 	,	 0 }	,	Def.CARD_STATE.NORMAL 	,	 Def.POWER.D 	,	null	,	null	,	null	,	Def.CARD_STATE_DETAIL.NONE 	,	0//player_robin
			)));
			BSeq.AddUpdateCardInfo(BattleSequence.CardPos.P_5 , new BattleCard(new Card(	 0 	,	 96 	,	 2250 	,	 1640 	,	 0 	,	 2510 	,	new int[3]{ 4 		,	 25 	,	 27 }	,	new int[4]{ 0 	,	 0 	,	 0 	,	 0 }	,	Def.CARD_STATE.NORMAL 	,	 Def.POWER.D 	,	null	,	null	,	null	,	Def.CARD_STATE_DETAIL.NONE 	,	0//player_vell
			)));
		}
		else
		{
			BSeq.AddUpdateCardInfo(BattleSequence.CardPos.P_3 , new BattleCard(new Card(	 0 	,	 6 	,	 1125 	,	 905 	,	 0 	,	 1435 	,	new int[3]{ 4 		,	 12 	,	 14 }	,	new int[4]{ 0 	,	 0 	,	 0 	,	 0 }	,	Def.CARD_STATE.NORMAL 	,	 Def.POWER.D 	,	null	,	null	,	null	,	Def.CARD_STATE_DETAIL.NONE 	,	0//player_pango
			)));
			BSeq.AddUpdateCardInfo(BattleSequence.CardPos.P_4 , new BattleCard(new Card(	 0 	,	 9 	,	 1125 	,	 780 	,	 35 	,	 1435 	,	new int[3]{ 8 		,	 37 	,	 20 }	,	new int[4]{ 0 	,	 0 	,	 0 	,	 0 }	,	Def.CARD_STATE.NORMAL 	,	 Def.POWER.D 	,	null	,	null	,	null	,	Def.CARD_STATE_DETAIL.NONE 	,	0//player_robin
			)));
			BSeq.AddUpdateCardInfo(BattleSequence.CardPos.P_5 , new BattleCard(new Card(	 0 	,	 18 	,	 1125 	,	 930 	,	 0 	,	 1385 	,	new int[3]{ 4 		,	 25 	,	 27 }	,	new int[4]{ 0 	,	 0 	,	 0 	,	 0 }	,	Def.CARD_STATE.NORMAL 	,	 Def.POWER.D 	,	null	,	null	,	null	,	Def.CARD_STATE_DETAIL.NONE 	,	0//player_vell
			)));
		}
		// Enemy ids here repeat those from the AddCreateCard calls, and E_5 reuses id 33 with the
		// same int array as E_1 in the first battle.
		BSeq.AddUpdateCardInfo(BattleSequence.CardPos.E_1 , new BattleCard(new Card(	 0 	,	 6 	,	 0 	,	 600 	,	 0 	,	 1000 	,	new int[3]{ 12 		,	 13 	,	 12 }	,	new int[4]{ 0 	,	 0 	,	 0 	,	 0 }	,	Def.CARD_STATE.NORMAL 	,	 Def.POWER.D 	,	null	,	null	,	null	,	Def.CARD_STATE_DETAIL.NONE 	,	0//enemy_m_skuggr
		)));
		BSeq.AddUpdateCardInfo(BattleSequence.CardPos.E_2 , new BattleCard(new Card(	 0 	,	 15 	,	 0 	,	 500 	,	 0 	,	 1200 	,	new int[3]{ 4 		,	 19 	,	 57 }	,	new int[4]{ 0 	,	 0 	,	 0 	,	 0 }	,	Def.CARD_STATE.NORMAL 	,	 Def.POWER.D 	,	null	,	null	,	null	,	Def.CARD_STATE_DETAIL.NONE 	,	0//enemy_f_ice
		)));
		BSeq.AddUpdateCardInfo(BattleSequence.CardPos.E_3 , new BattleCard(new Card(	 0 	,	 21 	,	 0 	,	 600 	,	 0 	,	 1000 	,	new int[3]{ 7 		,	 22 	,	 21 }	,	new int[4]{ 0 	,	 0 	,	 0 	,	 0 }	,	Def.CARD_STATE.NORMAL 	,	 Def.POWER.D 	,	null	,	null	,	null	,	Def.CARD_STATE_DETAIL.NONE 	,	0//enemy_f_star
		)));
		BSeq.AddUpdateCardInfo(BattleSequence.CardPos.E_4 , new BattleCard(new Card(	 0 	,	 24 	,	 0 	,	 400 	,	 0 	,	 1400 	,	new int[3]{ 8 		,	 25 	,	 37 }	,	new int[4]{ 0 	,	 0 	,	 0 	,	 0 }	,	Def.CARD_STATE.NORMAL 	,	 Def.POWER.D 	,	null	,	null	,	null	,	Def.CARD_STATE_DETAIL.NONE 	,	0//enemy_f_fog
		)));
		BSeq.AddUpdateCardInfo(BattleSequence.CardPos.E_5 , new BattleCard(new Card(	 0 	,	 33 	,	 0 	,	 550 	,	 0 	,	 1100 	,	new int[3]{ 1 		,	 15 	,	 63 }	,	new int[4]{ 0 	,	 0 	,	 0 	,	 0 }	,	Def.CARD_STATE.NORMAL 	,	 Def.POWER.D 	,	null	,	null	,	null	,	Def.CARD_STATE_DETAIL.NONE 	,	0//enemy_m_arepis
		)));// 少女隊長ｱﾚﾋﾟｽ(AIｽｷﾙ後開始)
		// Closes the setup block before the battle start.
		BSeq.AddSeperator();
		
		BSeq.AddBattleStart();
		BSeq.AddSeperator();
		
		// P_1 opens with an ordinary attack on E_4 using the same step, effect and damage pattern
		// as the first battle.
		BSeq.AddStepForward(BattleSequence.CardPos.P_1);
		BSeq.AddSeperator();
		BSeq.AddEffect(BattleSequence.CardPos.P_1, BattleSequence.Effect.Invoke);
		BSeq.AddSeperator();
		BSeq.AddSound(Def.SOUND.se_normal_damage);
		BSeq.AddEffect(BattleSequence.CardPos.E_4, BattleSequence.Effect.Attacked);
		BSeq.AddEffect(BattleSequence.CardPos.E_4, BattleSequence.Effect.Shake_by_attack);//	1
		// -1400 is all of E_4's value, so E_4 is knocked out by this one hit.
		BSeq.AddHPDamage(BattleSequence.CardPos.E_4, -1400, false);
		BSeq.AddSeperator();
		BSeq.AddStepBackward(BattleSequence.CardPos.P_1);
		BSeq.AddSeperator();
		BSeq.AddSound(Def.SOUND.se_cardbreak);
		BSeq.AddEffect(BattleSequence.CardPos.E_4, BattleSequence.Effect.Death);
		// E_5 steps forward in the same group as E_4's Death, with no separator between them.
		BSeq.AddStepForward(BattleSequence.CardPos.E_5);
		BSeq.AddSeperator();
		// Cut-scene id 33 is E_5's card id, and skill 1 is the first entry of E_5's int array and
		// the skill number used on P_3 next.
		BSeq.AddSkillCutScene(BattleSequence.CardPos.E_5,33 ,1);
		BSeq.AddSeperator();
		BSeq.AddSkill(BattleSequence.CardPos.P_3,1);
		BSeq.AddSeperator();
		BSeq.AddEffect(BattleSequence.CardPos.P_3, BattleSequence.Effect.Shake_by_attack);//		BOOST!!
		// -660 on P_3 leaves 1125 in the Japan and Taiwan branch or 775 elsewhere, the same result
		// as the skill hit in the first battle.
		BSeq.AddHPDamage(BattleSequence.CardPos.P_3, -660, false);
		BSeq.AddSeperator();
		BSeq.AddStepBackward(BattleSequence.CardPos.E_5);
		BSeq.AddSeperator();
		BSeq.AddStepForward(BattleSequence.CardPos.P_2);
		BSeq.AddSeperator();
		BSeq.AddEffect(BattleSequence.CardPos.P_2, BattleSequence.Effect.Invoke);
		BSeq.AddSeperator();
		BSeq.AddSound(Def.SOUND.se_normal_damage);
		BSeq.AddEffect(BattleSequence.CardPos.E_1, BattleSequence.Effect.Attacked);
		BSeq.AddEffect(BattleSequence.CardPos.E_1, BattleSequence.Effect.Shake_by_attack);//	2
		// -795 leaves E_1 at 1000 - 795 = 205, so E_1 survives until P_3's attack.
		BSeq.AddHPDamage(BattleSequence.CardPos.E_1, -795, false);
		BSeq.AddSeperator();
		BSeq.AddStepBackward(BattleSequence.CardPos.P_2);
		BSeq.AddSeperator();
		BSeq.AddStepForward(BattleSequence.CardPos.P_3);
		BSeq.AddSeperator();
		BSeq.AddEffect(BattleSequence.CardPos.P_3, BattleSequence.Effect.Invoke);
		BSeq.AddSeperator();
		BSeq.AddSound(Def.SOUND.se_normal_damage);
		BSeq.AddEffect(BattleSequence.CardPos.E_1, BattleSequence.Effect.Attacked);
		BSeq.AddEffect(BattleSequence.CardPos.E_1, BattleSequence.Effect.Shake_by_attack);//	3
		// -205 removes the rest of E_1, which is why its Death follows the step back.
		BSeq.AddHPDamage(BattleSequence.CardPos.E_1, -205, false);
		BSeq.AddSeperator();
		BSeq.AddStepBackward(BattleSequence.CardPos.P_3);
		BSeq.AddSeperator();
		BSeq.AddSound(Def.SOUND.se_cardbreak);
		BSeq.AddEffect(BattleSequence.CardPos.E_1, BattleSequence.Effect.Death);
		// E_2 gets one ordinary attack on P_1 before it is knocked out.
		BSeq.AddStepForward(BattleSequence.CardPos.E_2);
		BSeq.AddSeperator();
		BSeq.AddEffect(BattleSequence.CardPos.E_2, BattleSequence.Effect.Invoke);
		BSeq.AddSeperator();
		BSeq.AddSound(Def.SOUND.se_normal_damage);
		BSeq.AddEffect(BattleSequence.CardPos.P_1, BattleSequence.Effect.Attacked);
		BSeq.AddEffect(BattleSequence.CardPos.P_1, BattleSequence.Effect.Shake_by_attack);//	4
		// -400 leaves P_1 at 6295 - 400 = 5895.
		BSeq.AddHPDamage(BattleSequence.CardPos.P_1, -400, false);
		BSeq.AddSeperator();
		BSeq.AddStepBackward(BattleSequence.CardPos.E_2);
		BSeq.AddSeperator();
		BSeq.AddStepForward(BattleSequence.CardPos.P_4);
		BSeq.AddSeperator();
		BSeq.AddEffect(BattleSequence.CardPos.P_4, BattleSequence.Effect.Invoke);
		BSeq.AddSeperator();
		BSeq.AddSound(Def.SOUND.se_cri_damage);
		BSeq.AddEffect(BattleSequence.CardPos.E_5, BattleSequence.Effect.Cri_Attacked);
		BSeq.AddEffect(BattleSequence.CardPos.E_5, BattleSequence.Effect.Shake_by_attack);//	5
		// This critical hit of -1000 leaves E_5 at 1100 - 1000 = 100, so no Death is added here;
		// P_1 finishes it on its second turn.
		BSeq.AddHPDamage(BattleSequence.CardPos.E_5, -1000, false);
		BSeq.AddSeperator();
		BSeq.AddStepBackward(BattleSequence.CardPos.P_4);
		BSeq.AddSeperator();
		BSeq.AddStepForward(BattleSequence.CardPos.P_5);
		BSeq.AddSeperator();
		BSeq.AddEffect(BattleSequence.CardPos.P_5, BattleSequence.Effect.Invoke);
		BSeq.AddSeperator();
		BSeq.AddSound(Def.SOUND.se_cri_damage);
		BSeq.AddEffect(BattleSequence.CardPos.E_2, BattleSequence.Effect.Cri_Attacked);
		BSeq.AddEffect(BattleSequence.CardPos.E_2, BattleSequence.Effect.Shake_by_attack);//	6
		// -1200 is all of E_2's value, so one critical hit knocks it out.
		BSeq.AddHPDamage(BattleSequence.CardPos.E_2, -1200, false);
		BSeq.AddSeperator();
		BSeq.AddStepBackward(BattleSequence.CardPos.P_5);
		BSeq.AddSeperator();
		BSeq.AddSound(Def.SOUND.se_cardbreak);
		BSeq.AddEffect(BattleSequence.CardPos.E_2, BattleSequence.Effect.Death);
		// P_1 acts a second time after P_5, the first player card to take a second turn in this
		// battle.
		BSeq.AddStepForward(BattleSequence.CardPos.P_1);
		BSeq.AddSeperator();
		BSeq.AddEffect(BattleSequence.CardPos.P_1, BattleSequence.Effect.Invoke);
		BSeq.AddSeperator();
		BSeq.AddSound(Def.SOUND.se_normal_damage);
		BSeq.AddEffect(BattleSequence.CardPos.E_5, BattleSequence.Effect.Attacked);
		BSeq.AddEffect(BattleSequence.CardPos.E_5, BattleSequence.Effect.Shake_by_attack);//	7
		// -100 takes E_5 from 100 to zero, so its Death follows.
		BSeq.AddHPDamage(BattleSequence.CardPos.E_5, -100, false);
		BSeq.AddSeperator();
		BSeq.AddStepBackward(BattleSequence.CardPos.P_1);
		BSeq.AddSeperator();
		BSeq.AddSound(Def.SOUND.se_cardbreak);
		BSeq.AddEffect(BattleSequence.CardPos.E_5, BattleSequence.Effect.Death);
		BSeq.AddStepForward(BattleSequence.CardPos.P_2);
		BSeq.AddSeperator();
		BSeq.AddEffect(BattleSequence.CardPos.P_2, BattleSequence.Effect.Invoke);
		BSeq.AddSeperator();
		BSeq.AddSound(Def.SOUND.se_cri_damage);
		// E_3 has taken no damage until now, and the -1000 critical hit below removes its whole
		// value of 1000.
		BSeq.AddEffect(BattleSequence.CardPos.E_3, BattleSequence.Effect.Cri_Attacked);
		BSeq.AddEffect(BattleSequence.CardPos.E_3, BattleSequence.Effect.Shake_by_attack);//	8
		BSeq.AddHPDamage(BattleSequence.CardPos.E_3, -1000, false);
		BSeq.AddSeperator();
		BSeq.AddStepBackward(BattleSequence.CardPos.P_2);
		BSeq.AddSeperator();
		BSeq.AddSound(Def.SOUND.se_cardbreak);
		BSeq.AddEffect(BattleSequence.CardPos.E_3, BattleSequence.Effect.Death);
		// The battle ends after the fifth enemy's Death; all of E_1 to E_5 have received one by
		// here.
		BSeq.AddBattleEnd();
		BSeq.AddSeperator();
		
		// Set directly, like the first battle; keep it in line with which side the script knocks
		// out.
		BSeq.winner = BATTLE_WINNER.PLAYER;
		
		return BSeq;
	}
	
	
}
