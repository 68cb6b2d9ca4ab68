/*
 * Lists the guild battle areas a crew can request to occupy and runs the request flow. Awake reads
 * the level limit and request period from Def, decides once whether the current server day falls
 * inside that period, and prepares the list. Start fills the list from the "list" and "myinfo"
 * entries of the scene context. Occupy checks the stored flag and asks for confirmation with the
 * selected area's name; Enter then sends the entry request, and REnter updates the rows for a
 * returned area id. Tapping a row requests that area's ranking.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GuiGuildPvpRequest : MonoBehaviour
{
    /*===========================================================================*/
    private UILabel                                 lbl_time    = null;
    private UILabel                                 lbl_lv      = null;
    private EUIImageButton                          btn_info    = null;

    private NScrollList                             scroll      = null;

    /// <summary>
    /// Set in Awake only and never recomputed, so a screen left open past the period boundary keeps
    /// the old value.
    /// </summary>
    private bool                                    occupy_check = false;

    /*===========================================================================*/
    
    private void Awake()
    {
        InitComponent();
        InitScrollList();
    }

    private void Start()
    {
        AddScrollItem();
    }

    /*===========================================================================*/
    
    private void InitComponent()
    {
        lbl_time    = this.FGetComp<UILabel>("grp_occupied_request_period/lbl_time");
        lbl_lv      = this.FGetComp<UILabel>("grp_info/lbl_lv");

        int lv = Def.CREW_OCCUPIED_LEVEL_LIMIT;
        lbl_lv.SetText(lv);

        List<int> _period = Def.CREW_OCCUPIED_REQUEST_PERIOD.ConvertAll(o => (int)o);
        
        int[] period = new int[2];
        // ConvertDay turns each Def period value into a day value that is compared against
        // DayOfWeek below.
        period[0] = App.fn.ConvertDay(_period[0]);
        period[1] = App.fn.ConvertDay(_period[1]);

        // The raw period values (not the converted days), each plus the fixed offset 926, are used
        // as UI locale keys for the period text.
        int start_result    = _period[0] + 926;
        int end_result      = _period[1] + 926;

        string period_str = App.db.GetLocale(LOCALE_DB.LT.UI_LOCALE, start_result) + " ~ " + App.db.GetLocale(LOCALE_DB.LT.UI_LOCALE, end_result);
        lbl_time.SetText(period_str);
        
        btn_info.AddEvent(this, "grp_info/btn_info", "OnBtnInfo");

        var now = App.clock.GetServerLocalTime(App.clock.GetSyncUtcTime());

        // An inclusive day-of-week range on server local time, where Sunday is 0; a start later
        // than the end matches no day.
        if (period[0] <= (int)now.DayOfWeek && (int)now.DayOfWeek <= period[1])
        {
            occupy_check = true;
        }
    }

    private void InitScrollList()
    {
        scroll = this.FGetComp<NScrollList>("grp_grid");
        scroll.Init(App.prefab.LoadPrefab("ScrollList/itm_guild_pvp"), 1, false);
        scroll.AddConfirmEvt(gameObject, "SingleConfirm");
    }

    private void AddScrollItem()
    {
        var ctx = App.sm.PeekCTX();

        var battle_list = ctx.Get<List<object>>("list");
        var myinfo = ctx.Get<List<object>>("myinfo");

        // myinfo holds the accepted registration id at index 0 and its area id at index 1.
        int accept_id = myinfo.Get<int>(0);
        int _area_id = myinfo.Get<int>(1);

        foreach (List<object> battle in battle_list)
        {
            int occupy_area_id = -1;

            List<int> info = battle.ConvertAll(o => (int)o);
            int _reg_id = info[0];
            int _crew_id = info[1];
            // Index 2 of each battle entry is not read; the echo value comes from index 3.
            int _echo = info[3];

            // Only the row whose registration id equals the accepted id gets the area id; every
            // other row gets -1.
            if (_reg_id == accept_id)
            {
                occupy_area_id = _area_id;
            }

            // scrollList Add
            var obj = scroll.Add();
            ItmGuildPvpRequest itm = obj.FGetComp<ItmGuildPvpRequest>();
            itm.UpdateInfo(_reg_id, _crew_id, _echo, occupy_area_id, occupy_check);

            // Any non-zero accepted id hides the request label on every row.
            if (accept_id != 0)
            {
                itm.HideReqLabel();
            }
        }
    }

    void SingleConfirm(NScrollItem itm)
    {
        // The NScrollItem is cast directly to ItmGuildPvpRequest, so every row in this list must
        // be of that type.
        App.lp.ReqCrewBattleFieldRanking(((ItmGuildPvpRequest)itm).m_area_id);
    }

    private void OnBtnInfo()
    {
        var dlg = App.mdm.PushTouchScreen("dlg_guild_pvp_info");
        GoModalDlgTouchScreen modal = dlg.FGetComp<GoModalDlgTouchScreen>();
    }

    public void Occupy()
    {
        if (occupy_check)
        {
            // Uses the most recently selected row, and its area name is put into the first message
            // line.
            var item = scroll.GetLatestSelectedItem<ItmGuildPvpRequest>();
            string msg01_str = string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GUILD_OCCUPIED_REQ_MSG_1), App.db.GetLocale(LOCALE_DB.LT.AREA_LOCALE, item.m_area_id));
            string msg02_str = App.db.GetLocale(LOCALE_DB.UI_LOCALE.GUILD_OCCUPIED_REQ_MSG_2);
            App.mdm.SelectTwoLabel(msg01_str, msg02_str, Enter);
        }
        else
        {
            string msg_str = App.db.GetLocale(LOCALE_DB.UI_LOCALE.GUILD_OCCUPIED_REQ_NOT_TIME);
            App.mdm.Confirm(msg_str);
        }
    }

    void Enter()
    {
        // Pops the confirmation dialog before sending the request, and reads the selected row
        // again here instead of keeping the one from Occupy.
        App.mdm.Pop();

        var item = scroll.GetLatestSelectedItem<ItmGuildPvpRequest>();
        App.lp.ReqCrewBattleEnter(item.m_area_id);
    }

    public void REnter(int area_id)
    {
        string msg = string.Empty;

        // Every row matching area_id gets ReadyState and sets the completion text. Every row,
        // matched or not, has its request label hidden. If no row matches, the confirm dialog
        // shows an empty message.
        var items = scroll.GetItems<ItmGuildPvpRequest>();

        foreach (ItmGuildPvpRequest it in items)
        {
            if (it.m_area_id == area_id)
            {
                msg = string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GUILD_OCCUPIED_REQ_COMPLETE), App.db.GetLocale(LOCALE_DB.LT.AREA_LOCALE, it.m_area_id));
                it.ReadyState();
            }
            it.HideReqLabel();
        }
        
        App.mdm.Confirm(msg);
    }
}
