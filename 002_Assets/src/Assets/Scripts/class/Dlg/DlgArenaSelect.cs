/*
 * Lets the player start a three-battle or a twelve-battle arena run, labelled fifteen and sixty
 * minutes. Awake reads today's battle count, fills labels and costs, wires the buttons and loads
 * the limit. Each start handler asks the arena scene to start the run only if the whole run fits
 * under the limit; otherwise it shows a refusal message. Cancel closes the dialog and unfreezes
 * the arena scene.
 */
using UnityEngine;

public class DlgArenaSelect : DlgComp
{
    /// <summary>
    /// Each value is the number of battles its run uses, added to the current count in the limit
    /// checks.
    /// </summary>
    private enum BATTLE_TYPE : int {
        THREE	    = 3,
        TWELVE	    = 12,
    }
	EUIImageButton btn_battle_start_1;
    EUIImageButton btn_battle_start_2;
    EUIImageButton btn_cancel;

    int battlecount = 0;
    int battle_count_limit = 0;
	void Awake() {

        UILabel lbl_fifteen             = this.FGetComp<UILabel>("pnl_description/lbl_count");
        battlecount = App.my.arena_info.Get_battleCount();
        lbl_fifteen.SetText(battlecount.ToString());

        UILabel lbl_tip                     = this.FGetComp<UILabel>("pnl_description/lbl_tip");
        lbl_tip.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ARENA_BATTLE_TIP));


        UILabel lbl_time_15                 = this.FGetComp<UILabel>("pnl_fifteen_min/lbl_time_15");
        UILabel lbl_num_15                  = this.FGetComp<UILabel>("pnl_fifteen_min/lbl_num_3");
        UILabel lbl_cost_15                 = this.FGetComp<UILabel>("pnl_fifteen_min/grp_silver/lbl_sum");
        lbl_time_15.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.FIFTEEN_MIN));
        lbl_num_15.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.THREE_TIMES));
        lbl_cost_15.SetText(App.ci.GetCoinCost(Def.COIN_COST_TYPE.ARENA_1));

        UILabel lbl_time_60                 = this.FGetComp<UILabel>("pnl_sixty_min/lbl_time_60");
        UILabel lbl_num_60                  = this.FGetComp<UILabel>("pnl_sixty_min/lbl_num_12");
        UILabel lbl_cost_60                 = this.FGetComp<UILabel>("pnl_sixty_min/grp_silver/lbl_sum");
        lbl_time_60.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SIXTY_MIN));
        lbl_num_60.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.TWELVE_TIMES));
        lbl_cost_60.SetText(App.ci.GetCoinCost(Def.COIN_COST_TYPE.ARENA_2));


        base.AddEvent(btn_battle_start_1, "pnl_fifteen_min/btn_start", "OnStart_fifteen");
        base.AddEvent(btn_battle_start_2, "pnl_sixty_min/btn_start", "OnStart_sixty");
        base.AddEvent(btn_cancel, "pnl_description/btn_cancel", "OnBtnCancel");

        battle_count_limit = Def.ARENA_LIMIT_COUNT; 

	}

	void Start () {
	
	}
    void OnStart_fifteen()
    {
       
        // The whole run must fit. With a limit of 15 and 13 used, 13 + 3 = 16 is refused, while 12
        // used gives exactly 15 and is allowed.
        if (battle_count_limit >= battlecount + (int)BATTLE_TYPE.THREE)
        {
            App.sm.PeekComp <ScArenaMain> (). SelectDuelStart(ScArenaMain.ARENA_TYPE.FIFTEEN_MIN);
        }
        else
        {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ARENA_CANT_USE_TODAY));
        }
    }

    void OnStart_sixty()
    {
        if (battle_count_limit >= battlecount + (int)BATTLE_TYPE.TWELVE)
        {
           App.sm.PeekComp<ScArenaMain>().SelectDuelStart(ScArenaMain.ARENA_TYPE.SIXTY_MIN);
        }
        else
        {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ARENA_CANT_USE_TODAY));
        }
    }

    void OnBtnCancel()
    {
        App.mdm.Pop();
        ScArenaMain arena = App.sm.PeekComp<ScArenaMain>();
        // The dialog is popped first, then the arena scene is unfrozen.
        arena.FreezeOff();
    }

}
