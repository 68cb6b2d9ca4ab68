/*
 * Drives a card upgrade screen with two tabs: a normal upgrade built on one base card and a
 * material requirement, and a three-slot fusion. Awake finds each child by its path under this
 * object and binds it to a handler by method name. The selection (base card, fusion slots, active
 * sub tab, target slot) is read from App.um, and this component redraws from it. InvalidateSlot is
 * the refresh entry: it re-applies the stored sub tab through StartSubTab, which redraws both
 * panels, shows that tab's groups and hides that tab's own button. The upgrade and fusion actions
 * check their conditions and confirm with dialogs before they push DlgUpgrade or call
 * App.lp.ReqPrecardFusion.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//< 2015.05.21 EVENT 정리 및 정림
/*
OnBtnMainCardSlot
OnBtnUpgradePointGet
OnBtnMeterial
OnBtnDetail_0

OnBtnTabCombined
OnBtnTabNormal
OnUpgrade

OnFusionDetail1
OnFusionDetail2
OnFusionDetail3
OnBtnFusionSelect1
OnBtnFusionSelect2
OnBtnFusionSelect3
OnFusion
OnBtnEvolution
OnBtnCombinedInfo
*/
//>

/// <summary>
/// < 2015.02.14 카드 합성 관련 처리 추가
/// </summary>
public class GuiUpgrade : MonoBehaviour {
    /// <summary>
    /// Base-card slot button and upgrade-point button of the normal tab, bound in InitCompnent by
    /// child path.
    /// </summary>
    private EUIImageButton btn_card_select;
    private EUIImageButton btn_upgrade_point_get;
    /// <summary>
    /// Card view for the selected base card; InvalidateNormal shows it only while App.um.GetCard()
    /// returns a card.
    /// </summary>
    private GoCard dlg_card_front;
    private UISprite dspr_meterial_thumbnail;
    private UILabel lbl_need_card;
    private UILabel lbl_own_card;
    private UILabel lbl_cost;
    private UILabel lbl_card_select_1;
    private UILabel lbl_card_select_2;

    /// <summary>
    /// Labels of the normal tab's material and upgrade-point panel, filled from
    /// App.um.GetUpgradeInfo() in InvalidateNormal.
    /// </summary>
    private UILabel lbl_devil_name;
    private UILabel lbl_need_point;
    private UILabel lbl_own_point;
    private UILabel lbl_upgrade_text;

    private GameObject grp_upgrade_1;

    /// <summary>
    /// Tab buttons indexed so that each one's position equals the integer value of its UPGRADESTAT;
    /// BtnShowHide compares the index with that value to choose which button to hide.
    /// </summary>
    private EUIImageButton[] tab_btns;
    private EUIImageButton btn_combined_upgrade;
    private EUIImageButton btn_normal_upgrade;

    /// <summary>
    /// Maps each UPGRADESTAT to the objects shown for it; InitCompnent joins the NORMAL and FUSION
    /// groups, and StartSubTab switches between them.
    /// </summary>
    private UITabControl2 tab_control = new UITabControl2();

    /// <summary>
    /// Fusion tab widgets: result thumbnail, name and two option labels, the placeholder sprite for
    /// result id -2, and the fusion cost label.
    /// </summary>
    private GameObject grp_upgrade_2;
    private EUIImageButton btn_evolution_info;
    private EUIImageButton btn_upgrade;
    private EUIImageButton btn_combined_info;
    private EUIImageButton btn_fusion;
    private UISprite dspr_result_thumbnail;
    private UISprite spr_card_none;
    private UILabel lbl_result_name;
    private UILabel lbl_option_1;
    private UILabel lbl_option_2;
    private UILabel lbl_amount_now;
    /// <summary>
    /// Index i matches fusion slot i in App.um.GetSetCard(i) and the child path grp_card_{i+1}.
    /// </summary>
    private GoCard[] fusion_card_front = new GoCard[3];
    private EUIImageButton[] fusion_card_select = new EUIImageButton[3];



    /// <summary>
    /// Binds every control once when the component is created; InitCompnent ends with a full
    /// redraw.
    /// </summary>
    private void Awake() {
        InitCompnent();
    }

    private void Start() {
    }


