/*
 * Shows the crew PvP point balance and a list of point-gacha prizes read from the CREW_POINT_GACHA
 * table. Awake finds the point label and hooks up the info button. Start then builds the list and
 * loads the starting balance from the top scene context. The balance is kept in crew_pvp_point so
 * the pull button can pass it to the gacha dialog, and ScGuildPvp can push a new value through
 * UpdatePvpPoint. Tapping a prize row that holds a card opens the card detail dialog.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuiGuildPvpPointGacha : MonoBehaviour
{
    /*===========================================================================*/
    private UILabel                                 lbl_point   = null;
    private EUIImageButton                          btn_info    = null;

    private NScrollList                             scroll_lst  = null;

    /// <summary>
    /// Last known point balance: written by SetCrewPvpPoint and UpdatePvpPoint, read by OnBtnPull.
    /// </summary>
    private int                                     crew_pvp_point = 0;

    /*===========================================================================*/
    private void Awake()
    {
        InitComponent();
    }

    private void Start()
    {
        InitScrollList();
        UpdateScrollList();

        // Reads the starting balance from the top scene context after the list is built.
        SetCrewPvpPoint();
    }

    /*===========================================================================*/
    private void InitComponent()
    {
        lbl_point   = this.FGetComp<UILabel>("grp_info/lbl_point");

        btn_info.AddEvent(this, "grp_info/btn_info", "OnBtnInfo");
    }

    public void UpdatePvpPoint(int _crew_pvp_point)
    {
        crew_pvp_point = _crew_pvp_point;
        lbl_point.SetText(crew_pvp_point);
    }

    private void SetCrewPvpPoint()
    {
        var ctx = App.sm.PeekCTX();

        crew_pvp_point = ctx.Get<int>("crew_pvp_point");
        lbl_point.SetText(crew_pvp_point);
    }

    /*===========================================================================*/
    private void InitScrollList()
    {
        scroll_lst  = this.FGetComp<NScrollList>("grp_grid");
        scroll_lst.Init(App.prefab.LoadPrefab("ScrollList/itm_guild_pvp_point_gacha"), 1, false);

        scroll_lst.AddConfirmEvt(gameObject, "SingleConfirm");
    }

    public void UpdateScrollList()
    {
        int listCount = App.db.GetKeys(DATA_DB.DT.CREW_POINT_GACHA).Count;
        
        // Row ids run from 1 to the key count, so the table keys must be contiguous integers
        // starting at 1; with three keys, ids 1, 2 and 3 are read.
        for (int i = 1; i <= listCount; ++i)
        {
            var rewardDict = App.db.Get<Dictionary<string, object>>(DATA_DB.DT.CREW_POINT_GACHA, DATA_DB.CREW_POINT_GACHA.reward, i);

            int desc_locale = App.db.Get<int>(DATA_DB.DT.CREW_POINT_GACHA, DATA_DB.CREW_POINT_GACHA.desc_locale, i);

            var obj = scroll_lst.Add();

            ItmGuildPvpPointGacha itm = obj.FGetComp<ItmGuildPvpPointGacha>();

            itm.UpdateData(rewardDict, desc_locale);
        }
    }

    private void OnBtnInfo()
    {
        string title = App.db.GetLocale(LOCALE_DB.UI_LOCALE.GUILD_POINT_GACHA);
        string msg1 = App.db.GetLocale(LOCALE_DB.UI_LOCALE.GUILD_POINT_GACHA_USE_DESC);
        string msg2 = App.db.GetLocale(LOCALE_DB.UI_LOCALE.GUILD_POINT_GACHA_GOODS_DESC);
        string msg3 = App.db.GetLocale(LOCALE_DB.UI_LOCALE.GUILD_POINT_GACHA_EXCEPTION_DESC);

        
        // Pushes a three-line info dialog and fills it with the title and the three descriptions.
        var dlg = App.mdm.PushTouchScreen("dlg_guild_info_3line");

        DlgGuildInfo3Line three_line = dlg.FGetComp<DlgGuildInfo3Line>();
        three_line.SetLabel(title, msg1, msg2, msg3);
    }

    public void OnBtnPull()
    {
        var ctx = new Dictionary<string, object>();
        // The dialog receives the stored balance, not the value read back from the label.
        ctx.Add("crew_pvp_point", crew_pvp_point);

        App.mdm.PushComp<DlgGuildPointGacha>("dlg_guild_point_gacha", ctx);
    }

    void SingleConfirm(NScrollItem itm)
    {
        var item = itm.FGetComp<ItmGuildPvpPointGacha>();

        // Rows without a card have no detail view.
        if (item.card == null) return;

        var card = new BattleCard(item.card);
        // The card is wrapped in a BattleCard and has its passives applied before it goes to the
        // detail dialog, with options turned off and absorb level 0.
        card.ApplyPassive();

        var ctx = new Dictionary<string, object>()
        {
            { "battle_card", card },
            { "included_option", false },
            { "absorb_level", 0 }
        };

        App.mdm.Push("dlg_card_detail", ctx);
    }
}
