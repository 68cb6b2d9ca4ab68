/*
 * Result dialog for an invite reward that shows the first reward item's thumbnail, name and count
 * with a localized reward message. OK closes it, and the move button closes it and requests the
 * gift list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class DlgkakaoInviteResult : DlgComp
{
    EUIImageButton btn_ok;
    EUIImageButton btn_move;
    
	void Awake ()
    {
        Dictionary<string, object> ctx = App.mdm.PeekCTX() as Dictionary<string, object>;
        Dictionary<string, object> rtnItem = new Dictionary<string, object>();

	    UIPanel grp_result_item = this.FGetComp<UIPanel>("grp_result_item");
		
        UILabel lbl_text = this.FGetComp<UILabel>("lbl_text");
        lbl_text.SetText(string.Empty);
	
	    // Without a context the reward group is hidden; with a context but a null or empty reward,
	    // the group stays visible and the message stays empty.
	    if (ctx != null)
	    {
            rtnItem = (Dictionary<string, object>)ctx["reward"];

            if (rtnItem != null && rtnItem.Count != 0)
		    {
			    UISprite dspr_item = this.FGetComp<UISprite>("grp_result_item/dspr_item");
			    UILabel lbl_item_name = this.FGetComp<UILabel>("grp_result_item/lbl_item_name");

			    // Only the first entry of the reward dictionary is shown; for example, a key with
			    // value 3 shows its localized name followed by " X3".
			    string itemKey = rtnItem.Keys.First();
			    int itemValue = rtnItem.Get<int>(itemKey);
			
                string itemName = App.fn.GetItemLocale(itemKey) + " X" + itemValue;
                lbl_item_name.SetText(itemName);
			    AppTools.ChangeUIThumnail(dspr_item, itemKey, false);
                
                lbl_text.SetText(string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.KAKAO_INVITE_REWARD), App.fn.GetItemLocale(itemKey)));
		    }	
	    }
	    else
	    {
            grp_result_item.SetActiveR(false);
	    }

	    this.AddEvent(btn_ok, this, "btn_ok", "OnBtnOk");
	    // The move handler is attached to the object named "btn_cancel".
	    this.AddEvent(btn_move, this, "btn_cancel", "OnBtnMove");
    }

    void Start()
    {
	
	}
		
	void OnBtnOk()
    {
	    App.mdm.Pop();
    }
	
	void OnBtnMove()
    {
	    App.mdm.Pop();
		
	    // The flag is set before the gift-list request is sent.
	    App.kakao.is_kakao_special = true;
	    App.lp.ReqKakaoGiftList();
    }
}
