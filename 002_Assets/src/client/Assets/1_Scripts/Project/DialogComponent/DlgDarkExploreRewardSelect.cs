/*
 * Lets the player collect dark-explore rewards, either the selected ones or all of them. Awake
 * takes the reward list from the DarkExplore scene, or an empty list if the scene is absent. It
 * fills a scroll list with one item per reward and wires three buttons. Both collect buttons ask
 * for confirmation first. On confirm, the reward indexes are gathered from the list items, the
 * dialog stack is popped, and one request sends them.
 */
using System.Collections.Generic;
using UnityEngine;

public class DlgDarkExploreRewardSelect : DlgComp
{
    #region widgets
    private NScrollList scroll_list;

    private UILabel lbl_msg;

    private EUIImageButton btn_get;
    private EUIImageButton btn_cancel;

    private EUIImageButton btn_get_all;
    #endregion

    #region MonoBehaviour
    private void Awake()
    {
        List<object> reward_list = new List<object>();
        ScDarkExplore sc = App.sm.PeekComp<ScDarkExplore>();
        if (sc != null)
        {
            reward_list = sc.Darkexploreinfo.reward_list;
        }

        scroll_list = this.FGetComp<NScrollList>("grp_grid");
        scroll_list.Init(App.prefab.LoadPrefab("ScrollList/itm_reward_list"), 30);

        lbl_msg = this.FGetComp<UILabel>("pnl_description/lbl_msg");
        lbl_msg.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.DARK_EXPLORE_REWARD_DESC));

        btn_get.AddEvent(this, "pnl_description/btn_get_select", "BtnGet");
        btn_cancel.AddEvent(this, "pnl_description/btn_cancel", "BtnCancel");        
        btn_get_all.AddEvent(this, "pnl_description/btn_get_all", "BtnGetAll");

        UpdateRewardList(reward_list);
    }
    #endregion

    #region private functions
    private void UpdateRewardList(List<object> reward_list)
    {
        scroll_list.Clear();

        for (int i = 0; i < reward_list.Count; i++)
        {
            // Each entry must be a dictionary. The item receives its list position i together with
            // the entry.
            Dictionary<string, object> reward_info = reward_list.Get<Dictionary<string, object>>(i);

            ItmRewardList itm_reward = scroll_list.Add().FGetComp<ItmRewardList>();

            if (itm_reward != null)
            {
                itm_reward.SetItem(i, reward_info);
            }
        }

        scroll_list.MoveFront();
    }

    private void BtnGet()
    {
        App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.DARK_EXPLORE_REWARD_WARNING), GetReward);
    }

    private void BtnGetAll()
    {
        App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.DARKEXPLORE_REWARD_ALL_GET_WARNING), GetRewardAll);
    }

    private void BtnCancel()
    {
        // Cancel also refreshes the DarkExplore scene's main panel after closing; the collect
        // paths do not do this here.
        App.mdm.Pop();

        ScDarkExplore sc = App.sm.PeekComp<ScDarkExplore>();
        if (sc != null)
        {
            sc.InvalidateMainPnl();
        }
    }

    void GetRewardAll()
    {
        List<int> out_reward_list = new List<int>();

        // Every item in the list adds its reward_index, whether or not it is selected.
        List<ItmRewardList> itm_reward_list = scroll_list.GetItems<ItmRewardList>();

        if (itm_reward_list != null)
        {
            foreach (ItmRewardList itm_reward in itm_reward_list)
            {
                out_reward_list.Add(itm_reward.reward_index);
            }
        }

        // The dialog stack is popped before the request is sent.
        App.mdm.Pop();

        App.lp.ReqDarkExploreReward(out_reward_list);
    }

    private void GetReward()
    {
        List<int> select_list = new List<int>();

        // Only selected items count. With nothing selected, or a null result, an empty list is
        // still sent.
        List<ItmRewardList> itm_reward_list = scroll_list.GetSelectedItems<ItmRewardList>();

        if (itm_reward_list != null)
        {
            foreach (ItmRewardList itm_reward in itm_reward_list)
            {
                int reward_idx = itm_reward.reward_index;
                select_list.Add(reward_idx);
            }
        }

        App.mdm.Pop();

        App.lp.ReqDarkExploreReward(select_list);
    }
    #endregion
}
