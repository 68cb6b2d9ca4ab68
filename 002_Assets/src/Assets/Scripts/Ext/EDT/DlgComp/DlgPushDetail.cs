/*
 * Edits the three push-notification switches for raid boss, global raid boss and fever. Start
 * decodes the player's stored bit flags into three booleans and registers UpdatePushState with the
 * top dialog's in-end event. Each on or off handler sets its boolean and refreshes the buttons. OK
 * packs the booleans back into flags and sends them, and cancel refreshes the option screen and
 * closes without sending.
 */
using UnityEngine;

public class DlgPushDetail : DlgComp
{

    EUIImageButton                  btn_cancel;
    EUIImageButton                  btn_ok;

    EUIImageButton                  btn_raid_boss_push_on;
    EUIImageButton                  btn_raid_boss_push_off;

    EUIImageButton                  btn_global_raid_boss_push_on;
    EUIImageButton                  btn_global_raid_boss_push_off;

    EUIImageButton                  btn_fever_push_on;
    EUIImageButton                  btn_fever_push_off;

    bool                            raid_boss_push_on;
    bool                            global_raid_boss_push_on;
    bool                            fever_push_on;

    private void Awake()
    {
        InitComponent();
    }

    void Start()
    {
        Def.PUSH_DETAIL detail = App.my.push_info.push_detail;

        // Each flag is tested on its own, so any combination of the three can start switched on.
        raid_boss_push_on       = (detail & Def.PUSH_DETAIL.RAID_BOSS)          != 0    ?   true    :   false;
        global_raid_boss_push_on= (detail & Def.PUSH_DETAIL.GLOBAL_RAID_BOSS)   != 0    ?   true    :   false;
        fever_push_on           = (detail & Def.PUSH_DETAIL.FEVER)              != 0    ?   true    :   false;
   
        // The first button refresh is registered here rather than called directly, so the buttons
        // show the stored state once the dialog's in-end event fires.
        App.mdm.Peek().AddInEndEvent(UpdatePushState);
    }

    void InitComponent()
    {
        btn_cancel.AddEvent(this, "btn_cancel", "OnBtnCancel");
        btn_ok.AddEvent(this, "btn_ok", "OnBtnOk");

        btn_raid_boss_push_on               =   btn_raid_boss_push_on.AddEvent(this, "btn_1_on", "OnBtnRaidPushOn");
        btn_raid_boss_push_off              =   btn_raid_boss_push_off.AddEvent(this, "btn_1_off", "OnBtnRaidPushOff");

        btn_global_raid_boss_push_on        =   btn_global_raid_boss_push_on.AddEvent(this, "btn_2_on", "OnBtnGlobalRaidPushOn");
        btn_global_raid_boss_push_off       =   btn_global_raid_boss_push_off.AddEvent(this, "btn_2_off", "OnBtnGlobalRaidPushOff");

        btn_fever_push_on                   =   btn_fever_push_on.AddEvent(this, "btn_3_on", "OnBtnFeverPushOn");
        btn_fever_push_off                  =   btn_fever_push_off.AddEvent(this, "btn_3_off", "OnBtnFeverPushOff");
    }

    void OnBtnRaidPushOn()
    {
        raid_boss_push_on    =   true;
        UpdatePushState();
    }

    void OnBtnRaidPushOff()
    {
        raid_boss_push_on   =   false;
        UpdatePushState();
    }

    void OnBtnGlobalRaidPushOn()
    {
        global_raid_boss_push_on    =   true;
        UpdatePushState();
    }

    void OnBtnGlobalRaidPushOff()
    {
        global_raid_boss_push_on    =   false;
        UpdatePushState();
    }

    void OnBtnFeverPushOn()
    {
        fever_push_on       =   true;
        UpdatePushState();
    }

    void OnBtnFeverPushOff()
    {
        fever_push_on       =   false;
        UpdatePushState();
    }

    /// <summary>
    /// For each option the button matching the current state is disabled and its opposite is
    /// enabled, so only a change can be tapped. Example: with fever on, "on" is disabled and "off"
    /// is enabled.
    /// </summary>
    void UpdatePushState()
    {

        if (raid_boss_push_on)
        {
            btn_raid_boss_push_on.isEnabled     =   false;
            btn_raid_boss_push_off.isEnabled    =   true;
        }
        else
        {
            btn_raid_boss_push_on.isEnabled     =   true;
            btn_raid_boss_push_off.isEnabled    =   false;
        }

        if (global_raid_boss_push_on)
        {
            btn_global_raid_boss_push_on.isEnabled  =   false;
            btn_global_raid_boss_push_off.isEnabled =   true;
        }
        else
        {
            btn_global_raid_boss_push_on.isEnabled  =   true;
            btn_global_raid_boss_push_off.isEnabled =   false;
        }

        if (fever_push_on)
        {
            btn_fever_push_on.isEnabled     =   false;
            btn_fever_push_off.isEnabled    =   true;
        }
        else
        {
            btn_fever_push_on.isEnabled = true;
            btn_fever_push_off.isEnabled    =   false;
        }
    }

    /// <summary>
    /// Starts from NONE and ORs in one flag per enabled option. Example: raid boss and fever on
    /// gives RAID_BOSS | FEVER, sent as its int value. The dialog is not popped here.
    /// </summary>
    void OnBtnOk()
    {
        Def.PUSH_DETAIL     code    =   Def.PUSH_DETAIL.NONE;

        if (raid_boss_push_on)
        {
            code |= Def.PUSH_DETAIL.RAID_BOSS;
        }

        if (global_raid_boss_push_on)
        {
            code |= Def.PUSH_DETAIL.GLOBAL_RAID_BOSS;
        }


        if (fever_push_on)
        {
            code |= Def.PUSH_DETAIL.FEVER;
        }
        App.lp.ReqSetPushOption((int)code);
    }

    void OnBtnCancel()
    {
        // The option screen rereads its own push state before this dialog closes, so edits that
        // were not sent are not shown there.
        App.sm.PeekComp<ScOption>().UpdatePushState();
        App.mdm.Pop();
    }
}
