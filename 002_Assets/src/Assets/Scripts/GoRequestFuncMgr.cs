/*
 * Builds fixed battle setups for a run of story stages and handles the server data for a cleared
 * stage. Each FinishExplorer_N method fills a list of five player Card objects and, in three of
 * the four cases, a single enemy card. It wraps each card in a BattleCard in list order and hands
 * both lists to BossBattleExecute. Explorer_32 to Explorer_34 each pass a finisher's method name
 * and a number to BossBattleStartExecute. ClearReq records the current story_id as completed and
 * applies wallet and reward data to App.my. PrologSeq builds a fully scripted prologue battle as a
 * BattleSequence by appending entries one after another.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class GoRequestFuncMgr : MonoBehaviour {

	/// <summary>
	/// Builds the player roster and a single enemy and starts the boss battle with 1 as the second
	/// argument, where FinishExplorer_32 and FinishExplorer_33 pass 0. The third card differs from
	/// FinishExplorer_32 in larger numeric arguments and in four non-zero entries in its second int
	/// array instead of two.
	/// </summary>
	private void FinishExplorer_31(){
		List<Card> rosterCards = new List<Card>();
		rosterCards.Add(new Card(1, 20088, 2853000, 70000, 0, 900000L, new int[]{150, 63, 46}, new int[]{10001, 10050, 0, 0}, Def.CARD_STATE.NORMAL, Def.POWER.B, null, null, null));
		rosterCards.Add(new Card(2, 20116, 2853000, 70000, 0, 900000L, new int[]{152, 25, 54}, new int[]{10001, 10008, 0, 0}, Def.CARD_STATE.NORMAL, Def.POWER.B, null, null, null));
		rosterCards.Add(new Card(3, 1107, 2853000, 100000, 0, 950000L, new int[]{151, 100, 137}, new int[]{10007, 10030, 101064, 101062}, Def.CARD_STATE.NORMAL, Def.POWER.B, null, null, null));
		rosterCards.Add(new Card(4, 20150, 2853000, 70000, 0, 900000L, new int[]{196, 16, 17}, new int[]{10023, 10047, 0, 0}, Def.CARD_STATE.NORMAL, Def.POWER.B, null, null, null));
		rosterCards.Add(new Card(5, 20015, 2853000, 70000, 10000, 900000L, new int[]{124, 34, 31}, new int[]{10033, 10055, 0, 0}, Def.CARD_STATE.NORMAL, Def.POWER.B, null, null, null));
		// Index 2 is the third card added, the one whose second constructor argument is 1107. The
		// value is set before the wrapping loop, so it is already on the card when the BattleCard
		// constructor receives it.
		rosterCards [2].classfiy = 1;

		// The loop keeps the order of rosterCards, so roster[i] wraps rosterCards[i].
		List<BattleCard> roster = new List<BattleCard>();
		foreach(Card card in rosterCards)
		{
			roster.Add(new BattleCard(card));
		}

		// The same enemy card, with first argument 6 and second argument 818, is built with
		// identical arguments in FinishExplorer_31, FinishExplorer_32 and FinishExplorer_33.
		Card card1_1 = new Card(6, 818, 2853000, 30000, 0, 60000L, new int[]{10, 14, 47}, new int[]{10013, 10043, 0, 0}, Def.CARD_STATE.NORMAL, Def.POWER.B, null, null, null);
		BattleCard enemy = new BattleCard(card1_1);

		List<BattleCard> enemyroster = new List<BattleCard>();
		enemyroster.Add(enemy);

		BossBattleExecute(roster, 1, enemyroster);


	}

	/// <summary>
	/// Passes the finisher by its method name as a string, so renaming FinishExplorer_32 without
	/// updating this literal breaks the link between them. 1107 matches the second constructor
	/// argument of that finisher's third card.
	/// </summary>
	private void Explorer_32() {
		BossBattleStartExecute("FinishExplorer_32", 1107);
	}

	/// <summary>
	/// Uses the same cards as FinishExplorer_31 but with smaller fourth and sixth arguments, for
	/// example 20000 and 60000L instead of 70000 and 900000L for the first card. The third card's
	/// second int array is reduced to two non-zero entries, and 0 is passed to BossBattleExecute.
	/// </summary>
	private void FinishExplorer_32(){
		List<Card> rosterCards = new List<Card>();

		rosterCards.Add(new Card(1, 20088, 2853000, 20000, 0, 60000L, new int[]{150, 63, 46}, new int[]{10001, 10050, 0, 0}, Def.CARD_STATE.NORMAL, Def.POWER.B, null, null, null));
		rosterCards.Add(new Card(2, 20116, 2853000, 20000, 0, 60000L, new int[]{152, 25, 54}, new int[]{10001, 10008, 0, 0}, Def.CARD_STATE.NORMAL, Def.POWER.B, null, null, null));
		rosterCards.Add(new Card(3, 1107, 2853000, 35000, 0, 180000L, new int[]{151, 100, 137}, new int[]{10007, 10030, 0, 0}, Def.CARD_STATE.NORMAL, Def.POWER.B, null, null, null));
		rosterCards.Add(new Card(4, 20150, 2853000, 20000, 0, 60000L, new int[]{196, 16, 17}, new int[]{10023, 10047, 0, 0}, Def.CARD_STATE.NORMAL, Def.POWER.B, null, null, null));
		rosterCards.Add(new Card(5, 20015, 2853000, 20000, 10000, 60000L, new int[]{124, 34, 31}, new int[]{10033, 10055, 0, 0}, Def.CARD_STATE.NORMAL, Def.POWER.B, null, null, null));
		rosterCards[2].classfiy = 1;

		List<BattleCard> roster = new List<BattleCard>();
		foreach(Card card in rosterCards)
		{
			roster.Add(new BattleCard(card));
		}
		Card card1_1 = new Card(6, 818, 2853000, 30000, 0, 60000L, new int[]{10, 14, 47}, new int[]{10013, 10043, 0, 0}, Def.CARD_STATE.NORMAL, Def.POWER.B, null, null, null);
		BattleCard enemy = new BattleCard(card1_1);

		List<BattleCard> enemyroster = new List<BattleCard>();
		enemyroster.Add(enemy);

		BossBattleExecute(roster, 0, enemyroster);

	}

	/// <summary>
	/// The name string and the number 1108 must stay in step with FinishExplorer_33, whose third
	/// card is built with second argument 1108.
	/// </summary>
	private void Explorer_33() {
		BossBattleStartExecute("FinishExplorer_33", 1108);
	}

	/// <summary>
	/// Identical to FinishExplorer_32 except for the third card, which has second argument 1108,
	/// larger fourth and sixth arguments (40000, 195000L) and the same value 151 three times in its
	/// first int array.
	/// </summary>
	private void FinishExplorer_33(){
		List<Card> rosterCards = new List<Card>();

		rosterCards.Add(new Card(1, 20088, 2853000, 20000, 0, 60000L, new int[]{150, 63, 46}, new int[]{10001, 10050, 0, 0}, Def.CARD_STATE.NORMAL, Def.POWER.B, null, null, null));
		rosterCards.Add(new Card(2, 20116, 2853000, 20000, 0, 60000L, new int[]{152, 25, 54}, new int[]{10001, 10008, 0, 0}, Def.CARD_STATE.NORMAL, Def.POWER.B, null, null, null));
		// This is the card at index 2 that receives classfiy = 1 below, as in every finisher in
		// this file.
		rosterCards.Add(new Card(3, 1108, 2853000, 40000, 0, 195000L, new int[]{151, 151, 151}, new int[]{10007, 10030, 0, 0}, Def.CARD_STATE.NORMAL, Def.POWER.B, null, null, null));
		rosterCards.Add(new Card(4, 20150, 2853000, 20000, 0, 60000L, new int[]{196, 16, 17}, new int[]{10023, 10047, 0, 0}, Def.CARD_STATE.NORMAL, Def.POWER.B, null, null, null));
		rosterCards.Add(new Card(5, 20015, 2853000, 20000, 10000, 60000L, new int[]{124, 34, 31}, new int[]{10033, 10055, 0, 0}, Def.CARD_STATE.NORMAL, Def.POWER.B, null, null, null));
		rosterCards[2].classfiy = 1;

		List<BattleCard> roster = new List<BattleCard>();
		foreach(Card card in rosterCards)
		{
			roster.Add(new BattleCard(card));
		}
		Card card1_1 = new Card(6, 818, 2853000, 30000, 0, 60000L, new int[]{10, 14, 47}, new int[]{10013, 10043, 0, 0}, Def.CARD_STATE.NORMAL, Def.POWER.B, null, null, null);
		BattleCard enemy = new BattleCard(card1_1);

		List<BattleCard> enemyroster = new List<BattleCard>();
		enemyroster.Add(enemy);

		BossBattleExecute(roster, 0, enemyroster);
	}

	/// <summary>
	/// The name string and 1121 pair with FinishExplorer_34, whose third card has second argument
	/// 1121.
	/// </summary>
	private void Explorer_34() {
		BossBattleStartExecute("FinishExplorer_34", 1121);
	}

	/// <summary>
	/// Unlike the other finishers, it builds no enemy card and passes null as the enemy list, with
	/// 1 as the second argument. The roster mixes three cards with third argument 2853000 and two
	/// with 508250.
	/// </summary>
	private void FinishExplorer_34(){
		List<Card> rosterCards = new List<Card>();
		rosterCards.Add(new Card(1,733,2853000,80000,0,800000,new int[]{112,17,46},new int[]{11091,11092,0,0},Def.CARD_STATE.NORMAL,Def.POWER.B, null, null, null));
		rosterCards.Add(new Card(2,739,2853000,80000,0,800000,new int[]{92,89,24},new int[]{11047,11048,0,0},Def.CARD_STATE.NORMAL,Def.POWER.B, null, null, null));
		// This third card carries the largest numbers in the roster (100000, 50000, 3000000) and
		// three non-zero entries in its second int array.
		rosterCards.Add(new Card(3,1121,2853000,100000,50000,3000000,new int[]{133,222,150},new int[]{101063,101061,101062,0},Def.CARD_STATE.NORMAL,Def.POWER.B, null, null, null));
		rosterCards.Add(new Card(4,425,508250,50000,1500,500000,new int[]{116,113,50},new int[]{48,0,0,0},Def.CARD_STATE.NORMAL,Def.POWER.B, null, null, null));
		rosterCards.Add(new Card(5,420,508250,50000,1500,500000,new int[]{116,86,103},new int[]{48,0,0,0},Def.CARD_STATE.NORMAL,Def.POWER.B, null, null, null));
		rosterCards[2].classfiy = 1;

		List<BattleCard> roster = new List<BattleCard>();
		foreach(Card card in rosterCards)
		{
			roster.Add(new BattleCard(card));
		}

		BossBattleExecute(roster, 1, null);
	}

	/// <summary>
	/// Handles the response dictionary for a cleared story stage. The order matters: completion is
	/// recorded and ClearAni runs before any early return, so every story_id, including the
	/// excluded ones, is marked completed.
	/// </summary>
	public void ClearReq(Dictionary<string,object> dic){
		App.my.story_info.AddCompletedId(story_id);
		ClearAni();

		// For story_id 0, 1 or 10000 the method stops here, so no wallet or reward is read from
		// dic for those stages.
		if(story_id == 0 || story_id == 1 || story_id == 10000) {
			return;
		}

		// The wallet is applied only when the dictionary has at least one key, so an empty wallet
		// object leaves the current wallet on App.my untouched.
		Dictionary<string,object> wallet = dic.Get<Dictionary<string,object>>("wallet");

		if(wallet.Keys.Count > 0)
			App.my.SetWallet(wallet);

		// An immediately value of 0 only sets reward_gift to true and reads no reward. Any other
		// value, for example 1, clears reward_gift and reads the reward dictionary instead.
		int immediately = dic.Get<int>("immediately");
		if(immediately == 0)
		{
			reward_gift = true;
		}
		else
		{
			reward_gift = false;
			// Only the "card" entry of the reward is used. Its list is turned into a Card by
			// App.fn.GetCard and added with false as the second argument. A reward without that
			// key adds nothing.
			Dictionary<string,object> reward = dic.Get<Dictionary<string,object>>("reward");

			if(reward.ContainsKey ("card"))
			{
				List<object> card = reward.Get<List<object>>("card");
				Card c = App.fn.GetCard(card);
				App.my.AddCard(c,false);
			}
		}
	}

	/// <summary>
	/// Scripts the whole prologue battle up front, with six player slots P_1 to P_6 against one
	/// boss at B_3, and fixes the winner as PLAYER. Damage values are chosen so the outcome is
	/// consistent: each slot's seventh AddCreateCard argument equals the total AddHPDamage it takes
	/// when it gets a Death effect.
	/// </summary>
	BattleSequence PrologSeq(){
		BattleSequence seq = new BattleSequence ();
		seq.AddCreateCard (BattleSequence.CardPos.P_1,332,10650,10650,0,0,25640,25640,new int[]{33,98,83},Def.RARITY.common);
		seq.AddCreateCard (BattleSequence.CardPos.P_2,356,12805,12805,290,290,20470,20470,new int[]{24,116,91},Def.RARITY.common);
		seq.AddCreateCard (BattleSequence.CardPos.P_3,367,10145,10145,435,435,17730,17730,new int[]{11,47,94},Def.RARITY.common);
		seq.AddCreateCard (BattleSequence.CardPos.P_4,353,12460,12460,0,0,21610,21610,new int[]{79,66,50},Def.RARITY.common);
		seq.AddCreateCard (BattleSequence.CardPos.P_5,377,12360,12360,0,0,22310,22310,new int[]{30,40,105},Def.RARITY.common);
		seq.AddCreateCard (BattleSequence.CardPos.P_6,530,6540,6540,0,0,21305,21305,new int[]{65,49,87},Def.RARITY.common);

		// B_3 is created with 50000. The six AddHPDamage calls on B_3 below (7000 + 8000 + 13000 +
		// 9000 + 8000 + 5000) add up to exactly 50000 before its Death effect.
		seq.AddCreateCard (BattleSequence.CardPos.B_3,461,12000,12000,0,0,50000,50000,new int[]{43,117,77},Def.RARITY.common);

		// Each slot created above also gets a BattleCard built with Def.POWER.S and an all-zero
		// second int array, reusing the slot's other numbers.
		seq.AddUpdateCardInfo(BattleSequence.CardPos.P_1,new BattleCard(new Card(0,332,508250,10650,0,25640,new int[]{33,98,83},new int[4]{0,0,0,0},Def.CARD_STATE.NORMAL,Def.POWER.S,null,null,null)));
		seq.AddUpdateCardInfo(BattleSequence.CardPos.P_2,new BattleCard(new Card(0,356,508250,12850,290,20470,new int[]{24,116,91},new int[4]{0,0,0,0},Def.CARD_STATE.NORMAL,Def.POWER.S,null,null,null)));
		seq.AddUpdateCardInfo(BattleSequence.CardPos.P_3,new BattleCard(new Card(0,367,508250,10145,435,17730,new int[]{11,47,94},new int[4]{0,0,0,0},Def.CARD_STATE.NORMAL,Def.POWER.S,null,null,null)));
		seq.AddUpdateCardInfo(BattleSequence.CardPos.P_4,new BattleCard(new Card(0,353,508250,12460,0,21610,new int[]{79,66,50},new int[4]{0,0,0,0},Def.CARD_STATE.NORMAL,Def.POWER.S,null,null,null)));
		seq.AddUpdateCardInfo(BattleSequence.CardPos.P_5,new BattleCard(new Card(0,377,508250,12360,0,22310,new int[]{30,40,105},new int[4]{0,0,0,0},Def.CARD_STATE.NORMAL,Def.POWER.S,null,null,null)));
		seq.AddUpdateCardInfo(BattleSequence.CardPos.P_6,new BattleCard(new Card(0,530,508250,6540,0,21305,new int[]{65,49,87},new int[4]{0,0,0,0},Def.CARD_STATE.NORMAL,Def.POWER.S,null,null,null)));
		seq.AddUpdateCardInfo(BattleSequence.CardPos.B_3,new BattleCard(new Card(0,461,508250,12000,0,50000,new int[]{43,61,77},new int[4]{0,0,0,0},Def.CARD_STATE.NORMAL,Def.POWER.S,null,null,null)));

		// AddSeperator calls divide the appended entries into groups. Each attacker's turn follows
		// the same pattern: step forward, skill cut-in or effect, effects and damage on the
		// target, then step back.
		seq.AddSeperator();
		seq.AddBattleStart();
		seq.AddSeperator();
		seq.AddStepForward(BattleSequence.CardPos.P_1);
		seq.AddSeperator();
		seq.AddSkillCutScene(BattleSequence.CardPos.P_1,332,83);
		seq.AddSeperator();
		seq.AddSkillZone(BattleSequence.ZonePos.EnemyZone,83);
		seq.AddSeperator();
		seq.AddEffect(BattleSequence.CardPos.B_3,BattleSequence.Effect.Shake_by_attack);
		// Damage is passed as a negative amount.
		seq.AddHPDamage(BattleSequence.CardPos.B_3,-7000,false);
		seq.AddSeperator();
		seq.AddStepBackward(BattleSequence.CardPos.P_1);
		seq.AddSeperator();
		seq.AddStepForward(BattleSequence.CardPos.P_2);
		seq.AddSeperator();
		seq.AddEffect(BattleSequence.CardPos.P_2,BattleSequence.Effect.Invoke);
		seq.AddSeperator();
		seq.AddSound(Def.SOUND.se_normal_damage);
		seq.AddEffect(BattleSequence.CardPos.B_3,BattleSequence.Effect.Attacked);
		seq.AddEffect(BattleSequence.CardPos.B_3,BattleSequence.Effect.Shake_by_attack);
		seq.AddHPDamage(BattleSequence.CardPos.B_3,-8000,false);
		seq.AddSeperator();
		seq.AddStepBackward(BattleSequence.CardPos.P_2);
		seq.AddSeperator();
		seq.AddStepForward(BattleSequence.CardPos.P_3);
		seq.AddSeperator();
		seq.AddEffect(BattleSequence.CardPos.P_3,BattleSequence.Effect.Invoke);
		seq.AddSeperator();
		seq.AddSound(Def.SOUND.se_cri_damage);
		seq.AddEffect(BattleSequence.CardPos.B_3,BattleSequence.Effect.Cri_Attacked);
		seq.AddEffect(BattleSequence.CardPos.B_3,BattleSequence.Effect.Shake_by_attack);
		seq.AddHPDamage(BattleSequence.CardPos.B_3,-13000,false);
		seq.AddSeperator();
		seq.AddStepBackward(BattleSequence.CardPos.P_3);
		seq.AddSeperator();
		seq.AddStepForward(BattleSequence.CardPos.P_4);
		seq.AddSeperator();
		seq.AddSkillCutScene(BattleSequence.CardPos.P_4,353,50);
		seq.AddSeperator();
		seq.AddSkillZone(BattleSequence.ZonePos.WholeZone,50);
		seq.AddSeperator();
		seq.AddEffect(BattleSequence.CardPos.B_3,BattleSequence.Effect.Shake_by_attack);
		seq.AddHPDamage(BattleSequence.CardPos.B_3,-9000,false);
		seq.AddSeperator();
		seq.AddStepBackward(BattleSequence.CardPos.P_4);
		seq.AddSeperator();
		seq.AddStepForward(BattleSequence.CardPos.P_5);
		seq.AddSeperator();
		seq.AddSkillCutScene(BattleSequence.CardPos.P_5,377,105);
		seq.AddSeperator();
		seq.AddSkill(BattleSequence.CardPos.B_3,105);
		seq.AddSeperator();
		seq.AddEffect(BattleSequence.CardPos.B_3,BattleSequence.Effect.Shake_by_attack);
		seq.AddHPDamage(BattleSequence.CardPos.B_3,-8000,false);
		// Besides HP, this skill also applies a negative AP change of 600 to the boss.
		seq.AddAPDamage(BattleSequence.CardPos.B_3,-600,false);
		seq.AddSeperator();
		seq.AddStepBackward(BattleSequence.CardPos.P_5);
		seq.AddSeperator();
		seq.AddStepForward(BattleSequence.CardPos.B_3);
		seq.AddSeperator();
		seq.AddSkillCutScene(BattleSequence.CardPos.B_3,461,77);
		seq.AddSeperator();
		seq.AddSkillZone(BattleSequence.ZonePos.WholeZone,77);
		seq.AddSeperator();
		seq.AddEffect(BattleSequence.CardPos.P_1,BattleSequence.Effect.Shake_by_attack);
		seq.AddEffect(BattleSequence.CardPos.P_2,BattleSequence.Effect.Shake_by_attack);
		seq.AddEffect(BattleSequence.CardPos.P_3,BattleSequence.Effect.Shake_by_attack);
		seq.AddEffect(BattleSequence.CardPos.P_4,BattleSequence.Effect.Shake_by_attack);
		seq.AddEffect(BattleSequence.CardPos.P_5,BattleSequence.Effect.Shake_by_attack);
		seq.AddEffect(BattleSequence.CardPos.P_6,BattleSequence.Effect.Shake_by_attack);
		// First boss attack on all six slots. P_2 takes 10470 of its 20470, leaving exactly 10000
		// for the second attack.
		seq.AddHPDamage(BattleSequence.CardPos.P_1,-10640,false);
		seq.AddHPDamage(BattleSequence.CardPos.P_2,-10470,false);
		seq.AddHPDamage(BattleSequence.CardPos.P_3,-10730,false);
		seq.AddHPDamage(BattleSequence.CardPos.P_4,-10610,false);
		seq.AddHPDamage(BattleSequence.CardPos.P_5,-10310,false);
		seq.AddHPDamage(BattleSequence.CardPos.P_6,-10305,false);
		seq.AddSeperator();
		seq.AddStepBackward(BattleSequence.CardPos.B_3);
		seq.AddSeperator();

		seq.AddStepForward(BattleSequence.CardPos.B_3);
		seq.AddSeperator();
		seq.AddSkillCutScene(BattleSequence.CardPos.B_3,461,117);
		seq.AddSeperator();
		seq.AddSkillZone(BattleSequence.ZonePos.WholeZone,117);
		seq.AddSeperator();
		seq.AddEffect(BattleSequence.CardPos.P_1,BattleSequence.Effect.Shake_by_attack);
		seq.AddEffect(BattleSequence.CardPos.P_2,BattleSequence.Effect.Shake_by_attack);
		seq.AddEffect(BattleSequence.CardPos.P_3,BattleSequence.Effect.Shake_by_attack);
		seq.AddEffect(BattleSequence.CardPos.P_4,BattleSequence.Effect.Shake_by_attack);
		seq.AddEffect(BattleSequence.CardPos.P_5,BattleSequence.Effect.Shake_by_attack);
		seq.AddEffect(BattleSequence.CardPos.P_6,BattleSequence.Effect.Shake_by_attack);
		// Second boss attack. P_2 (10470 + 10000 = 20470), P_3 (10730 + 7000 = 17730) and P_5
		// (10310 + 12000 = 22310) reach their created totals. P_1, P_4 and P_6 stay short, for
		// example P_1 with 22640 of 25640.
		seq.AddHPDamage(BattleSequence.CardPos.P_1,-12000,false);
		seq.AddHPDamage(BattleSequence.CardPos.P_2,-10000,false);
		seq.AddHPDamage(BattleSequence.CardPos.P_3,-7000,false);
		seq.AddHPDamage(BattleSequence.CardPos.P_4,-10000,false);
		seq.AddHPDamage(BattleSequence.CardPos.P_5,-12000,false);
		seq.AddHPDamage(BattleSequence.CardPos.P_6,-10000,false);
		seq.AddSeperator();
		seq.AddStepBackward(BattleSequence.CardPos.B_3);

		seq.AddSeperator();
		// Death effects are issued only for the three slots whose damage matched their totals, so
		// P_6 can still act next.
		seq.AddSound(Def.SOUND.se_cardbreak);
		seq.AddEffect(BattleSequence.CardPos.P_2,BattleSequence.Effect.Death);
		seq.AddSeperator();
		seq.AddSound(Def.SOUND.se_cardbreak);
		seq.AddEffect(BattleSequence.CardPos.P_3,BattleSequence.Effect.Death);
		seq.AddSeperator();
		seq.AddSound(Def.SOUND.se_cardbreak);
		seq.AddEffect(BattleSequence.CardPos.P_5,BattleSequence.Effect.Death);
		seq.AddSeperator();
		seq.AddStepForward(BattleSequence.CardPos.P_6);
		seq.AddSeperator();
		seq.AddSkillCutScene(BattleSequence.CardPos.P_6,530,87);
		seq.AddSeperator();
		seq.AddSkillZone(BattleSequence.ZonePos.WholeZone,87);
		seq.AddSeperator();
		seq.AddEffect(BattleSequence.CardPos.B_3,BattleSequence.Effect.Shake_by_attack);
		seq.AddHPDamage(BattleSequence.CardPos.B_3,-5000,false);
		seq.AddSeperator();

		seq.AddSound(Def.SOUND.se_burf);
		seq.AddEffect(BattleSequence.CardPos.P_6,BattleSequence.Effect.burf);
		// A positive amount, paired with the burf effect and sound, where other AP changes in this
		// script are negative.
		seq.AddAPDamage(BattleSequence.CardPos.P_6,2616,false);
		seq.AddSeperator();
		seq.AddStepBackward(BattleSequence.CardPos.P_6);
		seq.AddSeperator();
		seq.AddSound(Def.SOUND.se_cardbreak);
		// This last 5000 brings B_3 to its full 50000, so its Death and the battle end come right
		// after it. The winner field is set to match.
		seq.AddEffect(BattleSequence.CardPos.B_3,BattleSequence.Effect.Death);
		seq.AddBattleEnd();
		seq.AddSeperator();
		seq.winner = BATTLE_WINNER.PLAYER;
		return seq;
	}
}
