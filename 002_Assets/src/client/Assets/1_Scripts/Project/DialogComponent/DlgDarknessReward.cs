/*
 * Lists the abyss record rewards in a scroll list and closes on cancel. Awake sets up the list and
 * the cancel button. Start takes the table as sorted by App.fn.GetSortTable and adds one item per
 * row.
 */
using System.Collections.Generic;
using UnityEngine;

public class DlgDarknessReward : MonoBehaviour
{
    #region private variavles
    private EUIImageButton btn_cancel;
    private NScrollList scroll;
    #endregion private variavles

    #region MonoBehaviour
    private void Awake()
    {
        InitScrollList();
        btn_cancel.AddEvent(this, "dlg_info/btn_cancel", "OnBtnBack");
    }

    private void Start()
    {
        AddItem();
    }
    #endregion

    #region private function
    private void AddItem()
    {
        List<Pair<int, List<object>>> abyss_record_reward = App.fn.GetSortTable(DATA_DB.DT.ABYSS_RECORD_REWARD);
        foreach (var itms in abyss_record_reward)
        {
            // Only the row's value list v goes to the item; the key is not passed.
            var itm = itms.v;
            scroll.Add().FGetComp<ItmDarknessReward>().UpdateItm(itm);
        }
    }

    private void InitScrollList()
    {
        scroll = this.FGetComp<NScrollList>("grp_grid");
        scroll.Init(App.prefab.LoadPrefab("ScrollList/itm_darkness_cell_reward"), 1);
    }

    private void OnBtnBack()
    {
        App.mdm.Pop();
    }
    #endregion
}
