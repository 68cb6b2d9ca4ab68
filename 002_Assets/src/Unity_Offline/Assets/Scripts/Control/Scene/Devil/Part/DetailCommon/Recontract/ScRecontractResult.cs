/*
 * Shows the result of a recontract. Start reads the old and new card from the current scene
 * context, draws the new card, fills each AP, DP and HP total with its difference from the old
 * card, and lights one up, no-change or down marker per stat. It also sets rank-based stat sprites
 * and power sprites for both cards. A click anywhere on the enlarged collider pops the scene once,
 * passing the new card back with the recontract power state.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScRecontractResult : MonoBehaviour {
    private Card before_card;
    private Card new_card;
    private UILabel lbl_ap_after;
    private UILabel lbl_dp_after;
    private UILabel lbl_hp_after;
    private UISprite dspr_ap_after;
    private UISprite dspr_dp_after;
    private UISprite dspr_hp_after;

    private bool is_click = false;

    void Awake()
    {
        // The collider is resized to 2000 by 2000 at z -70, so taps over that wide area in front
        // of the panel reach this object's OnClick.
        BoxCollider col = this.FGetComp<BoxCollider>();
        col.center = new Vector3(0f, 0f, -70f);
        col.size = new Vector3(2000f, 2000f, 1f);
    }

    void Start()
    {
        // Both context keys must be present and hold Card values; a missing key or a wrong type
        // throws here, before anything is drawn.
        Dictionary<string, object> ctx = App.sm.PeekCTX();
        before_card = (Card)ctx["before_card"];
        new_card = (Card)ctx["new_card"];
        this.FGetComp<GoCard>("pnl_mid/grp_card/dlg_card_front").SetCard(new_card, Def.SPRITE_SUBSET._card);
        UpdateData();
    }

    void UpdateData()
    {
        string p = "pnl_mid/grp_result/";

        // All nine markers are hidden first, so that at most one marker per stat is left showing
        // after the checks below.
        this.GetGobj(p + "spr_ap_down").SetActiveR(false);
        this.GetGobj(p + "spr_ap_no_change").SetActiveR(false);
        this.GetGobj(p + "spr_ap_up").SetActiveR(false);
        this.GetGobj(p + "spr_dp_down").SetActiveR(false);
        this.GetGobj(p + "spr_dp_no_change").SetActiveR(false);
        this.GetGobj(p + "spr_dp_up").SetActiveR(false);
        this.GetGobj(p + "spr_hp_down").SetActiveR(false);
        this.GetGobj(p + "spr_hp_no_change").SetActiveR(false);
        this.GetGobj(p + "spr_hp_up").SetActiveR(false);

        this.FGetComp<UILabel>(p + "lbl_ap_total").SetText(new_card.ap);
        this.FGetComp<UILabel>(p + "lbl_dp_total").SetText(new_card.dp);
        this.FGetComp<UILabel>(p + "lbl_hp_total").SetText(new_card.hp);

        lbl_ap_after = this.FGetComp<UILabel>(p + "lbl_ap_after");
        lbl_dp_after = this.FGetComp<UILabel>(p + "lbl_dp_after");
        lbl_hp_after = this.FGetComp<UILabel>(p + "lbl_hp_after");

        // Each label shows new minus old, e.g. AP 120 before and 150 after gives 30, and -15 for a
        // drop.
        lbl_ap_after.SetText(new_card.ap - before_card.ap);
        lbl_dp_after.SetText(new_card.dp - before_card.dp);
        lbl_hp_after.SetText(new_card.hp - before_card.hp);

        dspr_ap_after = this.FGetComp<UISprite>(p + "dspr_ap_after");
        dspr_dp_after = this.FGetComp<UISprite>(p + "dspr_dp_after");
        dspr_hp_after = this.FGetComp<UISprite>(p + "dspr_hp_after");

        // The rank suffix picks the sprite names for the three stat images from the same atlas.
        string rank = App.fn.GetIconRank(new_card.rank);
        AppTools.ChangeUISpriteAtlas(dspr_ap_after, "Gstar/UI/text_dspr_image_text", "text_image_ap_" + rank);
        AppTools.ChangeUISpriteAtlas(dspr_dp_after, "Gstar/UI/text_dspr_image_text", "text_image_dp_" + rank);
        AppTools.ChangeUISpriteAtlas(dspr_hp_after, "Gstar/UI/text_dspr_image_text", "text_image_hp_" + rank);

        this.FGetComp<UISprite>(p + "dspr_power_before").spriteName = App.fn.GetPowerSpriteName(before_card.power, before_card.rank);
        this.FGetComp<UISprite>(p + "dspr_power_after").spriteName = App.fn.GetPowerSpriteName(new_card.power, new_card.rank);

        // The sign is read back from the label text, so this relies on SetText writing a plain
        // integer; "-15" parses to -15 and shows the down marker, while non-numeric text would
        // throw a FormatException.
        int temp = System.Convert.ToInt32(lbl_ap_after.text);
        if(temp > 0)
        {
            this.GetGobj(p + "spr_ap_up").SetActiveR(true);
        }
        else if(temp == 0)
        {
            this.GetGobj(p + "spr_ap_no_change").SetActiveR(true);
        }
        else if(temp < 0)
        {
            this.GetGobj(p + "spr_ap_down").SetActiveR(true);
        }

        temp = System.Convert.ToInt32(lbl_dp_after.text);
        if (temp > 0)
        {
            this.GetGobj(p + "spr_dp_up").SetActiveR(true);
        }
        else if (temp == 0)
        {
            this.GetGobj(p + "spr_dp_no_change").SetActiveR(true);
        }
        else if (temp < 0)
        {
            this.GetGobj(p + "spr_dp_down").SetActiveR(true);
        }

        temp = System.Convert.ToInt32(lbl_hp_after.text);
        if (temp > 0)
        {
            this.GetGobj(p + "spr_hp_up").SetActiveR(true);
        }
        else if (temp == 0)
        {
            this.GetGobj(p + "spr_hp_no_change").SetActiveR(true);
        }
        else if (temp < 0)
        {
            this.GetGobj(p + "spr_hp_down").SetActiveR(true);
        }
    }

    void OnClick()
    {
        // is_click is never reset, so only the first click pops the scene even if more clicks
        // arrive before it closes.
        if (is_click)
            return;
        is_click = true;

        // This context is handed to the scene revealed by Pop and carries the new card to it.
        Dictionary<string, object> ctx = new Dictionary<string, object>();
        ctx.Add("devil_work_state", Def.DEVIL_WORK_STATE.RECONTRACT);
        ctx.Add("recontract_state", Def.RECONTRACTSTAT.POWER);
        ctx.Add("card", new_card);
        App.sm.Pop(ctx);
    }
}
