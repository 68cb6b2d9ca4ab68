/*
 * Shows the crew ranking for one battle area, using data from the current scene context. Awake
 * wires up the back button, finds the labels and prepares the list. Start reads "echo" for the
 * area number and name, and "ranking" for the rows. The back button sends a battlefield request
 * instead of popping the scene.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScGuildPvpRanking : MonoBehaviour
{
    private EUIImageButton                          btn_back        = null;
    
    private NScrollList                             scroll          = null;

    private UILabel                                 lbl_title       = null;
    private UILabel                                 lbl_area_name   = null;

    /*===========================================================================*/
    private void Awake()
    {
        InitComponent();
        InitScrollList();
    }


    private void Start()
    {
        var ctx = App.sm.PeekCTX();

        int echo = ctx.Get<int>("echo");

        // echo is both the number formatted into the title and the area locale key, so echo 3
        // gives a title with 3 and area name entry 3.
        string title = string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NUM_AREA), echo);
        lbl_title.SetText(title);
        
        string area_desc = App.db.GetLocale(LOCALE_DB.LT.AREA_LOCALE, echo);
        lbl_area_name.SetText(area_desc);
        
        List<object> rankingInfo = ctx.Get<List<object>>("ranking");
        AddScrollItem(rankingInfo);
    }

    /*===========================================================================*/
    private void InitComponent()
    {
        btn_back.AddEvent(this, "pnl_bottom/grp_button/btn_back", "OnBtnBack");
        
        lbl_title   = this.FGetComp<UILabel>("pnl_mid/lbl_title");
        lbl_area_name = this.FGetComp<UILabel>("pnl_mid/lbl_area_name");
    }

    /*===========================================================================*/
    private void InitScrollList()
    {
        scroll  = this.FGetComp<NScrollList>("pnl_mid/grp_grid");
        scroll.Init(App.prefab.LoadPrefab("ScrollList/itm_guild_pvp_ranking"), 1, false);
    }

    /*===========================================================================*/
    private void AddScrollItem(List<object> ranking_info)
    {
        // Each ranking entry is a positional list read in a fixed order: havoc score, echo,
        // points, crew id, registration id, leader card number, leader base number, crew name. A
        // reordered list would put its values into the wrong fields.
        foreach (List<object> info in ranking_info)
        {
            int idx                 = 0;
            int havoc_score         = info.Get<int>(idx++);
            int echo                = info.Get<int>(idx++);
            int points              = info.Get<int>(idx++);
            int crew_id             = info.Get<int>(idx++);
            int reg_id              = info.Get<int>(idx++);
            int leader_card_num     = info.Get<int>(idx++);
            int leader_card_base_num = info.Get<int>(idx++);
            string crew_name        = info.Get<string>(idx++);

            // The values are bundled into a PvpRankingUser, so the row item takes a single
            // argument.
            PvpRankingUser user = new PvpRankingUser(havoc_score, echo, points, crew_id, reg_id, leader_card_num, leader_card_base_num, crew_name);

            var obj = scroll.Add();
            ItmGuildPvpRanking itm = obj.FGetComp<ItmGuildPvpRanking>();
            itm.UpdateInfo(user);
        }
    }

    /*===========================================================================*/
    private void OnBtnBack()
    {
        App.lp.ReqCrewBattleField();
    }
}
