/*
 * Runs the guild management screen, which has four tabs: guild info, member list, join requests
 * and weekly contribution. Awake finds the widgets, binds buttons by method-name strings, builds
 * the three scroll lists, fills the info labels from GuildManager.instance.m_GuildInfo and opens
 * the INFO tab. Start then takes dic from App.sm.PeekCTX, so any method that reads dic needs Start
 * or SetDic to have run first. Each tab rebuilds its list from the row arrays stored in dic.
 * Server round trips are split in two: a handler sends an App.lp request, and a public ...Complete
 * or R... method updates dic and the rows afterwards.
 */
using System.Collections.Generic;
using System.Linq;


using UnityEngine;

public class ScGuildManagement : MonoBehaviour
{
    /// <summary>
    /// Context dictionary shared by every handler. It holds "userlist" and "maillist" (lists of
    /// positional row arrays), "badge_list" (user ids as boxed ints) and "badge_count". It is null
    /// until Start or SetDic assigns it.
    /// </summary>
    private Dictionary<string, object> dic;

    private EUIImageButton                      btn_back;

    private UILabel lbl_member_now, lbl_member_total, lbl_level, lbl_upgrade_point, lbl_silver, lbl_guardian, lbl_guild_name;
    private UISprite dspr_simbol;

    private EUIImageButton btn_crew_information, btn_crew_join_list, btn_crew_user_information, btn_crew_week_contri;
    /// <summary>
    /// Its order INFO, USERINFO, JOINLIST, WEEKCONTRI matches the MANAGEMENT_STATE values 0 to 3,
    /// because BtnShowHide indexes this array by the state cast to int.
    /// </summary>
    private EUIImageButton[] tab_btns;

    private EUIImageButton btn_edit_name, btn_edit_simbol, btn_guild_leave, btn_guild_up, btn_guild_mail;

    private NScrollList grp_guild_user_list;
    private EUIImageButton btn_guild_badge, btn_guild_block, btn_guild_donate;
    /// <summary>
    /// Row chosen in OnBtnblock and kept until the server answers, so that GuildBlockRemove and
    /// GuildBlockRemoveComplete act on the same member.
    /// </summary>
    private ItmGuildUser itm_block;

    private EUIImageButton btn_crew_detail_view, btn_crew_position_change;

    private NScrollList grp_guild_join_list;

    private EUIImageButton btn_accept, btn_deny;

    private NScrollList grp_guild_member_list;

    private EUIImageButton btn_crew_detail_view_week, btn_crew_position_change_week;

    /// <summary>
    /// Holds one GameObject group per MANAGEMENT_STATE, registered in InitComponent. StartTab
    /// passes it the state to show.
    /// </summary>
    private UITabControl2 tab_control = new UITabControl2();
    /// <summary>
    /// Current tab. OnBtnDetailView, OnBtnGradeChange and GetSemiLeaderName branch on it, and the
    /// Select* handlers store it in the context so SetDic can reopen the same tab.
    /// </summary>
    public MANAGEMENT_STATE state = MANAGEMENT_STATE.NONE;

    private EUIImageButton btn_crew_join_rejection;
    private UISprite dspr_card_character;    
    private UILabel lbl_status;

    private UIInput ipt_msg;

    private UISprite spr_icon_bg;
    private UISprite spr_Icon_Mini_edit;

    public enum MANAGEMENT_STATE {
        NONE = -1,
        INFO = 0,
        USERINFO,
        JOINLIST,
        WEEKCONTRI,
    }
    /// <summary>
    /// Set in Awake to the most recently awakened screen, so that response handlers elsewhere can
    /// reach this object through instance.
    /// </summary>
    static ScGuildManagement m_ScGuildMgr = null;

    public static ScGuildManagement instance
    {
        get
        {
            return m_ScGuildMgr;
        }
    }

    /// <summary>
    /// Join-request row picked by AcceptOk or DenyOk. AcceptOkComplete and DenyOkComplete read its
    /// mailuid once the server replies.
    /// </summary>
    private ItmMailBox select_itm;
    enum JOIN_APPLY_STATE
    {
        NONE = -1,
        APPLY_OFF = 0,
        APPLY_ON = 1,
    };
    /// <summary>
    /// The order matters here. SetLabel writes into labels and ipt_msg that InitComponent looks up,
    /// and StartTab needs tab_btns and the tab groups that InitComponent registers.
    /// </summary>
    void Awake()
    {
        m_ScGuildMgr = this;
        InitComponent();
        InitScrollList();
        SetLabel();
        StartTab(MANAGEMENT_STATE.INFO);
    }
    
    void Start() {
        // dic is first assigned here, after Awake has already drawn the labels from GuildManager
        // data. That is why no list is built during Awake.
        dic = App.sm.PeekCTX();
        SetButton();
        SetImg();
        // The request comes last, after dic, button visibility, the leader image and the status
        // label are all in place.
        InvalidateCrewJoinApplyState();

        App.lp.ReqCrewInfo(false);

    }

