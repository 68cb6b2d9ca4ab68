/*
 * Confirms the use of a health, party-health or revive potion from parameters that the dialog
 * manager provides. Awake reads the item type, the owned count and, for revive potions only, a
 * card uid. It then fills the icon and message text for that type. OnBtnSet sends the player to
 * the shop when none are owned; otherwise it branches by type into a target-selection dialog, a
 * party-health use request guarded by a full-HP check, or a revive request for the stored card.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DlgPotion : DlgComp
{
    EUIImageButton      btn_ok;
    EUIImageButton      btn_cancel;
    GameObject          btn_bonus_item_gacha;
    UISprite		    dspr_potion;
    UILabel             lbl_sum;
    UILabel             lbl_text1;
    UILabel             lbl_text2;

    private Def.ITEM_ID type;
    private int potion_cnt;
    private int card_uid;

    private void Awake()
    {
        Dictionary<string, object> prm = App.mdm.PeekCTX();

        // The value under "type" is unboxed as int and then cast, so the context must store it as
        // an int. "uid" is read only for revive potions, and the other types keep -1.
        type        = (Def.ITEM_ID)(int)prm["type"];
        potion_cnt  = (int)prm["potion"];
        card_uid    = (type == Def.ITEM_ID._REVIVE_POTION ? (int)prm["uid"] : -1);

        InitComponent(potion_cnt);
    }

    void InitComponent(int _potion_cnt)
    {
        btn_ok.AddEvent(this, "btn_ok", "OnBtnSet");
        btn_cancel.AddEvent(this, "btn_cancel", "OnBtnCancel");

        btn_bonus_item_gacha    = this.GetGobj("btn_bonus_item_gacha");
        App.hom.Hide(btn_bonus_item_gacha);

        lbl_sum                 = this.FGetComp<UILabel>("lbl_sum");
		lbl_sum.SetText("X" + _potion_cnt.ToString());

        dspr_potion             = this.FGetComp<UISprite>("dspr_icon");
		// The icon name comes from casting the item id to ITEM_ICON_FILE_NAME, so the two enums
		// must share numeric values for each potion type.
		AppTools.ChangeUISpriteAtlas(dspr_potion, "Gstar/UI/ui_2", ((Def.ITEM_ICON_FILE_NAME)type).ToString());

        lbl_text1               = this.FGetComp<UILabel>("lbl_text1");
        lbl_text2               = this.FGetComp<UILabel>("lbl_text2");
        lbl_text2.SetText( App.db.GetLocale(LOCALE_DB.UI_LOCALE.POTION_COUNT) );
        switch (this.type)
        {
            case Def.ITEM_ID._HEALTH_POTION:
                lbl_text1.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.HEALTH_POTION_MSG));
                break;
            case Def.ITEM_ID._P_HEALTH_POTION:
                lbl_text1.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.PARTY_HEALTH_POTION_MSG));
                break;
            case Def.ITEM_ID._REVIVE_POTION:
                lbl_text1.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.REVIVE_POTION_MSG));
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Uses the count captured in Awake, not a fresh lookup. The single health potion replaces this
    /// dialog with the party picker instead of sending a request here.
    /// </summary>
    void OnBtnSet()
    {
        if (this.potion_cnt <= 0)
        {
            App.mdm.Pop();
            App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CONFIRM_GOTO_SHOP), GoShop);
        }
        else
        {
            if (this.type == Def.ITEM_ID._HEALTH_POTION)
            {
                App.mdm.Replace("dlg_potion_select");
            }
            else if (this.type == Def.ITEM_ID._P_HEALTH_POTION)
            {
                ScDungeon dungeon = App.sm.PeekComp<ScDungeon>();
                if (dungeon != null)
                {
                    // A party-health request is sent only while some member is below full HP. If
                    // ScDungeon is missing, nothing happens and the dialog stays open.
                    if (dungeon.Check_Party_Hp_Full() == false)
                    {
                        App.lp.ReqUseItem("phpo", 1, 0);
                    }
                    else
                    {
                        App.mdm.Pop();
                        App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ALREADY_FULL));
                    }
                }
            }
            else if (this.type == Def.ITEM_ID._REVIVE_POTION)
            {
                App.lp.ReqUseItem("rpo", 1, this.card_uid);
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
