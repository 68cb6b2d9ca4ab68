/*
 * Offers full-auto and semi-auto dungeon progress. Each start button stores its mode in
 * App.my.dungeon.auto_progress and pops the dialog. OutEvent, registered as the out-end callback,
 * then applies the stored mode to the dungeon scene. Back pops without touching the mode.
 */
using UnityEngine;

public class DlgAutoProgress : DlgComp
{
    EUIImageButton btn_start;
    EUIImageButton btn_start_semi;
    EUIImageButton btn_cancel;

    UILabel lbl_tip;
    UILabel lbl_auto_info;
    UILabel lbl_semi_info;

	void Awake () {
        InitComponent();
	}


    void InitComponent()
    {
        base.AddEvent(btn_start, "grp_auto_mode/btn_start", "OnBtnStart");
        base.AddEvent(btn_start_semi, "grp_semi_auto_mode/btn_start", "OnBtnStartSemi");
        base.AddEvent(btn_cancel, "btn_cancel", "OnBtnBack");

        lbl_tip         = this.FGetComp<UILabel>("grp_tip/lbl_tip");
        lbl_auto_info   = this.FGetComp<UILabel>("grp_auto_mode/lbl_info");
        lbl_semi_info   = this.FGetComp<UILabel>("grp_semi_auto_mode/lbl_info");

        AddOutEndEvent(OutEvent);

        lbl_tip.SetText( App.db.GetLocale(LOCALE_DB.UI_LOCALE.AUTO_PROGRESS_TIP) );  
        // The tip is drawn in opaque red.
        lbl_tip.color = new Color32( 0xff , 0x00 , 0x00 , 0xff);

        lbl_auto_info.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.AUTO_PROGRESS_INFO_AUTO));
        lbl_semi_info.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.AUTO_PROGRESS_INFO_SEMI));
      
    }


    void OnBtnStart()
    {
        DebugEmptyLogger.Log("OnBtnStart");
        App.my.dungeon.auto_progress = DUNGEON.AutoProgress.FULLAUTO;
        App.mdm.Pop();
    }

    void OnBtnStartSemi()
    {
        DebugEmptyLogger.Log("OnBtnStartSemi");
        App.my.dungeon.auto_progress = DUNGEON.AutoProgress.SEMIAUTO;
        App.mdm.Pop();
    }
    void OnBtnBack()
    {
        App.mdm.Pop();
    }

    void OutEvent()
    {
        //自動戦闘中かつ、ダンジョン画面でのみ反映
        if (App.my.dungeon != null && App.my.dungeon.auto_progress != DUNGEON.AutoProgress.NONE)
        {
            App.sm.PeekComp<ScDungeon>().AutoBtnSet();
            App.sm.PeekComp<ScDungeon>().AutoSelectCard();
        }
    }
}
