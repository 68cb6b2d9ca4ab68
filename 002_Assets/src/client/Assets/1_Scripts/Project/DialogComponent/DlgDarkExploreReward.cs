/*
 * Shows the result of a dark exploration for one card and the rewards it earned. InvalidateMain
 * reads the updated card from the modal context and finds the matching card in the user's list. It
 * keeps a copy of the old values, overwrites the card with the new data and sets it back to
 * normal. It then shows the stat changes, any level change and a reward summary. InitComponent
 * runs in Awake and hides all arrow sprites first, so Start only shows the ones each change calls
 * for.
 */
using System.Collections.Generic;
using UnityEngine;

public class DlgDarkExploreReward : MonoBehaviour
{
    #region Widgets

    private EUIImageButton btn_ok;

    private UISprite dspr_card_thumbnail;
    private UISprite spr_ap_up;
    private UISprite spr_ap_no_change;
    private UISprite spr_dp_up;
    private UISprite spr_dp_no_change;
    private UISprite spr_hp_up;
    private UISprite spr_hp_no_change;

    private UILabel lbl_ap_after;
    private UILabel lbl_dp_after;
    private UILabel lbl_hp_after;
    private UILabel lbl_exp_after;

    private UILabel lbl_lv_before;
    private UILabel lbl_lv_after;

    private UILabel lbl_reward;

    private UILabel lbl_dark_tip;
    #endregion Widgets

    #region MonoBehaviour

    private void Awake()
    {
        InitComponent();
    }

    private void Start()
    {
        InvalidateMain();
    }

    #endregion MonoBehaviour

    #region private Functions