    private void InitComponent() {
        string grp = "pnl_mid/pnl_crew_information/grp_info";

        this.lbl_member_now = this.GetComp<UILabel>(grp + "/lbl_member_now");
        this.lbl_member_total = this.GetComp<UILabel>(grp + "/lbl_member_total");
        lbl_level = this.GetComp<UILabel>(grp + "/lbl_level");
        lbl_upgrade_point = this.GetComp<UILabel>(grp + "/lbl_upgrade_point");
        lbl_silver = this.GetComp<UILabel>(grp + "/lbl_silver");
        lbl_guardian = this.GetComp<UILabel>(grp + "/lbl_guardian");
        lbl_guild_name = this.GetComp<UILabel>(grp + "/lbl_title_1");

        dspr_simbol = this.GetComp<UISprite>(grp + "/dspr_simbol");

        grp = "pnl_bottom/grp_button";

        // Every AddEvent call binds its handler by its name as a string, so renaming a handler
        // such as OnBtnBack breaks the binding without any compile error.
        Extensions.AddEvent(btn_back, this, grp + "/btn_back", "OnBtnBack");

        // The returned button is kept because SetButton and BtnShowHide later toggle these
        // objects.
        this.btn_crew_information = Extensions.AddEvent(this.btn_crew_information, this, "pnl_mid/btn_crew_information", "OnBtnCrewInformation");
        this.btn_crew_join_list = Extensions.AddEvent(this.btn_crew_join_list, this, "pnl_mid/btn_crew_join_list", "OnBtnCrewJoinList");
        this.btn_crew_user_information = Extensions.AddEvent(this.btn_crew_user_information, this, "pnl_mid/btn_crew_user_information", "OnBtnCrewUserInformation");
        this.btn_crew_week_contri = Extensions.AddEvent(this.btn_crew_week_contri, this, "pnl_mid/btn_crew_week_contri", "OnBtnCrewWeekContri");
        this.tab_btns = new EUIImageButton[] { btn_crew_information, btn_crew_user_information, btn_crew_join_list, btn_crew_week_contri };

        GameObject crew_information_select = this.GetGobj("pnl_mid/grp_crew_information_select");
        GameObject crew_join_list_select = this.GetGobj("pnl_mid/grp_crew_join_list_select");
        GameObject crew_user_information_selected = this.GetGobj("pnl_mid/grp_crew_user_information_selected");
        GameObject crew_week_contri_select = this.GetGobj("pnl_mid/grp_crew_week_contri_select");

        GameObject crew_information = this.GetGobj("pnl_mid/pnl_crew_information");
        GameObject crew_join_list = this.GetGobj("pnl_mid/pnl_crew_join_list");
        GameObject crew_user_information = this.GetGobj("pnl_mid/pnl_crew_user_information");
        GameObject crew_week_contri = this.GetGobj("pnl_mid/pnl_crew_week_contri");

        GameObject crew_information_btns = this.GetGobj("pnl_bottom/grp_button/grp_tab_1");
        GameObject crew_join_list_btns = this.GetGobj("pnl_bottom/grp_button/grp_tab_2");
        GameObject crew_user_information_btns = this.GetGobj("pnl_bottom/grp_button/grp_tab_3");

        this.tab_control.JoinTab(MANAGEMENT_STATE.INFO, new GameObject[] { crew_information_select, crew_information, crew_information_btns });
        // The bottom button group for each state is the one given in this array, not the group
        // whose local variable name matches the tab.
        this.tab_control.JoinTab(MANAGEMENT_STATE.JOINLIST, new GameObject[] { crew_join_list_select, crew_join_list, crew_user_information_btns });
        this.tab_control.JoinTab(MANAGEMENT_STATE.USERINFO, new GameObject[] { crew_user_information_selected, crew_user_information, crew_join_list_btns });
        // The weekly tab registers no bottom button group, only its selector and panel.
        this.tab_control.JoinTab(MANAGEMENT_STATE.WEEKCONTRI, new GameObject[] { crew_week_contri_select, crew_week_contri });

        this.btn_edit_name = Extensions.AddEvent(this.btn_edit_name, this, "pnl_mid/pnl_crew_information/grp_info/btn_edit_1", "OnBtnEditName");
        this.btn_edit_simbol = Extensions.AddEvent(this.btn_edit_simbol, this, "pnl_mid/pnl_crew_information/grp_info/btn_edit_2", "OnBtnEditSimbol");

        this.dspr_card_character = this.GetComp<UISprite>("pnl_mid/pnl_crew_information/dspr_card_character");

        this.btn_guild_leave = Extensions.AddEvent(this.btn_guild_leave, this, "pnl_bottom/grp_button/grp_tab_1/btn_guild_leave", "OnBtnLeave");
        this.btn_guild_up = Extensions.AddEvent(this.btn_guild_up, this, "pnl_bottom/grp_button/grp_tab_1/btn_guild_up", "OnBtnUp");
        this.btn_guild_mail = Extensions.AddEvent(this.btn_guild_mail, this, "pnl_bottom/grp_button/grp_tab_1/btn_guild_msg_send", "OnBtnGuildMail");

        this.btn_guild_badge = Extensions.AddEvent(this.btn_guild_badge, this, "pnl_bottom/grp_button/grp_tab_2/btn_guild_badge", "OnBtnBadge");
        this.btn_guild_block = Extensions.AddEvent(this.btn_guild_block, this, "pnl_bottom/grp_button/grp_tab_2/btn_guild_block", "OnBtnblock");
        this.btn_guild_donate = Extensions.AddEvent(this.btn_guild_donate, this, "pnl_bottom/grp_button/grp_tab_2/btn_guild_donate", "OnBtndonate");

        this.btn_crew_detail_view = Extensions.AddEvent(this.btn_crew_detail_view, this, "pnl_mid/pnl_crew_user_information/btn_crew_detail_view", "OnBtnDetailView");
        this.btn_crew_position_change = Extensions.AddEvent(this.btn_crew_position_change, this, "pnl_mid/pnl_crew_user_information/btn_crew_position_change", "OnBtnGradeChange");

        this.btn_accept = Extensions.AddEvent(this.btn_accept, this, "pnl_bottom/grp_button/grp_tab_3/btn_accept", "OnBtnAccept");
        this.btn_deny = Extensions.AddEvent(this.btn_deny, this, "pnl_bottom/grp_button/grp_tab_3/btn_deny", "OnBtnDeny");

        this.btn_crew_join_rejection = Extensions.AddEvent(this.btn_crew_join_rejection, this, "pnl_bottom/grp_button/grp_tab_3/btn_crew_join_rejection", "OnBtnCrewJoinRejection");
        lbl_status = this.GetComp<UILabel>("pnl_mid/pnl_crew_join_list/lbl_status");

        // The weekly tab's detail and position buttons share OnBtnDetailView and OnBtnGradeChange
        // with the member tab. Those handlers use state to choose which list to read.
        this.btn_crew_detail_view_week = Extensions.AddEvent(this.btn_crew_detail_view_week, this, "pnl_mid/pnl_crew_week_contri/btn_crew_detail_view", "OnBtnDetailView");
        this.btn_crew_position_change_week = Extensions.AddEvent(this.btn_crew_position_change_week, this, "pnl_mid/pnl_crew_week_contri/btn_crew_position_change", "OnBtnGradeChange");
        ipt_msg = this.GetComp<UIInput>("pnl_mid/pnl_crew_information/pnl_msg/ipt_msg");
        // The input sends OnSubmit, by name, to this GameObject when the greeting is submitted.
        ipt_msg.functionName = "OnSubmit";
        ipt_msg.eventReceiver = gameObject;
        spr_icon_bg = this.GetComp<UISprite>("pnl_mid/pnl_crew_information/pnl_msg/spr_icon_bg");

        spr_Icon_Mini_edit = this.GetComp<UISprite>("pnl_mid/pnl_crew_information/pnl_msg/spr_Icon_Mini_edit");
    }

