/*
 * Runs the recontract screen, which has two tabs: a power recontract paid with a recontract ticket
 * or cash, and an option recontract paid with option points or cash. Awake wires the labels,
 * buttons and the two card previews once. StartTab then either opens a default tab when no context
 * is given, or restores the tab and the chosen card from a context through InitInfo.
 * OnBtnSelectCard opens the own-card list with a context holding the same "card" and
 * "recontract_state" keys that InitInfo reads. OnRecontract checks the selection and the remaining
 * counts and shows a confirmation, whose callback SelectOK picks the payment source and sends the
 * request.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 再契約のGUI表示です
/// </summary>
public class GuiRecontract : MonoBehaviour
{
    private GameObject grp_recontract_ticket;
    private GameObject grp_option_point_asset;
    private GameObject grp_item;
    private GameObject grp_option_recontract;
    private GameObject grp_power_recontract;

    private EUIImageButton[] tab_btns;

    private EUIImageButton btn_option_recontract;
    private EUIImageButton btn_power_recontract;

    private EUIImageButton btn_opt_recontract_point;
    private EUIImageButton btn_opt_recontract_gold;

    /// <summary>
    /// Current tab; it decides which preview SetCard fills, which cards GetExceptUid excludes and
    /// which payment branch SelectOK takes.
    /// </summary>
    private Def.RECONTRACTSTAT m_stat;
    /// <summary>
    /// Chosen payment for option recontract; it starts as POINT in InitComponent and is switched
    /// only by OnBtnPoint and OnBtnGold.
    /// </summary>
    private Def.OPT_RECONTRACT_TYPE opt_type;
    /// <summary>
    /// Selected card, null when none is chosen; DeleteCardInfo clears it on every tab switch and
    /// OnRecontract refuses to go on while it is null.
    /// </summary>
    public Card m_card;
    GoCard dlg_card_option;
    GoCard dlg_card_power;

    private EUIImageButton btn_select_card;

    private UILabel lbl_ticket_now;
    private UILabel lbl_use_option_point;
    private UILabel lbl_option_point_now;
    private UILabel lbl_option_point_total;
    private UILabel lbl_option_gold_cnt;
    private UILabel lbl_option_point_cnt;

    private UISprite spr_selected_mark_1;
    private UISprite spr_selected_mark_2;

    /// <summary>
    /// Maps each RECONTRACTSTAT to its group object so that SetTab can show the group of one tab.
    /// </summary>
    private UITabControl2 tab_control = new UITabControl2();

    /// <summary>
    /// Cash cost of an option recontract, read once here and reused by SelectOK, so the label and
    /// the amount charged come from the same value.
    /// </summary>
    private int need_gold;
    /// <summary>
    /// Remaining option recontracts paid with points and with cash; a zero blocks the matching
    /// payment in OnRecontract.
    /// </summary>
    private int opt_point_cnt;
    private int opt_gold_cnt;

    List<int> opt_recontract_cnts = new List<int>();

    /// <summary>
    /// GUIの基本処理（Start関数より先に実行されます）
    /// </summary>
    void Awake()
    {
        InitComponent();
    }

    /// <summary>
    /// GUIに使用する部品の登録や初期化を行います。
    /// </summary>
    void InitComponent()
    {
        // The power tab shows its cash cost here, while the ticket count is shown separately
        // below.
        this.FGetComp<UILabel>("grp_power_recontract/grp_item/lbl_need_amount_now").SetText(App.ci.GetCashCost(Def.CASH_COST_TYPE.RECONTRACT));
        need_gold = App.ci.GetCashCost(Def.CASH_COST_TYPE.OPTION_RECONTRACT);
        this.FGetComp<UILabel>("grp_option_recontract/grp_option_gold_asset/lbl_need_amount_now").SetText(need_gold);

        // Both previews stay hidden until SetCard shows the one for the current tab.
        dlg_card_option = this.FGetComp<GoCard>("grp_option_recontract/dlg_card_front");
        dlg_card_option.SetActiveR(false);

        dlg_card_power = this.FGetComp<GoCard>("grp_power_recontract/dlg_card_front");
        dlg_card_power.SetActiveR(false);

        // On each tab, tapping the preview opens the card detail, and both the outline and the
        // select button open the card list.
        this.FGetComp<UIButtonMessage>("grp_option_recontract/dlg_card_front").AddEvent(gameObject, "OnCardDetail");
        this.FGetComp<UIButtonMessage>("grp_option_recontract/card_select_outline").AddEvent(gameObject, "OnBtnSelectCard");
        btn_select_card = Extensions.AddEvent(btn_select_card, this, "grp_option_recontract/btn_select_card", "OnBtnSelectCard");

        this.FGetComp<UIButtonMessage>("grp_power_recontract/dlg_card_front").AddEvent(gameObject, "OnCardDetail");
        this.FGetComp<UIButtonMessage>("grp_power_recontract/card_select_outline").AddEvent(gameObject, "OnBtnSelectCard");
        Extensions.AddEvent(btn_select_card, this, "grp_power_recontract/btn_select_card", "OnBtnSelectCard");

        lbl_ticket_now = this.FGetComp<UILabel>("grp_power_recontract/grp_recontract_ticket/lbl_ticket_now");
        lbl_ticket_now.SetText(App.my.item_info.Get_item_count(Def.ITEM_ID._RECONTRACT_TICKET));
        this.FGetComp<UIButtonMessage>("grp_power_recontract/grp_recontract_ticket/spr_icon_mini_recontract_ticket_bg").AddEvent(gameObject, "OnBtnHelp");

        // Index 0 is the point count and index 1 the cash count, so the list must hold at least
        // two entries or the indexing below throws.
        opt_recontract_cnts = App.my.GetOptRecontractCnt();
        lbl_option_point_cnt = this.FGetComp<UILabel>("grp_option_recontract/grp_option_point_asset/lbl_use_option_cnt");
        lbl_option_gold_cnt = this.FGetComp<UILabel>("grp_option_recontract/grp_option_gold_asset/lbl_use_option_cnt");

        opt_point_cnt = opt_recontract_cnts[0];
        opt_gold_cnt = opt_recontract_cnts[1];

        lbl_option_point_cnt.SetText(opt_point_cnt);
        lbl_option_gold_cnt.SetText(opt_gold_cnt);


        // Mark 1 belongs to the point button and mark 2 to the cash button; only mark 1 starts
        // visible, matching the POINT default set below.
        spr_selected_mark_1 = this.FGetComp<UISprite>("grp_option_recontract/spr_selected_mark_1");
        spr_selected_mark_2 = this.FGetComp<UISprite>("grp_option_recontract/spr_selected_mark_2");
        spr_selected_mark_2.SetActiveR(false);

        grp_option_recontract = this.GetGobj("grp_option_recontract");
        grp_power_recontract = this.GetGobj("grp_power_recontract");
        btn_power_recontract = Extensions.AddEvent(btn_option_recontract, this, "grp_tab_btn/btn_power_recontract", "OnBtnTabPower");
        btn_option_recontract = Extensions.AddEvent(btn_option_recontract, this, "grp_tab_btn/btn_option_recontract", "OnBtnTabOption");

        btn_opt_recontract_point = Extensions.AddEvent(btn_opt_recontract_point, this, "grp_option_recontract/btn_option_recontract_point", "OnBtnPoint");
        btn_opt_recontract_gold = Extensions.AddEvent(btn_opt_recontract_gold, this, "grp_option_recontract/btn_option_recontract_gold", "OnBtnGold");

        lbl_use_option_point = this.FGetComp<UILabel>("grp_option_recontract/grp_option_point_asset/lbl_use_option_point");
        lbl_option_point_now = this.FGetComp<UILabel>("grp_option_recontract/grp_option_point_asset/lbl_option_point_now");
        lbl_option_point_total = this.FGetComp<UILabel>("grp_option_recontract/grp_option_point_asset/lbl_option_point_total");

        // Reads the cost row with key 1; SelectOK reads the same row again, so the shown cost and
        // the checked cost agree.
        var op_cost = App.db.Get<int>(DATA_DB.DT.OPTION_POINT_COST, DATA_DB.OPTION_POINT_COST.cost, 1);
        lbl_use_option_point.SetText(op_cost);
        lbl_option_point_now.SetText(App.my.wallet_info.Get_op());
        lbl_option_point_total.SetText("/" + 30000);

        // BtnShowHide treats the button at index (int)stat as the button of that tab, so this
        // order must follow the enum values.
        tab_btns = new EUIImageButton[] { btn_power_recontract, btn_option_recontract };

        tab_control.JoinTab(Def.RECONTRACTSTAT.POWER, grp_power_recontract);
        tab_control.JoinTab(Def.RECONTRACTSTAT.OPTION, grp_option_recontract);

        opt_type = Def.OPT_RECONTRACT_TYPE.POINT;

        // In Japan and Taiwan the power tab button and its select group are hidden, and StartTab
        // and InitInfo also force the OPTION tab there.
        if (App.conf.country_code == Conf.LOCALE_COUNTRY.Japan || App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan)
        {
            btn_power_recontract.SetActiveR(false);

            this.GetGobj("grp_tab_btn/grp_power_recontract_select").SetActiveR(false);
        }
    }

    /// <summary>
    /// オプション再契約ボタンを押した際の処理
    /// </summary>
    void OnBtnPoint()
    {
        // Selecting a payment only moves the mark and sets opt_type; nothing is sent until
        // OnRecontract.
        spr_selected_mark_1.SetActiveR(true);
        spr_selected_mark_2.SetActiveR(false);
        opt_type = Def.OPT_RECONTRACT_TYPE.POINT;
    }


    /// <summary>
    /// オプション再契約ボタンを押した際の処理
    /// </summary>
    void OnBtnGold()
    {
        spr_selected_mark_1.SetActiveR(false);
        spr_selected_mark_2.SetActiveR(true);
        opt_type = Def.OPT_RECONTRACT_TYPE.GOLD;
    }

    /// <summary>
    /// Returns the group path with a trailing slash so callers can append a child name; any other
    /// value leaves it null.
    /// </summary>
    string GetCurTab(Def.RECONTRACTSTAT stat)
    {
        string tab = null;

        switch (stat)
        {
            case Def.RECONTRACTSTAT.POWER:
                tab = "grp_power_recontract/";
                break;
            case Def.RECONTRACTSTAT.OPTION:
                tab = "grp_option_recontract/";
                break;
        }

        return tab;
    }

    /// <summary>
    /// 強化再契約ボタンを押した際の処理
    /// </summary>
    void OnBtnTabPower()
    {
        // The card is cleared first so that a card chosen on one tab does not carry over into the
        // other, and the "select base card" prompt is shown again.
        DeleteCardInfo();
        this.GetGobj(GetCurTab(Def.RECONTRACTSTAT.POWER) + "@lbl_base_card_select").SetActiveR(true);
        StartSubTab(Def.RECONTRACTSTAT.POWER);
    }

    /// <summary>
    /// オプション再契約ボタンを押した際の処理
    /// </summary>
    void OnBtnTabOption()
    {
        DeleteCardInfo();
        this.GetGobj(GetCurTab(Def.RECONTRACTSTAT.OPTION) + "@lbl_base_card_select").SetActiveR(true);
        StartSubTab(Def.RECONTRACTSTAT.OPTION);
    }

    /// <summary>
    /// いらないボタンを非表示
    /// </summary>
    /// <param name="stat"></param>
    void BtnShowHide(Def.RECONTRACTSTAT stat)
    {
        // Hides the button whose index equals the tab's value and shows the others; for example,
        // with two buttons and val 1, index 0 stays visible and index 1 is hidden.
        int val = (int)stat;

        for (int i = 0; i < tab_btns.Length; i++)
        {
            var v = (i == val) ? false : true;

            App.hom.SetVisible(tab_btns[i].gameObject, v);
        }
    }

    /// <summary>
    /// 再契約の機能のタブを開始する
    /// </summary>
    /// <param name="stat"></param>
    void StartSubTab(Def.RECONTRACTSTAT stat)
    {
        // m_stat is set before the tab switch so that later handlers see the new tab.
        m_stat = stat;

        tab_control.SetTab(stat);
        BtnShowHide(stat);
    }

    /// <summary>
    /// タブ開始処理
    /// </summary>
    /// <param name="ctx"></param>
    public void StartTab(Dictionary<string, object> ctx)
    {
        // A null context means a fresh entry: a context holding the current m_card is stored, the
        // prompt is shown and the default tab is opened, OPTION in Japan and Taiwan and POWER
        // elsewhere.
        if (ctx == null)
        {
            App.sm.SetCTX(new Dictionary<string, object> {
                { "devil_work_state", Def.DEVIL_WORK_STATE.RECONTRACT },
                { "card", m_card },
            });

            this.GetGobj("grp_power_recontract/@lbl_base_card_select").SetActiveR(true);

            if (App.conf.country_code == Conf.LOCALE_COUNTRY.Japan || App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan)
            {
                StartSubTab(Def.RECONTRACTSTAT.OPTION);
            }
            else
            {
                StartSubTab(Def.RECONTRACTSTAT.POWER);
            }
        }
        else
        {
            // A non-null context restores the tab and the card through InitInfo.
            InitInfo(ctx);
        }
    }

    public void DeleteCardInfo()
    {
        m_card = null;
        dlg_card_power.SetActiveR(false);
        dlg_card_option.SetActiveR(false);
    }

    /// <summary>
    /// 受け取った情報から表示を初期化する
    /// </summary>
    void InitInfo(Dictionary<string, object> ctx)
    {
        if (App.conf.country_code == Conf.LOCALE_COUNTRY.Japan || App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan)
        {
            m_stat = Def.RECONTRACTSTAT.OPTION;
        }
        else
        {
            // Without a "recontract_state" key the tab falls back to POWER.
            m_stat = ctx.ContainsKey("recontract_state") ? (Def.RECONTRACTSTAT)ctx["recontract_state"] : Def.RECONTRACTSTAT.POWER;
        }

        StartSubTab(m_stat);

        // ctx must contain a "card" key, because the Dictionary indexer throws otherwise; a null
        // value leaves the prompt shown and no card set.
        if (ctx["card"] == null)
        {
            return;
        }

        // SetCard picks its preview from m_stat, so StartSubTab above has to run first.
        SetCard((Card)ctx["card"]);

        this.GetGobj(GetCurTab(m_stat) + "@lbl_base_card_select").SetActiveR(false);
    }

    /// <summary>
    /// カード詳細
    /// </summary>
    void OnCardDetail()
    {
        // The detail dialog gets the selected card together with the user's level under
        // "absorb_level".
        App.mdm.Push("dlg_card_detail", new Dictionary<string, object> {
            { "card", m_card },
            { "absorb_level", App.my.user_info.Get_lvl() }
        });

        App.sound.Play(Def.SOUND.se_click);
    }

    /// <summary>
    /// 除外するユニット一覧取得
    /// </summary>
    /// <returns>除外UID一覧</returns>
    List<int> GetExceptUid(Def.RECONTRACTSTAT stat)
    {
        // Starts from the exclusion list for DARKEXPLORE; only the OPTION tab adds more cards to
        // it.
        Def.EXCEPTUID_STATE state = Def.EXCEPTUID_STATE.DARKEXPLORE;

        List<int> except_uids = App.fn.GetExceptUid(state);

        switch (stat)
        {
            case Def.RECONTRACTSTAT.OPTION:
                // On the option tab, cards whose rarity is unique or _0, or whose classfiy is 2,
                // 4, 5 or 6, are excluded as well; the Any check keeps each uid only once.
                var uids = App.my.cardlist.FindAll(c => c.rarity == Def.RARITY.unique || c.rarity == Def.RARITY._0 || c.classfiy == 2 || c.classfiy == 4 || c.classfiy == 5 || c.classfiy == 6).Select(c => c.carduid).ToList();

                foreach (int i in uids)
                {
                    if (!except_uids.Any(i2 => i2 == i))
                    {
                        except_uids.Add(i);
                    }
                }
                break;
        }

        return except_uids;
    }

    /// <summary>
    /// カードを選択
    /// </summary>
    void OnBtnSelectCard()
    {
        List<int> except_uids = GetExceptUid(m_stat);

        // When the count of excluded uids equals the count of cards without trade, no card is left
        // to pick, so a message replaces the list; for example, 10 cards with 10 excluded gives 10
        // == 10.
        if (except_uids.Count == App.my.GetCardCountWithoutTrade())
        {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SELECT_CARD_LIST_EMPTY));
            return;
        }

        // The same context is stored with SetCTX and passed to the card list, carrying the tab and
        // the current card that InitInfo reads later.
        Dictionary<string, object> ctx = new Dictionary<string, object> {
            { "layout", ScPnlOwnCardList.LAYOUT.SINGLE },
            { "except_uids", except_uids },
            { "devil_work_state", Def.DEVIL_WORK_STATE.RECONTRACT },
            { "recontract_state", m_stat },
            { "card", m_card },
        };

        App.sm.SetCTX(ctx);
        App.sm.PushCom<ScPnlOwnCardList>("pnl_own_card_list", ctx);
    }
    /// <summary>
    /// ヘルプボタン押下時
    /// </summary>
    void OnBtnHelp()
    {
        // Opened from the ticket icon on the power tab.
        App.mdm.Help(Def.HELP_DLG.nana
            , App.db.GetLocale(LOCALE_DB.UI_LOCALE.GACHA_TICKET_HELP_TITLE)
            , App.db.GetLocale(LOCALE_DB.UI_LOCALE.GACHA_TICKET_HELP_DLG));

        App.sound.Play(Def.SOUND.se_click);
    }

    /// <summary>
    /// カードを追加します
    /// </summary>
    /// <param name="card"></param>
    public void SetCard(Card card)
    {
        // Only the preview of the current tab is filled; the other preview keeps its state.
        if (m_stat == Def.RECONTRACTSTAT.POWER)
        {
            dlg_card_power.SetActiveR(true);
            m_card = card;
            dlg_card_power.SetCard(card, Def.SPRITE_SUBSET._card, false);
        }
        else
        {
            dlg_card_option.SetActiveR(true);
            m_card = card;
            dlg_card_option.SetCard(card, Def.SPRITE_SUBSET._card, false);
        }

        App.sound.Play(Def.SOUND.se_click);
    }

    public void OnRecontract()
    {
        // The checks run in order: card chosen, then the remaining count for the chosen option
        // payment, and only then the confirmation. The power tab has no count check here.
        if (m_card == null)
        {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CARD_NOT_SELECT));
            return;
        }

        if (m_stat == Def.RECONTRACTSTAT.OPTION)
        {
            if (opt_type == Def.OPT_RECONTRACT_TYPE.POINT && opt_point_cnt == 0)
            {
                App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.EXCEED_OPTION_CNT));
                return;
            }

            if (opt_type == Def.OPT_RECONTRACT_TYPE.GOLD && opt_gold_cnt == 0)
            {
                App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.EXCEED_GOLD_CNT));
                return;
            }
        }

        var msg = (m_stat == Def.RECONTRACTSTAT.POWER) ? App.db.GetLocale(LOCALE_DB.UI_LOCALE.RECONTRACT_MSG) : App.db.GetLocale(LOCALE_DB.UI_LOCALE.OPTION_RECONTRACT_MSG);
        var sub_msg = (m_stat == Def.RECONTRACTSTAT.POWER) ? App.db.GetLocale(LOCALE_DB.UI_LOCALE.POWER_RECONTRACT_SUB_MSG) : App.db.GetLocale(LOCALE_DB.UI_LOCALE.OP_MSG_COMMON_UNIQUE);
        // SelectOK runs only after the user confirms in this dialog.
        App.mdm.SelectRefundDlg(msg, sub_msg, SelectOK);
    }

    void SelectOK()
    {
        // Closes the confirmation dialog before the request is sent or a new dialog is opened.
        App.mdm.Pop();
        if (m_stat == Def.RECONTRACTSTAT.POWER)
        {
            // A ticket is used first, one at a time, and cash only when no ticket is left; for
            // example, with 0 tickets and enough cash the "cash" request is sent, and with too
            // little cash a charge prompt is offered.
            if (App.my.item_info.Get_item_count(Def.ITEM_ID._RECONTRACT_TICKET) >= 1)
            {
                App.lp.ReqRecontract(m_card.carduid, "rti", 1);
            }
            else if (App.my.wallet_info.Get_cash() >= App.ci.GetCashCost(Def.CASH_COST_TYPE.RECONTRACT))
            {
                App.lp.ReqRecontract(m_card.carduid, "cash", App.ci.GetCashCost(Def.CASH_COST_TYPE.RECONTRACT));
            }
            else
            {
                App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CASH_CAHRGE_SELECT), CashCharge);
            }
        }
        else if (m_stat == Def.RECONTRACTSTAT.OPTION)
        {
            int need_val = 0;

            switch (opt_type)
            {
                case Def.OPT_RECONTRACT_TYPE.POINT:
                    // The point cost is read fresh from row 1 and checked against the current
                    // option points; if they are too few, a message is shown and no request is
                    // sent.
                    need_val = App.db.Get<int>(DATA_DB.DT.OPTION_POINT_COST, DATA_DB.OPTION_POINT_COST.cost, 1);
                    if (App.my.wallet_info.Get_op() >= need_val)
                    {
                        App.lp.ReqOptionRecontract(m_card.carduid, (int)opt_type, "orp", need_val);
                    }
                    else
                    {
                        App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_OP));
                    }
                    break;

                case Def.OPT_RECONTRACT_TYPE.GOLD:
                    // Cash payment uses need_gold from InitComponent; if the cash is too little,
                    // the charge prompt is offered instead.
                    need_val = need_gold;
                    if (App.my.wallet_info.Get_cash() >= need_val)
                    {
                        App.lp.ReqOptionRecontract(m_card.carduid, (int)opt_type, "cash", need_val);
                    }
                    else
                    {
                        App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CASH_CAHRGE_SELECT), CashCharge);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Callback of the charge prompt, which hands off to the shared charge flow.
    /// </summary>
    void CashCharge()
    {
        App.fn.CashCharge();
    }
}
