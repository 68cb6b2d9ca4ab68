/*
 * Confirmation dialog for changing the profile card, showing the thumbnails for the "before" and
 * "after" card uids from the dialog context. OK sends a profile support request for the new card,
 * and Cancel just closes the dialog.
 */
using UnityEngine;
using System.Collections.Generic;

public class DlgEditProfile : DlgComp
{
    
    EUIImageButton btn_cancel;
    EUIImageButton btn_ok;

    UISlicedSprite dspr_card_thumnail_before;
    UISlicedSprite dspr_card_thumnail_after;

    UILabel lbl_text;

    int before_carduid = -1;
    int after_carduid = -1;

	void Start ()
    {
        // Both keys are read and unboxed as int, so the caller must supply them as int values.
        Dictionary<string, object> ctx = App.mdm.PeekCTX();
        before_carduid = (int)ctx["before"];
        after_carduid = (int)ctx["after"];
	
        InitComponent();
        UpdateAtlase(before_carduid, after_carduid);
    }

    void InitComponent()
    {
	    this.AddEvent(btn_cancel, this, "btn_cancel", "OnBtnCancel");
	    this.AddEvent(btn_ok, this, "btn_ok", "OnBtnOk");

        lbl_text = this.FGetComp<UILabel>("lbl_text");
        lbl_text.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.PROFILE_CARD_CONFIRM));

        dspr_card_thumnail_before = this.FGetComp<UISlicedSprite>("dspr_card_thumnail");
        dspr_card_thumnail_after = this.FGetComp<UISlicedSprite>("dspr_card_thumnail_before");
    }


    void UpdateAtlase(int before_carduid , int after_carduid)
    {
        AppTools.ChangeCardSpriteAtlas(dspr_card_thumnail_before,before_carduid, Def.SPRITE_SUBSET._thumbnail_image);
        AppTools.ChangeCardSpriteAtlas(dspr_card_thumnail_after, after_carduid, Def.SPRITE_SUBSET._thumbnail_image);
    }
    void OnBtnCancel()
    {
        App.mdm.Pop();
    }

    void OnBtnOk()
    {
	    // OK does not pop the dialog here; it only sends the request with the new card uid.
	    App.lp.ReqProfileSupport(after_carduid, Def.SUPPPORT_TYPE.PROFILE);
    }
}