    private void InitScrollList() {

        this.grp_guild_user_list = this.FGetComp<NScrollList>("pnl_mid/pnl_crew_user_information/grp_guild_user_list");
        this.grp_guild_user_list.Init(App.prefab.LoadPrefab("ScrollList/itm_guild_user"), 1, true);
        // Confirm events are bound by method-name strings as well. SelectUserList, SelectJoinList
        // and SelecMemberList must keep exactly these spellings.
        this.grp_guild_user_list.AddConfirmEvt(gameObject, "SelectUserList");

        grp_guild_join_list = this.FGetComp<NScrollList>("pnl_mid/pnl_crew_join_list/grp_guild_join_list");
        grp_guild_join_list.Init(App.prefab.LoadPrefab("ScrollList/itm_mail_list"), 1, false);
        grp_guild_join_list.AddConfirmEvt(gameObject, "SelectJoinList");
        
        grp_guild_member_list = this.FGetComp<NScrollList>("pnl_mid/pnl_crew_week_contri/grp_guild_member_list");
        grp_guild_member_list.Init(App.prefab.LoadPrefab("ScrollList/itm_guild_week_contri"), 1, false);
        grp_guild_member_list.AddConfirmEvt(gameObject, "SelecMemberList");
    }

    void OnBtnBack() {
        App.lp.ReqCrewExplore();
    }

    void OnBtnCrewInformation() {
        StartTab(MANAGEMENT_STATE.INFO);
    }

    void OnBtnCrewJoinList() {
        // The tab is switched before the list is rebuilt. Each Update* method clears its list and
        // refills it from the current dic.
        StartTab(MANAGEMENT_STATE.JOINLIST);
        UpdateJoinList();
    }

    void OnBtnCrewUserInformation() {
        StartTab(MANAGEMENT_STATE.USERINFO);
        UpdateGuildMember();
    }

    void OnBtnCrewWeekContri() {
        StartTab(MANAGEMENT_STATE.WEEKCONTRI);
        UpdateMemberPoint();
    }

    void OnBtnEditName() {
        App.mdm.Push("dlg_guild_name_change");
    }

    void OnBtnEditSimbol() {
        App.mdm.Push("dlg_guild_simbol_change");
    }

    void StartTab(MANAGEMENT_STATE stat) {
        // state is updated before anything is shown, so later button handlers see the new tab.
        this.state = stat;
        BtnShowHide(stat);
        this.tab_control.SetTab(stat);
    }

    void BtnShowHide(MANAGEMENT_STATE stat) {
        // Hides the tab button of the current tab and shows the other three. For example, JOINLIST
        // casts to 2, so only tab_btns[2] (btn_crew_join_list) is hidden. NONE casts to -1, which
        // matches no index, so all four buttons are shown.
        int index = (int)stat;

        for (int i = 0; i < tab_btns.Length; i++) {
            App.hom.SetVisible(this.tab_btns[i].gameObject, i != index);
        }
    }

    void OnBtnLeave() {
        App.mdm.PushComp<DlgGuildLeave>("dlg_guild_leave", null, -40f);
    }

