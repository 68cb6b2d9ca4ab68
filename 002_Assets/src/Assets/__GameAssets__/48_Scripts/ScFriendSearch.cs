/*
 * Drives a three-tab friends screen: a friend list, a list of incoming friend requests and a user
 * search, each with its own scroll list and set of bottom buttons. Awake wires the buttons, tab
 * panels and scroll lists, and Start reads the scene context to choose the opening tab and a user
 * id to preselect. addItem switches tabs and sends the matching server request, and the public Add
 * methods rebuild a scroll list from the positional rows they receive. Button handlers capture the
 * selection in the shared stat snapshot through StatInfo, and callbacks such as SelectOk,
 * RemoveFriend and SendMail read that snapshot without refreshing it, so StatInfo must run before
 * them. A five-second cooldown, counted in Update, throttles user searches.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ScFriendSearch : MonoBehaviour
{
    /// <summary>
    /// User id taken from the scene context; each list rebuild compares row uids against it to find
    /// the row to select.
    /// </summary>
    private string pre_sel_uid = string.Empty;
    /// <summary>
    /// Values double as tab indices in tab_control; NONE is never registered as a tab, and
    /// InvalidateButton leaves the buttons unchanged for it.
    /// </summary>
    public enum FRIEND_SEARCH_STATE : int
    {
        NONE = -1,
        FRIEND_LIST = 0,
        MATE_LIST,
        USER_SEARCH
    }

    /// <summary>
    /// Snapshot of the current tab's selection, built by StatInfo. When the tab's list is empty
    /// only item is set (false), so selected and scroll stay null and fss keeps its default of 0,
    /// which is FRIEND_LIST.
    /// </summary>
    private struct STAT
    {
        public FRIEND_SEARCH_STATE fss;
        public GameObject selected;
        public bool item;
        public NScrollList scroll;
    }

    /// <summary>
    /// Cached snapshot shared across handlers; SelectOk, RemoveFriend, RemoveNotFriend and SendMail
    /// read it as last stored, so they act on the row that was selected when StatInfo last ran.
    /// </summary>
    private STAT stat;
    private UITabControl tab_control;
    /// <summary>
    /// Current tab; StatInfo switches on it, so it must be updated before any snapshot is taken for
    /// a new tab.
    /// </summary>
    private FRIEND_SEARCH_STATE m_fss;

    // Buttons.
    private EUIImageButton btn_back;
    private EUIImageButton btn_letter;
    private EUIImageButton btn_delete_friend;
    private EUIImageButton btn_add_friend;
    private EUIImageButton btn_ok;
    private EUIImageButton btn_reject;
    private EUIImageButton btn_deny_all;
    private EUIImageButton btn_send_gift;

    private EUIImageButton btn_friend_list;
    private EUIImageButton btn_mate_box;
    private EUIImageButton btn_user_search;
    private EUIImageButton btn_basic_search;

    private GameObject grp_friend_list_select;
    private GameObject grp_user_search_select;
    private GameObject grp_mate_box_select;

    // Labels.
    private UILabel lbl_friend_now;
    private UILabel lbl_friend_total;
    private UILabel lbl_mate_now;
    private UILabel lbl_mate_total;
    private UILabel lbl_id;
    private NScrollList search_scroll_list;
    private NScrollList mate_scroll_list;
    private NScrollList friend_scroll_list;

    // Panels.
    private GameObject pnl_friend_search_list;
    private GameObject pnl_friend_list;
    private GameObject pnl_mate;
    private GameObject grp_friend_total;

    // Common variables.
    private float total_time = 0.0f;
    /// <summary>
    /// Set by OnBtnSearch after a request is sent; Update adds frame time to total_time and clears
    /// the flag once five seconds have passed.
    /// </summary>
    private bool is_search_cool = false;

    /// <summary>
    /// Row to restore after a list rebuild; addItem resets it to 0, and the Add methods overwrite
    /// it when a row's uid equals pre_sel_uid.
    /// </summary>
    private int selected_itm_index = 0;

    private void Awake()
    {
        // Both run in Awake, so by Start the labels, tab control and scroll lists that addItem and
        // UpdateInfo use are already in place.
        InitComponent();
        InitScrollList();
    }

    // Use this for initialization
    void Start()
    {
        // Without a context, m_fss keeps its default value 0, so the screen opens on FRIEND_LIST.
        Dictionary<string, object> ctx = App.sm.PeekCTX();
        if (ctx != null)
        {
            // A context must carry "mail_list_state"; the dictionary indexer throws when that key
            // is missing.
            m_fss = (FRIEND_SEARCH_STATE)ctx["mail_list_state"];

            if (ctx.ContainsKey("useruid")) { pre_sel_uid = (string)ctx["useruid"]; }
            // Only the presence of "menu" matters here; OnBtnBack later also reads its bool value.
            if (ctx.ContainsKey("menu")) { App.lp.ReqWho(); }
            // The send-card dialog receives the same context dictionary that opened this screen.
            if (ctx.ContainsKey("card")) { App.mdm.Push("dlg_send_letter_card", ctx); }
        }
        else { App.lp.ReqWho(); }

        // The tab is opened before UpdateInfo runs, so the counts first show local data and are
        // refreshed again as the Add methods fill the lists.
        addItem(m_fss);
        UpdateInfo();
    }

    private void InitComponent()
    {
        // All paths are resolved under this object's hierarchy.
        string path_btn = "pnl_bottom/grp_button";
        btn_back.AddEvent(this, path_btn + "/btn_back", "OnBtnBack");
        btn_letter = btn_letter.AddEvent(this, path_btn + "/btn_letter", "OnBtnLetter");
        btn_delete_friend = btn_delete_friend.AddEvent(this, path_btn + "/btn_delete_friend", "OnBtnDelete");
        btn_add_friend = btn_add_friend.AddEvent(this, path_btn + "/btn_add_friend", "OnBtnAdd");
        btn_ok = btn_ok.AddEvent(this, path_btn + "/grp_button_get_all/btn_ok", "OnBtnAccept");
        btn_reject = btn_reject.AddEvent(this, path_btn + "/grp_button_get_all/btn_reject", "OnBtnReject");
        btn_deny_all = btn_deny_all.AddEvent(this, path_btn + "/btn_all_deny", "SelecteDlgRejectAll");
        btn_send_gift = btn_send_gift.AddEvent(this, path_btn + "/btn_send_gift", "OnBtnSendGift");
        this.AddEvent(null, path_btn + "/btn_trade", "OnBtnTrade");

        string path_tab_btn = "pnl_mid";
        btn_friend_list = btn_friend_list.AddEvent(this, path_tab_btn + "/btn_friend_list", "OnBtnFriendList");
        btn_mate_box = btn_mate_box.AddEvent(this, path_tab_btn + "/btn_mate_box", "OnBtnMateBox");
        btn_user_search = btn_user_search.AddEvent(this, path_tab_btn + "/btn_user_search", "OnBtnUserSearch");

        grp_friend_list_select = this.GetGobj(path_tab_btn + "/grp_friend_list_select");
        grp_user_search_select = this.GetGobj(path_tab_btn + "/grp_user_search_select");
        grp_mate_box_select = this.GetGobj(path_tab_btn + "/grp_mate_box_select");

        pnl_friend_search_list = this.GetGobj(path_tab_btn + "/pnl_friend_search_list");
        pnl_friend_list = this.GetGobj(path_tab_btn + "/pnl_friend_list");
        pnl_mate = this.GetGobj(path_tab_btn + "/pnl_mate");
        lbl_mate_now = this.FGetComp<UILabel>(path_tab_btn + "/pnl_mate/lbl_now");
        lbl_mate_total = this.FGetComp<UILabel>(path_tab_btn + "/pnl_mate/lbl_max");

        grp_friend_total = this.GetGobj(path_tab_btn + "/grp_friend_total");

        path_tab_btn = "pnl_mid/btn_fp_point";
        path_tab_btn = "pnl_mid/grp_friend_total";
        lbl_friend_now = this.FGetComp<UILabel>(path_tab_btn + "/lbl_friend_now");
        lbl_friend_total = this.FGetComp<UILabel>(path_tab_btn + "/lbl_friend_total");

        path_tab_btn = "pnl_mid/pnl_friend_search_list";
        btn_basic_search.AddEvent(this, path_tab_btn + "/btn_basic_search", "OnBtnSearch");
        lbl_id = this.FGetComp<UILabel>(path_tab_btn + "/grp_id/ipt_id/lbl_id");

        // Each tab index is bound to one button and a group of objects; grp_friend_total is
        // registered under both FRIEND_LIST and USER_SEARCH but not under MATE_LIST.
        tab_control = this.FGetComp<UITabControl>();
        tab_control.AddTabButton((int)FRIEND_SEARCH_STATE.FRIEND_LIST, btn_friend_list);
        tab_control.AddTabButton((int)FRIEND_SEARCH_STATE.MATE_LIST, btn_mate_box);
        tab_control.AddTabButton((int)FRIEND_SEARCH_STATE.USER_SEARCH, btn_user_search);

        tab_control.AddTabObject((int)FRIEND_SEARCH_STATE.FRIEND_LIST, grp_friend_list_select);
        tab_control.AddTabObject((int)FRIEND_SEARCH_STATE.FRIEND_LIST, pnl_friend_list);
        tab_control.AddTabObject((int)FRIEND_SEARCH_STATE.FRIEND_LIST, grp_friend_total);

        tab_control.AddTabObject((int)FRIEND_SEARCH_STATE.MATE_LIST, grp_mate_box_select);
        tab_control.AddTabObject((int)FRIEND_SEARCH_STATE.MATE_LIST, pnl_mate);

        tab_control.AddTabObject((int)FRIEND_SEARCH_STATE.USER_SEARCH, grp_user_search_select);
        tab_control.AddTabObject((int)FRIEND_SEARCH_STATE.USER_SEARCH, pnl_friend_search_list);
        tab_control.AddTabObject((int)FRIEND_SEARCH_STATE.USER_SEARCH, grp_friend_total);

        // Called only after every button and object has been registered.
        tab_control.CompleteAdding();
    }

    // Update is called once per frame
    private void Update()
    {
        // Releasing the A key moves the search list by one step.
        if (Input.GetKeyUp(KeyCode.A))
        {
            search_scroll_list.Move(1);
        }

        // At about 60 frames per second deltaTime is roughly 0.0167, so the flag clears after
        // around 300 frames; total_time returns to 0 for the next search.
        if (is_search_cool == true)
        {
            total_time += Time.deltaTime;
            if (total_time >= 5f)
            {
                is_search_cool = false;
                total_time = 0;
            }
        }
    }

    /// <summary>
    /// The friend and search lists share the itm_friend prefab and the SelectList confirm handler;
    /// the request list uses itm_mail_list and SelectListMate.
    /// </summary>
    private void InitScrollList()
    {
        friend_scroll_list = this.FGetComp<NScrollList>("pnl_mid/pnl_friend_list/grp_friend_list");
        friend_scroll_list.Init(App.prefab.LoadPrefab("ScrollList/itm_friend"));
        friend_scroll_list.AddConfirmEvt(gameObject, "SelectList");

        mate_scroll_list = this.FGetComp<NScrollList>("pnl_mid/pnl_mate/grp_mate_list");
        mate_scroll_list.Init(App.prefab.LoadPrefab("ScrollList/itm_mail_list"));
        mate_scroll_list.AddConfirmEvt(gameObject, "SelectListMate");

        search_scroll_list = this.FGetComp<NScrollList>("pnl_mid/pnl_friend_search_list/grp_search_list");
        search_scroll_list.Init(App.prefab.LoadPrefab("ScrollList/itm_friend"));
        search_scroll_list.AddConfirmEvt(gameObject, "SelectList");
    }

    ///////////////////////////////////////////////////////////////////////////////////////////////

    /// <summary>
    /// 씬 내부의 화면 처리
    /// </summary>
    private void addItem(FRIEND_SEARCH_STATE fss)
    {
        // Init.
        m_fss = fss;
        // m_fss changes first so that any later StatInfo call reads the new tab; only the friend
        // list is cleared here, since the other two are cleared by their own Add methods.
        selected_itm_index = 0;
        tab_control.SetState((int)fss);
        friend_scroll_list.Clear();

        InvalidateButton(fss);

        // The context is used only by the USER_SEARCH case below.
        Dictionary<string, object> ctx = App.sm.PeekCTX();
        switch (fss)
        {
            case FRIEND_SEARCH_STATE.FRIEND_LIST:                
                // The list stays empty until AddFriend receives the response rows.
                App.lp.ReqFriendList();
                break;

            case FRIEND_SEARCH_STATE.MATE_LIST:
                App.lp.ReqFriendMailList();
                break;

            case FRIEND_SEARCH_STATE.USER_SEARCH:
                // The search tab sends no request; it rebuilds from cash_search_list only when the
                // context flag "search_list" is true, and then clears the scene context so a later
                // entry does not rebuild again.
                if (ctx != null && ctx.ContainsKey("search_list"))
                {
                    if ((bool)ctx["search_list"]) { AddSearch(); }
                    ctx = null;
                    App.sm.SetCTX(ctx);
                }
                break;
        }
    }

    /// <summary>
    /// Focus handler for the friend and search lists. It shows Add or Delete depending on whether
    /// the selected uid is in com_info.friends; for example, with friends ["12","34"] and "34"
    /// selected, Add hides and Delete shows. An empty list returns early, so the buttons keep the
    /// state InvalidateButton gave them.
    /// </summary>
    private void OnSelectReady()
    {
        DebugEmptyLogger.Log("OnSelectReady");
        stat = StatInfo();
        if (stat.item == false) { return; }

        string uid = stat.selected.FGetComp<ItmFriend>().m_useruid;
        // List<string>.Find returns null when no entry matches, which marks the user as not a
        // friend.
        bool is_friend = App.my.com_info.friends.Find(f => f == uid) != null;

        btn_add_friend.gameObject.SetActiveR(!is_friend);
        btn_delete_friend.gameObject.SetActiveR(is_friend);
    }
    
    /// <summary>
    /// Confirm handler for friend and search rows. It stores the current tab, the search flag and
    /// the uid in the scene context before requesting user info, so that a later Start with this
    /// context reopens the tab, preselects the uid and, for a search, rebuilds from the cache.
    /// </summary>
    private void SelectList()
    {
        stat = StatInfo();

        if (stat.item == true)
        {
            string temp_search_id = stat.selected.FGetComp<ItmFriend>().m_useruid;
            Dictionary<string, object> ctx = new Dictionary<string, object>
            {
                { "mail_list_state", stat.fss },
                { "search_list", true },
                { "useruid", temp_search_id }
            };
            App.sm.SetCTX(ctx);
            App.lp.ReqUserInfo(temp_search_id, 2);
        }
    }

    /// <summary>
    /// Same as SelectList, but it reads the uid from the ItmMailBox component of a request row.
    /// </summary>
    private void SelectListMate()
    {
        stat = StatInfo();

        if (stat.item == true)
        {
            string temp_search_id = stat.selected.FGetComp<ItmMailBox>().useruid;
            Dictionary<string, object> ctx = new Dictionary<string, object>
            {
                { "mail_list_state", stat.fss },
                { "search_list", true },
                { "useruid", temp_search_id }
            };
            App.sm.SetCTX(ctx);
            App.lp.ReqUserInfo(temp_search_id, 2);
        }
    }

    /// <summary>
    /// Friend counts come from com_info.friends and the user's maximum; the request count is the
    /// row count of the request list, shown against a fixed "/30". Every call also clears the
    /// search id label.
    /// </summary>
    private void UpdateInfo()
    {
        lbl_friend_now.SetText(App.my.com_info.friends.Count());

        int friend_max = App.my.user_info.GetMaxFriendCnt();
        lbl_friend_total.SetText("/" + friend_max);

        lbl_id.SetText(string.Empty);
    
        lbl_mate_now.SetText(mate_scroll_list.Count);
        lbl_mate_total.SetText("/30");
    }

    private void OnBtnFriendList() { addItem(FRIEND_SEARCH_STATE.FRIEND_LIST); }
    private void OnBtnMateBox() { addItem(FRIEND_SEARCH_STATE.MATE_LIST); }
    /// <summary>
    /// OnSelectReady runs after addItem so that Add and Delete reflect the current selection rather
    /// than InvalidateButton's defaults of Add shown and Delete hidden.
    /// </summary>
    private void OnBtnUserSearch() { addItem(FRIEND_SEARCH_STATE.USER_SEARCH); OnSelectReady(); lbl_id.SetText(string.Empty); }

    /// <summary>
    /// 뒤로가기
    /// </summary>
    private void OnBtnBack()
    {
        // Pops the scene only when the context has "menu" set to true; a missing key or false goes
        // to the main explore screen.
        Dictionary<string, object> ctx = App.sm.PeekCTX();
        if (ctx != null && ctx.ContainsKey("menu") && (bool)ctx["menu"]) { App.sm.Pop(); }
        else { App.lp.ReqMainExplore(); }
    }

    /// <summary>
    /// 카드 보내기
    /// </summary>
    private void OnBtnSendGift()
    {
        // Gift flow: a row already marked is_send only shows the already-sent message; otherwise
        // the uid and the displayed nickname go both into the scene context and into the pushed
        // dialog.
        stat = StatInfo();

        if (stat.item == true)
        {
            ItmFriend ite = stat.selected.FGetComp<ItmFriend>();

            bool is_send = ite.is_send;
            if (is_send)
            {
                App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ALREADY_CARD_SEND), -40f);
                return;
            }

            string temp_search_id = ite.m_useruid;
            string nickname = ite.lbl_user_name.text;

            Dictionary<string, object> ctx = new Dictionary<string, object>
            {
                { "mail_list_state", stat.fss },
                { "search_list", true },
                { "useruid", temp_search_id },
                { "nickname", nickname }
            };
            App.sm.SetCTX(ctx);
            App.mdm.Push("dlg_send_letter_card", ctx);
        }
        else
        {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NO_SELECTED_ITEM), -40f);
        }
    }
    /// <summary>
    /// Marks every row in the current tab's list whose uid matches as sent, so a later
    /// OnBtnSendGift on that row stops at the already-sent message. Nothing happens when the list
    /// is empty.
    /// </summary>
    public void RSendGiftCard(string useruid)
    {
        stat = StatInfo();
        if (stat.item == true)
        {
            List<ItmFriend> items = stat.scroll.GetItems<ItmFriend>();
            List<ItmFriend> itm = items.FindAll(i => i.m_useruid == useruid);
            itm.ForEach(i => { i.is_send = true; });
        }
    }
    

    private void OnBtnLetter()
    {
        stat = StatInfo();
        Dictionary<string, object> ctx;

        if (stat.item == true)
        {
            ItmFriend ite = stat.selected.FGetComp<ItmFriend>();
            ctx = new Dictionary<string, object>
            {
                { "nickname", ite.lbl_user_name.text },
                { "useruid", ite.m_useruid }
            };

            // Korean uses dlg_send_letter; English, Japan and Taiwan use dlg_send_letter_eng; any
            // other country code pushes nothing.
            switch (App.conf.country_code)
            {
                case Conf.LOCALE_COUNTRY.Korean: App.mdm.Push("dlg_send_letter", ctx); break;
                case Conf.LOCALE_COUNTRY.English: App.mdm.Push("dlg_send_letter_eng", ctx); break;
                case Conf.LOCALE_COUNTRY.Japan: App.mdm.Push("dlg_send_letter_eng", ctx); break;
                case Conf.LOCALE_COUNTRY.Taiwan: App.mdm.Push("dlg_send_letter_eng", ctx); break;
            }
        }
        else
        {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NO_SELECTED_ITEM), -40f);
        }
    }

    /// <summary>
    /// The snapshot stored here is the one SelectOk reads once the user confirms.
    /// </summary>
    private void OnBtnDelete()
    {
        stat = StatInfo();
        if (stat.item == true)
        {
            App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.WANT_REMOVE_FRIEND), SelectOk);
        }
        else
        {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NO_SELECTED_ITEM), -40f);
        }
    }

    /// <summary>
    /// Reads the cached stat without refreshing it, so it targets the row selected when Delete was
    /// pressed.
    /// </summary>
    private void SelectOk()
    {
         App.lp.ReqRemoveFriend(stat.selected.FGetComp<ItmFriend>().m_useruid);
    }

    /// <summary>
    /// Sends a friend request mail to the selected search row; the uid always comes from
    /// search_scroll_list whatever the tab. When the friend count equals the maximum, it shows
    /// MY_FRIEND_MAX and sends nothing.
    /// </summary>
    private void OnBtnAdd()
    {
        stat = StatInfo();
        if (stat.item == true)
        {
            if (App.my.com_info.friends.Count == App.my.user_info.GetMaxFriendCnt())
            {
                App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.MY_FRIEND_MAX), -40f);
                return;
            }

            string useruid = search_scroll_list.GetLatestSelectedItem().FGetComp<ItmFriend>().m_useruid;
            App.lp.ReqWriteFriendMail(useruid);
        }
        else
        {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NO_SELECTED_ITEM), -40f);
        }
    }

    /// <summary>
    /// Guards only against an empty request list; AcceptFriend later reads the same latest-selected
    /// row, so the selection must not change between the request and that call.
    /// </summary>
    private void OnBtnAccept()
    {
        if (mate_scroll_list.Count == 0)
        {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NO_SELECTED_ITEM), -40f);
        }
        else
        {
            string useruid = mate_scroll_list.GetLatestSelectedItem().FGetComp<ItmMailBox>().useruid;
            App.lp.ReqAcceptFriend(useruid);
        }
    }

    /// <summary>
    /// Same guard as OnBtnAccept; RejectFriend later removes the latest-selected row.
    /// </summary>
    private void OnBtnReject()
    {
        if (mate_scroll_list.Count == 0)
        {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NO_SELECTED_ITEM), -40f);
        }
        else
        {
            string useruid = mate_scroll_list.GetLatestSelectedItem().FGetComp<ItmMailBox>().useruid;
            App.lp.ReqRefuseFriend(useruid);
        }
    }

    //// 교환
    private void OnBtnTrade()
    {
        // Requires a selected row with an ItmFriend component, so request rows are rejected. The
        // scene context keeps the tab for a later return, while the trade dialog gets a separate
        // dictionary with the row's details.
        stat = StatInfo();
        if (stat.item == true && stat.selected.GetComp<ItmFriend>() != null)
        {
            Dictionary<string, object> ctx = new Dictionary<string, object>
            {
                { "mail_list_state", stat.fss },
                { "search_list", true }
            };
            App.sm.SetCTX(ctx);

            var im = stat.selected.FGetComp<ItmFriend>();
            var param = new Dictionary<string, object>
            {
                { "useruid", im.m_useruid },
                { "level", im.m_level },
                { "nickname", im.m_nickname },
                { "party_leader", im.m_party_leader } 
            };

            App.mdm.Push("dlg_trade_select", param);
        }
        else
        {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NO_SELECTED_ITEM), -40f);
        }
    }

    /// <summary>
    /// While the cooldown runs, it shows a message with the five-second value. Only a length of
    /// exactly 1 is rejected: "a" fails, while "" and "ab" are both sent. The cooldown starts only
    /// after a request goes out.
    /// </summary>
    private void OnBtnSearch()
    {
        if (is_search_cool == true)
        {
            App.mdm.Confirm(string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.FRIEND_SEARCH_COOLTIME_MSG), 5f), -40f);
        }
        else if (0 < lbl_id.text.Length && lbl_id.text.Length < 2)
        {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SEARCH_ERROR), -40f);
        }
        else
        {
            App.lp.ReqWho(lbl_id.text);
            is_search_cool = true;
        }
    }

    /// <summary>
    /// Rebuilds the request list from positional rows. The first invitebox_new_cnt rows get true as
    /// the limit flag: with a count of 2, rows 0 and 1 get true and the rest false. The count is
    /// then reset to 0.
    /// </summary>
    public void AddMate(List<object> fm_list)
    {
        int limit = App.my.com_info.invitebox_new_cnt;
        mate_scroll_list.Clear();

        int i = 0;
        foreach (object a in fm_list)
        {
            List<object> l = a as List<object>;
            int c = 0;
            int x1 = l.Get<int>(c++);       //  0 inviteuid,
            int x2 = l.Get<int>(c++);       //  1 fromuid,
            string x3 = l.Get<string>(c++); //  2 fromname,
            int x4 = l.Get<int>(c++);       //  3 fromlevel,
            string x5 = l.Get<string>(c++); //  4 leaderdeckname,
            string x6 = l.Get<string>(c++); //  5 party_issue,
            int x7 = l.Get<int>(c++);       //  6 flag_cheat,
            // Index 7 is skipped; reading continues at 8.
            ++c;
            int x9 = l.Get<int>(c++);       //  8 type,
            uint x10 = l.Get<uint>(c++);    //  9 timestamp,
            int x11 = l.Get<int>(c++);      //  10 id,
            int x12 = l.Get<int>(c++);      //  11 party_rank,
            int x13 = l.Get<int>(c++);
            DebugEmptyLogger.Log(x1 + "," + x7 + "," + x9 + "," + x11);
            ItmMailBox itm = mate_scroll_list.Add().FGetComp<ItmMailBox>();
            itm.UpdateItm(x1, x2.ToString(),
                          x3, x4, x5, x6,
                          x10, x11, (limit-- > 0), x12, x13);

            // Request rows are matched by the sender's uid (index 1), not by the invite id.
            if (pre_sel_uid.Equals(x2.ToString())) { selected_itm_index = i; }
            ++i;
        }

        App.my.com_info.invitebox_new_cnt = 0;
        // The list moves to the front; selected_itm_index is not applied here.
        mate_scroll_list.MoveFront();
        UpdateInfo();
    }

    /// <summary>
    /// Rebuilds the search results and also caches each row in cash_search_list so that AddSearch()
    /// can rebuild them later without a request. The focus event is detached while rows are added
    /// and attached afterwards, so OnSelectReady does not run for each row.
    /// </summary>
    public void AddSearch(List<object> ulst)
    {
        App.my.com_info.cash_search_list.Clear();
        search_scroll_list.Clear();

        search_scroll_list.AddFocusEvt(null, null);
        foreach (object a in ulst)
        {
            List<object> l = a as List<object>;
            int c = 0;
            int x1 = l.Get<int>(c++);       //  0 USEUID, // int
            string x2 = l.Get<string>(c++); //  1 NICKNAME, // string
            int x3 = l.Get<int>(c++);       //  2 LEADERCHARAID, // int
            string x4 = l.Get<string>(c++); //  3 PARTYISSUE, // string
            int x5 = l.Get<int>(c++);       //  4 LEVEL, // int
            int x6 = l.Get<int>(c++);       //  5 LEN_FRIEND, // int
            int x7 = l.Get<int>(c++);       //  6 LEN_TRADE, // int
            uint x8 = l.Get<uint>(c++);     //  7 UNIX_TIMESTAMP, // uint32
            int x9 = l.Get<int>(c++);       //  8 HEART_SEND, // byte -> int
            int x10 = l.Get<int>(c++);      //  9 HEART_RECEIVE, // byte -> int
            int x11 = l.Get<int>(c++);      //  10 WISH_1, // int
            int x12 = l.Get<int>(c++);      //  11 WISH_2, // int
            int x13 = l.Get<int>(c++);      //  12 GIFT_CHECK, // byte -> int
            int x14 = l.Get<int>(c++);
            int x15 = l.Get<int>(c++);
            DebugEmptyLogger.Log(x5);
            ItmFriend itm = search_scroll_list.Add().FGetComp<ItmFriend>();
            // UpdateItm and Friend_Info.Init get the same arguments in the same order, so a row
            // rebuilt from the cache matches the one built here.
            itm.UpdateItm(x1.ToString(), x2, x9, x4,
                          x5, x6, x7, x8,
                          x11, x12, x10, x13, x14, x15);

            CommunityInfo.Friend_Info f = new CommunityInfo.Friend_Info();
            f.Init(x1.ToString(), x2, x9, x4,
                   x5, x6, x7, x8,
                   x11, x12, x10, x13, x14, x15);
            App.my.com_info.cash_search_list.Add(f);
        }

        search_scroll_list.AddFocusEvt(gameObject, "OnSelectReady");
        search_scroll_list.MoveFront();
        // Runs once after the fill to set Add and Delete for the front row.
        OnSelectReady();
    }

    /// <summary>
    /// Rebuilds the search list from cash_search_list without clearing it first, and selects the
    /// row whose uid equals pre_sel_uid. For example, with cached uids ["5","9","12"] and
    /// pre_sel_uid "9", the index is 1; with no match it stays at addItem's 0.
    /// </summary>
    public void AddSearch()
    {
        int i = 0;
        foreach (CommunityInfo.Friend_Info f in App.my.com_info.cash_search_list)
        {
            ItmFriend item = search_scroll_list.Add().FGetComp<ItmFriend>();
            item.UpdateItm(f.useruid, f.nickname, f.partyleader, f.partyrank,
                           f.level, f.len_friend, f.len_trade, f.unix_timestamp,
                           f.heart_send, f.heart_receive, f.wish_1, f.wish_2, f.gift_check, f.max_friend);

            if (f.useruid.Equals(pre_sel_uid)) { selected_itm_index = i; }
            ++i;
        }

        search_scroll_list.MoveTo(selected_itm_index);
        OnSelectReady();
        DebugEmptyLogger.Log(selected_itm_index);
    }

    /// <summary>
    /// Clears and refills both the friend scroll list and com_info.friends, the uid list that
    /// OnSelectReady, UpdateInfo and OnBtnAdd read. Focus events are detached during the fill.
    /// </summary>
    public void AddFriend(List<object> f_list)
    {
        friend_scroll_list.Clear();
        App.my.com_info.friends.Clear();

        friend_scroll_list.AddFocusEvt(null, "null");
        int i = 0;
        foreach (object a in f_list)
        {
            List<object> l = a as List<object>;
            int c = 0;
            int x1 = l.Get<int>(c++);       //  0 USEUID, // int
            string x2 = l.Get<string>(c++); //  1 NICKNAME, // string
            int x3 = l.Get<int>(c++);       //  2 LEADERCHARAID, // int
            string x4 = l.Get<string>(c++); //  3 PARTYISSUE, // string
            int x5 = l.Get<int>(c++);       //  4 LEVEL, // int
            int x6 = l.Get<int>(c++);       //  5 LEN_FRIEND, // int
            int x7 = l.Get<int>(c++);       //  6 LEN_TRADE, // int
            uint x8 = l.Get<uint>(c++);     //  7 UNIX_TIMESTAMP, // uint32
            int x9 = l.Get<int>(c++);       //  8 HEART_SEND, // byte -> int
            int x10 = l.Get<int>(c++);      //  9 HEART_RECEIVE, // byte -> int
            int x11 = l.Get<int>(c++);      //  10 WISH_1, // int
            int x12 = l.Get<int>(c++);      //  11 WISH_2, // int
            int x13 = l.Get<int>(c++);      //  12 GIFT_CHECK, // byte -> int
            int x14 = l.Get<int>(c++);
            int x15 = l.Get<int>(c++);
            DebugEmptyLogger.Log(x9);
            App.my.com_info.friends.Add(x1.ToString());
            ItmFriend itm = friend_scroll_list.Add().FGetComp<ItmFriend>();
            itm.UpdateItm(x1.ToString(), x2, x9, x4,
                          x5, x6, x7, x8,
                          x11, x12, x10, x13, x14, x15);

            if (pre_sel_uid.Equals(x1.ToString())) { selected_itm_index = i; }
            ++i;
        }

        friend_scroll_list.AddFocusEvt(gameObject, "OnSelectReady");

        // UpdateInfo runs before MoveTo so the count labels already reflect the rebuilt friends
        // list.
        UpdateInfo();
        friend_scroll_list.MoveTo(selected_itm_index);
    }

    /// <summary>
    /// Uses the stat cached by OnBtnDelete. The uid is removed from friends before OnSelectReady
    /// replaces stat, and the row is removed only on the friend tab.
    /// </summary>
    public void RemoveFriend()
    {
        var friend_uid = App.my.com_info.friends.Find(f => f == stat.selected.FGetComp<ItmFriend>().m_useruid);
        App.my.com_info.friends.Remove(friend_uid);

        if (stat.fss == FRIEND_SEARCH_STATE.FRIEND_LIST)
        {
            stat.scroll.Remove(stat.selected);
            stat.scroll.MoveFront();
        }
        OnSelectReady();

        UpdateInfo();
        App.mdm.Pop();
        App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.FRIEND_REMOVE), -40f);
    }

    /// <summary>
    /// Same row handling as RemoveFriend, but com_info.friends is left unchanged and the not-friend
    /// message is shown.
    /// </summary>
    public void RemoveNotFriend()
    {
        if (stat.fss == FRIEND_SEARCH_STATE.FRIEND_LIST)
        {
            stat.scroll.Remove(stat.selected);
            stat.scroll.MoveFront();
        }
        OnSelectReady();

        UpdateInfo();
        App.mdm.Pop();
        App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_FRIEND), -40f);
    }

    /// <summary>
    /// With a wallet entry, it updates the wallet and the selected row's heart state; on the search
    /// tab it also sets heart_send on the cached Friend_Info so that a rebuild from the cache keeps
    /// it. The info panel refresh, the dialog pop and the message happen in every case.
    /// </summary>
    public void SendMail(Dictionary<string, object> dic)
    {
        var wallet = dic.Get<Dictionary<string, object>>("wallet");
        ItmFriend ifd = stat.selected.FGetComp<ItmFriend>();
        if (wallet != null)
        {
            App.my.SetWallet(wallet);
            ifd.InvalidateSendHeart();

            if (stat.fss == FRIEND_SEARCH_STATE.USER_SEARCH)
            {
                var friend = App.my.com_info.cash_search_list.Find(data => data.useruid.Equals(ifd.m_useruid));
                if (friend != null) { friend.heart_send = 1; }
            }
        }

        App.my.InvalidateInfoPanel();
        App.mdm.Pop();
        App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SEND_MAIL), -40f);
    }

    /// <summary>
    /// Adds the uid to friends before removing the row, so UpdateInfo shows both the higher friend
    /// count and the lower request count.
    /// </summary>
    public void AcceptFriend()
    {
        string useruid = mate_scroll_list.GetLatestSelectedItem().FGetComp<ItmMailBox>().useruid;
        App.my.com_info.friends.Add(useruid);
        mate_scroll_list.Remove(mate_scroll_list.GetLatestSelectedItem());
        App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.FRIEND_ACCEPT), -40f);
        UpdateInfo();
    }

    /// <summary>
    /// Re-requests the friend list instead of adding the uid locally, so friends is rebuilt by
    /// AddFriend.
    /// </summary>
    public void AlreadyFriend()
    {
        mate_scroll_list.Remove(mate_scroll_list.GetLatestSelectedItem());

        App.lp.ReqFriendList();
        UpdateInfo();
    }

    public void RejectFriend()
    {
        mate_scroll_list.Remove(mate_scroll_list.GetLatestSelectedItem());
        App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.FRIEND_REJECT), -40f);
        UpdateInfo();
    }

    /// <summary>
    /// Builds a snapshot for m_fss; when the tab's list is empty only item (false) is set, so
    /// callers must check item before they touch selected or scroll.
    /// </summary>
    private STAT StatInfo()
    {
        STAT s;
        s = new STAT();
        switch(m_fss)
        {
            case FRIEND_SEARCH_STATE.FRIEND_LIST:
                s.item = !(friend_scroll_list.Count == 0);
                if(s.item)
                {
                    s.fss = FRIEND_SEARCH_STATE.FRIEND_LIST;
                    s.scroll = friend_scroll_list;
                    s.selected = friend_scroll_list.GetLatestSelectedItem();
                }
                break;

            case FRIEND_SEARCH_STATE.MATE_LIST:
                s.item = !(mate_scroll_list.Count == 0);
                if(s.item)
                {
                    s.fss = FRIEND_SEARCH_STATE.MATE_LIST;
                    s.scroll = mate_scroll_list;
                    s.selected = mate_scroll_list.GetLatestSelectedItem();
                }
                break;

            case FRIEND_SEARCH_STATE.USER_SEARCH:
                s.item = !(search_scroll_list.Count == 0);
                if(s.item)
                {
                    s.fss = FRIEND_SEARCH_STATE.USER_SEARCH;
                    s.scroll = search_scroll_list;
                    s.selected = search_scroll_list.GetLatestSelectedItem();
                }

                break;
        }

        return s;
    }

    private void WriteFriendMailAniEnd(GameObject go)
    {
        // Destroys the object passed in.
        Destroy(go);
    }

    /// <summary>
    /// Runs the typed id through CheckSlang and writes the result back into the input; OnBtnSearch
    /// reads the id label's text.
    /// </summary>
    private void OnSubmit()
    {
        UILabel lbl = this.FGetComp<UILabel>("pnl_mid/pnl_friend_search_list/grp_id/ipt_id/lbl_id");
        UIInput ipt = this.FGetComp<UIInput>("pnl_mid/pnl_friend_search_list/grp_id/ipt_id");
        string origin = lbl.text;
        string changed = App.sp.CheckSlang(origin);
        
        ipt.text = changed;
    }

    /// <summary>
    /// Sets the button layout for each tab; any other value, such as NONE, leaves the buttons
    /// unchanged.
    /// </summary>
    private void InvalidateButton(FRIEND_SEARCH_STATE fss)
    {
        switch (fss)
        {
            case FRIEND_SEARCH_STATE.FRIEND_LIST:
                btn_letter.gameObject.SetActiveR(true);
                btn_add_friend.gameObject.SetActiveR(false);
                btn_delete_friend.gameObject.SetActiveR(true);
                btn_ok.gameObject.SetActiveR(false);
                btn_reject.gameObject.SetActiveR(false);
                btn_deny_all.gameObject.SetActiveR(false);

                btn_send_gift.SetActiveR(true);
                break;

            case FRIEND_SEARCH_STATE.MATE_LIST:
                btn_letter.gameObject.SetActiveR(false);
                btn_add_friend.gameObject.SetActiveR(false);
                btn_delete_friend.gameObject.SetActiveR(false);
                btn_ok.gameObject.SetActiveR(true);
                btn_reject.gameObject.SetActiveR(true);
                btn_deny_all.gameObject.SetActiveR(true);

                btn_send_gift.SetActiveR(false);
                break;

            case FRIEND_SEARCH_STATE.USER_SEARCH:
                btn_letter.gameObject.SetActiveR(true);
                btn_add_friend.gameObject.SetActiveR(true);
                btn_delete_friend.gameObject.SetActiveR(false);
                btn_ok.gameObject.SetActiveR(false);
                btn_reject.gameObject.SetActiveR(false);
                btn_deny_all.gameObject.SetActiveR(false);

                btn_send_gift.SetActiveR(true);
                break;

            default:
                break;
        }
    }
    
    /// <summary>
    /// With no requests, it pops the dialog and shows the empty-list message; otherwise it asks for
    /// confirmation before OnBtnRejectAll.
    /// </summary>
    private void SelecteDlgRejectAll()
    {
        if(mate_scroll_list.Count == 0)
        {
            App.mdm.Pop();
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.FRIEND_MSG_LIST_IS_NULL), -40f);
        }
        else
        {
            App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.FRIEND_REJECT_ALL_QUESTION), OnBtnRejectAll);
        }
    }

    /// <summary>
    /// Collects the uid of every request row and refuses them all in one request after closing the
    /// dialog.
    /// </summary>
    private void OnBtnRejectAll()
    {
        List<string> invite_uids = new List<string>();
        List<NScrollItem> itms = mate_scroll_list.GetAllItems();
            
        foreach (NScrollItem itm in itms)
        {
            invite_uids.Add(itm.FGetComp<ItmMailBox>().useruid);
        }
        App.mdm.Pop();
        App.lp.ReqRefuseFriendAll(invite_uids);
    }
}