    private void InvalidateMain()
    {
        Dictionary<string, object> ctx = App.mdm.PeekCTX();

        List<object> cardst = ctx.Get<List<object>>("cardst");
        
        Card card = App.fn.GetCard(cardst);

        // The card from the context must already be in App.my.cardlist; Find returns null
        // otherwise.
        Card bef_card = App.my.cardlist.Find(c => c.carduid == card.carduid);
        // The copy is taken before init so the old values survive for the change calculation
        // below.
        Card clone_card = new Card(bef_card);

        // Updates the owned card in place, so every holder of this list entry sees the new values.
        bef_card.init(card);

        bef_card.status = Def.CARD_STATE.NORMAL;

        AppTools.ChangeCardSpriteAtlas(dspr_card_thumbnail, bef_card.id, Def.SPRITE_SUBSET._thumbnail_image, true);

        // Each change is new minus old: ap 120 before and 135 after gives 15.
        int ap_up = bef_card.ap - clone_card.ap;
        int dp_up = bef_card.dp - clone_card.dp;
        int hp_up = (int)bef_card.hp - (int)clone_card.hp;
        int exp_up = bef_card.exp - clone_card.exp;
        int bef_lv = clone_card.level;
        int aft_lv = bef_card.level;

        // The level labels appear only when the level changed. Otherwise both labels and the
        // level-up sprite are hidden.
        if (bef_lv != aft_lv)
        {
            lbl_lv_before.SetText("Lv. " + bef_lv);
            lbl_lv_after.SetText("Lv. " + aft_lv);
        }
        else
        {
            App.hom.Hide(lbl_lv_before.gameObject);
            App.hom.Hide(lbl_lv_after.gameObject);
            App.hom.Hide(this.GetGobj("grp_card_status/spr_lv_up"));
        }

        lbl_ap_after.SetText(ap_up);
        lbl_dp_after.SetText(dp_up);
        lbl_hp_after.SetText(hp_up);
        lbl_exp_after.SetText(exp_up);

        // A positive change shows the up arrow and zero shows the no-change sprite. A negative
        // change shows neither, since Awake hid both.
        App.hom.SetVisible(spr_ap_up.gameObject, (ap_up > 0));
        App.hom.SetVisible(spr_ap_no_change.gameObject, (ap_up == 0));

        App.hom.SetVisible(spr_dp_up.gameObject, (dp_up > 0));
        App.hom.SetVisible(spr_dp_no_change.gameObject, (dp_up == 0));

        App.hom.SetVisible(spr_hp_up.gameObject, (hp_up > 0));
        App.hom.SetVisible(spr_hp_no_change.gameObject, (hp_up == 0));

        int reward1 = ctx.Get<int>("reward1");
        int reward2 = ctx.Get<int>("reward2");
        int reward3 = ctx.Get<int>("reward3");
        string reward_str = string.Empty;
        // reward1 is a silver amount where 0 means none. reward2 and reward3 are card ids used for
        // row and name lookups, where -1 means none.
        if(reward1 != 0)
        {
            reward_str += reward1.ToString() + " " + App.db.GetLocale(LOCALE_DB.UI_LOCALE.CARD_FRONT_SILVER);

        }
        if (reward2 != -1)
        {
            int rank = App.db.Get<int>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.card_rank, reward2);
            // Each card line starts with a newline, so when there is no silver the text begins
            // with an empty line.
            reward_str = reward_str + "\n" + rank + App.db.GetLocale(LOCALE_DB.UI_LOCALE.RANK) + " " + App.fn.GetCardName(reward2) + " " + App.db.GetLocale(LOCALE_DB.UI_LOCALE.REWARD_GET);
        }
        if (reward3 != -1)
        {
            int rank = App.db.Get<int>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.card_rank, reward3);
            reward_str = reward_str + "\n" + rank + App.db.GetLocale(LOCALE_DB.UI_LOCALE.RANK) + " " + App.fn.GetCardName(reward3) + " " + App.db.GetLocale(LOCALE_DB.UI_LOCALE.REWARD_GET);
        }
        // The empty-reward message appears only when all three checks above added nothing.
        if(reward_str == string.Empty)
        {
            lbl_reward.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.DARK_EXPLORE_REWARD_NULL));
        }
        else
        {
            lbl_reward.SetText(reward_str);
        }

		lbl_dark_tip.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.DARK_EXPLORE_REWARD_MSG));
    }

    private void InitComponent()
    {
        dspr_card_thumbnail = this.FGetComp<UISprite>("grp_card_status/dspr_card_thumbnail");

        spr_ap_up = this.FGetComp<UISprite>("grp_card_status/spr_ap_up");
        spr_ap_no_change = this.FGetComp<UISprite>("grp_card_status/spr_ap_no_change");
        spr_dp_up = this.FGetComp<UISprite>("grp_card_status/spr_dp_up");
        spr_dp_no_change = this.FGetComp<UISprite>("grp_card_status/spr_dp_no_change");
        spr_hp_up = this.FGetComp<UISprite>("grp_card_status/spr_hp_up");
        spr_hp_no_change = this.FGetComp<UISprite>("grp_card_status/spr_hp_no_change");

        App.hom.Hide(spr_ap_up.gameObject);
        App.hom.Hide(spr_ap_no_change.gameObject);
        App.hom.Hide(spr_dp_up.gameObject);
        App.hom.Hide(spr_dp_no_change.gameObject);
        App.hom.Hide(spr_hp_up.gameObject);
        App.hom.Hide(spr_hp_no_change.gameObject);

        lbl_ap_after = this.FGetComp<UILabel>("grp_card_status/lbl_ap_after");
        lbl_dp_after = this.FGetComp<UILabel>("grp_card_status/lbl_dp_after");
        lbl_hp_after = this.FGetComp<UILabel>("grp_card_status/lbl_hp_after");
        lbl_exp_after = this.FGetComp<UILabel>("grp_card_status/lbl_exp_after");

        lbl_lv_before = this.FGetComp<UILabel>("grp_card_status/lbl_lv_before");
        lbl_lv_after = this.FGetComp<UILabel>("grp_card_status/lbl_lv_after");

        lbl_reward = this.FGetComp<UILabel>("lbl_reward");

        lbl_dark_tip = this.FGetComp<UILabel>("lbl_dark_tip");

        btn_ok.AddEvent(this, "btn_ok", "OnBtnOk");
    }

    private void OnBtnOk()
    {
        App.mdm.Pop();
    }
    #endregion
}
