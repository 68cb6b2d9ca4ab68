// Card.classfiy values of the special cards (Card.classfiy is (int)Def.CLASSIFY) that cannot be absorbed
public static class CardClassfiy
{
	public const int GACHA = (int)Def.CLASSIFY.S, QUEST = (int)Def.CLASSIFY.M, ALICE = (int)Def.CLASSIFY.U, EVENT = (int)Def.CLASSIFY.E;
}
