/*
 * Shows a before/after comparison of party combat stats and lets the player accept or dismiss the
 * change. Start reads the current and proposed party's attack, defense, health and strength totals
 * from the context on top of the screen stack, along with an explanation text and an OK callback.
 * It fills the two label groups, then passes both strength totals to UpdatePartyInfoUi to choose
 * rank sprites. OK runs the supplied callback, and Cancel pops the top dialog from the dialog
 * manager.
 */
using UnityEngine;
using System.Collections.Generic;

public class pnl_changedPT : MonoBehaviour
{
    public delegate void VoidFn();

    EUIImageButton btn_ok;
    EUIImageButton btn_cancel;
    /// <summary>
    /// Callback read from the context key "ok_fuction" and invoked by OnBtnOk; it stays null when
    /// the key is absent.
    /// </summary>
    DlgSelect.VoidFn Ok_Fn = null;

    UISprite dspr_ap;
    UISprite dspr_dp;
    UISprite dspr_hp;
    UISprite dspr_rank;

    void Awake()
    {
        this.AddEvent(btn_ok, this, "btn_ok", "OnBtnOk");
        this.AddEvent(btn_cancel, this, "btn_cancel", "OnBtnCancel");
    }

    void Start()
    {
        int pro_total_ap = 0;                   // 변경될 전투력 - 공격력
        int pro_total_dp = 0;                   // 변경될 전투력 - 방어력
        long pro_total_hp = 0;                  // 변경될 전투력 - 체력
        int pro_total_strength = 0;
        int pre_total_ap = 0;                   // 원래 전투력 - 공격력
        int pre_total_dp = 0;                   // 원래 전투력 - 방어력
        long pre_total_hp = 0;                  // 원래 전투력 - 체력
        int pre_total_strength = 0;

        string auto_select_text = string.Empty;     // 추천 덱 편성으로 인한 변경 문구

        // The context comes from the screen manager (App.sm), not the dialog manager, so the
        // caller must set these keys on the screen context before this dialog's Start runs.
        Dictionary<string, object> ctx = App.sm.PeekCTX();

		if (ctx != null) 
        {
            // Every key is optional, and a missing key leaves its value at 0 or empty text. The
            // casts unbox, so health must be stored as a long and the other totals as int, or the
            // cast throws InvalidCastException.
            if(ctx.ContainsKey("pro_total_ap"))
                pro_total_ap = (int)ctx["pro_total_ap"];
            if(ctx.ContainsKey("pro_total_dp"))
                pro_total_dp = (int)ctx["pro_total_dp"];
            if(ctx.ContainsKey("pro_total_hp"))
                pro_total_hp = (long)ctx["pro_total_hp"];
            if(ctx.ContainsKey("pro_total_strength"))
                pro_total_strength = (int)ctx["pro_total_strength"];
            if(ctx.ContainsKey("pre_total_ap"))
                pre_total_ap = (int)ctx["pre_total_ap"];
            if(ctx.ContainsKey("pre_total_dp"))
                pre_total_dp = (int)ctx["pre_total_dp"];
            if(ctx.ContainsKey("pre_total_hp"))
                pre_total_hp = (long)ctx["pre_total_hp"];
            if(ctx.ContainsKey("auto_select_text"))
                auto_select_text = (string)ctx["auto_select_text"];
			if(ctx.ContainsKey("ok_fuction"))
				Ok_Fn = (DlgSelect.VoidFn)ctx["ok_fuction"];
            if(ctx.ContainsKey("pre_total_strength"))
                pre_total_strength = (int)ctx["pre_total_strength"];

            // 전투력 변경 부분
            this.GetComp<UILabel>("grp_change_party_info/grp_rank/lbl_ap").text = pro_total_ap.ToString();
            this.GetComp<UILabel>("grp_change_party_info/grp_rank/lbl_dp").text = pro_total_dp.ToString();
            this.GetComp<UILabel>("grp_change_party_info/grp_rank/lbl_hp").text = pro_total_hp.ToString();

            // 원래 덱 전투력
            this.GetComp<UILabel>("grp_basic_party_info/grp_rank/lbl_ap").text = pre_total_ap.ToString();
            this.GetComp<UILabel>("grp_basic_party_info/grp_rank/lbl_dp").text = pre_total_dp.ToString();
            this.GetComp<UILabel>("grp_basic_party_info/grp_rank/lbl_hp").text = pre_total_hp.ToString();


            this.GetComp<UILabel>("lbl_text").text = auto_select_text;
        }

        // This runs even without a context; then both strengths are 0 and both groups get the rank
        // for strength 0.
        UpdatePartyInfoUi(pro_total_strength, pre_total_strength);
        
    }

