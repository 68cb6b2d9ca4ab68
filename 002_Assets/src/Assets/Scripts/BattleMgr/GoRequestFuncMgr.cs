/*
 * Builds a fixed, scripted tutorial battle as a BattleSequence rather than simulating combat. It
 * first places five player cards and six enemy cards, then attaches full Card data to each
 * position, choosing one of two player line-ups for P_3 to P_5 from the configured country. After
 * that it appends start markers and a hard-coded series of attacks, in which every enemy position
 * eventually gets a Death effect and no player card does. It then marks the player as winner. The
 * caller receives the finished sequence.
 */
using UnityEngine;

public partial class GoRequestFuncMgr : MonoBehaviour
{
	// 強制チュートリアル戦の疑似戦闘シーケンス
	private BattleSequence TutorialBattle3()
	{
		// Every step below is appended to this one sequence in order, so the order of the calls is
		// the playback script.
		BattleSequence r = new BattleSequence();

		// The float pairs repeat one value twice, and the same numbers reappear in the Card built
		// for this position further down (2255 and 6295 here). Editing one without the other
		// leaves the two descriptions of the card out of step.
		r.AddCreateCard(BattleSequence.CardPos.P_1, 198,
						2255f, 2255f, 0f, 0f, 6295f, 6295f,
						new int[]{15,73,0}, Def.RARITY.common);

		// The first entry of each int array matches the first entry of the matching Card's array
		// below (2 here). The Card arrays fill all three slots, where these fill only the first.
		r.AddCreateCard(BattleSequence.CardPos.P_2, 207,
						1600f, 1600f, 0f, 0f, 3400f, 3400f,
						new int[]{2,0,0}, Def.RARITY.common);

		// Japan and Taiwan get cards 39, 57 and 96 for P_3 to P_5, and other countries get 6, 9
		// and 18. This check is repeated before the info updates, so both checks must stay
		// identical or a position would get data for a different card.
		if (App.conf.country_code == Conf.LOCALE_COUNTRY.Japan || App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan)
		{
		r.AddCreateCard(BattleSequence.CardPos.P_3, 39,
						955f, 955f, 0f, 0f, 1785f, 1785f,
						new int[]{4,0,0}, Def.RARITY.common);

		r.AddCreateCard(BattleSequence.CardPos.P_4, 57,
						980f, 980f, 15f, 15f, 1635f, 1635f,
						new int[]{8,0,0}, Def.RARITY.common);

		r.AddCreateCard(BattleSequence.CardPos.P_5, 96,
						1640f, 1640f, 0f, 0f, 2510f, 2510f,
						new int[]{4,0,0}, Def.RARITY.common);
		}
		else
		{
		r.AddCreateCard(BattleSequence.CardPos.P_3, 6,
						905f, 905f, 0f, 0f, 1435f, 1435f,
						new int[]{4,0,0}, Def.RARITY.common);

		r.AddCreateCard(BattleSequence.CardPos.P_4, 9,
						780f, 780f, 35f, 35f, 1435f, 1435f,
						new int[]{8,0,0}, Def.RARITY.common);

		r.AddCreateCard(BattleSequence.CardPos.P_5, 18,
						930f, 930f, 0f, 0f, 1385f, 1385f,
						new int[]{4,0,0}, Def.RARITY.common);
		}

		// Enemy1
		r.AddCreateCard(BattleSequence.CardPos.E_1, 21,
						600f, 600f, 0f, 0f, 1000f, 1000f,
						new int[]{7,0,0}, Def.RARITY.common);

		// Enemy2
		r.AddCreateCard(BattleSequence.CardPos.E_2, 24,
						400f, 400f, 0f, 0f, 1400f, 1400f,
						new int[]{8,0,0}, Def.RARITY.common);

		// Enemy3
		r.AddCreateCard(BattleSequence.CardPos.E_3, 33,
						550f, 550f, 0f, 0f, 1100f, 1100f,
						new int[]{1,0,0}, Def.RARITY.common);

		// Enemy4
		r.AddCreateCard(BattleSequence.CardPos.E_4, 48,
						900f, 900f, 0f, 0f, 400f, 400f,
						new int[]{4,0,0}, Def.RARITY.common);

		// Enemy5
		r.AddCreateCard(BattleSequence.CardPos.E_5, 60,
						100f, 100f, 0f, 0f, 2000f, 2000f,
						new int[]{7,0,0}, Def.RARITY.common);

		// Enemy6
		r.AddCreateCard(BattleSequence.CardPos.E_6, 63,
						300f, 300f, 0f, 0f, 1600f, 1600f,
						new int[]{8,0,0}, Def.RARITY.common);

		// This second pass attaches full Card objects to positions that have already been created.
		// The Card's fourth and sixth arguments reuse the create-time values, and the fifth
		// carries the third value (15 for P_4 in the Japan/Taiwan branch).
		r.AddUpdateCardInfo(BattleSequence.CardPos.P_1, new BattleCard(
			new Card(0, 198, 21750, 2255, 0, 6295,
					 new int[]{ 15,73,38 },
					 new int[]{ 0,0,0,0 },
					 Def.CARD_STATE.NORMAL, Def.POWER.D)));

		r.AddUpdateCardInfo(BattleSequence.CardPos.P_2, new BattleCard( 
			new Card(0, 207, 0, 1600, 0, 3400,
					 new int[]{ 2,49,3 },
					 new int[]{ 0,0,0,0 },
					 Def.CARD_STATE.NORMAL, Def.POWER.D)));

		// Same country test as above, so P_3 to P_5 receive data for the card ids created in the
		// matching branch.
		if (App.conf.country_code == Conf.LOCALE_COUNTRY.Japan || App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan)
		{
		r.AddUpdateCardInfo(BattleSequence.CardPos.P_3, new BattleCard( 
			new Card(0, 39, 1125, 955, 0, 1785,
					 new int[]{ 4,12,14 },
					 new int[]{ 0,0,0,0 },
					 Def.CARD_STATE.NORMAL, Def.POWER.D)));

		r.AddUpdateCardInfo(BattleSequence.CardPos.P_4, new BattleCard( 
			new Card(0, 57, 1125, 980, 15, 1635,
					 new int[]{ 8,37,20 },
					 new int[]{ 0,0,0,0 },
					 Def.CARD_STATE.NORMAL, Def.POWER.D)));

		r.AddUpdateCardInfo(BattleSequence.CardPos.P_5, new BattleCard( 
			new Card(0, 96, 2250, 1640, 0, 2510,
					 new int[]{ 4,25,27 },
					 new int[]{ 0,0,0,0 },
					 Def.CARD_STATE.NORMAL, Def.POWER.D)));
		}
		else
		{
		r.AddUpdateCardInfo(BattleSequence.CardPos.P_3, new BattleCard( 
			new Card(0, 6, 1125, 905, 0, 1435,
					 new int[]{ 4,12,14 },
					 new int[]{ 0,0,0,0 },
					 Def.CARD_STATE.NORMAL, Def.POWER.D)));

		r.AddUpdateCardInfo(BattleSequence.CardPos.P_4, new BattleCard( 
			new Card(0, 9, 1125, 780, 35, 1435,
					 new int[]{ 8,37,20 },
					 new int[]{ 0,0,0,0 },
					 Def.CARD_STATE.NORMAL, Def.POWER.D)));

		r.AddUpdateCardInfo(BattleSequence.CardPos.P_5, new BattleCard( 
			new Card(0, 18, 1125, 930, 0, 1385,
					 new int[]{ 4,25,27 },
					 new int[]{ 0,0,0,0 },
					 Def.CARD_STATE.NORMAL, Def.POWER.D)));  
		}

		// Enemy1
		r.AddUpdateCardInfo(BattleSequence.CardPos.E_1, new BattleCard( 
			new Card(0, 21, 0, 600, 0, 1000,
					 new int[]{ 7,22,21 },
					 new int[]{ 0,0,0,0 },
					 Def.CARD_STATE.NORMAL, Def.POWER.D)));  

		// Enemy2
		r.AddUpdateCardInfo(BattleSequence.CardPos.E_2, new BattleCard( 
			new Card(0, 24, 0, 400, 0, 1400,
					 new int[]{ 8,25,37 },
					 new int[]{ 0,0,0,0 },
					 Def.CARD_STATE.NORMAL, Def.POWER.D))); 


		// Enemy3
		r.AddUpdateCardInfo(BattleSequence.CardPos.E_3, new BattleCard( 
			new Card(0, 33, 0, 550, 0, 1100,
					 new int[]{ 1,15,63 },
					 new int[]{ 0,0,0,0 },
					 Def.CARD_STATE.NORMAL, Def.POWER.D)));  

		// Enemy4
		r.AddUpdateCardInfo(BattleSequence.CardPos.E_4, new BattleCard( 
			new Card(0, 48, 0, 900, 0, 400,
					 new int[]{ 4,19,57 },
					 new int[]{ 0,0,0,0 },
					 Def.CARD_STATE.NORMAL, Def.POWER.D)));  

		// Enemy5
		r.AddUpdateCardInfo(BattleSequence.CardPos.E_5, new BattleCard( 
			new Card(0, 60, 0, 100, 0, 2000,
					 new int[]{ 7,22,21 },
					 new int[]{ 0,0,0,0 },
					 Def.CARD_STATE.NORMAL, Def.POWER.D)));  

		// Enemy6
		r.AddUpdateCardInfo(BattleSequence.CardPos.E_6, new BattleCard( 
			new Card(0, 63, 0, 300, 0, 1600,
					 new int[]{ 8,25,37 },
					 new int[]{ 0,0,0,0 },
					 Def.CARD_STATE.NORMAL, Def.POWER.D))); 

		// Separators bracket the battle-start step, keeping it apart from both the card setup and
		// the first attack.
		r.AddSeperator();
		r.AddBattleStart();
		r.AddSeperator();

		// P1 to E5
		r.AddStepForward(BattleSequence.CardPos.P_1);
		r.AddSeperator();
		// Each attack repeats one pattern: step forward, Invoke on the attacker, a sound with
		// Attacked and Shake effects plus damage on the target, then step back, with separators
		// between the phases.
		r.AddEffect( BattleSequence.CardPos.P_1, BattleSequence.Effect.Invoke );
		r.AddSeperator();
		r.AddSound(Def.SOUND.se_normal_damage);
		r.AddEffect( BattleSequence.CardPos.E_5, BattleSequence.Effect.Attacked );
		r.AddEffect( BattleSequence.CardPos.E_5, BattleSequence.Effect.Shake_by_attack );
		// The 2000 matches E_5's last create-time pair (2000f, 2000f), so this single hit is
		// followed straight away by the break sound and Death.
		r.AddHPDamage(BattleSequence.CardPos.E_5, -2000f);  
		r.AddSeperator();
		r.AddStepBackward(BattleSequence.CardPos.P_1);
		r.AddSeperator();
		// Break sound and Death come only after the attacker has stepped back, and only for hits
		// whose totals reach the target's last value.
		r.AddSound(Def.SOUND.se_cardbreak);
		r.AddEffect( BattleSequence.CardPos.E_5, BattleSequence.Effect.Death );

		// P2 to E6
		r.AddStepForward(BattleSequence.CardPos.P_2);
		r.AddSeperator();
		r.AddEffect( BattleSequence.CardPos.P_2, BattleSequence.Effect.Invoke );
		r.AddSeperator();
		r.AddSound(Def.SOUND.se_normal_damage);
		r.AddEffect( BattleSequence.CardPos.E_6, BattleSequence.Effect.Attacked );
		r.AddEffect( BattleSequence.CardPos.E_6, BattleSequence.Effect.Shake_by_attack );
		// 1600 matches E_6's final create value, so E_6 is removed in one hit like E_5.
		r.AddHPDamage(BattleSequence.CardPos.E_6, -1600f);   
		r.AddSeperator();
		r.AddStepBackward(BattleSequence.CardPos.P_2);
		r.AddSeperator();
		r.AddSound(Def.SOUND.se_cardbreak);
		r.AddEffect( BattleSequence.CardPos.E_6, BattleSequence.Effect.Death );

		// P3 to E4
		r.AddStepForward(BattleSequence.CardPos.P_3);
		r.AddSeperator();
		r.AddEffect( BattleSequence.CardPos.P_3, BattleSequence.Effect.Invoke );
		r.AddSeperator();
		r.AddSound(Def.SOUND.se_normal_damage);
		r.AddEffect( BattleSequence.CardPos.E_4, BattleSequence.Effect.Attacked );
		r.AddEffect( BattleSequence.CardPos.E_4, BattleSequence.Effect.Shake_by_attack );
		// E_4's last value is 400, so this small hit is enough to reach Death.
		r.AddHPDamage(BattleSequence.CardPos.E_4, -400f);    
		r.AddSeperator();
		r.AddStepBackward(BattleSequence.CardPos.P_3);
		r.AddSeperator();
		r.AddSound(Def.SOUND.se_cardbreak);
		r.AddEffect( BattleSequence.CardPos.E_4, BattleSequence.Effect.Death );

		// E1 to P1
		r.AddStepForward(BattleSequence.CardPos.E_1);
		r.AddSeperator();
		r.AddEffect( BattleSequence.CardPos.E_1, BattleSequence.Effect.Invoke );
		r.AddSeperator();
		r.AddSound(Def.SOUND.se_normal_damage);
		r.AddEffect( BattleSequence.CardPos.P_1, BattleSequence.Effect.Attacked );
		r.AddEffect( BattleSequence.CardPos.P_1, BattleSequence.Effect.Shake_by_attack );
		// A hit on a player card has no break or Death step. P_1 goes on attacking later in the
		// script.
		r.AddHPDamage(BattleSequence.CardPos.P_1, -480f); 
		r.AddSeperator();
		r.AddStepBackward(BattleSequence.CardPos.E_1);
		r.AddSeperator();

		// P4 to E3 (クリティカル)
		r.AddStepForward(BattleSequence.CardPos.P_4);
		r.AddSeperator();
		r.AddEffect( BattleSequence.CardPos.P_4, BattleSequence.Effect.Invoke );
		r.AddSeperator();
		// The critical variant swaps in se_cri_damage and Cri_Attacked in place of the normal
		// sound and Attacked effect. The rest of the pattern is unchanged.
		r.AddSound(Def.SOUND.se_cri_damage);
		r.AddEffect( BattleSequence.CardPos.E_3, BattleSequence.Effect.Cri_Attacked );
		r.AddEffect( BattleSequence.CardPos.E_3, BattleSequence.Effect.Shake_by_attack );
		r.AddHPDamage(BattleSequence.CardPos.E_3, -1100f);  
		r.AddSeperator();
		r.AddStepBackward(BattleSequence.CardPos.P_4);
		r.AddSeperator();
		r.AddSound(Def.SOUND.se_cardbreak);
		r.AddEffect( BattleSequence.CardPos.E_3, BattleSequence.Effect.Death );

		// P5 to E2
		r.AddStepForward(BattleSequence.CardPos.P_5);
		r.AddSeperator();
		r.AddEffect( BattleSequence.CardPos.P_5, BattleSequence.Effect.Invoke );
		r.AddSeperator();
		r.AddSound(Def.SOUND.se_normal_damage);
		r.AddEffect( BattleSequence.CardPos.E_2, BattleSequence.Effect.Attacked );
		r.AddEffect( BattleSequence.CardPos.E_2, BattleSequence.Effect.Shake_by_attack );
		// 900 is less than E_2's 1400, so this block ends without a break or Death. E_2 attacks
		// next and is finished off later.
		r.AddHPDamage(BattleSequence.CardPos.E_2, -900f); 
		r.AddSeperator();
		r.AddStepBackward(BattleSequence.CardPos.P_5);
		r.AddSeperator();

		// E2 to P3
		r.AddStepForward(BattleSequence.CardPos.E_2);
		r.AddSeperator();
		r.AddEffect( BattleSequence.CardPos.E_2, BattleSequence.Effect.Invoke );
		r.AddSeperator();
		r.AddSound(Def.SOUND.se_normal_damage);
		r.AddEffect( BattleSequence.CardPos.P_3, BattleSequence.Effect.Attacked );
		r.AddEffect( BattleSequence.CardPos.P_3, BattleSequence.Effect.Shake_by_attack );
		// The same 390 is applied whichever country branch produced P_3, so the hit does not
		// depend on that card's values.
		r.AddHPDamage(BattleSequence.CardPos.P_3, -390f);  

		r.AddSeperator();
		r.AddStepBackward(BattleSequence.CardPos.E_2);
		r.AddSeperator();

		// P1 to E1
		r.AddStepForward(BattleSequence.CardPos.P_1);
		r.AddSeperator();
		r.AddEffect( BattleSequence.CardPos.P_1, BattleSequence.Effect.Invoke );
		r.AddSeperator();
		r.AddSound(Def.SOUND.se_normal_damage);
		r.AddEffect( BattleSequence.CardPos.E_1, BattleSequence.Effect.Attacked );
		r.AddEffect( BattleSequence.CardPos.E_1, BattleSequence.Effect.Shake_by_attack );
		// P_1's second attack. 1000 matches E_1's last value, so E_1 is removed here.
		r.AddHPDamage(BattleSequence.CardPos.E_1, -1000f);  
		r.AddSeperator();
		r.AddStepBackward(BattleSequence.CardPos.P_1);
		r.AddSeperator();
		r.AddSound(Def.SOUND.se_cardbreak);
		r.AddEffect( BattleSequence.CardPos.E_1, BattleSequence.Effect.Death );

		// P2 to E2
		r.AddStepForward(BattleSequence.CardPos.P_2);
		r.AddSeperator();
		r.AddEffect( BattleSequence.CardPos.P_2, BattleSequence.Effect.Invoke );
		r.AddSeperator();
		r.AddSound(Def.SOUND.se_normal_damage);
		r.AddEffect( BattleSequence.CardPos.E_2, BattleSequence.Effect.Attacked );
		r.AddEffect( BattleSequence.CardPos.E_2, BattleSequence.Effect.Shake_by_attack );  
		// 500 plus the earlier 900 makes 1400, E_2's last value, so only this second hit triggers
		// its Death. After it, all six enemy positions have had a Death effect.
		r.AddHPDamage(BattleSequence.CardPos.E_2, -500f);   
		r.AddSeperator();
		r.AddStepBackward(BattleSequence.CardPos.P_2);
		r.AddSeperator();
		r.AddSound(Def.SOUND.se_cardbreak);
		r.AddEffect( BattleSequence.CardPos.E_2, BattleSequence.Effect.Death );

		// The end marker is appended only after the last Death effect, and a closing separator
		// follows it.
		r.AddBattleEnd();
		r.AddSeperator();

		// The winner is set directly rather than derived from the damage steps, so changing the
		// script above does not change this result.
		r.winner = BATTLE_WINNER.PLAYER;

		return r;
	}   
}
