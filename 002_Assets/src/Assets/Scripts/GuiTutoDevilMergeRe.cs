/*
 * Tutorial merge-result screen. Start shows a fixed card, stretches the root collider so taps
 * anywhere reach OnClick, fills the stat labels with fixed values and plays the card-get sound. A
 * tap does nothing unless GoRequestFuncMgr reports the tutorial as active. When it is active, the
 * tap plays dial_out, and when that ends the screen is destroyed and MergeComplete is called.
 */
using UnityEngine;

public class GuiTutoDevilMergeRe : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        	// カード画像表示
        int[] t = new int[] { 1, 2, 38 };
        Card card = new Card(1, 72, 300, 1125, 0, 1870, t, new int[4], Def.CARD_STATE.NORMAL, Def.POWER.D, null, null, null, Def.CARD_STATE_DETAIL.NONE, 0);
        GoCard deck_comp = this.FGetComp<GoCard>("pnl_mid/grp_card/dlg_card_front");
        deck_comp.SetCard(card, Def.SPRITE_SUBSET._card, false);
        //画面全体のボックスコライダーにスケールを合わせる
        var comp = this.gameObject.FGetComp<BoxCollider>();
		// NGUIのコライダーがカメラの反対側にいたら触れないたので、遠くに
        comp.center = new Vector3(0, 0, -50);
        // A size of 2000 by 2000 is what lets OnClick fire for taps outside the result window.
        comp.size = new Vector3(2000,2000,1);

        HardCoding();
        App.sound.Play(Def.SOUND.se_card_get);
    }

    /// <summary>
    /// Writes fixed result values instead of computing them: the after-values, Lv.3, an empty exp
    /// bar and the _b stat sprites. It also hides the three down arrows plus the AP and HP
    /// no-change and DP up markers.
    /// </summary>
    void HardCoding()
    {
        string path = "pnl_mid/grp_result/";
        // The totals 1125 and 1870 equal the fourth and sixth Card arguments used in Start, so
        // change them together.
        this.FGetComp<UILabel>(path + "lbl_ap_total").SetText("1125");
        this.FGetComp<UILabel>(path + "lbl_dp_total").SetText("0");
        this.FGetComp<UILabel>(path + "lbl_hp_total").SetText("1870");
        this.FGetComp<UILabel>(path + "lbl_ap_after").SetText("110");
        this.FGetComp<UILabel>(path + "lbl_dp_after").SetText("0");
        this.FGetComp<UILabel>(path + "lbl_hp_after").SetText("180");
        this.FGetComp<UILabel>(path + "lbl_level_after").SetText("Lv.3");
        this.FGetComp<UILabel>(path + "lbl_exp").SetText("0%");
        this.FGetComp<UISlider>(path + "pgb_exp").sliderValue = 0;
        this.FGetComp<UISprite>(path + "dspr_ap_after").spriteName = "text_image_ap_b";
        this.FGetComp<UISprite>(path + "dspr_dp_after").spriteName = "text_image_dp_b";
        this.FGetComp<UISprite>(path + "dspr_hp_after").spriteName = "text_image_hp_b";
        this.FGetComp<UISprite>(path + "spr_ap_down").gameObject.SetActiveR(false);
        this.FGetComp<UISprite>(path + "spr_dp_down").gameObject.SetActiveR(false);
        this.FGetComp<UISprite>(path + "spr_hp_down").gameObject.SetActiveR(false);
        this.FGetComp<UISprite>(path + "spr_ap_no_change").gameObject.SetActiveR(false);
        this.FGetComp<UISprite>(path + "spr_dp_up").gameObject.SetActiveR(false);
        this.FGetComp<UISprite>(path + "spr_hp_no_change").gameObject.SetActiveR(false);
    }

    // ウィンドウ外をタップしたら演出を抜ける
    void OnClick()
    {
        // リクエスト遠隔操作にて停止
        if (!App.sm.PeekComp<GoRequestFuncMgr>().IsTutorial())
            return;

        var panel_alpha = this.gameObject.FGetComp<UIPanelAlpha>();
        var anm = this.gameObject.FGetComp<Animan>();
        anm.PlayAnimation("dial_out", false);
        anm.AddCallBack(CallBack);
    }

    /// <summary>
    /// Unity defers Destroy to the end of the frame, so the MergeComplete call after it still
    /// executes.
    /// </summary>
    void CallBack()
    {
        Destroy(this.gameObject);
        App.sm.PeekComp<GoRequestFuncMgr>().MergeComplete();
    }
}
