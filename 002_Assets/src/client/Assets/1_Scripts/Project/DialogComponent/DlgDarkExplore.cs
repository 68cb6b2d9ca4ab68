/*
 * Lists four dark-explore choices for the dungeon held by the current DarkExplore scene. Awake
 * takes the dungeon id from that scene, if it is present. Start fills the groups grp_1 to grp_4
 * with their index and that id. It then shows a description formatted with the hour count.
 */
using UnityEngine;

public class DlgDarkExplore : DlgComp
{
    #region widget

    private UILabel lbl_msg;

    private EUIImageButton btn_cancel;

    private GameObject[] grp_explore = new GameObject[4];

    #endregion //widget

    private int dun_id;

    #region cycle

    private void Awake()
    {
        ScDarkExplore sc = App.sm.PeekComp<ScDarkExplore>();
        if (sc != null)
        {
            // When no DarkExplore scene is on top, dun_id keeps its default of 0 and is still
            // passed to every slot.
            dun_id = sc.GetDunID();
        }
    }

    private void Start()
    {
        InitComponent();
    }
    #endregion //cycle

    private void InitComponent()
    {
        btn_cancel.AddEvent(this, "pnl_description/btn_cancel", "OnBtnCancel");

        // The slot index i runs 0 to 3, while the object names run grp_1 to grp_4.
        for (int i = 0; i < 4; ++i)
        {
            grp_explore[i] = this.GetGobj("grp_" + (i + 1));
            grp_explore[i].FGetComp<GoDarkExploreSelect>().SetDarkExploreInfo(i, dun_id);
        }

        lbl_msg = this.FGetComp<UILabel>("pnl_description/lbl_msg");
        string msg = string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.DARK_EXPLORE_COIN_DESC), Def.DARK_DUNGEON_HOUR_NUMBER);
        lbl_msg.SetText(msg);
    }

    #region Private Functions

    private void OnBtnCancel()
    {
        App.mdm.Pop();
    }
    #endregion //Private Functions
}