    /// <summary>
    /// Handler names are passed as strings and children are found by path, so renaming a handler or
    /// moving a child in the hierarchy needs the matching string here changed too.
    /// </summary>
    private void InitCompnent() {
        //grp_upgrade_1/grp_card/btn_card_select_1
        Extensions.AddEvent(btn_card_select, this, "grp_upgrade_1/grp_card/btn_card_select_1", "OnBtnMainCardSlot");
        //grp_upgrade_1/grp_upgrade_info/btn_upgrade_point_get
        Extensions.AddEvent(btn_upgrade_point_get, this, "grp_upgrade_1/grp_upgrade_info/btn_upgrade_point_get", "OnBtnUpgradePointGet");
        //grp_upgrade_1/grp_card/dlg_card_front_1
        dlg_card_front = this.FGetComp<GoCard>("grp_upgrade_1/grp_card/dlg_card_front_1");
        // Hidden until InvalidateNormal finds a selected base card.
        Extensions.SetActiveR(dlg_card_front, false);

        //grp_upgrade_1/grp_down_info/grp_card_info_1/btn_card_thumnail
        Extensions.AddEvent(this.FGetComp<UIButtonMessage>("grp_upgrade_1/grp_down_info/grp_card_info_1/btn_card_thumnail"), gameObject, "OnBtnMeterial");
        //grp_upgrade_1/grp_down_info/grp_card_info_1/dspr_card_thumbnail
        dspr_meterial_thumbnail = this.FGetComp<UISprite>("grp_upgrade_1/grp_down_info/grp_card_info_1/dspr_card_thumbnail");
        //grp_upgrade_1/grp_down_info/grp_card_info_1/lbl_devil_name
        lbl_devil_name = this.FGetComp<UILabel>("grp_upgrade_1/grp_down_info/grp_card_info_1/lbl_devil_name");
        //grp_upgrade_1/grp_down_info/grp_card_info_1/lbl_sum_1
        lbl_need_card = this.FGetComp<UILabel>("grp_upgrade_1/grp_down_info/grp_card_info_1/lbl_sum_1");
        //grp_upgrade_1/grp_down_info/grp_card_info_1/lbl_sum_2
        lbl_own_card = this.FGetComp<UILabel>("grp_upgrade_1/grp_down_info/grp_card_info_1/lbl_sum_2");
        //grp_upgrade_1/grp_item/lbl_amount_now
        lbl_cost = this.FGetComp<UILabel>("grp_upgrade_1/grp_item/lbl_amount_now");
        //grp_upgrade_1/grp_upgrade_info/grp_need_point/lbl_point
        lbl_need_point = this.FGetComp<UILabel>("grp_upgrade_1/grp_upgrade_info/grp_need_point/lbl_point");
        //grp_upgrade_1/grp_upgrade_info/grp_own_point/lbl_point
        lbl_own_point = this.FGetComp<UILabel>("grp_upgrade_1/grp_upgrade_info/grp_own_point/lbl_point");
        lbl_upgrade_text = this.FGetComp<UILabel>("grp_upgrade_1/lbl_upgrade_text");

        // The front and the back of the base slot both go to OnBtnDetail_0, which shows card
        // details when a card is set and opens the card list when it is not.
        Extensions.AddEvent(this.FGetComp<UIButtonMessage>("grp_upgrade_1/grp_card/dlg_card_front_1"), gameObject, "OnBtnDetail_0");
        Extensions.AddEvent(this.FGetComp<UIButtonMessage>("grp_upgrade_1/grp_card/grp_btn_card_back_1"), gameObject, "OnBtnDetail_0");

        // Neutral start values; InvalidateSlot at the end of this method overwrites them from
        // App.um.
        Extensions.SetActiveR(dspr_meterial_thumbnail, false);
        Extensions.SetText(lbl_own_card, 0);
        Extensions.SetText(lbl_cost, 0);
        Extensions.SetText(lbl_need_card, 0);
        Extensions.SetText(lbl_devil_name, string.Empty);
        Extensions.SetText(lbl_need_point, 0);
        Extensions.SetText(lbl_upgrade_text, string.Empty);

        //tab 버튼
        btn_combined_upgrade = Extensions.AddEvent(btn_combined_upgrade, this, "grp_tab_btn/btn_combined_upgrade", "OnBtnTabCombined");
        btn_normal_upgrade = Extensions.AddEvent(btn_normal_upgrade, this, "grp_tab_btn/btn_normal_upgrade", "OnBtnTabNormal");
        //-----------

        GameObject grp_upgrade_1_btn_1 = this.GetGobj(new string[] { "grp_upgrade_1/grp_upgrade_btn" });
        // Each tab's button group is joined to its tab together with its panel, so SetTab shows
        // and hides them together.
        GameObject grp_upgrade_1_btn_2 = this.GetGobj(new string[] { "grp_upgrade_2/grp_upgrade_btn_2" });

        tab_btns = new EUIImageButton[2] { btn_normal_upgrade, btn_combined_upgrade };
        grp_upgrade_1 = this.GetGobj(new string[] { "grp_upgrade_1" });
        grp_upgrade_2 = this.GetGobj(new string[] { "grp_upgrade_2" });

        tab_control.JoinTab(Def.UPGRADESTAT.NORMAL, new GameObject[] { grp_upgrade_1, grp_upgrade_1_btn_1 });
        tab_control.JoinTab(Def.UPGRADESTAT.FUSION, new GameObject[] { grp_upgrade_2, grp_upgrade_1_btn_2 });

        // The normal upgrade button lives inside the NORMAL tab's button group.
        Extensions.AddEvent(btn_upgrade, this, "grp_upgrade_1/grp_upgrade_btn/grp_button/btn_upgrade", "OnUpgrade");

        //진화정보
        Extensions.AddEvent(btn_evolution_info, this, "btn_evolution_info", "OnBtnEvolution");

        //grp_upgrade_2/grp_down_info/grp_card_info_1/lbl_devil_name
        lbl_result_name = this.FGetComp<UILabel>("grp_upgrade_2/grp_down_info/grp_card_info_1/lbl_devil_name");
        //grp_upgrade_2/grp_down_info/grp_card_info_1/lbl_option_1
        lbl_option_1 = this.FGetComp<UILabel>("grp_upgrade_2/grp_down_info/grp_card_info_1/lbl_option_1");
        //grp_upgrade_2/grp_down_info/grp_card_info_1/lbl_option_2
        lbl_option_2 = this.FGetComp<UILabel>("grp_upgrade_2/grp_down_info/grp_card_info_1/lbl_option_2");
        //grp_upgrade_2/grp_item/lbl_amount_now
        lbl_amount_now = this.FGetComp<UILabel>("grp_upgrade_2/grp_item/lbl_amount_now");

        //grp_upgrade_2/grp_upgrade_btn_2/grp_button/btn_combined_info
        Extensions.AddEvent(btn_combined_info, this, "grp_upgrade_2/grp_upgrade_btn_2/grp_button/btn_combined_info", "OnBtnCombinedInfo");
        //grp_upgrade_2/grp_upgrade_btn_2/grp_button/btn_upgrade
        Extensions.AddEvent(btn_fusion, this, "grp_upgrade_2/grp_upgrade_btn_2/grp_button/btn_upgrade", "OnFusion");

        // Builds the paths from the slot number; for example i = 1 binds
        // grp_card_2/btn_card_select and grp_card_2/grp_btn_card_back to OnBtnFusionSelect2, and
        // grp_card_2/dlg_card_front to OnFusionDetail2.
        for (int i = 0; i < 3; i++) {
            //grp_upgrade_2/grp_card_i/dlg_card_front
            fusion_card_front[i] = this.FGetComp<GoCard>(("grp_upgrade_2/grp_card_" + (i + 1) + "/dlg_card_front"));
            //grp_upgrade_2/grp_card_i/btn_card_select
            String methodName = "OnBtnFusionSelect" + (i + 1);
            Extensions.AddEvent(fusion_card_select[i], this, ("grp_upgrade_2/grp_card_" + (i + 1) + "/btn_card_select"), methodName);

            //grp_upgrade_2/grp_card_i/grp_btn_card_back
            Extensions.AddEvent(this.FGetComp<UIButtonMessage>(("grp_upgrade_2/grp_card_" + (i + 1) + "/grp_btn_card_back")), gameObject, methodName);
            //grp_upgrade_2/grp_card_i/dlg_card_front
            Extensions.AddEvent(this.FGetComp<UIButtonMessage>(("grp_upgrade_2/grp_card_" + (i + 1) + "/dlg_card_front")), gameObject, ("OnFusionDetail" + (i + 1)));
        }

        //grp_upgrade_2/spr_card_none
        spr_card_none = this.FGetComp<UISprite>("grp_upgrade_2/spr_card_none");
        Extensions.SetActiveR(spr_card_none, false);

        // The frame object is optional; it is hidden only if it exists under this path.
        GameObject grp_invest_frame = this.GetGobj(new string[] { "grp_upgrade_2/grp_down_info/grp_card_info_1/grp_jpn_frame" });

        if (grp_invest_frame != null) {
            App.hom.Hide(grp_invest_frame);
        }

        //grp_upgrade_2/grp_down_info/grp_card_info_1/dspr_card_thumbnail
        dspr_result_thumbnail = this.FGetComp<UISprite>("grp_upgrade_2/grp_down_info/grp_card_info_1/dspr_card_thumbnail");


        //< 2015.05.21 진화 컨트롤 플래그 처리
        if (App.sv.CheckControlFlag(Def.CONTROL_FLAG.CARDFUSION) == false) {
            // 탭 버튼 컨트롤러, 진화 버튼 숨김처리
            Extensions.SetActiveR(this.GetGobj(new string[] { "grp_tab_btn" }), false);
            Extensions.SetActiveR(this.GetGobj(new string[] { "btn_evolution_info" }), false);
        }
        // First draw, using the sub tab stored in App.um.
        InvalidateSlot();
        //>
    }

