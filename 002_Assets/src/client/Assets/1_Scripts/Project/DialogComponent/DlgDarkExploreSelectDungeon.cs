/*
 * Lets the player choose a dark-explore dungeon from the rows of the DARK_EXPLORE table. Awake
 * sets up the list and hides both reward buttons of the layout. Start adds one item per table key
 * in ascending numeric order. Confirming an item tells the DarkExplore scene which dungeon was
 * chosen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DlgDarkExploreSelectDungeon : DlgComp
{
    #region widgets
    private NScrollList scroll_lst;

    private UILabel lbl_msg;

    private EUIImageButton btn_cancel;

    #endregion

    #region MonoBehaviour
    private void Awake()
    {
        InitComponent();
    }
    #endregion

    #region Private Functions

    private void InitComponent()
    {
        scroll_lst = this.FGetComp<NScrollList>("grp_grid");
        scroll_lst.Init(App.prefab.LoadPrefab("ScrollList/itm_dark_explore_dungeon"), 1);

        btn_cancel.AddEvent(this, "pnl_description/btn_cancel", "OnBtnCancel");

        // Both reward buttons of the layout are hidden here. Only cancel and item confirmation
        // stay active in this dialog.
        GameObject get_all_btn = this.GetGobj("pnl_description/btn_get_select");
        App.hom.Hide(get_all_btn);

        GameObject get_select_btn = this.GetGobj("pnl_description/btn_get_all");
        App.hom.Hide(get_select_btn);

        lbl_msg = this.FGetComp<UILabel>("pnl_description/lbl_msg");
        lbl_msg.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.DARK_EXPLORE_DUNGEON_DESC));
    }

    private void Start()
    {
        SetScroll();
    }

    private void SetScroll()
    {
        scroll_lst.Clear();
        List<int> sort_list = new List<int>();
        Dictionary<string, object> dun_table = App.db.GetTable(DATA_DB.DT.DARK_EXPLORE);
        foreach (KeyValuePair<string,object> kvp in dun_table)
        {            
            // Table keys are strings and must parse as integers, or Convert.ToInt32 throws.
            int key = Convert.ToInt32(kvp.Key);
            sort_list.Add(key);
        }
        // Sorting as numbers puts key 10 after 9, where a string sort would put "10" before "9".
        sort_list.Sort((x, y) => x - y);
        foreach(var index in sort_list)
        {
            scroll_lst.Add().FGetComp<ItmDarkExploreDungeon>().SetItm(index);
        }
        // The scroll list calls OnSelected by name on this object when an item is confirmed.
        scroll_lst.AddConfirmEvt(this.gameObject, "OnSelected");
    }
    private void OnBtnCancel()
    {
        App.mdm.Pop();
    }

    #endregion

    public void OnSelected(ItmDarkExploreDungeon itm)
    {
        if(itm != null)
        {
            // This needs the DarkExplore scene on top of the scene stack to receive the chosen
            // dungeon id.
            App.sm.PeekComp<ScDarkExplore>().SelectDungeon(itm.dun_id);
        }
    }
}
