/*
 * Two-button dialog for one slot of the player's two-entry wish list, chosen by the 1-based
 * "select" value in the dialog context. Change opens the owned-card list in single-selection
 * layout, leaving out wish-listed and dark-explore cards. Delete sends a user-info request that
 * clears the chosen slot and keeps the other.
 */
using UnityEngine;
using System.Collections.Generic;

public class DlgWishSelect : DlgComp
{
    EUIImageButton btn_change;
    EUIImageButton btn_delete;

	void Awake ()
    {
        InitComponent();
	}
	
	void Start ()
    {
	
	}

	void Update ()
    {
	
	}

    void InitComponent()
    {
	    btn_change = this.AddEvent(btn_change, this, "btn_change", "OnBtnChange");
	    btn_delete = this.AddEvent(btn_delete, this, "btn_delete", "OnBtnDelete");
    }

    void OnBtnChange()
    {
        // The context is read before Pop so that it still belongs to this dialog.
        Dictionary<string, object> ctx = App.mdm.PeekCTX();
        int select = (int)ctx["select"];
        App.mdm.Pop();

	    // The two flags are combined so that cards in either state are left out of the selection.
	    Def.EXCEPTUID_STATE except_stat = Def.EXCEPTUID_STATE.WISHLIST;
        except_stat |= Def.EXCEPTUID_STATE.DARKEXPLORE;
	    List<int> except_uids = App.fn.GetExceptUid(except_stat);

        // When every card counted outside trades is excluded, there is nothing to pick, so a
        // notice is shown instead of the card list.
        if (except_uids.Count == App.my.GetCardCountWithoutTrade())
        {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SELECT_CARD_LIST_EMPTY));
            return;
        }


        // Because "select" is 1-based, slot 1 reads index 0 of the wish list for the current card.
        Dictionary<string, object> cbk_ctx = 
            new Dictionary<string, object>() 
        {
                { "layout", ScPnlOwnCardList.LAYOUT.SINGLE }, 
                { "cd_list", App.my.cardlist }, 
                { "except_uids", except_uids},
                { "card", App.my.user_info.GetWishList()[select - 1] },
                { "select", select }
        };		
	    App.sm.PushCom<ScPnlOwnCardList>("pnl_own_card_list", cbk_ctx);

    }

    void OnBtnDelete()
    {
        Dictionary<string, object> ctx = App.mdm.PeekCTX();
        int select = (int)ctx["select"];
        App.mdm.Pop();

        UserInfo ui = App.my.user_info;
	    Card[] wishList = App.my.user_info.GetWishList();
	    // The request always carries both slots. Deleting slot 1 sends -1 for the first slot and
	    // the second card's uid (or -1 if that slot is empty); slot 2 does the reverse. Any other
	    // select value sends nothing.
	    if (select == 1)
	    {
		    int tmpWishCarduid = -1;
		    if (wishList[1] != null) 
                tmpWishCarduid = wishList[1].carduid;
            App.lp.ReqSetUserInfo(ui.Get_greeting(), ui.Get_nickname(), -1, tmpWishCarduid);
	    }
	    else if (select == 2)
	    {
		    int tmpWishCarduid = -1;
		    if (wishList[0] != null) 
                tmpWishCarduid = wishList[0].carduid;
		    App.lp.ReqSetUserInfo(ui.Get_greeting(), ui.Get_nickname(), tmpWishCarduid, -1);
	    }
    }
}
