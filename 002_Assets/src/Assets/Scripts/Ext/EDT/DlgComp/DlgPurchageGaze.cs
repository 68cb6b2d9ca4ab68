/*
 * Confirms the use of a watch-point potion. Awake shows the owned count, the icon and the message
 * texts. OnBtnOk reads the count again: with none owned it offers the shop, below 100 watch points
 * it requests one use and closes, and at 100 or more it closes and reports that the value is
 * already full.
 */
using UnityEngine;

public class DlgPurchageGaze : DlgComp
{

    EUIImageButton      btn_ok;
    EUIImageButton      btn_cancel;
    GameObject          btn_bonus_item_gacha;
    UISprite            spr_icon;
    UILabel             lbl_sum;


	void Awake () 
    {
        btn_ok.AddEvent(this, "btn_ok", "OnBtnOk");
        btn_cancel.AddEvent(this, "btn_cancel", "OnBtnCancel");

        lbl_sum                 = this.FGetComp<UILabel>("lbl_sum");
        lbl_sum.SetText(App.my.item_info.Get_item_count(Def.ITEM_ID._WATCH_POTION));

        btn_bonus_item_gacha    = this.GetGobj("btn_bonus_item_gacha");
        App.hom.Hide(btn_bonus_item_gacha);

        spr_icon                = this.FGetComp<UISprite>("dspr_icon");
		AppTools.ChangeUISpriteAtlas(spr_icon, "Gstar/UI/ui_2", Def.ITEM_ICON_FILE_NAME.icon_item_watch_point_potion.ToString());
        this.FGetComp<UILabel>("lbl_text1").SetText( App.db.GetLocale(LOCALE_DB.UI_LOCALE.WATCH_POTION_MSG) );
        this.FGetComp<UILabel>("lbl_text2").SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.POTION_COUNT) );
	}
	
    void OnBtnOk()
    {
        // The count is read again here rather than kept from Awake, so a change while the dialog
        // is open is taken into account.
        int count = App.my.item_info.Get_item_count(Def.ITEM_ID._WATCH_POTION);
        if (count <= 0)
        {
            // This dialog is popped before the shop prompt opens; GoShop then pops that prompt and
            // pushes the shop scene.
            App.mdm.Pop();
            App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CONFIRM_GOTO_SHOP), GoShop);
        }
        else
        {
            int watch_count = App.my.dungeon.watch_point;
            if (watch_count < 100)
            {
                App.lp.ReqUseItem("wppo", 1, 0);
                App.mdm.Pop();
            }
            else
            {
                App.mdm.Pop();
                App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ALREADY_FULL));
            }
        }
    }

    void GoShop()
    {
        App.mdm.Pop();
        App.sm.Push("pnl_shop");
    }

    void OnBtnCancel()
    {
        App.mdm.Pop();
    }
}
