/*
 * Lists request stories for selection. Start clears the current dungeon and tutorial flag, then
 * builds a scroll list with one item per unlocked story. Focusing an item shows its title and
 * description. Confirming it, through the list or the decision button, opens the request screen
 * with its story id unless the item is restricted.
 */
using System.Collections.Generic;
using UnityEngine;


public class ScRequestSelect : MonoBehaviour
{
    EUIImageButton btn_back;
    EUIImageButton btn_decision;
    NScrollList scroll_list;
    UILabel lbl_story;
    UILabel lbl_number;

    void Start()
    {
        App.my.dungeon = null;
        App.my.tutorial_playing = false;
        this.GetGobj("pnl_mid/grp_tuto").SetActiveR(false);
        App.sound.Play("bg_lobby");

        InitComponent();
        InitRequestList();
        UpdateRequestList();
    }

    void InitComponent()
    {
        string bottom = "pnl_bottom/grp_button";

        btn_back.AddEvent(this, bottom, "btn_back", "OnBtnBack");
        btn_decision.AddEvent(this, bottom, "btn_decision", "OnBtnDecision");
        lbl_story = this.FGetComp<UILabel>("lbl_story");
        lbl_number = this.FGetComp<UILabel>("pnl_mid/lbl_number");
    }

    void InitRequestList()
    {
        scroll_list = this.FGetComp<NScrollList>("pnl_mid/grp_request_list");
        scroll_list.Init(App.prefab.LoadPrefab("ScrollList/itm_request"));
        scroll_list.start_p = new Vector2(205f,0);
    }

    void UpdateRequestList()
    {
        int cnt = App.my.story_info.GetCompletedCount();
        // cnt is the completed count minus tutorial clears, and the loop adds cnt + 1 items,
        // capped at 49. For example, 5 completed and 1 tutorial give items 0 to 4.
        cnt -= App.my.story_info.IsTutorialClearCount();

        for (int i = 0; i <= cnt; ++i)
        {
            if (i > 48)
                break;

            var req = scroll_list.Add().FGetComp<ItmRequest>();
            req.Init(i);
        }
        
        scroll_list.SetDragAmount(100);
        scroll_list.AddConfirmEvt(gameObject, "OnConfirmed");
        scroll_list.AddFocusEvt(gameObject, "OnFocused");
        // Scrolls to the last item, the highest story index added.
        scroll_list.MoveLast();
    }
    
    void OnBtnBack()
    {
        App.lp.ReqMainExplore(0);
    }

    void OnBtnDecision()
    {
        ItmRequest i = scroll_list.GetLatestSelectedItem<ItmRequest>();
        // Nothing happens when no item has been selected.
        if (i == null)
        {
            return;
        }

        OnConfirmed(i);
    }

    void OnConfirmed(ItmRequest itm)
    {
        if(itm.is_restricted)
        {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.RESULT_ENTDUN_INSUFFICIENT_LEVEL), -40f);
        }
        else
        {
            int id = itm.story_id;
            App.sm.Push("pnl_request",
                new Dictionary<string, object>{{"story_id",id}});
        }
    }

    void OnFocused(ItmRequest itm)
    {
        int id = itm.story_id;

        string story_title = App.db.GetLocale(LOCALE_DB.LT.STORY_TITLE_LOCALE, id);
        string story_desc = App.db.GetLocale(LOCALE_DB.LT.STORY_DESC_LOCALE, id);

        lbl_number.SetText(story_title);
        lbl_story.SetText(story_desc);
    }
}
