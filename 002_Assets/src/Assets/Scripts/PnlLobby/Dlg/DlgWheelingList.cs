/*
 * Sort-option picker that lists every value of the owned-card sort enum in a scroll list and
 * applies the confirmed option to whichever screen is on top. Awake builds a hidden row template,
 * and Start adds one row per enum value. OnConfirmed stores the choice and queues Sort to run
 * after the dialog closes. Sort then dispatches on the top screen's panel name.
 */
using System;
using UnityEngine;

public class DlgWheelingList : DlgComp
{
    NScrollList scroll_list;
    ItmWheelingList itm;
    GameObject go;

    public DlgWheelingList()
    {

    }


    void Awake()
    {
        this.AddEvent(this.FGetComp<UIButtonMessage>("btn_back"), this.gameObject, "OnBack");
        scroll_list = this.FGetComp<NScrollList>("grp_list");
        scroll_list.start_p = new Vector2(0,-90);
        // This instance is the template that NScrollList.Init copies rows from; it is hidden so it
        // does not show itself and is destroyed once a choice is confirmed.
        go = App.prefab.InstantiatePrefab("ScrollList/itm_wheeling_list");
        App.hom.Hide(go);
        this.FGetComp<ItmWheelingList>(go);
        scroll_list.Init(go, 1);
    }

    void Start()
    {
        Def.OWN_CARD_LIST_SORT_OPT[] enums = (Def.OWN_CARD_LIST_SORT_OPT[]) Enum.GetValues(typeof(Def.OWN_CARD_LIST_SORT_OPT));
        foreach(Def.OWN_CARD_LIST_SORT_OPT e in enums)
        {
            scroll_list.Add().FGetComp<ItmWheelingList>().Init(e);
        }
        scroll_list.AddConfirmEvt(this.gameObject, "OnConfirmed");
    }

    void OnConfirmed(ItmWheelingList itm)
    {
        this.itm = itm;
        // Sort is queued rather than called directly, so it runs after the dialog's out sequence
        // ends and works on the screen that is on top at that point.
        this.AddOutEndEvent(Sort);
        App.mdm.Pop();
        UnityEngine.Object.Destroy(go);
    }

    void Sort()
    {
        var screenItem = App.sm.Peek() as ScreenItem;
        var screenName = screenItem.pnl_name;
        // Only these four panel names react, and any other screen is left unsorted. The own-card
        // list passes true as the second argument; the other three pass false.
        switch (screenName)
        {
            case "pnl_own_card_list":
                var scPnlOwnCardList = App.sm.PeekComp<ScPnlOwnCardList>();
                scPnlOwnCardList.SortOwnCardList(itm.opt, true);
                break;

            case "pnl_guild_guardian_devil_edit":
                    var scGuardianEdit= App.sm.PeekComp<ScGuardianEdit>();
                    scGuardianEdit.AddScrollItm(itm.opt, false);
                    break;

            case "pnl_guardian_devil_card_sell":
                    var scGuardianCardList = App.sm.PeekComp<ScGuardianCardList>();
                    scGuardianCardList.SortOwnCardList(itm.opt, false);
                    break;
            case "pnl_storage":
                    var scStorage = App.sm.PeekComp<ScStorage>();
                    scStorage.SortOwnCardList(itm.opt, false);
                    break;

            default:
                break;
        }
    }

    public void Move(int amount)
    {
        scroll_list.Move(amount);
    }

    void OnBack()
    {
        App.mdm.Pop();
    }
    
}
