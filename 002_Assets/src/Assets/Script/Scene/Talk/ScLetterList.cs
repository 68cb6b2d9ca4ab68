/*
 * Runs a four-tab letter screen (mail, mate, pvp and card box) whose rows all live in one shared
 * NScrollList. Awake binds buttons, labels and tab groups by hierarchy path. Start reads the
 * context from App.sm.PeekCTX to restore the last tab and selected row, then addItem clears the
 * grid and asks App.lp for that box's rows. The public Add*List methods rebuild the grid from row
 * data, and the other public methods remove or mark single rows; each of these paths ends in
 * Range, which refreshes the counts and the scroll position. m_lls is the shared state that picks
 * each handler's branch, and it is copied into the scene context so that coming back reopens the
 * same tab.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScLetterList : MonoBehaviour {

    UITabControl tab_control;


    /// <summary>
    /// Currently shown box. addItem writes it, and the selection, delete and delete-all handlers
    /// read it to choose their branch.
    /// </summary>
    Def.LETTER_LIST_STATE m_lls;

    // tab
    private EUIImageButton btn_mail_box;
    private EUIImageButton btn_mate_box;
    private EUIImageButton btn_pvp_box;
    private EUIImageButton btn_card_box;
    private GameObject grp_mail_box_select;
    private GameObject grp_mate_box_select;
    private GameObject grp_pvp_box_select;
    private GameObject grp_card_box_select;

    // tab content
    private GameObject grp_mail;
    private GameObject grp_mate;
    private GameObject grp_pvp;
    private GameObject grp_card;


    // Bottom
    private EUIImageButton btn_back;
    private EUIImageButton btn_decision_mail;
    private EUIImageButton btn_decision_trade;
    private EUIImageButton btn_ok;
    private EUIImageButton btn_reject;
    private EUIImageButton btn_delete_all_1;
    private EUIImageButton btn_delete_all_2;
    private EUIImageButton btn_deny_all;
    private EUIImageButton btn_card_reply;
    private EUIImageButton btn_card_delete;

    // header
    private UILabel lbl_mail_now;
    private UILabel lbl_mail_max;
    private UILabel lbl_mate_now;
    private UILabel lbl_mate_max;
    private UILabel lbl_pvp_now;
    private UILabel lbl_pvp_max;
    private UILabel lbl_card_now;
    private UILabel lbl_card_max;

    /// <summary>
    /// The single list reused by every tab and by the trade list. Init swaps its prefab whenever
    /// the box changes, so rows must be read with the component type of the active box.
    /// </summary>
    NScrollList grid;
    public ItmMailBox gimb;
    private ItmTradeBox gitb;

    /// <summary>
    /// Row index restored from the context's "itm_idx". -1 means none, and in that case Range
    /// scrolls to the front instead.
    /// </summary>
    int select_idx = -1;

    /// <summary>
    /// Per-tab "new" badges. Each is hidden at setup when its matching count in App.my.com_info is
    /// zero or less, and hidden again once that box's list has been loaded.
    /// </summary>
    GameObject grp_icon_new1;
    GameObject grp_icon_new2;
    GameObject grp_icon_new3;
    GameObject grp_icon_new4;

    /// <summary>
    /// Binding happens here so that tab_control and grid already exist when Start calls addItem.
    /// </summary>
    void Awake()
    {
        InitComponent();
        InitScrollList();
    }

    void Start()
    {
        var ctx = App.sm.PeekCTX();

        // "mail_list_state" must be present in the context. addItem, SelectList and OnBtnCardReply
        // write it back as the enum, so returning to this scene reopens the last tab.
        m_lls = (Def.LETTER_LIST_STATE)(int)ctx["mail_list_state"];
        if(ctx.ContainsKey("itm_idx"))
            select_idx = (int)ctx["itm_idx"];

        // A "card" key opens the send-card dialog over the list at once, passing it the same
        // context.
        if(ctx.ContainsKey("card"))
            App.mdm.Push("dlg_send_letter_card", ctx);

        addItem(m_lls);
    }
    
    void InitComponent()
    {
        // Paths are relative to this object's hierarchy. Each bottom group holds the buttons used
        // by one tab.
        string root_addr = "pnl_bottom";
        btn_back.AddEvent(this, root_addr + "/btn_back", "OnBtnBack");
        
        root_addr = "pnl_bottom/grp_button_get_1";
        btn_decision_mail = btn_decision_mail.AddEvent(this, root_addr + "/btn_decision", "OnBtnDecisionMail");
        btn_delete_all_1 = btn_delete_all_1.AddEvent(this, root_addr + "/btn_all_delete", "SelecteDlgDeleteAll");

        root_addr = "pnl_bottom/grp_button_get_2";
        btn_decision_trade = btn_decision_trade.AddEvent(this, root_addr + "/btn_decision", "OnBtnDecisionTrade");
        btn_delete_all_2 = btn_delete_all_2.AddEvent(this, root_addr + "/btn_all_delete", "SelecteDlgDeleteAll");
        // The trade decision button starts hidden; only OnBtnTradeBox shows it.
        btn_decision_trade.SetActiveR(false);

        root_addr = "pnl_bottom/grp_button_get_all";
        btn_ok = btn_ok.AddEvent(this, root_addr + "/btn_ok", "OnBtnOk");
        btn_reject = btn_reject.AddEvent(this, root_addr + "/btn_reject", "OnBtnReject");
        btn_deny_all = btn_deny_all.AddEvent(this, root_addr + "/btn_all_deny", "SelecteDlgRejectAll");

        root_addr = "pnl_bottom/grp_button_get_3";
        btn_card_reply = btn_ok.AddEvent(this, root_addr + "/btn_reply", "OnBtnCardReply");
        btn_card_delete = btn_ok.AddEvent(this, root_addr + "/btn_delete", "OnBtnCardDelete");

        // tab
        root_addr = "pnl_mid";
        btn_mail_box = btn_mail_box.AddEvent(this, root_addr + "/btn_mail_box", "OnBtnMailBox");
        btn_mate_box = btn_mate_box.AddEvent(this, root_addr + "/btn_mate_box", "OnBtnMateBox");
        btn_pvp_box = btn_pvp_box.AddEvent(this, root_addr + "/btn_pvp_box", "OnBtnPvpBox");
        btn_card_box = btn_pvp_box.AddEvent(this, root_addr + "/btn_card_box", "OnBtnCardBox");
        this.AddEvent(null, root_addr + "/btn_trade_box", "OnBtnTradeBox");

        // tab select
        grp_mail_box_select = Extensions.GetGobj(this, root_addr + "/grp_mail_box_select");
        grp_mate_box_select = Extensions.GetGobj(this, root_addr + "/grp_mate_box_select");
        grp_pvp_box_select = Extensions.GetGobj(this, root_addr + "/grp_pvp_box_select");
        grp_card_box_select = Extensions.GetGobj(this, root_addr + "/grp_card_box_select");

        grp_mail     = Extensions.GetGobj(this, root_addr + "/grp_mail");
        grp_mate     = Extensions.GetGobj(this, root_addr + "/grp_mate");
        grp_pvp      = Extensions.GetGobj(this, root_addr + "/grp_pvp") ;
        grp_card      = Extensions.GetGobj(this, root_addr + "/grp_card") ;

        root_addr = "pnl_mid/grp_mail";
        lbl_mail_now = Extensions.FGetComp<UILabel>(this, root_addr + "/lbl_now");
        lbl_mail_max    = Extensions.FGetComp<UILabel>(this, root_addr + "/lbl_max");
        
        root_addr = "pnl_mid/grp_mate";
        lbl_mate_now = Extensions.FGetComp<UILabel>(this, root_addr + "/lbl_now");
        lbl_mate_max    = Extensions.FGetComp<UILabel>(this, root_addr + "/lbl_max");

        root_addr = "pnl_mid/grp_pvp";
        lbl_pvp_now = Extensions.FGetComp<UILabel>(this, root_addr + "/lbl_now");
        lbl_pvp_max    = Extensions.FGetComp<UILabel>(this, root_addr + "/lbl_max");

        root_addr = "pnl_mid/grp_card";
        lbl_card_now = Extensions.FGetComp<UILabel>(this, root_addr + "/lbl_now");
        lbl_card_max    = Extensions.FGetComp<UILabel>(this, root_addr + "/lbl_max");

        // Each tab index owns its button and the objects added under it. addItem calls SetState
        // with the enum cast to int, so indices 0 to 3 here must match the int values of MAIL_BOX,
        // MATE_BOX, PVP_BOX and CARD_BOX.
        tab_control = Extensions.FGetComp<UITabControl>(this);
        
        tab_control.AddTabButton(0, btn_mail_box);
        tab_control.AddTabButton(1, btn_mate_box);
        tab_control.AddTabButton(2, btn_pvp_box);
        tab_control.AddTabButton(3, btn_card_box);

        tab_control.AddTabObject(0, grp_mail_box_select);
        tab_control.AddTabObject(1, grp_mate_box_select);
        tab_control.AddTabObject(2, grp_pvp_box_select);
        tab_control.AddTabObject(3, grp_card_box_select);

        tab_control.AddTabObject(0, btn_decision_mail.gameObject);
        tab_control.AddTabObject(0, grp_mail);
        tab_control.AddTabObject(0, btn_delete_all_1.gameObject);
        tab_control.AddTabObject(0, btn_card_delete.gameObject);

        tab_control.AddTabObject(1, btn_ok.gameObject);
        tab_control.AddTabObject(1, btn_reject.gameObject);
        tab_control.AddTabObject(1, grp_mate);
        tab_control.AddTabObject(1, btn_deny_all.gameObject);

        tab_control.AddTabObject(2, grp_pvp);
        tab_control.AddTabObject(2, btn_delete_all_2.gameObject);

        tab_control.AddTabObject(3, btn_decision_trade.gameObject);
        tab_control.AddTabObject(3, grp_card);
        tab_control.AddTabObject(3, btn_card_reply.gameObject);
        tab_control.AddTabObject(3, btn_card_delete.gameObject);


        // Every AddTabButton and AddTabObject call comes before CompleteAdding.
        tab_control.CompleteAdding();

        grp_icon_new1 = Extensions.GetGobj(this, "pnl_mid/grp_icon_new_1");
        grp_icon_new2 = Extensions.GetGobj(this, "pnl_mid/grp_icon_new_2");
        grp_icon_new3 = Extensions.GetGobj(this, "pnl_mid/grp_icon_new_3");
        grp_icon_new4 = Extensions.GetGobj(this, "pnl_mid/grp_icon_new_4");
        if(App.my.com_info.inbox_new_cnt <= 0) App.hom.Hide(grp_icon_new1);
        if(App.my.com_info.invitebox_new_cnt <= 0) App.hom.Hide(grp_icon_new2);
        if(App.my.com_info.pvp_new_cnt <= 0) App.hom.Hide(grp_icon_new3);
        if(App.my.com_info.card_mail_cnt <= 0) App.hom.Hide(grp_icon_new4);
    }

    /// <summary>
    /// Confirming a row calls SelectList on this object by name.
    /// </summary>
    void InitScrollList()
    {
        grid = Extensions.FGetComp<NScrollList>(this, "pnl_mid/grp_grid");
        grid.AddConfirmEvt(this.gameObject, "SelectList");
    }

    /// <summary>
    /// Switches the visible box. The state is stored in the context and the tab first, so both
    /// reflect the new box even before any rows arrive.
    /// </summary>
    void addItem(Def.LETTER_LIST_STATE lls)
    {
        m_lls = lls;
        var ctx = App.sm.PeekCTX();
        ctx["mail_list_state"] = m_lls;
        tab_control.SetState((int)lls);

        // Clearing before Init drops the previous box's rows, whose prefab differs for the card
        // box.
        grid.Clear();
        
        switch(lls)
        {
            case Def.LETTER_LIST_STATE.MAIL_BOX:
                grid.Init(App.prefab.LoadPrefab("ScrollList/itm_mail_list"), 1, false);
                // The box code sent here matches the one OnBtnDeleteAll sends for the same tab (0,
                // 1 and 6). The card box requests with 7, and only the pvp request passes true.
                App.lp.ReqMailList(0);
                break;

            case Def.LETTER_LIST_STATE.MATE_BOX:
                grid.Init(App.prefab.LoadPrefab("ScrollList/itm_mail_list"), 1, false);
                App.lp.ReqMailList(1);
                break;

            case Def.LETTER_LIST_STATE.PVP_BOX:
                grid.Init(App.prefab.LoadPrefab("ScrollList/itm_mail_list"), 1, false);
                App.lp.ReqMailList(6, true);
                break;

            case Def.LETTER_LIST_STATE.CARD_BOX:
                grid.Init(App.prefab.LoadPrefab("ScrollList/itm_card_box_list"), 1, false);
                App.lp.ReqMailList(7);
                break;
        }

        // Range runs at once on the cleared grid, so the counts read 0 until a list method refills
        // the grid and calls Range again.
        Range();
    }

    /// <summary>
    /// Handles a confirmed row. In the mail and mate boxes, a row whose useruid is "0" has no user
    /// to open, which matches the MAIL_TARGET_ERROR check in OnBtnDecisionMail. For other rows, the
    /// context is saved with the current tab before user info is requested.
    /// </summary>
    void SelectList()
    {
        var ctx = App.sm.PeekCTX();
        ctx["mail_list_state"] = m_lls;

        if(m_lls == Def.LETTER_LIST_STATE.MAIL_BOX && grid.Count != 0)
        {
            string useruid = Extensions.FGetComp<ItmMailBox>(grid.GetLatestSelectedItem()).useruid;
            if(!useruid.Equals("0"))
            {
               
                App.sm.SetCTX(ctx);
                App.lp.ReqUserInfo(useruid, 2);
            }
        }
        else if(m_lls == Def.LETTER_LIST_STATE.MATE_BOX && grid.Count != 0)
        {
            string useruid = Extensions.FGetComp<ItmMailBox>(grid.GetLatestSelectedItem()).useruid;
            if(!useruid.Equals("0"))
            {
                App.sm.SetCTX(ctx);
                App.lp.ReqUserInfo(useruid, 2);
            }
        }
        else if(m_lls == Def.LETTER_LIST_STATE.PVP_BOX && grid.Count != 0)
        {
            string useruid = Extensions.FGetComp<ItmMailBox>(grid.GetLatestSelectedItem()).useruid;
            if(!useruid.Equals("0"))
            {
            }
        }
        else if(m_lls == Def.LETTER_LIST_STATE.CARD_BOX && grid.Count != 0)
        {
            // In the card box the row is a card-mail item. Status 0 ignores the tap, and any other
            // status asks for confirmation naming the card. The dialog is popped before
            // ReqReceiveCardMail is sent with the captured mailuid.
            ItmCardMailBox ccc = Extensions.FGetComp<ItmCardMailBox>(grid.GetLatestSelectedItem());

            if(ccc.status == 0)
                return;

            int uid = ccc.mailuid;
            int item_id = ccc.card_id;

            App.mdm.SelectDlg(
                string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CARD_MAIL_GET_MSG), App.fn.GetCardName(item_id)),
                () => { App.mdm.Pop(); App.lp.ReqReceiveCardMail(uid); });
        }
    }

    /// <summary>
    /// If this row was already answered (is_send, which RSendGiftCard sets), only a notice is
    /// shown. Otherwise the sender, the current tab and the row index go into a new context, so
    /// Start can restore the same row through "itm_idx" on return. The same dictionary also opens
    /// the send-card dialog.
    /// </summary>
    void OnBtnCardReply()
    {
        var ccm = Extensions.FGetComp<ItmCardMailBox>(grid.GetLatestSelectedItem());

        if(ccm.is_send)
        {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ALREADY_CARD_SEND));
        }
        else
        {
            string useruid = ccm.useruid;
            string nick_name = ccm.nickname;

            Dictionary<string, object> dic = new Dictionary<string, object>{
                { "mail_list_state", m_lls },
                { "useruid", useruid },
                { "nickname", nick_name },
                { "itm_idx", grid.GetItmIdx(ccm) }
            };

            App.sm.SetCTX(dic);
            App.mdm.Push("dlg_send_letter_card", dic);
        }
    }

    /// <summary>
    /// Deletes the selected row by sending its mailuid as a one-element list. In the card box, a
    /// row with status 2 needs confirmation naming the card, while any other status deletes at
    /// once. Tabs other than mail and card send nothing.
    /// </summary>
    void OnBtnCardDelete()
    {
        if(m_lls == Def.LETTER_LIST_STATE.MAIL_BOX && grid.Count != 0)
        {
            var item = grid.GetLatestSelectedItem<ItmMailBox>();

            List<int> mail_uids = new List<int>();
            mail_uids.Add(item.mailuid);

            App.lp.ReqDeleteGift(mail_uids);
        }


        if(m_lls == Def.LETTER_LIST_STATE.CARD_BOX && grid.Count != 0)
        {
            var item = grid.GetLatestSelectedItem<ItmCardMailBox>();

            List<int> mail_uid = new List<int>();
            mail_uid.Add(item.mailuid);
            
            if(item.status == 2)
            {
                App.mdm.SelectDlg(
                    string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CARD_MAIL_DELETE_MSG), App.fn.GetCardName(item.card_id)),
                    () => { App.mdm.Pop(); App.lp.ReqDeleteGift(mail_uid); });
            }
            else
            {
                App.lp.ReqDeleteGift(mail_uid);
            }
        }

    }

    /// <summary>
    /// Removes the selected row from the mail or card grid, then refreshes the counts and shows the
    /// delete notice. In other tabs only the refresh and the notice happen.
    /// </summary>
    public void RDelete(List<int> mail_uids)
    {
        if(m_lls == Def.LETTER_LIST_STATE.MAIL_BOX && grid.Count != 0)
        {
            var item = grid.GetLatestSelectedItem<ItmMailBox>();
            grid.Remove(item.gameObject);
        }
        
        if(m_lls == Def.LETTER_LIST_STATE.CARD_BOX && grid.Count != 0)
        {
            var item = grid.GetLatestSelectedItem<ItmCardMailBox>();
            grid.Remove(item.gameObject);
        }
        Range();
        App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.MAIL_DELETE_MSG));
    }

    /// <summary>
    /// Marks the selected card-mail row as received and shows the gift notice. The grid must be
    /// holding card-mail rows when this runs.
    /// </summary>
    public void ReceiveCard()
    {
        var ccm = Extensions.FGetComp<ItmCardMailBox>(grid.GetLatestSelectedItem());

        ccm.ReceiveCard();

        App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GET_GIFT));
    }

    public void Range()
    {
        // A restored row index takes priority over scrolling to the front.
        if(select_idx != -1)
            grid.MoveTo(select_idx);
        else
            grid.MoveFront();

        // All four "now" labels receive the count of whatever list the grid currently holds.
        lbl_mail_now.SetText(grid.Count);
        lbl_mate_now.SetText(grid.Count);
        lbl_pvp_now.SetText(grid.Count);
        lbl_card_now.SetText(grid.Count);

        // The capacity texts are fixed strings, 30 for the mate box and 50 for the others; no data
        // sets them.
        lbl_mail_max.SetText("/50");
        lbl_mate_max.SetText("/30");
        lbl_pvp_max.SetText("/50");
        lbl_card_max.SetText("/50");
    }

    // Tab Button Event
    void OnBtnMailBox() 
    {
        addItem(Def.LETTER_LIST_STATE.MAIL_BOX);
    }   

    void OnBtnMateBox()
    {
        addItem(Def.LETTER_LIST_STATE.MATE_BOX);
    }

    void OnBtnPvpBox()
    {
        addItem(Def.LETTER_LIST_STATE.PVP_BOX);
    }

    private void OnBtnCardBox()
    {
        addItem(Def.LETTER_LIST_STATE.CARD_BOX);
    }

    /// <summary>
    /// Loads the trade list into the same grid with the trade prefab, without changing m_lls or the
    /// tab state. The trade decision button is shown here, and AddTradeList fills the rows.
    /// </summary>
    void OnBtnTradeBox()
    {
        grid.Clear();
        grid.Init(App.prefab.LoadPrefab("ScrollList/itm_trade_box"), 1, false);
        btn_decision_trade.SetActiveR(true);
        App.lp.ReqTradeList();
    }

    // Bottom Button Event

    void OnBtnDecisionMail()
    {
        // A selected row whose useruid is "0" has no target and is rejected before any dialog data
        // is built. App.conf.country_code picks the dialog: Korean pushes "dlg_send_letter",
        // English, Japan and Taiwan push "dlg_send_letter_eng", and any other code pushes nothing.
        if(grid.Count != 0 && Extensions.FGetComp<ItmMailBox>(grid.GetLatestSelectedItem()).useruid.Equals("0"))
        {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.MAIL_TARGET_ERROR));
            return;
        }
        if(grid.Count != 0)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            GameObject itm_obj =  grid.GetLatestSelectedItem();
            ItmMailBox itm = Extensions.FGetComp<ItmMailBox>(itm_obj);
            
            dic.Add("useruid", itm.useruid);
            dic.Add("nickname", itm.nickname);
            switch(App.conf.country_code)
            {
                case Conf.LOCALE_COUNTRY.Korean:
                    App.mdm.Push("dlg_send_letter", dic);
                    break;
                    
                case Conf.LOCALE_COUNTRY.English:
                    App.mdm.Push("dlg_send_letter_eng", dic);
                    break;
                    
                case Conf.LOCALE_COUNTRY.Japan:
                    App.mdm.Push("dlg_send_letter_eng", dic);
                    break;

                case Conf.LOCALE_COUNTRY.Taiwan:
                    App.mdm.Push("dlg_send_letter_eng", dic);
                    break;

            }
        }
        else
        {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NO_SELECTED_ITEM));
        }
    }

    void OnBtnDecisionTrade()
    {
        // Copies every field the trade panel reads from the selected trade row. "reply" is always
        // true here, and the panel is pushed through App.sm rather than as a dialog.
        if(grid.Count != 0)
        {
            ItmTradeBox itm = Extensions.FGetComp<ItmTradeBox>(grid.GetLatestSelectedItem());
            Dictionary<string, object> dic;

            dic = new Dictionary<string, object>{
                    { "trade_id", itm.GetTradeID() },
                    { "useruid", itm.GetUserUId().ToString() },
                    { "level", itm.GetUserLevel() },
                    { "nickname", itm.GetUserNickname() },
                    { "party_leader", itm.GetUserPartyLeader() },
                    { "my_item_type", itm.GetMyTradeItemType() },
                    { "my_item_qty", itm.GetMyTradeItemQty() },
                    { "card", itm.GetMyTradeCard() },
                    { "my_msg", itm.GetMyMessage() },
                    { "user_item_type", itm.GetUserTradeItemType() },
                    { "user_item_qty", itm.GetUserTradeItemQty() },
                    { "user_card", itm.GetUserTradeCard() },
                    { "user_msg", itm.GetUserMessage() },
                    { "card_trade", itm.m_card_trade },
                    { "token_me", itm.GetTokenMe() },
                    { "status", itm.GetStatus() },
                    { "is_my_trade", itm.IsMyTrade() },
                    { "reply", true }
                };
            App.sm.Push("pnl_trade_user", dic);
        }
        else
        {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NO_SELECTED_ITEM));
        }
    }
    
    /// <summary>
    /// Sends only the selected row's useruid. The row is removed later, when AcceptFriend or
    /// RejectFriend is called.
    /// </summary>
    void OnBtnOk()
    {
        if(grid.Count == 0)
        {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NO_SELECTED_ITEM));
            return;
        }
        string sel_useruid = Extensions.FGetComp<ItmMailBox>(grid.GetLatestSelectedItem()).useruid;
        App.lp.ReqAcceptFriend(sel_useruid);
    }
    
    void OnBtnReject()
    {
        if(grid.Count == 0)
        {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NO_SELECTED_ITEM));
            return;
        }
        string sel_useruid = Extensions.FGetComp<ItmMailBox>(grid.GetLatestSelectedItem()).useruid;
        App.lp.ReqRefuseFriend(sel_useruid);
    }


    /// <summary>
    /// Leaving goes through a main-explore request with 0 rather than popping a scene here.
    /// </summary>
    void OnBtnBack()
    {
        App.lp.ReqMainExplore(0);
    }

    /// <summary>
    /// Marks every card-mail row from this sender as answered, so OnBtnCardReply then shows
    /// ALREADY_CARD_SEND for any of them. On an empty grid it does nothing.
    /// </summary>
    public void RSendGiftCard(string useruid)
    {
        if(grid.Count != 0)
        {
            List<ItmCardMailBox> lst = grid.GetItems<ItmCardMailBox>();
            List<ItmCardMailBox> fnd = lst.FindAll(i => i.useruid == useruid);
            fnd.ForEach(i => {i.is_send = true; });
        }
    }

    /// <summary>
    /// Rebuilds the card box from rows. Each row is a List&lt;object&gt; read by position.
    /// </summary>
    public void AddCardMailList(List<object> c_list)
    {
        int inbox_new_cnt = App.my.com_info.card_mail_cnt;
        int idx = 0;

        grid.Clear();
        // The focus event is detached while rows are added and reattached to OnSelectReady only
        // once the list is complete.
        grid.AddFocusEvt(null, null);

        foreach(var data in c_list)
        {
            var list = data as List<object>;
            int field_idx = 0;

            // Fields by index: 0 mailuid, 1 type, 2 useruid, 3 level, 4 nickname, 5 reword, 6 item
            // id, 7 quantity, 8 rtime. Index 9 is skipped by the bare increment, then 10 is status
            // and 11 is card_id.
            int mailuid = list.Get<int>(field_idx++);
            int type = list.Get<int>(field_idx++);
            string useruid = list.Get<string>(field_idx++);
            int user_level = list.Get<int>(field_idx++);
            string nickname = list.Get<string>(field_idx++);
            string reword = list.Get<string>(field_idx++);
            // 보낸 아이템 ID
            int item_id = list.Get<int>(field_idx++);
            // 보낸 수량
            int item_qty = list.Get<int>(field_idx++);
            uint rtime = list.Get<uint>(field_idx++);
            field_idx++;

            int status = list.Get<int>(field_idx++);
            int card_id = list.Get<int>(field_idx++);


            DebugEmptyLogger.Log(mailuid + "," + item_id + "," + item_qty + "," + reword);

            ItmCardMailBox itm = grid.Add().GetComponent<ItmCardMailBox>();
            // The check uses the count before it is decremented. With card_mail_cnt 2, rows 0 and
            // 1 are flagged new (2 > 0 and 1 > 0), and every later row is not.
            itm.UpdateItm(mailuid, useruid, nickname, user_level, reword, rtime, card_id, (inbox_new_cnt-- > 0), status, item_id, item_qty);
            idx++;
        }

        grid.AddFocusEvt(this.gameObject, "OnSelectReady");
        // Once the rows are shown, the count and the badge are reset so they are treated as seen.
        App.my.com_info.card_mail_cnt = 0;
        App.hom.Hide(grp_icon_new4);
        grid.MoveFront();
        
        Range();
    }
    
    /// <summary>
    /// Shared by the mail and pvp boxes, with is_pvp_list choosing which count and badge are
    /// cleared. The layout matches the card list up to index 10, then party_leader is at 11 and
    /// currently at 12.
    /// </summary>
    public void AddMailList(List<object> ulst, bool is_pvp_list)
    {
        int inbox_new_cnt = App.my.com_info.inbox_new_cnt;

        grid.AddFocusEvt(null, null);
        grid.Clear();

        foreach(var data in ulst)
        {
            var list = data as List<object>;
            int field_idx = 0;

            int mailuid = list.Get<int>(field_idx++);
            int type = list.Get<int>(field_idx++);
            string useruid = list.Get<string>(field_idx++);
            int user_level = list.Get<int>(field_idx++);
            string nickname = list.Get<string>(field_idx++);
            string reword = list.Get<string>(field_idx++);
            // 보낸 아이템 ID
            int item_id = list.Get<int>(field_idx++);
            // 보낸 수량
            int item_qty = list.Get<int>(field_idx++);
            uint rtime = list.Get<uint>(field_idx++);
            field_idx++;

            int status = list.Get<int>(field_idx++);
            int party_leader = list.Get<int>(field_idx++);
            int currently = list.Get<int>(field_idx++);


            DebugEmptyLogger.Log(mailuid + "," + type + "," + item_id + "," + item_qty + "," + rtime + "," + currently + "," + status + "," + party_leader);

            ItmMailBox itm = grid.Add().GetComponent<ItmMailBox>();
            // The first inbox_new_cnt rows are flagged new, by the same pre-decrement check as the
            // card list. type is passed as a string.
            itm.UpdateItm(mailuid, useruid, nickname, user_level, reword, type.ToString(), rtime, party_leader, (inbox_new_cnt-- > 0), status, currently);

        }
        grid.AddFocusEvt(this.gameObject, "OnSelectReady");
        
        if(is_pvp_list)
        {
            App.my.com_info.pvp_new_cnt = 0;
            App.hom.Hide(grp_icon_new3);
        }
        else
        {
            App.my.com_info.inbox_new_cnt = 0;
            App.hom.Hide(grp_icon_new1);
        }

        grid.MoveFront();
        Range();
    }

    /// <summary>
    /// Same parsing as AddMailList, but the new flags come from invitebox_new_cnt and the mate
    /// badge is cleared.
    /// </summary>
    public void AddMateList(List<object> fm_list)
    {
        int invitebox_new_cnt = App.my.com_info.invitebox_new_cnt;
        
        grid.Clear();
        grid.AddFocusEvt(null, null);

        foreach(var data in fm_list)
        {
            var list = data as List<object>;
            int field_idx = 0;

            int mailuid = list.Get<int>(field_idx++);
            int type = list.Get<int>(field_idx++);

            string useruid = list.Get<string>(field_idx++);
            int user_level = list.Get<int>(field_idx++);
            string nickname = list.Get<string>(field_idx++);
            string reword = list.Get<string>(field_idx++);
            // 보낸 아이템 ID
            int item_id = list.Get<int>(field_idx++);
            // 보낸 수량
            int item_qty = list.Get<int>(field_idx++);
            uint rtime = list.Get<uint>(field_idx++);
            field_idx++;

            int status = list.Get<int>(field_idx++);
            int party_leader = list.Get<int>(field_idx++);
            int currently = list.Get<int>(field_idx++);

            DebugEmptyLogger.Log(mailuid + "," + type + "," + item_id + "," + item_qty + "," + rtime + "," + currently + "," + status + "," + party_leader);

            ItmMailBox itm = grid.Add().GetComponent<ItmMailBox>();
            itm.UpdateItm(mailuid, useruid, nickname, user_level, reword, type.ToString(), rtime, party_leader, (invitebox_new_cnt-- > 0), status, currently);
        }
        grid.AddFocusEvt(this.gameObject, "OnSelectReady");
        App.my.com_info.invitebox_new_cnt = 0;
        App.hom.Hide(grp_icon_new2);
        grid.MoveFront();
        Range();
    }

    /// <summary>
    /// Each trade row hands its whole field list to ItmTradeBox.UpdateItm, so parsing lives in the
    /// item. Here the focus event is left unchanged and no badge is reset.
    /// </summary>
    public void AddTradeList(List<object> trade_list)
    {
        int count = 0;

        grid.Clear();

        for(int i = 0; i < trade_list.Count; ++i)
        {
            var obj = trade_list.Get<List<object>>(i);
            var itm = Extensions.FGetComp<ItmTradeBox>(grid.Add());

            itm.UpdateItm(obj);

            if(itm.m_token_me == true)
                count++;
        }

        grid.MoveFront();

        Range();
    }

    /// <summary>
    /// Adds the selected row's user to the local friend list, then removes the row, shows the
    /// accept notice and refreshes the counts.
    /// </summary>
    public void AcceptFriend()
    {
        string accept_useruid = Extensions.FGetComp<ItmMailBox>(grid.GetLatestSelectedItem()).useruid;
        App.my.com_info.friends.Add(accept_useruid);
        grid.Remove(grid.GetLatestSelectedItem());
        App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.FRIEND_ACCEPT));
        Range();
    }

    /// <summary>
    /// Removes the row without any notice.
    /// </summary>
    public void AlreadyFriend()
    {
        grid.Remove(grid.GetLatestSelectedItem());
        Range();
    }

    public void RejectFriend()
    {
        grid.Remove(grid.GetLatestSelectedItem());
        App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.FRIEND_REJECT));
        Range();
    }

    /// <summary>
    /// If a "wallet" entry is present, it replaces the spent currency and refreshes the selected
    /// row's send-heart state. The info panel refresh, dialog pop and notice happen either way.
    /// </summary>
    public void SendMail(Dictionary<string, object> dic) 
    {
        // 소비한 재화 적용하기
        Dictionary<string, object> wallet = dic.Get<Dictionary<string, object>>("wallet");
        if(wallet != null)
        {
            App.my.SetWallet(wallet);
            Extensions.FGetComp<ItmMailBox>(grid.GetLatestSelectedItem()).InvalidateSendHeart();
        }
        App.my.InvalidateInfoPanel();
        App.mdm.Pop();
        App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SEND_MAIL));
    }

    /// <summary>
    /// With an empty grid, the top dialog is popped and an empty-list notice is shown. Otherwise a
    /// yes/no dialog calls OnBtnDeleteAll.
    /// </summary>
    void SelecteDlgDeleteAll()
    {
        if(grid.Count == 0)
        {
            App.mdm.Pop();
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.MSG_LIST_IS_NULL));
        }
        else
        {
            App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.MSG_DELETE_ALL_QUESTION), OnBtnDeleteAll);
        }
    }

    /// <summary>
    /// Pops the confirmation dialog, then sends the current tab's box code. The card box has no
    /// case, so no request is sent from it.
    /// </summary>
    void OnBtnDeleteAll()
    {
        App.mdm.Pop();

        switch(m_lls)
        {
            case Def.LETTER_LIST_STATE.MAIL_BOX:
                App.lp.ReqAlldeletemail(0);
                break;
                
            case Def.LETTER_LIST_STATE.MATE_BOX:
                App.lp.ReqAlldeletemail(1);
                break;

            case Def.LETTER_LIST_STATE.PVP_BOX:
                App.lp.ReqAlldeletemail(6);
                break;
        }
    }

    /// <summary>
    /// Same flow as delete-all, but it uses the friend-request texts and OnBtnRejectAll.
    /// </summary>
    void SelecteDlgRejectAll()
    {
        if(grid.Count == 0)
        {
            App.mdm.Pop();
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.FRIEND_MSG_LIST_IS_NULL));
        }
        else
        {
            App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.FRIEND_REJECT_ALL_QUESTION), OnBtnRejectAll);
        }
    }

    /// <summary>
    /// Collects the useruid of every row in the grid, not only the selected one, and refuses them
    /// all in a single request.
    /// </summary>
    void OnBtnRejectAll()
    {
        List<string> refuse_uids = new List<string>();
        List<NScrollItem> items = grid.GetAllItems();

        foreach(var itm in items)
        {
            refuse_uids.Add(itm.FGetComp<ItmMailBox>().useruid);
        }

        App.mdm.Pop();
        App.lp.ReqRefuseFriendAll(refuse_uids);
    }
}
