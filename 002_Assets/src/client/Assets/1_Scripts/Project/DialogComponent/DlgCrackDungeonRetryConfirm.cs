/*
 * Confirms a paid retry of a crack dungeon. Awake reads the retry kind from the top modal context.
 * It then shows the matching price and message and wires the two buttons. OK re-reads the same
 * context to get the dungeon item and closes the dialog. It then checks the user's retry flag and
 * wallet. If those pass, EnterDungeon sends the entry request and clears every modal. A shortfall
 * shows a notice or a charge prompt instead.
 */
using System.Collections.Generic;
using UnityEngine;

public class DlgCrackDungeonRetryConfirm : DlgComp
{
    private enum RETRY_TYPE
    {
        SILVER,
        GOLD
    }

    private RETRY_TYPE retry_type;

    private UISprite dspr_price;
    private UILabel lbl_price;
    private UILabel lbl_text;

    private EUIImageButton btn_cancel;
    private EUIImageButton btn_ok;

    private void Awake()
    {
        Dictionary<string, object> context_data = App.mdm.PeekCTX();
        string type = (string)context_data["type"];
        // Any value other than "silver", including a different spelling or case, is treated as
        // GOLD.
        if (type == "silver")
        {
            retry_type = RETRY_TYPE.SILVER;
        }
        else
        {
            retry_type = RETRY_TYPE.GOLD;
        }

        dspr_price = this.FGetComp<UISprite>("grp_price/dspr_price");
        lbl_price = this.FGetComp<UILabel>("grp_price/lbl_price");

        lbl_text = this.FGetComp<UILabel>("lbl_text");

        int price;

        if (retry_type == RETRY_TYPE.SILVER)
        {
            dspr_price.spriteName = "Icon_Coin";
            price = App.ci.GetCoinCost(Def.COIN_COST_TYPE.CRACK_DUNGEON_RETRY_SILVER);
            string silver_msg = string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CRACK_DUNGEON_NEED_ENTER_SILVER), price);
            lbl_text.SetText(silver_msg);
        }
        else
        {
            dspr_price.spriteName = "Icon_Cash";
            price = App.ci.GetCashCost(Def.CASH_COST_TYPE.CRACK_DUNGEON_RETRY_GOLD);
            string gold_msg = string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CRACK_DUNGEON_NEED_ENTER_GOLD), price);
            lbl_text.SetText(gold_msg);
        }

        // price was assigned in both branches above, so it is always set by this point.
        lbl_price.SetText(price);

        btn_cancel.AddEvent(this, "btn_cancel", "OnBtnCancel");
        btn_ok.AddEvent(this, "btn_ok", "OnBtnOk");
    }

    private void OnBtnCancel()
    {
        App.mdm.Pop();
    }

    private void OnBtnOk()
    {
        // This runs before CheckCrackDungeonRetry pops the dialog, so PeekCTX still returns this
        // dialog's own context holding itm_dungeon.
        Dictionary<string, object> context_data = App.mdm.PeekCTX();
        object itm_dungeon = context_data["itm_dungeon"];

        CheckCrackDungeonRetry(itm_dungeon);
    }

    private void CheckCrackDungeonRetry(object obj)
    {
        // The dialog is closed first, so each later notice, charge prompt or entry request runs
        // with it already gone.
        App.mdm.Pop();

        // A non-zero retry value blocks a second paid retry, whichever currency was chosen.
        if (App.my.user_info.Get_crack_retry() != 0)
        {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CRACK_DUNGEON_ALREADY_RETRY));
            return;
        }

        if (retry_type == RETRY_TYPE.SILVER)
        {
            long silver = App.my.wallet_info.Get_coin();
            int silver_cost = App.ci.GetCoinCost(Def.COIN_COST_TYPE.CRACK_DUNGEON_RETRY_SILVER);
            // The cost is fetched again here instead of reusing the shown price. Equal funds are
            // enough: 500 coins against a cost of 500 passes.
            if (silver >= silver_cost)
            {
                EnterDungeon(obj);
            }
            else
            {
                App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SILVER_INSUFFICIENT));
            }
        }
        else
        {
            long cash = App.my.wallet_info.Get_cash();
            int cash_cost = App.ci.GetCashCost(Def.CASH_COST_TYPE.CRACK_DUNGEON_RETRY_GOLD);
            if (cash >= cash_cost)
            {
                // Only the gold path passes a cash amount; the silver path leaves cash at its
                // default of 0.
                EnterDungeon(obj, cash_cost);
            }
            else
            {
                App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CASH_CAHRGE_SELECT), CashCharge);
            }
        }
    }

    private void EnterDungeon(object obj, int cash = 0)
    {
        // obj is cast with as, so anything that is not an ItmDungeon becomes null and the field
        // reads below would throw.
        ItmDungeon dungeon = obj as ItmDungeon;
        int id = dungeon.id;
        int fp = dungeon.fp;
        int coin = dungeon.coin;
        int energy = dungeon.energy;
        int silver = 0;
        // On a silver retry the silver sent is the retry cost. On a gold retry it is the dungeon's
        // own silver value.
        if (retry_type == RETRY_TYPE.SILVER)
        {
            silver = App.ci.GetCoinCost(Def.COIN_COST_TYPE.CRACK_DUNGEON_RETRY_SILVER);
        }
        else
        {
            silver = dungeon.silver;
        }
        int area_id = dungeon.area_id;
        int length = dungeon.length;
        int friend_uid = 0;

        // The order is: dungeon id, area id, length, the world id looked up from dungeon data by
        // id, and a friend uid fixed at 0.
        List<object> dungeon_param = new List<object>
        {
            id,
            area_id,
            length,
            App.db.Get<int>(DATA_DB.DT.DUNGEON_DATA, DATA_DB.DUNGEON_DATA.world_id, id),
            friend_uid
        };

        App.lp.ReqEntDun(id, fp, coin, energy, silver, dungeon_param, cash);
        // PopAll clears every open modal after the request is sent, not just this dialog.
        App.mdm.PopAll();
    }

    private void CashCharge()
    {
        App.fn.CashCharge();
    }
}
