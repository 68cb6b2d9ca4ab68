/*
 * Exchanges a list of the player's cards for upgrade points. The list arrives as cd_list in the
 * scene context and each card becomes one item in a single-selection grid. CardSellInfo sums
 * points and silver cost over the grid's children into labels and result_cost, and must run after
 * every grid change because SellReq checks the coin balance against result_cost. Tapping an item
 * removes it from both cd_list and the grid, the select button opens the owned card list with
 * exclusions, and Decision warns about rank-3-or-higher or absorb-equipped cards before sending
 * the request that Sell answers.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class ScUpgradePointGet : MonoBehaviour {
   
    private EUIImageButton btn_sell_card_select;
    private EUIImageButton btn_back;
    private EUIImageButton btn_decision;

    private UILabel lbl_sel_card_info_now;
    private UILabel lbl_need_amount_info;
    private UILabel lbl_point;
    private UILabel lbl_silver;

    private FENVIVIAGridMultiSelection grid;
    private List<Card> cd_list;
    private List<int> selected_uids;

    private UIButtonMessage outline_drag;
    private GameObject lbl_sell_card_select;

    /// <summary>
    /// Silver cost of the cards now in the grid; CardSellInfo resets and refills it each time it
    /// runs.
    /// </summary>
    private int result_cost = 0;

    void Awake()
    {
        InitComponent();
        InitScrollList();
    }

    void Start()
    {
        // Run before the list is loaded, this shows zero counts; addItem recalculates once items
        // exist.
        CardSellInfo();
        Dictionary<string, object> ctx = App.sm.PeekCTX();
        // A missing context or an empty list leaves the grid empty and only enables the touch area
        // through BackTouch.
        if(ctx != null)
        {
             cd_list = (List<Card>)ctx["cd_list"];

            if (cd_list != null && cd_list.Count != 0)
            {
                addItem();
            }
            else 
            {
                BackTouch();
            }
        }
        else
        {
            BackTouch();
        }
    }
    void InitComponent()
    {
        string p1 = "pnl_mid/grp_sell_card";
        string p2 = "pnl_mid/grp_bot_info_text";
        string p3 = "pnl_bottom/grp_button";

        btn_sell_card_select.AddEvent(this, "pnl_mid/grp_sell_card/btn_sell_card_select", "BtnSellCardSelect");
        lbl_sell_card_select = this.GetGobj("pnl_mid/grp_sell_card/@lbl_sell_card_select");
        outline_drag = this.FGetComp<UIButtonMessage>(p1 + "/outline_drag");

        lbl_sel_card_info_now = this.FGetComp<UILabel>(p2 + "/lbl_sel_card_info_now");
        lbl_need_amount_info = this.FGetComp<UILabel>(p2 + "/lbl_coin");
        lbl_silver = this.FGetComp<UILabel>(p2 + "/lbl_silver");

        btn_back.AddEvent(this, p3 + "/btn_back", "OnBtnBack");
        btn_decision.AddEvent(this, p3 + "/btn_decision", "OnBtnDecision");

        App.hom.Hide(lbl_sell_card_select);

        lbl_point = this.FGetComp<UILabel>("pnl_mid/grp_own_point/lbl_point");
    }
    void InitScrollList()
    {
        // The grid calls back by method name: SelectList on a selection and OnSelectReady before
        // one.
        grid = transform.FindChild("pnl_mid/grp_sell_card/drag_pnl/grid").gameObject.AddComponent<FENVIVIAGridMultiSelection>();

        grid.option = FENVIVIAGridMultiSelection.MULTI_SELECT_OPTION.SINGLE_SELECTION;
        grid.receive_object = gameObject;
        grid.receive_func = "SelectList";
        grid.receive_select_ready_object = gameObject;
        grid.receive_select_ready_func = "OnSelectReady";
        grid.center_slot = 0;
        grid.item_prefab = App.prefab.LoadPrefab("ScrollList/itm_upgrade_point_get");
        grid.limit_check_count = 1;
    }

    void addItem()
    {   
        // Clearing first keeps items from doubling if addItem runs again on the same grid.
        grid.Clear();

        foreach (Card card in cd_list)
        {
            GameObject grid_item = grid.Add();
            ItmUpgradePointGet itm = grid_item.FGetComp<ItmUpgradePointGet>();

            itm.UpdateItmCard(card);
        }

        grid.CompleteAddItem();
        CardSellInfo();
    }


    void BtnSellCardSelect()
    {
        if (cd_list != null)
        {
            // The listed cards are passed on as preselected; if cd_list is null, selected_uids
            // keeps whatever value it had before.
            selected_uids = cd_list.ConvertAll(cd => cd.carduid);
        }

        //카드 선택 리스트에서 제외카드 확인
        Def.EXCEPTUID_STATE except_state
            = Def.EXCEPTUID_STATE.MEMBER
            | Def.EXCEPTUID_STATE.WISHLIST
            | Def.EXCEPTUID_STATE.DARKEXPLORE
            | Def.EXCEPTUID_STATE.LOCK
            | Def.EXCEPTUID_STATE.SUPPORT;

        List<int> except_uids = App.fn.GetExceptUid(except_state);

        // The card from App.um.GetCard is added to the exclusions once, so it cannot be chosen as
        // exchange material.
        Card up_base_card = App.um.GetCard();
        if (up_base_card != null)
        {
            if (!except_uids.Any(c => c == up_base_card.carduid))
            {
                except_uids.Add(up_base_card.carduid);
            }
        }
        // Cards whose classfiy is 6, 2 or 4 are excluded as well, each uid added only if not
        // already present.
        List<int> dead_card_uids 
            = App.my.cardlist.FindAll(c => {
                return (c.classfiy == 6 || c.classfiy == 2 || c.classfiy == 4);
            })
            .Select(c => c.carduid)
            .ToList();

        foreach(int uid in dead_card_uids)
        {
            int temp_uid = uid;//foreach 계산 방식이 달라 에러나는 문제 처리
            if (!except_uids.Any(c => c == temp_uid))
            {
                except_uids.Add(temp_uid);
            }
        }

        //업그레이드에 필요한 재료만 있을 경우
        if (except_uids.Count == App.my.GetCardCountWithoutTrade())
        {
            // Only counts are compared: for example 10 exclusions against 10 cards counted without
            // trade means nothing is left to choose, so a notice is shown instead of the list.
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SELECT_CARD_LIST_EMPTY), -40f);
            return;
        }

        Dictionary<string, object> ctx = new Dictionary<string, object>()
        {
            {"layout"  , ScPnlOwnCardList.LAYOUT.UPPOINT},
            {"cd_list", cd_list},
            {"except_uids", except_uids},
            {"selected_uids", selected_uids},
        };
        App.sm.PushCom<ScPnlOwnCardList>("pnl_own_card_list", ctx);
    }

    void OnBtnDecision()
    {
        bool is_high_rank_card = false;
        bool is_absorb_card = false;

        // The checks read the grid's children rather than cd_list; a rank of 3 or more, or any of
        // the three absorb slots with an id above -1, sets a flag, and both flags together pick
        // the combined warning.
        Transform grid_parent = transform.FindChild("pnl_mid/grp_sell_card/drag_pnl/grid");

        foreach (Transform child in grid_parent)
        {
            if (child.GetComponent<ItmUpgradePointGet>().sell_card.rank >= 3)
            {
                is_high_rank_card = true;
            }
            if (child.GetComponent<ItmUpgradePointGet>().sell_card.equiped_absorb[0].id > -1
                || child.GetComponent<ItmUpgradePointGet>().sell_card.equiped_absorb[1].id > -1
                || child.GetComponent<ItmUpgradePointGet>().sell_card.equiped_absorb[2].id > -1)
            {
                is_absorb_card = true;
            }
        }
        if (is_high_rank_card && is_absorb_card)
        {
            App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CONFIRM_ABSORB_AND_RANK3_IN_CARD_LIST), SelectOK, null, -40f);
        }
        else if (is_high_rank_card)
        {
            App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CONFIRM_RANK3_IN_CARD_LIST), SelectOK, null, -40f);
        }
        else if (is_absorb_card)
        {
            App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CONFIRM_ABSORB_IN_CARD_LIST), SelectOK, null, -40f);
        }
        else
        {
            SellReq();
        }
    }

    void SelectOK()
    {
        App.mdm.Pop();
        SellReq();
    }

    void OnBtnBack()
    {
		// The work state is set before popping so the revealed scene returns to the upgrade view.
		App.um.SetDevilWorkState(Def.DEVIL_WORK_STATE.UPGRADE);
        App.sm.Pop(null);
    }

    void SelectList()
    {
        GameObject select_item = grid.GetSelectedItem();

        // The card is removed from cd_list by reference, so cd_list and the grid stay in step for
        // SellReq.
        cd_list.Remove(select_item.FGetComp<ItmUpgradePointGet>().sell_card);

        grid.Remove(select_item);
        grid.CompleteAddItem();

        CardSellInfo();

        if (grid.transform.GetChildCount() == 0)
        {
            BackTouch();
        }
    }

    void CardSellInfo()
    {
        Transform grid_parent = transform.FindChild("pnl_mid/grp_sell_card/drag_pnl/grid");

        // The count shown is the number of grid children.
        int card_count = grid_parent.childCount;

        lbl_sel_card_info_now.SetText(card_count);
        lbl_point.SetText(App.my.wallet_info.Get_upgradepoint());

        int exchange_point = 0;
        result_cost = 0;

        foreach (Transform child in grid_parent)
        {
            // For example, two cards worth 50 and 30 points costing 100 and 200 silver show 80 and
            // 300, and result_cost becomes 300.
            exchange_point += App.fm.GetCardUpgradeExchangePoint(child.GetComponent<ItmUpgradePointGet>().sell_card);
            result_cost += App.fm.GetCardUpgradeExchangeCost(child.GetComponent<ItmUpgradePointGet>().sell_card);
        }
        lbl_need_amount_info.SetText(exchange_point);
        lbl_silver.SetText(result_cost);
    }

    public void SellReq()
    {
        if(App.my.wallet_info.Get_coin() < result_cost)
        {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_SILVER), -40f);
            return;
        }

        // The uids sent come from cd_list, not from the grid, so the two must still match at this
        // point.
        if (grid.transform.GetChildCount() != 0)
        {
            List<int> cardlist_uid = cd_list.Select(cd => cd.carduid).ToList();
            App.lp.ReqsellCardForPoint(cardlist_uid, result_cost);
        }
        else
        {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NONE_EXCHANGE_CARD), -40f);
        }
    }

    public void Sell(Dictionary<string, object> dic)
    {
        // The response carries the new wallet, and the reward's up value feeds the achievement
        // check only when it is positive.
        Dictionary<string, object> wallet_dic = dic.Get< Dictionary<string, object>>("wallet");
        App.my.SetWallet(wallet_dic);

        Dictionary<string, object> reward_dic = dic.Get<Dictionary<string, object>>("reward");
        int up = reward_dic.Get<int>("up");
        if (up > 0)
        {
            App.acm.CheckAchieve(Def.ACHIEVE_CLEAR_TYPE.UPGRADE_PT_GET, -1, up);
        }
        
        // Sold cards leave the player's card list before cd_list and the grid are emptied and the
        // totals are reset to zero.
        foreach(Card major_card in cd_list)
        {
            App.my.cardlist.Remove(major_card);
        }

        cd_list.Clear();
        
        grid.Clear();

        CardSellInfo();

        App.my.InvalidateInfoPanel();
        App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.EXCHANGE_COMPLETE), -40f);
        BackTouch();
    }

    void BackTouch()
    {
        // Once the list is empty, tapping the outline area also opens card selection.
        outline_drag.AddEvent(gameObject, "BtnSellCardSelect");
        App.hom.Show(lbl_sell_card_select);
    }
}