    void OnBtnUp() {

        // CheckCrewMaxLevel returns true while another level is still available. Only in that case
        // is the upgrade dialog opened; otherwise a notice is shown.
        if (CheckCrewMaxLevel())
        {
            App.mdm.Push("dlg_guild_power_up");

        }
        else
        {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NO_MORE_UPGRADE), -40f);
        }
    }

    void OnBtnGuildMail() {
        App.mdm.Push("dlg_guild_push_send_popup", null, -40f);
    }

    /// <summary>
    /// Runs after one badge has been sent to uid. It lowers the stored badge_count by one without
    /// going below zero (3 becomes 2, 0 stays 0). It adds uid to badge_list at most once and lights
    /// the badge icon on the matching member row.
    /// </summary>
    public void RSendBadge(int uid) {

        int badge_count = Extensions.Get<int>(dic, "badge_count");
        if (badge_count > 0)
        {
            dic["badge_count"] = badge_count - 1;
        }
        
        List<object> badge_user_uid_arr = Extensions.Get<List<object>>(dic, "badge_list");
        // If dic has no badge_list, nothing is added, and the null is written back under the same
        // key.
        if (badge_user_uid_arr != null && badge_user_uid_arr.Contains(uid) == false)
        {
            badge_user_uid_arr.Add(uid);
        }
        dic["badge_list"] = badge_user_uid_arr;

        var itmLt = grp_guild_user_list.GetItems<ItmGuildUser>();
        // The row is matched by userid among the items currently in the member list.
        ItmGuildUser itm = itmLt.Find(i => i.itmData.userid == uid);
        itm.itmData.is_badge_receive_on = true;
        itm.InvalidateBadgeIcon();
    }

    /// <summary>
    /// Bulk counterpart of RSendBadge. The caller passes the new badge count directly, and it is
    /// stored only when it is positive. Each listed user id is merged into badge_list once, and its
    /// row's icon is switched on.
    /// </summary>
    public void RSendBadgeAll(int badge_count, List<object> badbe_userlist) {

        if (badge_count > 0)
        {
            dic["badge_count"] = badge_count;
        }

        List<object> badge_user_uid_arr = Extensions.Get<List<object>>(dic, "badge_list");
        // The server list holds boxed values, and each one is unboxed to int. An element whose
        // boxed type is not int throws InvalidCastException.
        List<int> ch_badge_userlist = badbe_userlist.ConvertAll((o) => (int)o);
        var itmLt = grp_guild_user_list.GetItems<ItmGuildUser>();
        foreach (int id in ch_badge_userlist)
        {
            if (badge_user_uid_arr.Contains(id) == false)
            {
                badge_user_uid_arr.Add(id);
            }

            ItmGuildUser itm = itmLt.Find(o => o.itmData.userid == id);
            itm.itmData.is_badge_receive_on = true;
            itm.InvalidateBadgeIcon();
        }
        dic["badge_list"] = badge_user_uid_arr;
    }

    void OnBtnBadge() {
        // Acts on the row the member list last reported as selected. When there is none, it logs
        // an error and stops.
        ItmGuildUser itm = this.grp_guild_user_list.GetLatestSelectedItem<ItmGuildUser>();
        if (itm == null) {
            DebugEmptyLogger.LogError("itm == null");
            return;
        }

        // The player's own uid is compared as a string against the row's userid converted with
        // ToString, so sending a badge to oneself is refused.
        if (App.my.Get_useruid() == itm.itmData.userid.ToString())
        {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NO_SEND_BADGE_ME), -40f);
            return;
        }

        // GuildManager.instance.itmSend is set before the checks below, so it keeps this row even
        // when a check then refuses the send.
        GuildManager.instance.itmSend = itm.gameObject;

        List<int> badge_user_uid_arr = Extensions.Get<List<object>>(dic, "badge_list").ConvertAll((o)=>(int)o);
        foreach (int id in badge_user_uid_arr)
        {
            // The send is refused when the selected user's id is already in badge_list. It is also
            // refused when badge_list has at least one entry and the row's is_badge_receive_on
            // flag is set. With an empty badge_list, the loop body never runs.
            if (itm.itmData.userid == id || itm.itmData.is_badge_receive_on)
            {
                App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ALREADY_SEND_BADGE_TODAY), -40f);
                return;
            }
        }

        int current_badge_count = Extensions.Get<int>(dic, "badge_count");

        // A stored count of zero or below stops here. Only a positive count reaches
        // dlg_guild_badge, passed in as current_badge_count.
        if(current_badge_count <= 0)
        {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_HAVE_BADGE), -40f);
            return;
        }

        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("current_badge_count", current_badge_count);
        App.mdm.Push("dlg_guild_badge", param, -40f);
    }

    void OnBtnblock() {
        ItmGuildUser itm = this.grp_guild_user_list.GetLatestSelectedItem<ItmGuildUser>();
        if (itm == null)
        {
            DebugEmptyLogger.LogError("itm == null");
            return;
        }

        // The player cannot force out their own entry. The comparison uses the same string form as
        // in OnBtnBadge.
        if (App.my.Get_useruid() == itm.itmData.userid.ToString())
        {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.FORCED_WITHDRAW_IMPOSSIBLE), -40f);
            return;
        }

        this.itm_block = itm;
        // GuildBlockRemove runs only if the player confirms in this dialog. itm_block has been
        // stored just before so the callback knows whom to remove.
        App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_FORCED_DRAWOUT_QEUSTION), GuildBlockRemove, null, -40f);

    }

    void OnBtndonate() {
        App.mdm.Push("dlg_guild_donate");
    }

    /// <summary>
    /// Both tabs open the same dlg_guild_contri dialog, passing the selected row's data under
    /// "itmData". On the INFO or JOINLIST tab, nothing happens.
    /// </summary>
    void OnBtnDetailView() {
        Dictionary<string, object> param = new Dictionary<string, object>();
        if (this.state == MANAGEMENT_STATE.USERINFO) {
            ItmGuildUser itm = this.grp_guild_user_list.GetLatestSelectedItem<ItmGuildUser>();
            if (itm == null) {
                DebugEmptyLogger.LogError("itm == null");
                return;
            }

            param.Add("itmData", itm.itmData);
            App.mdm.Push("dlg_guild_contri", param);
        }
        else if (this.state == MANAGEMENT_STATE.WEEKCONTRI) {
            ItmGuildWeekContri itm = this.grp_guild_member_list.GetLatestSelectedItem<ItmGuildWeekContri>();
            if (itm == null) {
                DebugEmptyLogger.LogError("itm == null");
                return;
            }

            param.Add("itmData", itm.itmData);
            App.mdm.Push("dlg_guild_contri", param);
        }
    }

    /// <summary>
    /// Returns false, after showing a NO_CHANGE notice, when the grade is LEADER. For every other
    /// grade it returns true silently, so callers only have to stop on false.
    /// </summary>
    bool CheckNotGuildLeader(Def.GUILD_GRADE grade) {
        if (grade == Def.GUILD_GRADE.LEADER) {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NO_CHANGE), -40f);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Looks through the rows of the list for the current tab and returns the name of the first one
    /// graded SEMILEADER. It returns an empty string when no row has that grade or the tab is INFO
    /// or JOINLIST.
    /// </summary>
    private string GetSemiLeaderName()
    {
        if (this.state == MANAGEMENT_STATE.USERINFO)
        {
            var items = this.grp_guild_user_list.GetAllItems();
            foreach(var item in items)
            {
                if(item.FGetComp<ItmGuildUser>().itmData.grade == Def.GUILD_GRADE.SEMILEADER )
                {
                    return item.FGetComp<ItmGuildUser>().itmData.name;
                }
            }
        }
        else if (this.state == MANAGEMENT_STATE.WEEKCONTRI)
        {
            var items = this.grp_guild_member_list.GetAllItems();
            foreach (var item in items)
            {
                if (item.FGetComp<ItmGuildWeekContri>().itmData.grade == Def.GUILD_GRADE.SEMILEADER)
                {
                    return item.FGetComp<ItmGuildWeekContri>().itmData.name;
                }
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Opens dlg_guild_position_change for the selected member on either member-based tab. The
    /// dialog gets the row data and the current semi-leader's name. Leader rows are turned away by
    /// CheckNotGuildLeader first.
    /// </summary>
    void OnBtnGradeChange() {
        Dictionary<string, object> param = new Dictionary<string, object>();
        if (this.state == MANAGEMENT_STATE.USERINFO) {
            ItmGuildUser itm = this.grp_guild_user_list.GetLatestSelectedItem<ItmGuildUser>();
            if (itm == null)
            {
                DebugEmptyLogger.LogError("itm == null");
                return;
            }

            if (CheckNotGuildLeader(itm.itmData.grade) == false) {
                return;
            }

            param.Add("itmData", itm.itmData);
            param.Add("semi_leader_name", GetSemiLeaderName());
            App.mdm.Push("dlg_guild_position_change", param);
        }
        else if (this.state == MANAGEMENT_STATE.WEEKCONTRI) {
            ItmGuildWeekContri itm = this.grp_guild_member_list.GetLatestSelectedItem<ItmGuildWeekContri>();
            if (itm == null)
            {
                DebugEmptyLogger.LogError("itm == null");
                return;
            }

            if (CheckNotGuildLeader(itm.itmData.grade) == false)
            {
                return;
            }
            param.Add("itmData", itm.itmData);
            param.Add("semi_leader_name", GetSemiLeaderName());
            App.mdm.Push("dlg_guild_position_change", param);
        }
    }

    void OnBtnAccept() {

        // This checks only that the join list has rows. Whether a row is actually selected is
        // checked later, in AcceptOk, after the player confirms.
        if (grp_guild_join_list.Count == 0) {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NO_SELECTED_ITEM), -40f);
            return;
        }

        App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_JOIN_APPROVE_QUESTION), AcceptOk);
    }

    void OnBtnDeny() {

        if (grp_guild_join_list.Count == 0) {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NO_SELECTED_ITEM), -40f);
            return;
        }

        App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_JOIN_REJECT_QUESTION), DenyOk);
    }

    /// <summary>
    /// Confirm callback of the approval dialog. The chosen row is stored in select_itm for
    /// AcceptOkComplete. Both paths call App.mdm.Pop, and the no-selection path then shows its
    /// notice.
    /// </summary>
    void AcceptOk() {
        select_itm = this.grp_guild_join_list.GetLatestSelectedItem<ItmMailBox>();
        if (select_itm == null) {
            App.mdm.Pop();
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NO_SELECTED_ITEM), -40f);
            return;
        }

        int mailuid = select_itm.mailuid;
        App.lp.ReqCrewAcceptJoin(mailuid);
        App.mdm.Pop();
    }

    /// <summary>
    /// Runs after approval. It finds the maillist entry whose first element equals
    /// select_itm.mailuid; if several match, the last one is used. It then removes that entry from
    /// dic and the row from the join list. If nothing matches, itm stays null and Remove(null)
    /// leaves the list unchanged.
    /// </summary>
    public void AcceptOkComplete() {
        List<object> maillist = Extensions.Get<List<object>>(dic, "maillist");

        List<object> itm = null;
        foreach (List<object> item in maillist)
        {
            int uid = Extensions.Get<int>(item, 0);
            if (uid == select_itm.mailuid)
            {
                itm = item;
            }
        }

        maillist.Remove(itm);

        grp_guild_join_list.Remove(select_itm);
        App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_JOIN_APPROVE), -40f);
    }

    /// <summary>
    /// Same flow as AcceptOk, but it sends the refusal request. DenyOkComplete finishes the job
    /// once the server replies.
    /// </summary>
    void DenyOk() {
        select_itm = this.grp_guild_join_list.GetLatestSelectedItem<ItmMailBox>();
        if (select_itm == null) {
            App.mdm.Pop();
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NO_SELECTED_ITEM), -40f);
            return;
        }

        int mailuid = select_itm.mailuid;
        App.lp.ReqCrewRefuseJoin(mailuid);
        App.mdm.Pop();
    }

    /// <summary>
    /// Mirror of AcceptOkComplete for a refused request. It matches on the same mailuid at index 0,
    /// drops the entry from dic and the row from the list, and shows the rejection notice.
    /// </summary>
    public void DenyOkComplete()
    {
        List<object> maillist = Extensions.Get<List<object>>(dic, "maillist");

        List<object> itm = null;
        foreach (List<object> item in maillist)
        {
            int uid = Extensions.Get<int>(item, 0);
            if (uid == select_itm.mailuid)
            {
                itm = item;
            }
        }

        maillist.Remove(itm);
        grp_guild_join_list.Remove(select_itm);
        App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_JOIN_REJECT), -40f);
    }

    /// <summary>
    /// Confirm callback from OnBtnblock. It sends the dropout request for the member stored in
    /// itm_block.
    /// </summary>
    void GuildBlockRemove() {
        App.lp.ReqCrewDropout(itm_block.itmData.userid);
    }

    /// <summary>
    /// Runs after the dropout response. It removes the stored row, pops a dialog, and shows the
    /// forced-withdraw notice with the member's name filled into the locale format string.
    /// </summary>
    public void GuildBlockRemoveComplete() {
        if (itm_block == null) {
            DebugEmptyLogger.LogError("itm_block == null");
            return;
        }

        this.grp_guild_user_list.Remove(itm_block);
        App.mdm.Pop();
        App.mdm.Confirm(string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.FORCED_WITHDRAW), itm_block.itmData.name), -40f);
    }

    /// <summary>
    /// Fills the info tab from GuildManager.instance.m_GuildInfo. For example, member 12 and
    /// memberMax 30 display as "12" and "/30".
    /// </summary>
    void SetLabel()
    {
        lbl_member_now.text = GuildManager.instance.m_GuildInfo.member.ToString();
        lbl_member_total.text = "/" + GuildManager.instance.m_GuildInfo.memberMax;
        lbl_level.text = GuildManager.instance.m_GuildInfo.guildlevel.ToString();
        lbl_upgrade_point.text = GuildManager.instance.m_GuildInfo.Wallet.upgradepoint.ToString();
        lbl_silver.text = GuildManager.instance.m_GuildInfo.Wallet.silver.ToString();

        // leader_id is looked up in the CARD_BIRTH table's card_name column. The int found there
        // is then used as the key into the card-name locale table for the guardian label.
        int card_key = App.db.Get<int>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.card_name, GuildManager.instance.m_GuildInfo.leader_id);

        lbl_guardian.text = App.db.GetLocale(LOCALE_DB.LT.CARD_NAME_LOCALE, card_key);
        lbl_guild_name.text = GuildManager.instance.m_GuildInfo.guildName;
        ipt_msg.text = GuildManager.instance.m_GuildInfo.guildMsg;
        ChagneSimbol();
    }

    /// <summary>
    /// Shows or hides each action according to a GuildManager guild flag. The two position-change
    /// buttons share one flag, and the accept, deny and join-switch buttons share another.
    /// </summary>
    public void SetButton()
    {
        bool active = GuildManager.instance.CheckGuildFlag(Def.GUILD_USE_FLAG.GUILD_NAME);
        this.btn_edit_name.SetActiveR(active);
        
        active = GuildManager.instance.CheckGuildFlag(Def.GUILD_USE_FLAG.GUILD_SIMBOL);
        this.btn_edit_simbol.SetActiveR(active);
        
        active = GuildManager.instance.CheckGuildFlag(Def.GUILD_USE_FLAG.GUILD_COMPULSION_DROPOUT);
        this.btn_guild_block.SetActiveR(active);
        
        active = GuildManager.instance.CheckGuildFlag(Def.GUILD_USE_FLAG.GUILD_LEADER_AUTHORIZE);
        this.btn_crew_position_change.SetActiveR(active);
        this.btn_crew_position_change_week.SetActiveR(active);

        //길드업그레이드
        active = GuildManager.instance.CheckGuildFlag(Def.GUILD_USE_FLAG.GUILD_UPGRADE);
        this.btn_guild_up.SetActiveR(active);
        
        //크루가입승인
        active = GuildManager.instance.CheckGuildFlag(Def.GUILD_USE_FLAG.GUILD_ACCEPTANCE);
        this.btn_crew_join_rejection.SetActiveR(active);
        this.btn_accept.SetActiveR(active);
        this.btn_deny.SetActiveR(active);
        
        //길드기부
         active = GuildManager.instance.CheckGuildFlag(Def.GUILD_USE_FLAG.GUILD_DONATE);
         this.btn_guild_donate.SetActiveR(active);


        //길드탈퇴
        active = GuildManager.instance.CheckGuildFlag(Def.GUILD_USE_FLAG.GUILD_DROPOUT);
        this.btn_guild_leave.SetActiveR(active);

        //길드인사말
        active = GuildManager.instance.CheckGuildFlag(Def.GUILD_USE_FLAG.GUILD_HELLOMSG);
        this.spr_icon_bg.SetActiveR(active);
        this.spr_Icon_Mini_edit.SetActiveR(active);
        // Disabling the input's BoxCollider stops it from taking clicks, so the greeting cannot be
        // edited while the flag is off.
        this.ipt_msg.GetComp<BoxCollider>().enabled = active;

        //길드쪽지
        active = GuildManager.instance.CheckGuildFlag(Def.GUILD_USE_FLAG.GUILD_MAIL);
        this.btn_guild_mail.SetActiveR(active);
    }

    void SetImg()
    {
        AppTools.ChangeCardSpriteAtlas(dspr_card_character, GuildManager.instance.m_GuildInfo.leader_id, Def.SPRITE_SUBSET._character_image , true );
     }

    /// <summary>
    /// Refreshes only the labels and the symbol sprite. Button visibility and the leader image are
    /// not updated here.
    /// </summary>
    public void DataUpdate()
    {

        SetLabel();
    }

    void ChagneSimbol() {
        // Only the DEVIL, MOON and SKYPIA values assign a sprite name. Any other value leaves the
        // previous sprite in place.
        switch(GuildManager.instance.m_GuildInfo.guildSimbol) {
            case Def.GUILD_SIMBOL.DEVIL:
                dspr_simbol.spriteName = "simbol_devil";
                break;
            case Def.GUILD_SIMBOL.MOON:
                dspr_simbol.spriteName = "simbol_moon";
                break;
            case Def.GUILD_SIMBOL.SKYPIA:
                dspr_simbol.spriteName = "simbol_skypia";
                break;
        }
    }

    /// <summary>
    /// Rebuilds the member tab from dic["userlist"] and records who the leader and semi-leader are.
    /// Both ids are reset to 0 first, so a list with no LEADER or SEMILEADER row leaves that id at
    /// 0.
    /// </summary>
    public void UpdateGuildMember()
    {
        grp_guild_user_list.Clear();
        grp_guild_user_list.AddFocusEvt(null, null);
        List<object> userlist = Extensions.Get<List<object>>(dic, "userlist");
        GuildManager.instance.m_GuildInfo.leader = 0;
        GuildManager.instance.m_GuildInfo.semileader = 0;

        foreach (List<object> itr in userlist)
        {
            int idx = 0;
            // Each row is a positional array of 14 values read in a fixed order. Moving or
            // inserting a field on the server side shifts every later read, and this order is
            // repeated in UpdateMemberPoint.
            int uid = Extensions.Get<int>(itr, idx++);
            int grade = Extensions.Get<int>(itr, idx++);
            string user_name = Extensions.Get<string>(itr, idx++);
            int culture = Extensions.Get<int>(itr, idx++);
            int scenario = Extensions.Get<int>(itr, idx++);
            string party_rank_string = Extensions.Get<string>(itr, idx++);
            int exp = Extensions.Get<int>(itr, idx++);
            int point = Extensions.Get<int>(itr, idx++);
            int week_point = Extensions.Get<int>(itr, idx++);
            int leader_id = Extensions.Get<int>(itr, idx++);
            int main_world = Extensions.Get<int>(itr, idx++);   //0기타, 1커뮤니티, 2시나리오
            int main_world_floor = Extensions.Get<int>(itr, idx++);    //월드 구간
            uint log_time = Extensions.Get<uint>(itr, idx++);
            int main_emblem_bg = Extensions.Get<int>(itr, idx++);

            // The rank name is upper-cased and parsed as a Def.PARTY_RANK name. Enum.Parse throws
            // ArgumentException for a name that is not in the enum.
            Def.PARTY_RANK rank = (Def.PARTY_RANK)
                                    System.Enum.Parse(typeof(Def.PARTY_RANK),
                                    party_rank_string.ToUpper());


            bool badge_on = false;
            // badge_list is converted again for every row. A row gets its badge icon lit when its
            // uid appears in the list.
            List<int> badge_user_uid_arr = Extensions.Get<List<object>>(dic, "badge_list").ConvertAll((o) => (int)o);
            foreach (int id in badge_user_uid_arr)
            {
                if (uid == id) badge_on = true;
            }

            GameObject obj = grp_guild_user_list.Add();
            ItmGuildUser itm = obj.GetComponent<ItmGuildUser>();
            GuildMemberData member_data = new GuildMemberData(uid, culture, user_name, scenario, log_time, 
                point, (Def.GUILD_GRADE)grade, rank, exp, 
                week_point, leader_id, main_world, main_world_floor, main_emblem_bg, badge_on);
            itm.SetItem(member_data);

            // If several rows share a grade, the last LEADER or SEMILEADER row in the list is the
            // one recorded.
            switch ((Def.GUILD_GRADE)grade)
            {
                case Def.GUILD_GRADE.LEADER:
                    GuildManager.instance.m_GuildInfo.leader = uid;
                    break;
                case Def.GUILD_GRADE.SEMILEADER:
                    GuildManager.instance.m_GuildInfo.semileader = uid;
                    break;
            }
        }
        this.grp_guild_user_list.MoveFront();
    }

    /// <summary>
    /// Rebuilds the join-request tab from dic["maillist"]. A missing list leaves the tab empty,
    /// because the list was cleared first.
    /// </summary>
    public void UpdateJoinList()
    {
        grp_guild_join_list.Clear();
        grp_guild_join_list.AddFocusEvt(null, null);

        List<object> maillist = Extensions.Get<List<object>>(dic, "maillist");

        if (maillist == null && maillist == null)
        {
            return;
        }

        foreach (List<object> itr in maillist)
        {
            int idx = 0;
            int mailuid = Extensions.Get<int>(itr, idx++);
            int member_uid = Extensions.Get<int>(itr, idx++);
            int ch = Extensions.Get<int>(itr, idx++);
            string userName = Extensions.Get<string>(itr, idx++);
            int power = Extensions.Get<int>(itr, idx++);
            int leader_id = Extensions.Get<int>(itr, idx++);
            string ts = Extensions.Get<string>(itr, idx++);
            uint sent_time = Extensions.Get<uint>(itr, idx++);  //기간

            ItmMailBox itm = Extensions.FGetComp<ItmMailBox>(grp_guild_join_list.Add());
            // UpdateItm takes its values in a different order from the row. For example, ch and
            // member_uid are passed as strings, and power comes after sent_time.
            itm.UpdateItm(mailuid, ch.ToString(), userName, leader_id, ts, member_uid.ToString(), sent_time, power, false, 0, 0);
        }

        grp_guild_join_list.MoveFront();
    }

    /// <summary>
    /// Rebuilds the weekly tab from the same userlist rows as UpdateGuildMember. Badge state is
    /// always false here, and leader ids are not touched.
    /// </summary>
    public void UpdateMemberPoint()
    {
        grp_guild_member_list.Clear();
        grp_guild_member_list.AddFocusEvt(null, null);

        
        List<object> userlist = Extensions.Get<List<object>>(dic, "userlist");
        List<GuildMemberData> sortlist = new List<GuildMemberData>();
        foreach (List<object> itr in userlist)
        {
            int idx = 0;
            int uid = Extensions.Get<int>(itr, idx++);
            int grade = Extensions.Get<int>(itr, idx++);
            string user_name = Extensions.Get<string>(itr, idx++);
            int culture = Extensions.Get<int>(itr, idx++);
            int scenario = Extensions.Get<int>(itr, idx++);
            string party_rank_string = Extensions.Get<string>(itr, idx++);
            int exp = Extensions.Get<int>(itr, idx++);
            int point = Extensions.Get<int>(itr, idx++);
            int week_point = Extensions.Get<int>(itr, idx++);
            int leader_id = Extensions.Get<int>(itr, idx++);
            int main_world = Extensions.Get<int>(itr, idx++);   //0기타, 1커뮤니티, 2시나리오
            int main_world_floor = Extensions.Get<int>(itr, idx++);    //월드 구간
            uint log_time = Extensions.Get<uint>(itr, idx++);
            int main_emblem_bg = Extensions.Get<int>(itr, idx++);

            Def.PARTY_RANK rank = (Def.PARTY_RANK)
                                    System.Enum.Parse(typeof(Def.PARTY_RANK),
                                    party_rank_string.ToUpper());

            GuildMemberData member_data = new GuildMemberData(uid, culture, user_name, scenario, log_time, 
                point, (Def.GUILD_GRADE)grade, rank, exp, 
                week_point, leader_id, main_world, main_world_floor, main_emblem_bg, false);
            
            sortlist.Add(member_data);

        }
        // Subtracting x from y sorts by week_point in descending order. For example, members with
        // 30 and 50 points are listed as 50 and then 30.
        sortlist.Sort(delegate(GuildMemberData x, GuildMemberData y) {
            return y.week_point - x.week_point;
        });

        foreach(var mdata in sortlist)
        {
            GameObject obj = grp_guild_member_list.Add();
            ItmGuildWeekContri itm = obj.GetComponent<ItmGuildWeekContri>();
            itm.SetItem(mdata);            
        }

        this.grp_guild_member_list.MoveFront();
    }

    void ClearScrollList()
    {
        grp_guild_user_list.Clear();
        grp_guild_join_list.Clear();
        grp_guild_member_list.Clear();
    }
    
    void SetList()
    {
        Dictionary<string, object> model = App.sm.PeekCTX();
    }

    public void InvalidateCrewJoinApplyState()
    {
       
        // The label text depends only on whether guildApplyState equals APPLY_ON. Every other
        // value, including NONE, takes the second branch.
        if(App.gm.m_GuildInfo.guildApplyState == Def.GUILD_JOIN_APPLY_STATE.APPLY_ON)
        {
            this.lbl_status.SetText("OFF");
        }
        else
        {
            this.lbl_status.SetText("ON");
        }
    }

    void OnBtnCrewJoinRejection()
    {
        // The state sent is the opposite of the current one. APPLY_ON sends APPLY_OFF, and any
        // other value, including NONE, sends APPLY_ON. The label is not changed here.
        Def.GUILD_JOIN_APPLY_STATE soloApplyState = Def.GUILD_JOIN_APPLY_STATE.NONE;
                
        if(App.gm.m_GuildInfo.guildApplyState == Def.GUILD_JOIN_APPLY_STATE.APPLY_ON)
        {
            soloApplyState = Def.GUILD_JOIN_APPLY_STATE.APPLY_OFF;
        }
        else
        {
            soloApplyState = Def.GUILD_JOIN_APPLY_STATE.APPLY_ON;
        }

        App.lp.ReqCrewSwitch((int)soloApplyState);
    }
    
    public void OnBtnCrewJoinRejectionComplete()
    {
    }

    /// <summary>
    /// Returns true while the guild level is below the number of keys in the CREW_LEVEL table. For
    /// example, with 5 keys, level 4 returns true and level 5 returns false.
    /// </summary>
    bool CheckCrewMaxLevel()
    {
        int now_level = GuildManager.instance.m_GuildInfo.guildlevel;
        int max_level = App.db.GetKeys(DATA_DB.DT.CREW_LEVEL).Count;

        if (now_level >= max_level)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Replaces the stored member rows and shows their count. It then rebuilds both the member tab
    /// and the weekly tab, whichever tab is currently visible.
    /// </summary>
    public void UpdateUserList(List<object> user_list)
    {
        dic["userlist"] = user_list;
        // The count comes from the list length, not from m_GuildInfo.member.
        lbl_member_now.text = user_list.Count.ToString();

        UpdateGuildMember();
        UpdateMemberPoint();
    }

    /// <summary>
    /// The greeting is sent and cached in m_GuildInfo.guildMsg only after CheckCondition passes.
    /// The cached value is what CheckCondition restores on a rejected entry.
    /// </summary>
    void OnSubmit() {
        if (CheckCondition()) {
            App.lp.ReqCrewGreeting(ipt_msg.text);
            GuildManager.instance.m_GuildInfo.guildMsg = ipt_msg.text;
        }
    }

    bool CheckCondition() {
        string guild_invition = ipt_msg.text;

        string is_slang = App.sp.CheckSlang(guild_invition);

        // If the string returned by CheckSlang contains '*', the entry is rejected. The input is
        // reset to the last accepted greeting, a dialog is popped and a notice is shown.
        if (is_slang.Contains("*"))
        {
            ipt_msg.text = GuildManager.instance.m_GuildInfo.guildMsg;
            App.mdm.Pop();
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.INCLUDES_INAPPROPRIATE_WORDS), -40f);
            return false;
        }

        return true;
    }

    void SelectUserList() {
        ItmGuildUser itm = this.grp_guild_user_list.GetLatestSelectedItem<ItmGuildUser>();
        if (itm != null) {
            string userid = itm.itmData.userid.ToString();

            Dictionary<string, object> param = new Dictionary<string, object>();
            // The current tab is stored in the context under "state" before the user-info request.
            // SetDic reads that key to reopen the same tab.
            param.Add("state", state);
            App.sm.SetCTX(param);

            App.lp.ReqUserInfo(userid, 2);
        }
    }

    void SelectJoinList() {
        ItmMailBox itm = this.grp_guild_join_list.GetLatestSelectedItem<ItmMailBox>();
        if (itm != null) {
            // A join-request row gives the applicant's uid as a string, which is passed on as-is.
            string userid = itm.useruid;

            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("state", state);
            App.sm.SetCTX(param);

            App.lp.ReqUserInfo(userid, 2);
        }
    }

    void SelecMemberList() {
        ItmGuildWeekContri itm = this.grp_guild_member_list.GetLatestSelectedItem<ItmGuildWeekContri>();
        if (itm != null) {
            string userid = itm.itmData.userid.ToString();

            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("state", state);
            App.sm.SetCTX(param);

            App.lp.ReqUserInfo(userid, 2);
        }
    }

    /// <summary>
    /// Swaps in a new context dictionary. If the current App.sm context has a "state" entry, it
    /// reopens that tab and rebuilds that tab's list from the new dic. The INFO tab needs no
    /// rebuild.
    /// </summary>
    public void SetDic(Dictionary<string, object> _dic) {
        this.dic = _dic;

        Dictionary<string, object> param = App.sm.PeekCTX();

        if (param == null)
            return;

        if (param.ContainsKey("state")) {
            // The stored value is unboxed straight to MANAGEMENT_STATE, as the Select* handlers
            // put it in. A value of any other boxed type throws InvalidCastException.
            this.state = (MANAGEMENT_STATE)param["state"];
            StartTab(this.state);

            switch (this.state) {
                case MANAGEMENT_STATE.USERINFO:
                    UpdateGuildMember();
                    break;
                case MANAGEMENT_STATE.JOINLIST:
                    UpdateJoinList();
                    break;
                case MANAGEMENT_STATE.WEEKCONTRI:
                    UpdateMemberPoint();
                    break;
            }
        }
    }
}
