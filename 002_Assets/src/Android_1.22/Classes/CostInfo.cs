/// <summary>
/// Reads cost values from the COIN_COST, FP_COST and CASH_COST tables of App.db, either from fixed
/// row keys or by using a cost-type enum's integer value as the row key.
/// </summary>
public class CostInfo
{
    public int GetCoinSkillSwap()               { return App.db.Get<int>(DATA_DB.DT.COIN_COST, DATA_DB.COIN_COST.cost, 2); }
    public int GetCoinDevilMerge()              { return App.db.Get<int>(DATA_DB.DT.COIN_COST, DATA_DB.COIN_COST.cost, 1); }

    public int GetFpJoinRaidBossBattle()        { return App.db.Get<int>(DATA_DB.DT.FP_COST, DATA_DB.FP_COST.cost, 9); }

    public int GetFpCost(Def.FP_COST_TYPE type) { return App.db.Get<int>(DATA_DB.DT.FP_COST, DATA_DB.FP_COST.cost, (int)type); }
    public int GetCashCost(Def.CASH_COST_TYPE type) { return App.db.Get<int>(DATA_DB.DT.CASH_COST, DATA_DB.CASH_COST.cost, (int)type); }
    public int GetCoinCost(Def.COIN_COST_TYPE type) { return App.db.Get<int>(DATA_DB.DT.COIN_COST, DATA_DB.COIN_COST.cost, (int)type); }
}
