/*
 * Sets up scripted battles for numbered explorer steps. Each Explorer_N method starts a battle
 * through a shared start helper and passes the name of its FinishExplorer_N partner as a string.
 * Each FinishExplorer_N builds a fixed roster of Card values, wraps each in a BattleCard and hands
 * the list to BossBattleExecute or BattleExecute. In boss steps, the number given to
 * BossBattleStartExecute equals the second Card argument of the roster card at index 2, and that
 * card is the one given classfiy = 1. Non-boss steps first replace App.my.dungeon with a new
 * DUNGEON.Dungeon before starting. No state is held between calls, because every Finish method
 * builds its lists anew.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;

public partial class GoRequestFuncMgr : MonoBehaviour
{
//------------------------------------------------------------
private void FinishExplorer_19 ()
{
	// Builds a five-card boss roster whose first constructor arguments run 1 to 5 in list order.
	// The index 2 card, with first argument 3, is the one marked below.
	List<Card> cards = new List<Card> ();
	// new int[4] gives a four-element array of zeros, so these cards get the same four-slot shape
	// as cards with explicit values.
	cards.Add (new Card (1, (int)135, (int)21750, (int)3180, (int)0, (long)5380, new int[]{(int)11, (int)2, (int)19}, new int[4]));
	cards.Add (new Card (2, (int)138, (int)21750, (int)3280, (int)0, (long)5180, new int[]{(int)14, (int)1, (int)22}, new int[4]));
	// This card matches the 450 that Explorer_24 and Explorer_27 pass to BossBattleStartExecute.
	// Its three-value and four-value arrays recur in FinishExplorer_22 and FinishExplorer_23 on a
	// card with 410.
	cards.Add (new Card (3, (int)450, (int)356250, (int)7000, (int)0, (long)300000, new int[]{(int)3, (int)49, (int)65}
	, new int[]{(int)137, (int)47, (int)5, (int)18}));
	cards.Add (new Card (4, (int)156, (int)21750, (int)2060, (int)100, (long)7120, new int[]{(int)7, (int)3, (int)25}, new int[4]));
	cards.Add (new Card (5, (int)174, (int)21750, (int)3090, (int)0, (long)5310, new int[]{(int)19, (int)4, (int)10}, new int[4]));
	// Marks by position, so inserting or reordering cards before this line would move classfiy
	// onto a different card.
	cards[2].classfiy = 1;
	
	// Each Card is wrapped one-to-one, so battleCards keeps the roster order and the index 2 mark.
	List<BattleCard> battleCards = new List<BattleCard>();
	foreach (Card card in cards) {
		battleCards.Add (new BattleCard (card));
	}
	// Uses this roster with flag 1. FinishExplorer_24 repeats the same roster with flag 0, with
	// changes only on its third card.
	BossBattleExecute (battleCards, (int)1, null);
}
//------------------------------------------------------------
private void Explorer_24()
{
	// 450 equals the second argument of the index 2 card in FinishExplorer_24. The string is that
	// method's exact name, so keep the two identical if either is renamed.
	BossBattleStartExecute ("FinishExplorer_24", 450);
}
//------------------------------------------------------------
private void FinishExplorer_24 ()
{
	List<Card> cards = new List<Card> ();
	cards.Add (new Card (1, (int)135, (int)21750, (int)3180, (int)0, (long)5380, new int[]{(int)11, (int)2, (int)19}, new int[4]));
	cards.Add (new Card (2, (int)138, (int)21750, (int)3280, (int)0, (long)5180, new int[]{(int)14, (int)1, (int)22}, new int[4]));
	// Differs from FinishExplorer_19's third card only in the third argument, 0 instead of 356250,
	// and the long, 10000 instead of 300000.
	cards.Add (new Card (3, (int)450, (int)0, (int)7000, (int)0, (long)10000, new int[]{(int)3, (int)49, (int)65}
    , new int[]{(int)137, (int)47, (int)5, (int)18}));
	cards.Add (new Card (4, (int)156, (int)21750, (int)2060, (int)100, (long)7120, new int[]{(int)7, (int)3, (int)25}, new int[4]));
	cards.Add (new Card (5, (int)174, (int)21750, (int)3090, (int)0, (long)5310, new int[]{(int)19, (int)4, (int)10}, new int[4]));
	cards[2].classfiy = 1;
	
	List<BattleCard> battleCards = new List<BattleCard>();
	foreach (Card c in cards) {
		battleCards.Add (new BattleCard (c));
	}
	// Second argument 0 here, against 1 in FinishExplorer_19, with the summon list left null in
	// both.
	BossBattleExecute (battleCards, (int)0, null);
}
//------------------------------------------------------------
private void Explorer_20()
{
	// The new dungeon is stored in App.my.dungeon before BattleStartExecute runs, so the battle
	// starts against this fresh instance rather than any earlier one.
	DUNGEON.Dungeon 	dungeon 	= new DUNGEON.Dungeon();
	App.my.dungeon = dungeon;
	// false here pairs with the false that FinishExplorer_20 passes to BattleExecute. Explorer_21
	// pairs true with true in the same way.
	BattleStartExecute ("FinishExplorer_20", false);
}
//------------------------------------------------------------
private void FinishExplorer_20 ()
{
	// Non-boss roster: every card has first argument 1, and no classfiy mark is set.
	List<Card> cards = new List<Card> ();
	cards.Add (new Card (1, (int)234, (int)3150, (int)3370, (int)0, (long)5390, new int[]{(int)10, (int)9, (int)20}, new int[4]));
	cards.Add (new Card (1, (int)261, (int)3150, (int)3070, (int)0, (long)5990, new int[]{(int)12, (int)11, (int)1}, new int[4]));
	cards.Add (new Card (1, (int)282, (int)3150, (int)2815, (int)0, (long)6200, new int[]{(int)9, (int)4, (int)55}, new int[4]));
	cards.Add (new Card (1, (int)264, (int)3150, (int)2755, (int)0, (long)6320, new int[]{(int)8, (int)1, (int)21}, new int[4]));
	
	List<BattleCard> battleCards = new List<BattleCard>();
	foreach (Card c in cards) {
		battleCards.Add (new BattleCard (c));
	}
	// Takes no summon list. The bool matches the one passed by Explorer_20 when the battle
	// started.
	BattleExecute (battleCards, 0, false);
}
//------------------------------------------------------------
private void Explorer_21()
{
	// Replaces App.my.dungeon before the start call, in the same way as Explorer_20.
	DUNGEON.Dungeon 	dungeon 	= new DUNGEON.Dungeon();
	App.my.dungeon = dungeon;
	BattleStartExecute ("FinishExplorer_21", true);
}
//------------------------------------------------------------
private void FinishExplorer_21 ()
{
	List<Card> cards = new List<Card> ();
	// Unlike FinishExplorer_20, these cards carry explicit four-value arrays, each ending in 0.
	cards.Add (new Card (1, (int)167, (int)11250, (int)4705, (int)0, (long)6340, new int[]{(int)1, (int)21, (int)11}, new int[]{(int)1, (int)2, (int)15, (int)0}));
	cards.Add (new Card (1, (int)176, (int)11250, (int)4760, (int)0, (long)5980, new int[]{(int)5, (int)33, (int)14}, new int[]{(int)9, (int)27, (int)110, (int)0}));
	cards.Add (new Card (1, (int)215, (int)11250, (int)4815, (int)0, (long)5620, new int[]{(int)9, (int)15, (int)7}, new int[]{(int)120, (int)139, (int)133, (int)0}));
	cards.Add (new Card (1, (int)206, (int)11250, (int)4715, (int)0, (long)5820, new int[]{(int)11, (int)1, (int)19}, new int[]{(int)125, (int)138, (int)46, (int)0}));
	
	List<BattleCard> battleCards = new List<BattleCard>();
	foreach (Card c in cards) {
		battleCards.Add (new BattleCard (c));
	}
	// true mirrors the true passed to BattleStartExecute in Explorer_21.
	BattleExecute (battleCards, 0, true);
}
//------------------------------------------------------------
private void Explorer_22()
{
	// 461 equals the second argument of the index 2 card in FinishExplorer_22, which is the card
	// marked with classfiy.
	BossBattleStartExecute ("FinishExplorer_22", 461);
}
//------------------------------------------------------------
private void FinishExplorer_22 ()
{
	List<Card> cards = new List<Card> ();
	// Reuses the array pair of FinishExplorer_19's boss card on a card whose second argument is
	// 410 instead of 450.
	cards.Add (new Card (1, (int)410 ,(int)356250, (int)6000, (int)0, (long)27000, new int[]{(int) 3, (int)49, (int) 65}
    ,new int[]{(int)137, (int)47, (int)5, (int)18}));
	cards.Add (new Card (2, (int)299, (int)31250, (int)7240, (int)0, (long)10480, new int[]{(int)14, (int)1, (int)22}
    ,new int[]{(int)128, (int)129, (int)130, (int)34}));
	// The marked boss card. Its 461 is the value Explorer_22 passed at battle start.
	cards.Add (new Card (3, (int)461, (int)508250, (int)12000, (int)0, (long)1000000, new int[]{(int)77, (int)117, (int)107}
    ,new int[]{(int)1081, (int)136, (int)12, (int)24}));
	cards.Add (new Card (4, (int)317, (int)31250, (int)7040, (int)0, (long)10880, new int[]{(int)7, (int)3, (int)25}
    ,new int[]{(int)128, (int)129, (int)130, (int)34}));
	cards.Add (new Card (5, (int)311, (int)31250, (int)7340, (int)0, (long)10280, new int[]{(int)19, (int)4, (int)10}
    ,new int[]{(int)128, (int)129, (int)130, (int)34}));
	cards[2].classfiy = 1;
	
	List<BattleCard> battleCards = new List<BattleCard>();
	foreach (Card c in cards) {
		battleCards.Add (new BattleCard (c));
	}
	// Flag 1 and no summons, as in FinishExplorer_19.
	BossBattleExecute (battleCards, 1, null);
}
//------------------------------------------------------------
private void Explorer_23()
{
	// Passes the same 461 as Explorer_22 but names FinishExplorer_23, so the roster and summon
	// differ while the start value stays the same.
	BossBattleStartExecute ("FinishExplorer_23", 461);
}
//------------------------------------------------------------
private void FinishExplorer_23 ()
{
	List<Card> cards = new List<Card> ();
	cards.Add (new Card (1, (int)410, (int)356250, (int)6000, (int)0, (long)27000, new int[]{(int)3, (int)49, (int)65}
    ,new int[]{(int)137, (int)47, (int)5, (int)18}));
	// Four-slot arrays here fill only the first two slots and pad the rest with 0.
	cards.Add (new Card (2, (int)319, (int)40750, (int)7925, (int)0, (long)11424, new int[]{(int)14, (int)1, (int)22}
    ,new int[]{(int)5, (int)16, (int)0, (int)0}));
	// Same id and arrays as FinishExplorer_22's boss card, with 8000 and 200000 in place of 12000
	// and 1000000.
	cards.Add (new Card (3, (int)461, (int)508250, (int)8000, (int)0, (long)200000, new int[]{(int)77, (int)117, (int)107}
    ,new int[]{(int)1081, (int)136, (int)12, (int)24}));
	cards.Add (new Card (4, (int)340, (int)40750, (int)7725, (int)0, (long)11860, new int[]{(int)7, (int)3, (int)25}
    ,new int[]{(int)30, (int)47, (int)0, (int)0}));
	cards.Add (new Card (5, (int)379, (int)40750, (int)7595, (int)0, (long)11420, new int[]{(int)19, (int)4, (int)10}
    ,new int[]{(int)116, (int)121, (int)0, (int)0}));
	cards[2].classfiy = 1;
	
	List<BattleCard> battleCards = new List<BattleCard>();
	foreach (Card c in cards) {
		battleCards.Add (new BattleCard (c));
	}
	// The summon takes first argument 6, continuing the 1 to 5 numbering. It is kept out of
	// battleCards and passed separately.
	Card summon = new Card (6, (int)530, (int)508250, (int)20000, (int)0, (long)200000, new int[]{(int)110, (int)98, (int)91}
    ,new int[]{(int)107, (int)1085, (int)12, (int)24});
	BattleCard summonBattleCard = new BattleCard (summon);
	List<BattleCard> summons = new List<BattleCard>();
	summons.Add (summonBattleCard);
	// A one-element summons list takes the place of the null used by boss steps without a summon.
	BossBattleExecute (battleCards, 0, summons);
}
//------------------------------------------------------------
private void Explorer_25()
{
	// Same dungeon reset as the other non-boss steps, made before the PVP start call.
	DUNGEON.Dungeon 	dungeon 	= new DUNGEON.Dungeon();
	App.my.dungeon = dungeon;
	// The PVP start gets the player's leader card from App.my, the number 911, which is the second
	// argument of the first card in FinishExplorer_25, and two locale strings looked up by table
	// and index.
	BattleStartExecute4PVP ("FinishExplorer_25", App.my.GetMyLeaderCard(), 911, 
		App.db.GetLocale(LOCALE_DB.LT.CHARACTER_NAME_LOCALE, 22), 70,
		App.db.GetLocale(LOCALE_DB.LT.UI_LOCALE, 445));
}
//------------------------------------------------------------
private void FinishExplorer_25 ()
{
	List<Card> cards = new List<Card> ();
	// The first card carries 911, the value given to BattleStartExecute4PVP in Explorer_25.
	cards.Add (new Card (1, (int)911, (int)101000, (int)12500, (int)0, (long)14300, new int[]{(int)10, (int)14, (int)47}
    ,new int[]{(int)10013, (int)10043, (int)0, (int)0}));
	cards.Add (new Card (1, (int)513, (int)40750, (int)8830, (int)0, (long)9800, new int[]{(int)56, (int)11, (int)89}
    ,new int[]{(int)5, (int)112, (int)0, (int)0}));
	cards.Add (new Card (1, (int)516, (int)40750, (int)5800, (int)800, (long)11400, new int[]{(int)16, (int)3, (int)74}
    ,new int[]{(int)122, (int)11, (int)0, (int)0}));
	cards.Add (new Card (1, (int)352, (int)40750, (int)6800, (int)0, (long)13500, new int[]{(int)112, (int)17, (int)64}
    ,new int[]{(int)1021, (int)6, (int)0, (int)0}));
	cards.Add (new Card (1, (int)385, (int)40750, (int)5000, (int)0, (long)17000, new int[]{(int)5, (int)6, (int)21}
    ,new int[]{(int)1031, (int)41, (int)0, (int)0}));
	// Six cards instead of the five used in boss rosters, and all use first argument 1.
	cards.Add (new Card (1, (int)370, (int)40750, (int)4000, (int)0, (long)19000, new int[]{(int)66, (int)75, (int)97}
    ,new int[]{(int)35, (int)1092, (int)0, (int)0}));
	
	List<BattleCard> battleCards = new List<BattleCard>();
	foreach (Card c in cards) {
		battleCards.Add (new BattleCard (c));
	}
	// Called with false and 0, the same arguments as FinishExplorer_20 and FinishExplorer_28.
	BattleExecute (battleCards, 0, false);
}
//------------------------------------------------------------
private void Explorer_26()
{
	DUNGEON.Dungeon 	dungeon 	= new DUNGEON.Dungeon();
	App.my.dungeon = dungeon;
	// Uses the same arguments as Explorer_28 apart from the method name, so the two steps differ
	// only in the roster their Finish methods build.
	BattleStartExecute4PVP ("FinishExplorer_26",  App.my.GetMyLeaderCard(), 562, 
		App.db.GetLocale(LOCALE_DB.LT.CHARACTER_NAME_LOCALE, 6), 70,
		App.db.GetLocale(LOCALE_DB.LT.UI_LOCALE, 446));
}
//------------------------------------------------------------
private void FinishExplorer_26 ()
{
	List<Card> cards = new List<Card> ();
	// All six cards share 2853000, 50000, 1000 and 200000, and differ only in the second argument
	// and the two arrays.
	cards.Add (new Card (1, (int)562, (int)2853000, (int)50000, (int)1000, (long)200000, new int[]{(int)31, (int)75, (int)29}
    ,new int[]{(int)10034, (int)10043, (int)0, (int)0}));
	cards.Add (new Card (1, (int)571, (int)2853000, (int)50000, (int)1000, (long)200000, new int[]{(int)11, (int)93, (int)42}
    ,new int[]{(int)10005, (int)10025, (int)0, (int)0}));
	cards.Add (new Card (1, (int)583, (int)2853000, (int)50000, (int)1000, (long)200000, new int[]{(int)3, (int)113, (int)17}
    ,new int[]{(int)10008, (int)10029, (int)0, (int)0}));
	cards.Add (new Card (1, (int)589, (int)2853000, (int)50000, (int)1000, (long)200000, new int[]{(int)11, (int)71, (int)90}
    ,new int[]{(int)10004, (int)10026, (int)0, (int)0}));
	cards.Add (new Card (1, (int)610, (int)2853000, (int)50000, (int)1000, (long)200000, new int[]{(int)46, (int)116, (int)86}
    ,new int[]{(int)10002, (int)10058, (int)0, (int)0}));
	cards.Add (new Card (1, (int)734, (int)2853000, (int)50000, (int)1000, (long)200000, new int[]{(int)5, (int)82, (int)97}
    ,new int[]{(int)10035, (int)10046, (int)0, (int)0}));
	
	List<BattleCard> battleCards = new List<BattleCard>();
	foreach (Card c in cards) {
		battleCards.Add (new BattleCard (c));
	}
	// Second argument 1. FinishExplorer_28 uses the same second arguments and arrays with per-card
	// values and passes 0.
	BattleExecute (battleCards, 1, false);
}
//------------------------------------------------------------
private void Explorer_27()
{
	// Passes 450 like Explorer_24. FinishExplorer_27's index 2 card also has 450 but different
	// values and arrays.
	BossBattleStartExecute ("FinishExplorer_27", 450);
}
//------------------------------------------------------------
private void FinishExplorer_27 ()
{
	List<Card> cards = new List<Card> ();
	cards.Add (new Card (1, (int)334, (int)40750, (int)6400, (int)400, (long)12000, new int[]{(int)114, (int)113, (int)116}
    ,new int[]{(int)48, (int)1074, (int)0, (int)0}));
	cards.Add (new Card (2, (int)340, (int)40750, (int)7800, (int)0, (long)12000, new int[]{(int)10, (int)14, (int)93}
    ,new int[]{(int)107, (int)1078, (int)0, (int)0}));
	// Boss card at index 2. Its third argument, 31250, is lower than the other cards' 40750.
	cards.Add (new Card (3, (int)450, (int)31250, (int)9712, (int)0, (long)12737, new int[]{(int)40, (int)11, (int)43}
    ,new int[]{(int)4, (int)105, (int)1005, (int)6}));
	cards.Add (new Card (4, (int)343, (int)40750, (int)4900, (int)0, (long)17400, new int[]{(int)96, (int)82, (int)97}
    ,new int[]{(int)30, (int)1087, (int)0, (int)0}));
	cards.Add (new Card (5, (int)331, (int)40750, (int)5000, (int)0, (long)17000, new int[]{(int)81, (int)32, (int)6}
    ,new int[]{(int)131, (int)48, (int)0, (int)0}));
	// Marks the 450 card, in the same position as every other boss roster here.
	cards[2].classfiy = 1;
	
	List<BattleCard> battleCards = new List<BattleCard>();
	foreach (Card c in cards) {
		battleCards.Add (new BattleCard (c));
	}
	// Flag 0 with no summons.
	BossBattleExecute (battleCards, 0, null);
}
//------------------------------------------------------------
private void Explorer_28()
{
	DUNGEON.Dungeon 	dungeon 	= new DUNGEON.Dungeon();
	App.my.dungeon = dungeon;
	// Identical to Explorer_26's call apart from the method name passed.
	BattleStartExecute4PVP ("FinishExplorer_28", App.my.GetMyLeaderCard(), 562, 
		App.db.GetLocale(LOCALE_DB.LT.CHARACTER_NAME_LOCALE, 6), 70,
		App.db.GetLocale(LOCALE_DB.LT.UI_LOCALE, 446));
}
//------------------------------------------------------------
private void FinishExplorer_28 ()
{
	List<Card> cards = new List<Card> ();
	// Same card ids and arrays as FinishExplorer_26, but the third through sixth arguments vary
	// per card.
	cards.Add (new Card (1, (int)562, (int)101000, (int)6400, (int)2300, (long)19000, new int[]{(int)31, (int)75, (int)29}
    ,new int[]{(int)10034, (int)10043, (int)0, (int)0}));
	cards.Add (new Card (1, (int)571, (int)101000, (int)12364, (int)440, (long)17860, new int[]{(int)11, (int)93, (int)42}
    ,new int[]{(int)10005, (int)10025, (int)0, (int)0}));
	cards.Add (new Card (1, (int)583, (int)101000, (int)12200, (int)0, (long)20000, new int[]{(int)3, (int)113, (int)17}
    ,new int[]{(int)10008, (int)10029, (int)0, (int)0}));
	cards.Add (new Card (1, (int)589, (int)101000, (int)10600, (int)1500, (long)15000, new int[]{(int)11, (int)71, (int)90}
    ,new int[]{(int)10004, (int)10026, (int)0, (int)0}));
	cards.Add (new Card (1, (int)610, (int)101000, (int)9900, (int)440, (long)19500, new int[]{(int)46, (int)116, (int)86}
    ,new int[]{(int)10002, (int)10058, (int)0, (int)0}));
	cards.Add (new Card (1, (int)734, (int)101000, (int)9800, (int)360, (long)22440, new int[]{(int)5, (int)82, (int)97}
    ,new int[]{(int)10035, (int)10046, (int)0, (int)0}));
	
	List<BattleCard> battleCards = new List<BattleCard>();
	foreach (Card c in cards) {
		battleCards.Add (new BattleCard (c));
	}
	// Passes 0 where FinishExplorer_26 passes 1 for the same card set.
	BattleExecute (battleCards, 0, false);
}
//------------------------------------------------------------
private void Explorer_29()
{
	// 817 matches the second argument of the index 2 card in FinishExplorer_29.
	BossBattleStartExecute ("FinishExplorer_29", 817);
}
//------------------------------------------------------------
private void FinishExplorer_29 ()
{
	List<Card> cards = new List<Card> ();
	cards.Add (new Card (1, (int)608, (int)101000, (int)18100, (int)520, (long)26100, new int[]{(int)90, (int)93, (int)14}
    ,new int[]{(int)10004, (int)10023, (int)0, (int)0}));
	cards.Add (new Card (2, (int)738, (int)101000, (int)17300, (int)0, (long)28500, new int[]{(int)92, (int)43, (int)42}
    ,new int[]{(int)10028, (int)10047, (int)0, (int)0}));
	// The marked boss card. It is the only one in this roster with three non-zero entries in its
	// four-slot array.
	cards.Add (new Card (3, (int)817, (int)101000, (int)35000, (int)0, (long)1000000, new int[]{(int)133, (int)77, (int)44}
    ,new int[]{(int)10030, (int)10057, (int)10003, (int)0}));
	cards.Add (new Card (4, (int)720, (int)101000, (int)17400, (int)0, (long)28800, new int[]{(int)70, (int)11, (int)71}
    ,new int[]{(int)10023, (int)10050, (int)0, (int)0}));
	cards.Add (new Card (5, (int)803, (int)101000, (int)20100, (int)0, (long)27800, new int[]{(int)57, (int)58, (int)24}
    ,new int[]{(int)10011, (int)10028, (int)0, (int)0}));
	cards[2].classfiy = 1;
	
	List<BattleCard> battleCards = new List<BattleCard>();
	foreach (Card c in cards) {
		battleCards.Add (new BattleCard (c));
	}
	// The single summon has first argument 6. Its second argument, 200, does not match the 817
	// passed at battle start.
	Card summon = new Card (6, (int)200, (int)114500, (int)50000, (int)5000, (long)5000000, new int[]{(int)128, (int)149, (int)10000}
    ,new int[]{(int)3, (int)15, (int)104, (int)1004});
	BattleCard summonBattleCard = new BattleCard (summon);
	List<BattleCard> summons = new List<BattleCard>();
	summons.Add (summonBattleCard);
	// Boss battle with flag 0 and a one-card summon list, following the pattern of
	// FinishExplorer_23.
	BossBattleExecute (battleCards, 0, summons);
}
//------------------------------------------------------------
private void Explorer_30()
{
	// 1107 matches the second argument of the index 2 card in FinishExplorer_30.
	BossBattleStartExecute ("FinishExplorer_30", 1107);
}
//------------------------------------------------------------
private void FinishExplorer_30 ()
{
	List<Card> cards = new List<Card> ();
	// The non-boss cards here use second arguments in the 20000 range, unlike the other rosters.
	cards.Add (new Card (1, (int)20001, (int)40750, (int)15000, (int)0, (long)50000, new int[]{(int)33, (int)59, (int)60}
    ,new int[]{(int)11, (int)41, (int)0, (int)0}));
	cards.Add (new Card (2, (int)20011, (int)40750, (int)15000, (int)0, (long)50000, new int[]{(int)80, (int)5, (int)21}
    ,new int[]{(int)6, (int)127, (int)0, (int)0}));
	cards.Add (new Card (3, (int)1107, (int)2853000, (int)35000, (int)0, (long)150000, new int[]{(int)151, (int)100, (int)137}
    ,new int[]{(int)10007, (int)10030, (int)0, (int)0}));
	cards.Add (new Card (4, (int)20150, (int)101000, (int)25000, (int)0, (long)60000, new int[]{(int)196, (int)16, (int)17}
    ,new int[]{(int)10023, (int)10047, (int)0, (int)0}));
	cards.Add (new Card (5, (int)20015, (int)101000, (int)25000, (int)800, (long)60000, new int[]{(int)124, (int)34, (int)31}
    ,new int[]{(int)10033, (int)10055, (int)0, (int)0}));
	cards[2].classfiy = 1;
	
	List<BattleCard> battleCards = new List<BattleCard>();
	foreach (Card c in cards) {
		battleCards.Add (new BattleCard (c));
	}
	// The summon fills all four slots of its second array, where most cards here pad with 0.
	Card summon = new Card (6, (int)1111, (int)7132500, (int)50000, (int)5000, (long)5000000, new int[]{(int)150, (int)149, (int)178}
    ,new int[]{(int)10027, (int)10030, (int)10045, (int)10054});
	BattleCard summonBattleCard = new BattleCard (summon);
	List<BattleCard> summons = new List<BattleCard>();
	summons.Add (summonBattleCard);
	// Flag 0 with a one-card summon list.
	BossBattleExecute (battleCards, 0, summons);
}
//------------------------------------------------------------
private void Explorer_31()
{
	// Passes 1107 like Explorer_30 but names FinishExplorer_31 as the method to run, so the same
	// start value leads to that method's roster.
	BossBattleStartExecute ("FinishExplorer_31", 1107);
}
};