    void OnBtnOk()
    {
		Ok_Fn();
    }

    void OnBtnCancel()
    {
        App.mdm.Pop();
    }

    void InvalidateScrPartyStat()
    {

    }

    /// <summary>
    /// Sets the rank icon and the three stat caption sprites, first for the original party
    /// (grp_basic_party_info, from pre_total_strength) and then for the proposed party
    /// (grp_change_party_info, from pro_total_strength). The four sprite fields are reassigned for
    /// the second group, so afterwards they refer to the proposed party's sprites.
    /// </summary>
    void UpdatePartyInfoUi(int pro_total_strength, int pre_total_strength)
    {
        dspr_rank = this.GetComp<UISprite>("grp_basic_party_info/grp_party_info/dspr_rank");
        dspr_ap = this.FGetComp<UISprite>("grp_basic_party_info/grp_rank/dspr_ap");
        dspr_dp = this.FGetComp<UISprite>("grp_basic_party_info/grp_rank/dspr_dp");
        dspr_hp = this.FGetComp<UISprite>("grp_basic_party_info/grp_rank/dspr_hp");

        Def.PARTY_RANK rank = App.fn.GetPartyRank(pre_total_strength);
        dspr_rank.spriteName = App.fn.GetPowerSpriteName(rank);
        
        // The rank string is appended to a fixed prefix for each stat, so one rank selects
        // matching attack, defense and health caption images from the same atlas.
        string str = App.fn.GetIconRank(rank);
        AppTools.ChangeUISpriteAtlas(dspr_ap, "Gstar/text_image/text_dspr_image_text", "text_image_ap_" + str);
        AppTools.ChangeUISpriteAtlas(dspr_dp, "Gstar/text_image/text_dspr_image_text", "text_image_dp_" + str);
        AppTools.ChangeUISpriteAtlas(dspr_hp, "Gstar/text_image/text_dspr_image_text", "text_image_hp_" + str);

        dspr_rank = this.GetComp<UISprite>("grp_change_party_info/grp_party_info/dspr_rank");
        dspr_ap = this.FGetComp<UISprite>("grp_change_party_info/grp_rank/dspr_ap");
        dspr_dp = this.FGetComp<UISprite>("grp_change_party_info/grp_rank/dspr_dp");
        dspr_hp = this.FGetComp<UISprite>("grp_change_party_info/grp_rank/dspr_hp");

        rank = App.fn.GetPartyRank(pro_total_strength);
        dspr_rank.spriteName = App.fn.GetPowerSpriteName(rank);
        
        str = App.fn.GetIconRank(rank);
        AppTools.ChangeUISpriteAtlas(dspr_ap, "Gstar/text_image/text_dspr_image_text", "text_image_ap_" + str);
        AppTools.ChangeUISpriteAtlas(dspr_dp, "Gstar/text_image/text_dspr_image_text", "text_image_dp_" + str);
        AppTools.ChangeUISpriteAtlas(dspr_hp, "Gstar/text_image/text_dspr_image_text", "text_image_hp_" + str);
    }

    void Update()
    {

    }
}
