/*
 * Shows the player's owned cards in a scrolling list and returns the chosen card or cards to the
 * screen that opened it. The layout it is opened with decides almost everything: whether one card
 * or many can be chosen, which detail sub panel and bottom buttons show, and what the decision
 * button does. Start reads the layout and filters from the scene context. It builds card_lst, and
 * SortOwnCardList fills the scroll list from a sorted copy. Picks are either written back into the
 * scene context before popping, or sent as server requests whose response handlers (RMoveStorage,
 * ItemEquip, InvalidateCardLock, InvalidateCardSupport) update local card data.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ScPnlOwnCardList : MonoBehaviour
{
    /// <summary>
    /// Used twice: as the selection limit passed to the scroll list in multi-select layouts, and as
    /// the cap on how many cards AutoSell gathers.
    /// </summary>
    const int MULTI_SELECT_CNT = 30;

    UILabel lbl_card_now;
    UILabel lbl_card_total;
    UILabel lbl_cs_now;
    UILabel lbl_cs_total;
    UILabel lbl_card_sort;

    EUIImageButton btn_card_total;
    EUIImageButton btn_card_sort;
    EUIImageButton btn_back;
    EUIImageButton btn_decision;
    EUIImageButton btn_card_seal;
    EUIImageButton btn_sale_devil_auto;

    GameObject grp_card_select;
    GoCard card_front;

    GoOwnCardListSub1 grp_own_card_list_sub_1;
    GoOwnCardListSub2 grp_own_card_list_sub_2;
    GoOwnCardListSub3 grp_own_card_list_sub_3;
    GoOwnCardListSub4 grp_own_card_list_sub_4;
    GoOwnCardListSub5 grp_own_card_list_sub_5;

    /// <summary>
    /// SINGLE, PARTY, ITEM, DARKEXPLORE, ABSORB and SUPPORT are single-select; the others allow
    /// multi-select. The same six-value test is repeated in Start, UpdateFocusedCard and
    /// SortOwnCardList, so adding a layout means updating all three.
    /// </summary>
    public enum LAYOUT
    {
        SINGLE,
        MERGE,
        SELL,
        PARTY,
        UPPOINT,
        ITEM,
        STORAGE,
        DARKEXPLORE,
        LOCK,
        ABSORB,
        SUPPORT,
    };

    /// <summary>
    /// Defaults to SINGLE and is replaced in Start when the scene context carries a "layout" entry.
    /// </summary>
    public LAYOUT layout = LAYOUT.SINGLE;
    NScrollList scroll_lst;
    /// <summary>
    /// Filtered cards for this visit, kept in unsorted filter order; SortCardList sorts a copy of
    /// it, and AutoSell scans it directly.
    /// </summary>
    List<Card> card_lst;
    /// <summary>
    /// Card shown in the focus panel; the detail button and DecisionItemEuqip act on it rather than
    /// on the selection.
    /// </summary>
    Card focused_card;

    /// <summary>
    /// Card uids to pre-select while the list is filled; null means none were passed in.
    /// </summary>
    List<int> selected_uid;
    /// <summary>
    /// Token compared by CoClippingUnload so that only the most recent unload request runs.
    /// </summary>
    int unload_uid;

    /// <summary>
    /// Binds every handler by name as a string, so renaming OnBtnCardTotal, OnBtnDetailInfo or
    /// similar methods silently breaks the binding. The three optional bottom buttons start hidden,
    /// and Start shows the ones the layout needs.
    /// </summary>
    void Awake()
    {
        btn_card_total.AddEvent(this, "pnl_mid/btn_card_total", "OnBtnCardTotal");
        btn_card_sort.AddEvent(this, "pnl_mid/btn_card_sort", "OnBtnCardSort");
        lbl_card_sort = this.FGetComp<UILabel>("pnl_mid/btn_card_sort/lbl_card_sort");
        lbl_card_now = this.FGetComp<UILabel>("pnl_mid/btn_card_total", "lbl_card_now");
        lbl_card_total = this.FGetComp<UILabel>("pnl_mid/btn_card_total", "lbl_card_total");
        lbl_cs_now = this.FGetComp<UILabel>("pnl_mid/btn_card_storage", "lbl_cs_now");
        lbl_cs_total = this.FGetComp<UILabel>("pnl_mid/btn_card_storage", "lbl_cs_total");

        card_front = this.FGetComp<GoCard>("grp_card_select/grp_card_front");
        // Tapping the large card image in the focus panel opens the detail dialog through
        // OnBtnDetailInfo.
        this.FGetComp<UIButtonMessage>(card_front).AddEvent(this.gameObject, "OnBtnDetailInfo");

        grp_card_select = this.GetGobj("grp_card_select");
        App.hom.Hide(grp_card_select);

        grp_own_card_list_sub_1 = this.FGetComp<GoOwnCardListSub1>("grp_card_sub/grp_own_card_list_sub_1");
        grp_own_card_list_sub_2 = this.FGetComp<GoOwnCardListSub2>("grp_card_sub/grp_own_card_list_sub_2");
        grp_own_card_list_sub_3 = this.FGetComp<GoOwnCardListSub3>("grp_card_sub/grp_own_card_list_sub_3");
        grp_own_card_list_sub_4 = this.FGetComp<GoOwnCardListSub4>("grp_card_sub/grp_own_card_list_sub_4");
        grp_own_card_list_sub_5 = this.FGetComp<GoOwnCardListSub5>("grp_card_sub/grp_own_card_list_sub_5");

        btn_back.AddEvent(this, "pnl_bottom/grp_button/btn_back", "OnBtnBack");
        btn_decision.AddEvent(this, "pnl_bottom/grp_button/btn_decision", "OnBtnDecision");
        btn_card_seal.AddEvent(this, "pnl_bottom/grp_button/btn_card_seal", "OnBtnCardSeal");
        btn_sale_devil_auto.AddEvent(this, "pnl_bottom/grp_button/btn_sale_devil_auto", "OnBtnSaleAuto");

        App.hom.Hide(this.GetGobj("pnl_bottom/grp_button/btn_sale_devil_auto"));
        App.hom.Hide(this.GetGobj("pnl_bottom/grp_button/btn_decision"));
        App.hom.Hide(this.GetGobj("pnl_bottom/grp_button/btn_card_seal"));
    }

    /// <summary>
    /// The tutorial group is always hidden here, whatever the context holds.
    /// </summary>
    void Start()
    {
        this.GetGobj("pnl_mid/grp_tuto").SetActiveR(false);

        // The context is optional: a null context leaves the SINGLE default and no filters. PARTY,
        // ITEM and ABSORB still index it directly later, so those layouts need it.
        var ctx = App.sm.PeekCTX();
        if (ctx != null)
        {
            if (ctx.ContainsKey("layout"))
            {
                layout = (LAYOUT)ctx["layout"];
            }

            if (ctx.ContainsKey("enable_equip_item"))
            {
                enable_equip_item = (bool)ctx["enable_equip_item"];
            }
        }


        // The player's own list is built for ITEM and ABSORB, or whenever the devil work state is
        // not UPGRADE. Otherwise the list and its selection mode come pre-built from App.um.
        if (layout == LAYOUT.ITEM || layout == LAYOUT.ABSORB || App.um.GetDevilWorkState() != Def.DEVIL_WORK_STATE.UPGRADE)
        {
            bool is_single_select = (layout == LAYOUT.SINGLE || layout == LAYOUT.PARTY || layout == LAYOUT.ITEM || layout == LAYOUT.DARKEXPLORE || layout == LAYOUT.ABSORB || layout == LAYOUT.SUPPORT);


            // Copied so that the filters below never change App.my.cardlist itself.
            card_lst = new List<Card>(App.my.cardlist);

            List<int> except_uids = ctx != null && ctx.ContainsKey("except_uids") ? ctx.Get<List<int>>("except_uids") : null;
            selected_uid = ctx != null && ctx.ContainsKey("selected_uids") ? ctx.Get<List<int>>("selected_uids") : null;

            if (except_uids != null)
            {
                card_lst = card_lst.FindAll(delegate (Card c)
                {
                    return !except_uids.Contains(c.carduid);
                });
            }

            // Cards in the trade or dark-explore states are never offered in any layout of this
            // branch.
            card_lst = card_lst.FindAll(c => (c.status != Def.CARD_STATE.IN_TARDE && c.status != Def.CARD_STATE.DARKEXPLORE));

            if (layout == LAYOUT.SUPPORT)
            {
                card_lst = card_lst.FindAll(c => c.classfiy == (int)Def.CLASSFY.DEVIL);
            }

            // Only SINGLE with no devil work in progress also drops cards whose level is exactly
            // 40.
            if (layout == LAYOUT.SINGLE && (App.um.GetDevilWorkState() == Def.DEVIL_WORK_STATE.NONE))
            {
                card_lst = card_lst.FindAll(c => c.status != Def.CARD_STATE.IN_TARDE && c.status != Def.CARD_STATE.DARKEXPLORE && c.level != 40);
            }
            else
            {
                card_lst = card_lst.FindAll(c => c.status != Def.CARD_STATE.IN_TARDE && c.status != Def.CARD_STATE.DARKEXPLORE);
            }

            InitCardList(is_single_select);
            UpdateGui(layout);

            // PARTY assumes the context holds "edit_cards" and "party_idx".
            if (layout == LAYOUT.PARTY)
            {
                // party
                List<Card> edit_cards = ctx.Get<List<Card>>("edit_cards");
                List<Card> edit_cards_filtered = edit_cards.FindAll((c) => { return c != null; }).ToList();
                int party_idx = ctx.Get<int>("party_idx");
                int cul_cost = 0;
                foreach (Card c in edit_cards_filtered)
                {
                    cul_cost += c.cost;
                }

                // The card in the slot being replaced stops counting toward the cost. With slot
                // costs 10, 12 and an empty slot, and party_idx 1, the sum is 22 and the label
                // shows 10.
                int cul_cost_update = (edit_cards[party_idx] != null ? cul_cost - edit_cards[party_idx].cost : cul_cost);

                int total_cost = App.my.user_info.GetMaxPP();
                InvalidateCostLabel(cul_cost_update, total_cost);
            }
        }
        else
        {
            // Here list_layout is passed straight as the single-select flag. The GUI always uses
            // SINGLE panels whatever layout holds.
            var list_layout = App.um.GetListLayout();
            selected_uid = null;
            card_lst = App.um.GetShowedCardList();

            InitCardList(list_layout);
            UpdateGui(LAYOUT.SINGLE);
        }

        // Exactly one of seal or decision is shown; SELL adds the auto-sell button alongside
        // decision.
        if (layout == LAYOUT.LOCK)
        {
            App.hom.Show(this.GetGobj("pnl_bottom/grp_button/btn_card_seal"));
        }
        else
        {
            App.hom.Show(this.GetGobj("pnl_bottom/grp_button/btn_decision"));
        }

        if (layout == LAYOUT.SELL)
        {
            App.hom.Show(this.GetGobj("pnl_bottom/grp_button/btn_sale_devil_auto"));
        }
    }

    /// <summary>
    /// Must run after card_lst is built, because it ends by populating the list through
    /// SortOwnCardList.
    /// </summary>
    void InitCardList(bool is_single_select)
    {
        DebugEmptyLogger.Log("InitCard");
        scroll_lst = this.FGetComp<NScrollList>("pnl_mid/pnl_list");
        scroll_lst.start_p = new Vector2(180.0f, 0.0f);
        GameObject prefab = App.prefab.LoadPrefab("ScrollList/itm_own_card_list");
        // A selection limit of 1 makes the list single-select, which OnBtnDecision later checks
        // through IsSingleSelect.
        scroll_lst.Init(prefab, is_single_select ? 1 : MULTI_SELECT_CNT, true);
        // On first use the saved sort defaults to owned date, so the GetInt below always finds a
        // key.
        if (!PreviewLabs.PlayerPrefs.HasKey("OWN_CARD_LIST_SORT_OPT"))
        {
            PreviewLabs.PlayerPrefs.SetInt("OWN_CARD_LIST_SORT_OPT", (int)(Def.OWN_CARD_LIST_SORT_OPT.OWNED_DATE));

        }
        Def.OWN_CARD_LIST_SORT_OPT opt = (Def.OWN_CARD_LIST_SORT_OPT)PreviewLabs.PlayerPrefs.GetInt("OWN_CARD_LIST_SORT_OPT");
        SortOwnCardList(opt);
    }

    /// <summary>
    /// Takes the layout as a parameter instead of using the field, so the UPGRADE path in Start can
    /// force SINGLE panels.
    /// </summary>
    void UpdateGui(LAYOUT layout)
    {
        My my = App.my;

        lbl_card_now.SetText(my.GetCardCountWithoutTrade());
        lbl_card_total.SetText("/" + my.user_info.GetMaxOwnCardCnt());
        lbl_cs_now.SetText(App.my.storage_cnt);
        lbl_cs_total.SetText("/" + App.my.user_info.Get_MAX_STORAGE());

        // Storage shows the storage count button and hides the card count button; every other
        // layout does the reverse.
        App.hom.SetVisible(this.GetGobj("pnl_mid/btn_card_total"), layout != LAYOUT.STORAGE);
        App.hom.SetVisible(this.GetGobj("pnl_mid/btn_card_storage"), layout == LAYOUT.STORAGE);

        // Each layout turns on exactly one of the five sub panels. MERGE, SELL and UPPOINT share
        // panel 2.
        App.hom.SetVisible(grp_own_card_list_sub_1.gameObject,
                (layout == LAYOUT.SINGLE || layout == LAYOUT.PARTY || layout == LAYOUT.DARKEXPLORE || layout == LAYOUT.LOCK || layout == LAYOUT.SUPPORT)
                );
        App.hom.SetVisible(grp_own_card_list_sub_2.gameObject, layout == LAYOUT.MERGE || layout == LAYOUT.SELL || layout == LAYOUT.UPPOINT);
        App.hom.SetVisible(grp_own_card_list_sub_3.gameObject, layout == LAYOUT.ITEM);
        App.hom.SetVisible(grp_own_card_list_sub_4.gameObject, layout == LAYOUT.STORAGE);
        App.hom.SetVisible(grp_own_card_list_sub_5.gameObject, layout == LAYOUT.ABSORB);
    }

    /// <summary>
    /// Called on every focus change and after lock updates. A null card leaves the panel as it was.
    /// </summary>
    void UpdateFocusedCard(Card card, bool is_selected)
    {
        if (card == null)
        {
            return;
        }

        // The select mark appears only in multi-select layouts, and only when the focused item is
        // currently selected.
        this.FGetComp<UISprite>("grp_card_select/spr_select_mark").enabled = (layout != LAYOUT.SINGLE && layout != LAYOUT.PARTY && layout != LAYOUT.ITEM && layout != LAYOUT.DARKEXPLORE && layout != LAYOUT.ABSORB && layout != LAYOUT.SUPPORT && is_selected);

        card_front.SetCard(card, Def.SPRITE_SUBSET._cardmax_image);
        App.hom.Show(grp_card_select);

        // Uses the same layout-to-panel routing as UpdateGui, so the panel filled here is the one
        // already visible.
        if (layout == LAYOUT.SINGLE || layout == LAYOUT.PARTY || layout == LAYOUT.DARKEXPLORE || layout == LAYOUT.LOCK || layout == LAYOUT.SUPPORT)
        {
            grp_own_card_list_sub_1.SetCard(card);
        }
        else if (layout == LAYOUT.ITEM)
        {
            Dictionary<string, object> _ctx = App.sm.PeekCTX();
            Card base_card = (Card)_ctx["base_card"];
            int itm_idx = (int)_ctx["itm_idx"];

            // itm_idx is one-based, hence the minus one: slot 1 reads equiped_item[0].
            int cost = App.fm.GetCardItemEquipCost(base_card.equiped_item[itm_idx - 1], card);
            grp_own_card_list_sub_3.SetItemInfo(card.own_item);
            grp_own_card_list_sub_3.SetCostInfo(cost);
        }
        else if (layout == LAYOUT.STORAGE)
        {
            grp_own_card_list_sub_4.SetCard(card);
        }
        else if (layout == LAYOUT.ABSORB)
        {
            grp_own_card_list_sub_5.SetCard(card);
        }
        else
        {
            grp_own_card_list_sub_2.SetCard(card, layout);
        }
    }

    // -------------------------------------------------
    // button handler
    // -------------------------------------------------
    void OnBtnCardTotal()
    {
    }

    void OnBtnCardSort()
    {
        // Once the wheel dialog finishes opening, it is scrolled to the saved sort option.
        DlgWheelingList comp = App.mdm.PushComp<DlgWheelingList>("dlg_wheeling_list");
        App.mdm.Peek().AddInEndEvent(delegate {
            comp.Move(PreviewLabs.PlayerPrefs.GetInt("OWN_CARD_LIST_SORT_OPT"));
        });
    }

    /// <summary>
    /// Does nothing until some item has been focused.
    /// </summary>
    void OnBtnDetailInfo()
    {
        if (focused_card == null)
        {
            return;
        }
        Dictionary<string, object> ctx = new Dictionary<string, object>
        {
            { "card", focused_card },
            { "absorb_level", App.my.user_info.Get_lvl() },
        };
        App.mdm.Push("dlg_card_detail", ctx);
    }

    /// <summary>
    /// Single-select layouts confirm the latest selected item. STORAGE asks for confirmation before
    /// moving. The other multi-select layouts return their selection.
    /// </summary>
    void OnBtnDecision()
    {
        if (scroll_lst.IsSingleSelect())
        {
            // 특성 아이템 용
            ItmOwnCardList itm = scroll_lst.GetLatestSelectedItem<ItmOwnCardList>();
            if (itm == null)
            {
                return;
            }

            SingleConfirm(itm);
        }
        else if (layout == LAYOUT.STORAGE)
        {
            // A null result from GetSelectedItems is treated as "nothing selected" throughout this
            // class.
            var ls = scroll_lst.GetSelectedItems<ItmOwnCardList>();
            if (ls == null)
            {
                App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CARD_NOT_SELECT));
                return;
            }

            App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.MOVE_SELECT_CARD), this.MoveStorage);
        }
        else
        {
            MultiConfirm();
        }
    }

    /// <summary>
    /// Set from the scene context in Start.
    /// </summary>
    public bool enable_equip_item = true;

    // 악마 판매 자동
    void OnBtnSaleAuto()
    {
        App.mdm.SelectRefundDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CHECK_AUTO_SELL_CARD),
            App.db.GetLocale(LOCALE_DB.UI_LOCALE.CHECK_SELL_CARD_LIST), AutoSell);
    }

    /// <summary>
    /// Runs as the confirm callback, so it first pops the confirm dialog. It gathers rank B or C
    /// cards in card_lst order, not the on-screen sort order, and stops at MULTI_SELECT_CNT.
    /// </summary>
    void AutoSell()
    {
        App.mdm.Pop();
        List<Card> list = new List<Card>();
        foreach (var card in card_lst)
        {
            if (card.rank == (int)Def.CARD_RANK.B || card.rank == (int)Def.CARD_RANK.C)
            {
                list.Add(card);
            }

            if (list.Count == MULTI_SELECT_CNT)
            {
                break;
            }
        }

        if (list.Count == 0)
        {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NO_AUTO_SELL_CARD));
            return;
        }

        // Returns the picks under the same "cd_list" key that MultiConfirm uses, so the previous
        // screen handles both the same way.
        var ctx = App.sm.PeekCTX();
        ctx["cd_list"] = list;

        App.sm.Pop(ctx);
    }

    // 보관소로 옮기기
    void MoveStorage()
    {
        App.mdm.Pop();
        var ls = scroll_lst.GetSelectedItems<ItmOwnCardList>();
        var _del_list = ls.Select(itm => itm.card.carduid).ToList();

        // A move that would overflow storage is refused. With 5 selected, 96 stored and a limit of
        // 100, 101 > 100 shows ITEM_FULL and sends nothing.
        if (_del_list.Count + App.my.card_storage.Count > App.my.user_info.Get_MAX_STORAGE())
        {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ITEM_FULL));
            return;
        }
        App.lp.ReqMoveStorage(0, _del_list); // 몬스터 이동
    }

    /// <summary>
    /// Response handler for the storage move. It re-reads the current selection, so the selection
    /// must not change while the request is pending. It mirrors the move locally by adding the
    /// cards to card_storage and removing them from cardlist.
    /// </summary>
    public void RMoveStorage()
    {
        var ls = scroll_lst.GetSelectedItems<ItmOwnCardList>();
        var sent_cards = ls.Select(itm => itm.card).ToList();
        App.my.card_storage.AddRange(sent_cards);
        foreach (var sent_card in sent_cards)
        {
            App.my.cardlist.Remove(sent_card);
        }

        App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SAVE_CARD));
        App.sm.Pop();
    }

    /// <summary>
    /// ITEM and ABSORB reopen the base card's detail dialog before leaving, so the player returns
    /// to where they started.
    /// </summary>
    void OnBtnBack()
    {
        if (layout == LAYOUT.ITEM || layout == LAYOUT.ABSORB) // 양쪽 다 강화인 경우 아이템, 카드 만
        {
            App.mdm.Push("dlg_card_detail", new Dictionary<string, object>
            {
                { "card", (Card)App.sm.PeekCTX()["base_card"] },
                { "absorb_level", App.my.user_info.Get_lvl() }
            });
            App.mdm.PeekComp<DlgCardDetail>().ShowBackFromCardList();
        }
        Dictionary<string, object> ctx = App.sm.PeekCTX();
        // When a nested "ctx" entry exists, it is handed back on pop; otherwise null is.
        App.sm.Pop(ctx != null && ctx.ContainsKey("ctx") ? ctx["ctx"] as Dictionary<string, object> : null);
    }

    /// <summary>
    /// Registered by name as the scroll list's focus handler in SortOwnCardList.
    /// </summary>
    void OnFocusEvt(ItmOwnCardList itm)
    {
        focused_card = itm.card;
        UpdateFocusedCard(focused_card, itm.is_selected);
    }

    // -------------------------------------------------
    // clipping unload
    // -------------------------------------------------
    IEnumerator CoClippingUnload(int uid)
    {
        yield return new WaitForSeconds(1.0f);
        if (unload_uid != uid)
        {
            yield break;
        }

        AsyncOperation op = Resources.UnloadUnusedAssets();
        while (!op.isDone && unload_uid == uid) yield return 0;
    }

    // -------------------------------------------------
    // 멀티 선택
    // -------------------------------------------------
    void MultiSelect()
    {
        var ls = this.scroll_lst.GetSelectedItems<ItmOwnCardList>();
        // No selection resets the summary to zero cards.
        if (ls == null)
        {
            var card_ls = new List<Card>();
            if (layout == LAYOUT.STORAGE)
            {
                grp_own_card_list_sub_4.UpdateCost(0);
            }
            else
            {
                grp_own_card_list_sub_2.UpdateCost(card_ls, layout);
            }
            return;
        }

        if (layout == LAYOUT.STORAGE)
        {
            var target_card = ls.Select((comp) => comp.card).ToList();
            grp_own_card_list_sub_4.UpdateCost(target_card.Count);
        }
        else
        {
            var card_ls = ls.Select((comp) => comp.card).ToList();
            grp_own_card_list_sub_2.UpdateCost(card_ls, layout);
        }
    }

    /// <summary>
    /// Registered by name as the scroll list's confirm handler for single-select layouts, and
    /// called directly by OnBtnDecision.
    /// </summary>
    void SingleConfirm(ItmOwnCardList itm)
    {
        Card card = itm.card;
        if (layout == LAYOUT.SUPPORT)
        {
            // SUPPORT only sends the request here; the local flags change later in
            // InvalidateCardSupport.
            App.lp.ReqProfileSupport(card.carduid, Def.SUPPPORT_TYPE.SUPPORT);
        }
        else if (layout == LAYOUT.DARKEXPLORE)
        {
            // The pop has to come first so that PeekComp finds the dark explore screen on top.
            App.sm.Pop();
            App.sm.PeekComp<ScDarkExplore>().SelectCard(card);
        }
        else if (layout == LAYOUT.ITEM)
        {
            var dic = App.sm.PeekCTX();
            Card base_card = (Card)dic["base_card"];
            int itm_idx = (int)dic["itm_idx"];

            int cost = App.fm.GetCardItemEquipCost(base_card.equiped_item[itm_idx - 1], card);

            // Refused when the equip cost is above the player's coin; equality is allowed.
            if (cost > App.my.wallet_info.Get_coin())
            {
                App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_SILVER));
                return;
            }
            else
            {
                string str = string.Empty;
                // "equip" and "enchant" share one prompt and "change" has its own. Any other value
                // leaves the prompt text empty.
                string state = (string)App.sm.PeekCTX()["itm_btn"];
                if (state == "equip" || state == "enchant")
                {
                    str = App.db.GetLocale(LOCALE_DB.UI_LOCALE.ITEM_EQUIP);
                }
                else if (state == "change")
                {
                    str = App.db.GetLocale(LOCALE_DB.UI_LOCALE.ITEM_CHANGE);
                }

                App.mdm.SelectDlg(str, () => DecisionItemEuqip(state));
            }
        }
        else if (layout == LAYOUT.ABSORB)
        {
            Dictionary<string, object> _ctx = App.sm.PeekCTX();
            // Writes into the live context dictionary, so the absorb dialog and the screen
            // underneath share the offered card.
            _ctx["offer_card"] = card;
            App.mdm.Push("dlg_select_absorb_add", _ctx);
        }
        else
        {
            if(App.um.GetDevilWorkState() != Def.DEVIL_WORK_STATE.UPGRADE)
            {
                var ctx = App.sm.PeekCTX();
                if (ctx.ContainsKey("ctx")) // 던전 맵 편성에서 선택
                {
                    ctx = (ctx["ctx"] as Dictionary<string, object>);
                }
                ctx["card"] = card;
                App.sm.Pop(ctx);
                // After returning a card to the trade screen, its accept state is reset.
                if(App.sm.Peek().pnl_name.Equals("pnl_trade_user"))
                {
                    App.sm.PeekComp<DlgTrade>().ResetAccept();
                }
            }
            else
            {
                // In UPGRADE work the card goes to App.um rather than back through the context.
                App.um.SetSelectedSlotCard(card);
                App.sm.Pop();
            }
        }
    }

    /// <summary>
    /// Recomputes the cost the same way SingleConfirm did, but for focused_card. This relies on the
    /// focused card being the one just confirmed.
    /// </summary>
    void DecisionItemEuqip(string state)
    { 
        var dic = App.sm.PeekCTX();
        Card base_card = (Card)dic["base_card"];
        int itm_idx = (int)dic["itm_idx"];

        int cost = App.fm.GetCardItemEquipCost(base_card.equiped_item[itm_idx - 1], focused_card);
        App.lp.ReqItemEquip(base_card.carduid, (int)itm_idx, focused_card.carduid, cost, state);
    }

    /// <summary>
    /// Response handler for the item equip request. It records an achievement, removes the consumed
    /// card, and refreshes the base card, rank, points and wallet from the response. Then it closes
    /// the dialog and this screen and reopens the base card's detail.
    /// </summary>
    public void ItemEquip(Dictionary<string, object> dic)
    {
        Def.ACHIEVE_CLEAR_TYPE achieve_type;
        string current_state = (string)App.sm.PeekCTX()["itm_btn"];
        // "equip" and "change" count as equipping; anything else, such as "enchant", counts as
        // enchanting.
        if (current_state == "equip" || current_state == "change")
        {
            achieve_type = Def.ACHIEVE_CLEAR_TYPE.ITEM_EQUIP;
        }
        else
        {
            achieve_type = Def.ACHIEVE_CLEAR_TYPE.ITEM_ENGHANT;
        }

        App.acm.CheckAchieve(
                achieve_type,
                -1,
                1,
                false
        );

        // The focused card was used up as the item source, so it leaves the owned list.
        App.my.cardlist.Remove(focused_card);

        List<object> basecard = dic.Get<List<object>>("basecard");
        Card new_card = App.fn.GetCard(basecard);

        // The refreshed data is copied into the existing Card object found by uid, so other
        // references to it see the update. This expects the base card to still be in cardlist.
        Card chage_card = App.my.cardlist.Find(c => c.carduid == new_card.carduid);
        chage_card.init(new_card);

        string party_rank = dic.Get<string>("partyrank");
        // The party rank is updated only when the response carries a non-empty value.
        if (party_rank != string.Empty && party_rank != null)
        {
            App.my.user_info.Set_party_rank(party_rank);
        }

        int pp = dic.Get<int>("partypoint");
        App.my.asset_info.Set_pp(pp);

        var wallet = dic.Get<Dictionary<string, object>>("wallet");
        App.my.SetWallet(wallet);
        App.my.InvalidateInfoPanel();

        App.mdm.Pop();
        App.sm.Pop();
        App.mdm.Push("dlg_card_detail", new Dictionary<string, object>
        {
            { "card", chage_card },
            { "absorb_level", App.my.user_info.Get_lvl() },
        });
        App.mdm.PeekComp<DlgCardDetail>().ShowBackFromCardList();
    }

    /// <summary>
    /// Removes the absorbed card locally; like ItemEquip, it relies on focused_card being the card
    /// that was offered.
    /// </summary>
    public void AbsorbEquip()
    {
        App.my.cardlist.Remove(focused_card);
    }

    /// <summary>
    /// Passes the selected cards back to the caller under "cd_list" in the current context and
    /// pops.
    /// </summary>
    void MultiConfirm()
    {
        var ls = scroll_lst.GetSelectedItems<ItmOwnCardList>();
        if (ls == null)
        {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NO_SELECTED_ITEM));
            return;
        }

        var card_ls = ls.Select(itm => itm.card).ToList();

        var ctx = App.sm.PeekCTX();
        ctx["cd_list"] = card_ls;

        App.sm.Pop(ctx);
    }

    void OnBtnCardSeal()
    {
        var ls = scroll_lst.GetSelectedItems<ItmOwnCardList>();

        if (ls == null)
        {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NO_SELECTED_ITEM));
            return;
        }

        CheakCardLock();
    }

    /// <summary>
    /// If any selected card is unlocked, only the unlocked ones are locked, with a warning first
    /// when locked cards are mixed in. Unlocking happens only when every selected card is already
    /// locked. For example, A locked and B unlocked gives a warning, then locks B; A and B both
    /// locked unlocks both.
    /// </summary>
    void CheakCardLock()
    {
        var ls = scroll_lst.GetSelectedItems<ItmOwnCardList>();

        bool lock_seting = false;
        List<int> lock_cards = new List<int>();
        List<int> pshycho = new List<int>();
        foreach (var itm in ls)
        {
            Card card = itm.card;

            if ((card.status_detail & Def.CARD_STATE_DETAIL.LOCK) != 0)
            {
                pshycho.Add(card.carduid);
            }
            else
            {
                lock_seting = true;
                lock_cards.Add(card.carduid);
            }
        }

        if (lock_seting == true)
        {
            if (pshycho.Count > 0)
            {
                App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CARD_LOCK_MULTI_SELECTION_WARNING), delegate () {
                    App.mdm.Pop();
                    App.lp.ReqCardLock((int)Def.ON_OFF.ON, lock_cards);
                });
            }
            else
            {
                App.lp.ReqCardLock((int)Def.ON_OFF.ON, lock_cards);
            }
        }
        else
        {
            App.lp.ReqCardLock((int)Def.ON_OFF.OFF, pshycho);
        }
    }

    /// <summary>
    /// Response handler for the support request. It clears the SUPPORT flag from the first card
    /// that has it, then sets it on the latest selected card. The support id is stored from
    /// card.id, not carduid.
    /// </summary>
    public void InvalidateCardSupport()
    {
        Card origin = App.my.cardlist.Find(c => (c.status_detail & Def.CARD_STATE_DETAIL.SUPPORT) != Def.CARD_STATE_DETAIL.NORMAL);
        ItmOwnCardList itm = scroll_lst.GetLatestSelectedItem().GetComponent<ItmOwnCardList>();
        Card card = itm.card;
        if (origin != null)
        {
            origin.status_detail &= (~Def.CARD_STATE_DETAIL.SUPPORT);
        }
        card.status_detail |= Def.CARD_STATE_DETAIL.SUPPORT;
        App.my.SetSupportCardID(card.id);
    }

    /// <summary>
    /// Response handler for lock changes. It flags the listed uids, then clears every item's
    /// selection and redraws it without cost. Finally it refreshes the focus panel as unselected
    /// and deselects the list.
    /// </summary>
    public void InvalidateCardLock(bool is_lock, List<int> cards)
    {
        var ls = scroll_lst.GetAllItems();
        foreach (ItmOwnCardList itm in ls)
        {
            Card card = itm.card;
            if (cards.Contains(card.carduid))
            {
                if (is_lock)
                {
                    card.status_detail |= Def.CARD_STATE_DETAIL.LOCK;
                }
                else
                {
                    card.status_detail &= (~Def.CARD_STATE_DETAIL.LOCK);
                }
            }

            itm.SetSelected(false);
            itm.UpdateItmOwnCard(card, false);
        }

        ItmOwnCardList latest_itm = scroll_lst.GetLatestSelectedItem<ItmOwnCardList>();
        if (latest_itm != null)
        {
            UpdateFocusedCard(latest_itm.card, false);
        }

        scroll_lst.DeselectAllItmes();
    }

    // -------------------------------------------------
    // pp
    // -------------------------------------------------
    void InvalidateCostLabel(int cul_cost, int total_cost)
    {
        const string ASSET_NAME = "pnl_mid/grp_cost";

        var grp_pp = this.GetGobj(ASSET_NAME);
        grp_pp.SetActiveR(true);

        var lbl_pp_now = grp_pp.FGetComp<UILabel>("lbl_pp_now");
        var lbl_pp_total = grp_pp.FGetComp<UILabel>("lbl_pp_total");

        lbl_pp_now.SetText(cul_cost);
        lbl_pp_total.SetText("/" + total_cost);
    }

    /// <summary>
    /// Saves the option only when it changed, then rebuilds the list from scratch. Items are
    /// re-added, pre-selected from selected_uid, and the select, confirm and focus handlers are
    /// registered by name again. The scroll list is then moved back to the front.
    /// </summary>
    public void SortOwnCardList(Def.OWN_CARD_LIST_SORT_OPT opt, bool from_sort = false)
    {
        if (opt != (Def.OWN_CARD_LIST_SORT_OPT)PreviewLabs.PlayerPrefs.GetInt("OWN_CARD_LIST_SORT_OPT"))
        {
            PreviewLabs.PlayerPrefs.SetInt("OWN_CARD_LIST_SORT_OPT", (int)opt);
            PreviewLabs.PlayerPrefs.Flush();
        }

        DebugEmptyLogger.Log("SortCardList+++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++-");
        var sorted_list = SortCardList(opt);

        DebugEmptyLogger.Log("SortCardList----------------------------------------------------------------");
        lbl_card_sort.SetText(App.fn.GetSortOptLocale(opt));

        // Uses the same six layouts as single-select; these get cost on each item and a confirm
        // handler instead of a select handler.
        bool show_cost = (layout == LAYOUT.SINGLE || layout == LAYOUT.PARTY || layout == LAYOUT.ITEM || layout == LAYOUT.DARKEXPLORE || layout == LAYOUT.ABSORB || layout == LAYOUT.SUPPORT);

        scroll_lst.Clear();

        // When re-sorting, the focus handler is detached first and re-attached after the items are
        // added.
        if (from_sort)
        {
            scroll_lst.AddFocusEvt(null, string.Empty);
        }

        DebugEmptyLogger.Log("Cardloop+++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++");
        foreach (Card card in sorted_list)
        {
            ItmOwnCardList itm = scroll_lst.Add().FGetComp<ItmOwnCardList>();
            itm.UpdateItmOwnCard(card, show_cost);

            if (selected_uid != null)
            {
                // Find returns 0 when nothing matches, so a card whose uid is 0 is never
                // pre-selected.
                if (selected_uid.Find(sc => sc == card.carduid) != 0)
                {
                    // Pre-selected items are clicked in code, and the summary is recomputed each
                    // time.
                    itm.FixedOnClick();
                    MultiSelect();
                }
            }
            else
            {
                MultiSelect();
            }

        }
        DebugEmptyLogger.Log("Cardloop---------------------------------------------------------------------");

        scroll_lst.SetDragAmount(75.0f);

        if (show_cost)
        {
            scroll_lst.AddConfirmEvt(gameObject, "SingleConfirm");
        }
        else
        {
            scroll_lst.AddSelectEvt(gameObject, "MultiSelect");
        }
        scroll_lst.AddFocusEvt(gameObject, "OnFocusEvt");

        scroll_lst.PreOnLoad(0, 10);
        scroll_lst.MoveFront();
    }

    /// <summary>
    /// Sorts a copy so card_lst keeps its filter order. Descending options swap the comparator
    /// arguments, for example CmpRankSort(y, x). An option missing from the switch returns the
    /// unsorted copy.
    /// </summary>
    List<Card> SortCardList(Def.OWN_CARD_LIST_SORT_OPT opt)
    {
        var newlist = new List<Card>(card_lst);

        switch(opt)
        {
            case Def.OWN_CARD_LIST_SORT_OPT.OWNED_DATE:
                newlist.Sort((x, y) =>
                {
                    return App.fm.CmpTimeSort(y, x);
                });
                break;
            case Def.OWN_CARD_LIST_SORT_OPT.RANK_DESCENDING:
                newlist.Sort((x, y) => 
                {
                    return App.fm.CmpRankSort(y, x);
                });
                break;
            case Def.OWN_CARD_LIST_SORT_OPT.RANK_ASCENDING:
                newlist.Sort((x, y) =>
                {
                    return App.fm.CmpRankSort(x, y);
                });
                break;
            case Def.OWN_CARD_LIST_SORT_OPT.LEVEL_DESCENDING:
                newlist.Sort((x, y) =>
                {
                    return App.fm.CmpLevelSort(y, x);
                });
                break;
            case Def.OWN_CARD_LIST_SORT_OPT.LEVEL_ASCENDING:
                newlist.Sort((x, y) =>
                {
                    return App.fm.CmpLevelSort(x, y);
                });
                break;
            case Def.OWN_CARD_LIST_SORT_OPT.COST_DESCENDING:
                newlist.Sort((x, y) =>
                {
                    return App.fm.CmpCostSort(y, x);
                });
                break;
            case Def.OWN_CARD_LIST_SORT_OPT.COST_ASCENDING:
                newlist.Sort((x, y) =>
                {
                    return App.fm.CmpCostSort(x, y);
                });
                break;
            case Def.OWN_CARD_LIST_SORT_OPT.OUTER:
                newlist.Sort((x, y) =>
                {
                    return App.fm.CmpOuterSort(x, y);
                });
                break;
            case Def.OWN_CARD_LIST_SORT_OPT.HEAVEN:
                newlist.Sort((x, y) =>
                {
                    return App.fm.CmpHeavenSort(x, y);
                });
                break;
            case Def.OWN_CARD_LIST_SORT_OPT.DEVILDOM:
                newlist.Sort((x, y) =>
                {
                    return App.fm.CmpDevildomSort(x, y);
                });
                break;
            case Def.OWN_CARD_LIST_SORT_OPT.LOCKED:
                newlist.Sort((x, y) =>
                {
                    return App.fm.CmpLockSort(x, y);
                });
                break;
        }

        return newlist;
    }

    // -------------------------------------------------
    // skill preview
    // -------------------------------------------------
    public void ShowSkillPreview(int skill_id)
    {
        grp_own_card_list_sub_1.ShowSkillPreview(skill_id);
    }
}