    /// <summary>
    /// Both selections are reset before switching, so cards chosen on one tab do not carry over to
    /// the other.
    /// </summary>
    private void OnBtnTabCombined() {
       
        App.um.InitUpgradeData();
        App.um.InitFusionData();

        StartSubTab(Def.UPGRADESTAT.FUSION);
    }

    private void OnBtnTabNormal() {
        App.um.InitUpgradeData();
        App.um.InitFusionData();

        StartSubTab(Def.UPGRADESTAT.NORMAL);
    }

    /// <summary>
    /// Redraws both panels, then stores the tab in App.um so later InvalidateSlot calls keep it,
    /// then switches the visible groups and tab buttons.
    /// </summary>
    private void StartSubTab(Def.UPGRADESTAT stat) {
        InvalidateNormal();
        InvalidateSlot4Fusion();
        App.um.sub_stat = stat;
        tab_control.SetTab(stat);

        BtnShowHide(stat);
    }

    /// <summary>
    /// Hides the active tab's button and shows the others; for a state of 1, index 0 stays visible
    /// and index 1 is hidden.
    /// </summary>
    private void BtnShowHide(Def.UPGRADESTAT stat) {
        int state = (int)stat;

        for (int i = 0; i < tab_btns.Length; i++) {
            App.hom.SetVisible(tab_btns[i].gameObject, (i == state) ? false : true);
        }
    }

