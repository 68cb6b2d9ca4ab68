/*
 * Shows one received item in a dialog. Start fills the icon, name and count from the dialog
 * context, or closes the dialog and shows a server error when the context is null or empty. Any
 * click closes it.
 */
using UnityEngine;


public class DlgCashGacha : DlgComp
{
    UISprite dspr_item;
    UILabel lbl_item_name;
    UILabel lbl_item_mount;

    void Start()
    {
        dspr_item = this.FGetComp<UISprite>("dspr_item");
        lbl_item_name = this.FGetComp<UILabel>("lbl_item_name");
        lbl_item_mount = this.FGetComp<UILabel>("lbl_num");

        var ctx = App.mdm.PeekCTX();
        if (ctx == null || ctx.Count == 0)
        {
            App.mdm.Pop();
            App.mdm.Confirm( App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_ERROR), -40f);
            return;
        }
         App.fn.InvalidateItemIconByType(ctx, dspr_item, lbl_item_mount, lbl_item_name);
    }

    void OnClick()
    {
        App.mdm.Pop();
    }
}
