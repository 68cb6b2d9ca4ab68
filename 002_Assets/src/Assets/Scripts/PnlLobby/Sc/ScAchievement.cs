/*
 * Achievement screen whose two tabs, in-progress and completed, share one scroll list. Awake wires
 * the tabs and loads the row template, Start shows the in-progress tab, and each tab button
 * rebuilds the list when pressed. Selecting a row opens the achievement info dialog with the
 * current tab state. ReorderAchieveList updates the achievement manager's lists after a completion
 * and rebuilds the in-progress tab, while ReceiptConfirmMsg shows a notice that depends on the
 * reward type.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ScAchievement : MonoBehaviour {

    UILabel lbl_processing_achievement_count;
    UILabel lbl_finish_achievement_count;
    EUIImageButton btn_back;
    EUIImageButton btn_achievement_list;
    EUIImageButton btn_complete_achievement_list;

    Def.ACHIEVEMENT_STAT achievement_state = Def.ACHIEVEMENT_STAT.NORMAL;
    NScrollList scroll_list;
    UITabControl tab_control;

    void Awake()
    {
        InitComponent();
        InitScrollList();
    }

    void Start()
    {
        InitAchieveList();
    }

    private void InitComponent()
    {
        lbl_processing_achievement_count = this.FGetComp<UILabel>("pnl_mid/grp_processing/lbl_processing_achievement_count");
        lbl_finish_achievement_count     = this.FGetComp<UILabel>("pnl_mid/grp_finish/lbl_finish_achievement_count");

        this.AddEvent(btn_back, this, "grp_button/btn_back", "OnBtnBack");
        // The tab buttons call the list builders directly, so every tab switch clears and refills
        // the scroll list.
        btn_achievement_list = this.AddEvent(btn_achievement_list, this, "pnl_mid/btn_achievement_list", "InitAchieveList");
        btn_complete_achievement_list = this.AddEvent(btn_complete_achievement_list, this, "pnl_mid/btn_complete_achievement_list", "InitCompleteAchieveList");

        GameObject grp_achievement_list_select = this.GetGobj("pnl_mid/grp_achievement_list_select");
        GameObject grp_complete_achievement_list_select = this.GetGobj("pnl_mid/grp_complete_achievement_list_select");
        GameObject grp_finish = this.GetGobj("pnl_mid/grp_finish");
        GameObject grp_processing = this.GetGobj("pnl_mid/grp_processing");

        //탭관련된 부분
        tab_control = this.FGetComp<UITabControl>();
        // Each tab state has one button and two objects, its selection highlight and its counter
        // group. SetState with that state switches between them, and CompleteAdding ends the
        // registration.
        tab_control.AddTabButton((int)Def.ACHIEVEMENT_STAT.NORMAL, btn_achievement_list);
        tab_control.AddTabButton((int)Def.ACHIEVEMENT_STAT.COMPLATE, btn_complete_achievement_list);

        tab_control.AddTabObject((int)Def.ACHIEVEMENT_STAT.NORMAL, grp_achievement_list_select);
        tab_control.AddTabObject((int)Def.ACHIEVEMENT_STAT.NORMAL, grp_processing);
        tab_control.AddTabObject((int)Def.ACHIEVEMENT_STAT.COMPLATE, grp_complete_achievement_list_select);
        tab_control.AddTabObject((int)Def.ACHIEVEMENT_STAT.COMPLATE, grp_finish);
        tab_control.CompleteAdding();
    }

    private void InitScrollList()
    {
        scroll_list = this.FGetComp<NScrollList>("pnl_mid/grp_grid");
        // The prefab is loaded rather than instantiated, and is passed as the row template.
        GameObject go = App.prefab.LoadPrefab("ScrollList/itm_achievement_list");
        scroll_list.Init(go, 1);

        scroll_list.AddConfirmEvt(base.gameObject, "OnClickAchieve");
    }

    void InitAchieveList()
    {
        achievement_state = Def.ACHIEVEMENT_STAT.NORMAL;
        tab_control.SetState((int)achievement_state);

        // The list is cleared first because both tabs fill the same scroll list.
        scroll_list.Clear();

        var lst = App.acm.SortAchieve();

        foreach (AchieveManager.Achieve achieve in lst)
        {
            GameObject go = scroll_list.Add();

            var itm_achieve = go.FGetComp<ItmAchievement>();
            itm_achieve.InvalidateAchievementInfo(achieve);
        }

        // The counter shows the number of rows just added, which is the number of achievements
        // SortAchieve returned.
        lbl_processing_achievement_count.SetText(scroll_list.Count);
	    scroll_list.MoveFront();
    }

    void InitCompleteAchieveList()
    {
        achievement_state = Def.ACHIEVEMENT_STAT.COMPLATE;
		tab_control.SetState((int)achievement_state);

        scroll_list.Clear();

        foreach (int achieve_id in App.acm.complete_achieve_lst)
        {
            GameObject go = scroll_list.Add();

            var itm_achieve = go.FGetComp<ItmAchievement>();
            // Completed rows are built from the id alone, with a null achievement.
            itm_achieve.InvalidateAchievementInfo(null, achieve_id);
        }

        lbl_finish_achievement_count.SetText(scroll_list.Count);
	    scroll_list.MoveFront();
    }

    void OnBtnBack()
    {
        App.sm.Pop(null);
    }

    void OnClickAchieve()
    {
        ItmAchievement a = scroll_list.GetLatestSelectedItem<ItmAchievement>();

        Dictionary<string, object> ctx = new Dictionary<string, object>();
        ctx.Add("achieve", a.m_achieve);
        // The state tells the info dialog which tab the selected row came from.
        ctx.Add("achieve_state", achievement_state);
        App.mdm.Push("dlg_achievement_info", ctx);
    }

    public void ReorderAchieveList(int complete_achieve_id, List<int> new_achieve_id)
    {
		// All dialogs are closed first, because the list under them is about to be rebuilt.
		App.mdm.PopAll();

        // 완료된 도전과제 제거
        foreach (AchieveManager.Achieve achieve in App.acm.m_achieve_lst)
        {
            // The completed id is removed from each of the three lists in turn. Breaking right
            // after Remove ends the foreach, since moving the enumerator of a modified List throws
            // InvalidOperationException.
            if (achieve.id == complete_achieve_id)
            {
                App.acm.m_achieve_lst.Remove(achieve);
                break;
            }
        }

        foreach (AchieveManager.Achieve achieve in App.acm.n_achieve_lst)
        {
            if (achieve.id == complete_achieve_id)
            {
                App.acm.n_achieve_lst.Remove(achieve);
                break;
            }
        }

        foreach (AchieveManager.Achieve achieve in App.acm.d_achieve_lst)
        {
            if (achieve.id == complete_achieve_id)
            {
                App.acm.d_achieve_lst.Remove(achieve);
                break;
            }
        }
        
        // 새로지급된 도전과제 추가
        foreach(int achieve_id in new_achieve_id)
        {
            // Newly granted achievements are built from their ids and added through the manager,
            // and the completed id is then recorded so the completed tab includes it the next time
            // it is built.
            AchieveManager.Achieve new_achieve = new AchieveManager.Achieve(achieve_id);
            App.acm.AddAchieve(new_achieve);
        }

        App.acm.CompleteAchieveAdd(complete_achieve_id);

        // Rebuilding always returns to the in-progress tab, even if the completed tab was showing.
        this.InitAchieveList();
    }

    public void ReceiptConfirmMsg(Dictionary<string, object> achive_reward_info, Def.ACHIEVEMENT_REWARD_TYPE reward_type)
    {
        // Only NORMAL and TITLE show a message; BOOST_ITEM and any other value show nothing. The
        // TITLE case reads the title id from the "title" key and formats its localized name into
        // the message.
        switch (reward_type)
        {
            case Def.ACHIEVEMENT_REWARD_TYPE.NORMAL:
                App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ACHIEVE_SEND_GIFTBOX));
                break;

            case Def.ACHIEVEMENT_REWARD_TYPE.BOOST_ITEM:
                break;

            case Def.ACHIEVEMENT_REWARD_TYPE.TITLE:
                var title_id = achive_reward_info.Get<int>("title");
                string msg = string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ACHIEVE_GET_TITLE), App.db.GetLocale(LOCALE_DB.LT.TITLE_NAME_LOCALE, title_id));
                App.mdm.Confirm(msg);
                break;
        }
    }
}