    /// <summary>
    /// Public refresh for other screens: re-applies the tab stored in App.um and redraws both
    /// panels from the current selection.
    /// </summary>
    public void InvalidateSlot() {
        StartSubTab(App.um.sub_stat);
        InvalidateNormal();
        InvalidateSlot4Fusion();
    }

    /// <summary>
    /// Redraws the normal tab: the base card view, the material panel when an upgrade row exists,
    /// and the owned upgrade points in red when they fall short of the need.
    /// </summary>
    private void InvalidateNormal() {
        GameObject grp_invest_frame = this.GetGobj(new string[] { "grp_upgrade_1/grp_down_info/grp_card_info_1/grp_jpn_frame" });

        if (grp_invest_frame != null) {
            App.hom.Hide(grp_invest_frame);
        }

        Card card = App.um.GetCard();

        if (card != null) {
            dlg_card_front.SetCard(card, Def.SPRITE_SUBSET._card);
            Extensions.SetActiveR(dlg_card_front, true);
        } else {
            Extensions.SetActiveR(dlg_card_front, false);
        }

        CardUpgradeManager.UPGRADE_INFO info = App.um.GetUpgradeInfo();

        // A table_id of 0 means App.um has no upgrade row for the current selection, so the panel
        // goes back to empty and zero values.
        if (info.table_id != 0) {
            AppTools.ChangeCardSpriteAtlas(dspr_meterial_thumbnail, info.meterial_id, Def.SPRITE_SUBSET._thumbnail_image, true);
            Extensions.SetActiveR(dspr_meterial_thumbnail, true);
            Extensions.SetText(lbl_devil_name, App.fn.GetCardName(info.meterial_id));
            Extensions.SetText(lbl_cost, info.cost);
            Extensions.SetText(lbl_need_point, info.upgrade_point);
            Extensions.SetText(lbl_need_card, info.meterial_cnt);
            // Owned material count comes from App.um.CheckOwnMeterialCnt() and is shown beside the
            // required count.
            Extensions.SetText(lbl_own_card, App.um.CheckOwnMeterialCnt());
            Extensions.SetText(lbl_upgrade_text, info.upgrade_text);
        } else {
            Extensions.SetActiveR(dspr_meterial_thumbnail, false);
            Extensions.SetText(lbl_devil_name, string.Empty);
            Extensions.SetText(lbl_cost, 0);
            Extensions.SetText(lbl_need_card, 0);
            Extensions.SetText(lbl_own_card, 0);
            Extensions.SetText(lbl_need_point, 0);
            Extensions.SetText(lbl_upgrade_text, string.Empty);
        }

        Extensions.SetText(lbl_own_point, App.my.wallet_info.Get_upgradepoint());

        // For example, 30 owned points against a need of 50 shows red; 50 or more shows white.
        if (App.my.wallet_info.Get_upgradepoint() < info.upgrade_point) {
            lbl_own_point.color = Color.red;
        } else {
            lbl_own_point.color = Color.white;
        }
    }

    public void StartTab() {
        InvalidateSlot();
    }

    /// <summary>
    /// Checks run in order: no card selected; rank 5 rare cards while the SIXSTAR flag is off; rank
    /// 6 or 7 rare cards in every case; then App.um.CheckEnableUpgade(). Only a card that passes
    /// all of them reaches the upgrade dialog.
    /// </summary>
    private void OnUpgrade() {
        Card card = App.um.GetCard();
        if (card == null) {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CARD_NOT_SELECT), -40.0f);
        } else if (App.sv.CheckControlFlag(Def.CONTROL_FLAG.SIXSTAR) == false && card.rank == 5 && card.rarity == Def.RARITY.rare) {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CAN_NOT_UPGRADE), -40.0f);
        } else if ((card.rank == 6 || card.rank == 7) && card.rarity == Def.RARITY.rare) {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CAN_NOT_UPGRADE), -40.0f);
        } else {
            if (App.um.CheckEnableUpgade()) {
                // An absorb id above -1 counts as equipped; this reads three entries of
                // equiped_absorb.
                if (card.equiped_absorb[0].id > -1 || card.equiped_absorb[1].id > -1 || card.equiped_absorb[2].id > -1) {
                    // Asks for confirmation first; the callback pops the confirm dialog before
                    // pushing DlgUpgrade, so the two dialogs do not stack.
                    App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CONFIRM_ABSORB_IN_CARD_LIST), delegate() {
                        App.mdm.Pop();
                        App.mdm.PushComp<DlgUpgrade>("dlg_upgrade");
                    });
                } else {
                    App.mdm.PushComp<DlgUpgrade>("dlg_upgrade");
                }
            }
        }
    }

    /// <summary>
    /// Opens details for a new Card built from the material id, only when an upgrade row exists and
    /// the material id is not -1.
    /// </summary>
    private void OnBtnMeterial() {
        CardUpgradeManager.UPGRADE_INFO info = App.um.GetUpgradeInfo();

        if (info.table_id != 0 && info.meterial_id != -1) {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("card", new Card(info.meterial_id));
            App.mdm.Push("dlg_card_view_detail", dic);
        }
    }

    private void OnBtnMainCardSlot() {
        GotoCardList();
    }

    /// <summary>
    /// Opens the owned-card list only when App.um offers at least one card. Otherwise it explains
    /// why: on the normal tab, or on the fusion tab with no slot filled, the list is empty; on the
    /// fusion tab with a slot filled, another fusion card is needed.
    /// </summary>
    private void GotoCardList() {
        switch (App.um.GetShowedCardList().Count) {
            case 0:
                if (App.um.sub_stat == Def.UPGRADESTAT.NORMAL) {
                    App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SELECT_CARD_LIST_EMPTY), -40.0f);
                } else if (App.um.GetSetCardNum() == 0) {
                    App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SELECT_CARD_LIST_EMPTY), -40.0f);
                } else {
                    App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NEED_FUSION_CARD), -40.0f);
                }
                break;
            default:
                App.sm.PushCom<ScPnlOwnCardList>("pnl_own_card_list");
                break;
        }
    }

    /// <summary>
    /// Tapping the base slot shows details for the selected card, passing the user's level as
    /// absorb_level, or opens the card list when no card is selected.
    /// </summary>
    private void OnBtnDetail_0() {
        //< 2015.1.28 카드 선택관련 이벤트 처리
        Card card = App.um.GetCard();
        if (card != null) {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("card", card);
            dic.Add("absorb_level", App.my.user_info.Get_lvl());
            App.mdm.Push("dlg_card_detail", dic);
        } else {
            GotoCardList();
        }
        App.sound.Play(Def.SOUND.se_click);
    }

    /// <summary>
    /// Opens the upgrade-point panel and resets the devil work state in App.um to NONE.
    /// </summary>
    private void OnBtnUpgradePointGet() {
        App.sm.Push("pnl_upgrade_point_get", null);
        App.um.SetDevilWorkState(Def.DEVIL_WORK_STATE.NONE);
    }

    //< ---------------< 카드 합성 >------------------
    public void InvalidateSlot4Fusion() {
        Extensions.SetActiveR(spr_card_none, false);
        Extensions.SetActiveR(dspr_result_thumbnail, false);
        Extensions.SetActiveR(lbl_option_1, false);
        Extensions.SetActiveR(lbl_option_2, false);
        Extensions.SetActiveR(lbl_result_name, false);

        for (int i = 0; i < 3; i++) {
            Card card = App.um.GetSetCard(i);
            if (card != null) {
                Extensions.SetActiveR(fusion_card_front[i], true);
                fusion_card_front[i].SetCard(card, Def.SPRITE_SUBSET._card);
            } else {
                Extensions.SetActiveR(fusion_card_front[i], false);
            }
        }

        // Result id 0 or above is a card id to show; -2 shows the placeholder sprite; any other
        // negative value leaves the result area empty.
        int ri = App.um.GetResultFusionCardId();
        if (ri >= 0) {
            Extensions.SetActiveR(dspr_result_thumbnail, true);
            Extensions.SetActiveR(lbl_result_name, true);

            AppTools.ChangeCardSpriteAtlas(dspr_result_thumbnail, ri, Def.SPRITE_SUBSET._thumbnail_image, true);
            Extensions.SetText(lbl_result_name, App.fn.GetCardName(ri));
            // The result name is colored by the rarity read from the CARD_BIRTH row of the result
            // card.
            Def.RARITY rarity = (Def.RARITY)App.db.Get<int>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.rarity, ri);
            lbl_result_name.color = App.fn.GetRarityColor(rarity);

            object op1 = App.db.Get<object>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.op1, ri);
            object op2 = App.db.Get<object>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.op2, ri);

            // An option column can hold a non-int value; only int values are treated as option
            // ids, and each shown option is colored by the rarity in its CARD_OPTION row.
            if (op1.GetType() == typeof(int)) {
                Extensions.SetActiveR(lbl_option_1, true);
                Extensions.SetText(lbl_option_1, App.db.GetLocale(LOCALE_DB.LT.OPTION_LOCALE, (int)op1));
                int op_rarity = App.db.Get<int>(DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.rarity, (int)op1);
                Color op_color = App.fn.GetRarityColor((Def.RARITY)op_rarity);
                lbl_option_1.color = op_color;
            }
            if (op2.GetType() == typeof(int)) {
                Extensions.SetActiveR(lbl_option_2, true);
                Extensions.SetText(lbl_option_2, App.db.GetLocale(LOCALE_DB.LT.OPTION_LOCALE, (int)op2));
                int op_rarity = App.db.Get<int>(DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.rarity, (int)op2);
                Color op_color = App.fn.GetRarityColor((Def.RARITY)op_rarity);
                lbl_option_2.color = op_color;
            }
        } else if (ri == -2) {
            Extensions.SetActiveR(spr_card_none, true);
        }

        // The cost turns red when it exceeds the wallet's coins, the same test ReqFusion applies
        // before sending.
        int cost = App.um.GetFusionCost();
        Extensions.SetText(lbl_amount_now, cost);
        if (cost > App.my.wallet_info.Get_coin()) {
            lbl_amount_now.color = Color.red;
        } else {
            lbl_amount_now.color = Color.white;
        }
    }

    /// <summary>
    /// Slot 0 is the base card and can always be chosen; select_slot records in App.um which slot
    /// the next pick is for.
    /// </summary>
    private void OnBtnFusionSelect1() {
        App.um.select_slot = 0;
        GotoCardList();
    }

    /// <summary>
    /// Slots 1 and 2 can be chosen only after slot 0 holds a base card; otherwise a message asks
    /// for the base card first.
    /// </summary>
    private void OnBtnFusionSelect2() {
        if (App.um.GetSetCard(0) != null) {
            App.um.select_slot = 1;
            GotoCardList();
        } else {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CHOOSE_BASE_CARD_FOR_UPGRADE), -40.0f);
        }
    }

    private void OnBtnFusionSelect3() {
        if (App.um.GetSetCard(0) != null) {
            App.um.select_slot = 2;
            GotoCardList();
        } else {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CHOOSE_BASE_CARD_FOR_UPGRADE), -40.0f);
        }
    }

    /// <summary>
    /// num is the slot index 0 to 2; an empty slot does nothing.
    /// </summary>
    private void OnFusionDetail(int num) {
        Card card = App.um.GetSetCard(num);
        if (card != null) {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("card", card);
            dic.Add("absorb_level", App.my.user_info.Get_lvl());
            App.mdm.Push("dlg_card_detail", dic);
        }
    }
    private void OnFusionDetail1() {
        OnFusionDetail(0);
    }
    private void OnFusionDetail2() {
        OnFusionDetail(1);
    }
    private void OnFusionDetail3() {
        OnFusionDetail(2);
    }

    /// <summary>
    /// Fusion needs exactly three set cards; the confirm dialog calls ReqFusion when accepted.
    /// </summary>
    private void OnFusion() {
        if (App.um.GetSetCardNum() == 3) {
            App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.PRE_FUSION), ReqFusion);
        } else {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CHOOSE_CARD_FOR_FUSION_UPGRADE), -40.0f);
        }
    }

    /// <summary>
    /// Both info buttons open a touch-to-close screen, this one the combined info and
    /// OnBtnEvolution the evolution info.
    /// </summary>
    private void OnBtnCombinedInfo() {
        App.mdm.PushTouchScreen("dlg_upgrade_7star_info");
    }

    /// <summary>
    /// Pops the confirm dialog, then checks coins again with the current cost. It reads all three
    /// slots, relying on OnFusion's check that three cards are set. If any slot card has an absorb
    /// equipped, a second confirm sends the request from its callback, and the return stops a
    /// second send here.
    /// </summary>
    private void ReqFusion() {
        App.mdm.Pop();
        if (App.um.GetFusionCost() > App.my.wallet_info.Get_coin()) {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_SILVER), -40.0f);
        } else {
            for (int i = 0; i < 3; i++) {
                Card card = App.um.GetSetCard(i);
                if (card.equiped_absorb[0].id > -1 || card.equiped_absorb[1].id > -1 || card.equiped_absorb[2].id > -1) {
                    App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CONFIRM_ABSORB_IN_CARD_LIST), delegate() {
                        App.mdm.Pop();
                        App.lp.ReqPrecardFusion(App.um.GetSetCard(0).carduid, App.um.GetSetCard(1).carduid, App.um.GetSetCard(2).carduid, App.um.GetFusionCost());
                    });
                    return;
                }
            }

            // No slot has an absorb equipped, so the fusion request goes out at once with the
            // three card uids and the current cost.
            App.lp.ReqPrecardFusion(App.um.GetSetCard(0).carduid, App.um.GetSetCard(1).carduid, App.um.GetSetCard(2).carduid, App.um.GetFusionCost());
        }
    }

    private void OnBtnEvolution() {
        App.mdm.PushTouchScreen("dlg_upgrade_7star_evolution");
    }
}
