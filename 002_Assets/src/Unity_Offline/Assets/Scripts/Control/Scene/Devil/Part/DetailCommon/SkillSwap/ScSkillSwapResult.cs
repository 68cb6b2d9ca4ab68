/*
 * Previews a skill swap by showing the card's skill in one slot before and after, both opening a
 * skill info dialog on tap. OK asks for confirmation and sends the swap request; SkillSwapReq
 * handles the response by updating the local card list and popping with the resulting cards.
 * Cancel pops at once, or, when a luck potion was used, confirms first and clears luck_potion in
 * the context of the scene beneath.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScSkillSwapResult : MonoBehaviour {

    private EUIImageButton btn_ok;
    private EUIImageButton btn_cancel;

    private UISprite dspr_skill_icon_1;
    private UISprite dspr_skill_icon_2;

    //연출 오브젝트
    private GoCard gc;

    //서버 데이터
    private Card new_card;
    private Card victim;
    private Card before_card;

    //프로세스
    private int before_skill;
    private int new_skill;
    private int skill;
    private int luck_potion;

	void Awake()
    {
        btn_cancel.AddEvent(this, "pnl_mid/btn_cancel", "OnBtnCancel");
        btn_ok.AddEvent(this, "pnl_mid/btn_ok", "OnBtnOk");
        dspr_skill_icon_1 = this.FGetComp<UISprite>("pnl_mid/grp_skill_down/dspr_skill_icon_1");
        dspr_skill_icon_2 = this.FGetComp<UISprite>("pnl_mid/grp_skill_down/dspr_skill_icon_2");

        this.FGetComp<UIButtonMessage>(this.GetGobj("pnl_mid/grp_skill_down/btn_skill_icon_1")).AddEvent(this.gameObject, "SkillInfo1");
        this.FGetComp<UIButtonMessage>(this.GetGobj("pnl_mid/grp_skill_down/btn_skill_icon_2")).AddEvent(this.gameObject, "SkillInfo2");

        this.GetGobj("pnl_mid/grp_card/dlg_guardian_devil_card_front").SetActiveR(false);
        gc = this.FGetComp<GoCard>("pnl_mid/grp_card/dlg_card_front");
    }

    void Start()
    {
        Dictionary<string, object> ctx = App.sm.PeekCTX();
        new_card = (Card)ctx["card"];
        gc.SetCard(new_card, Def.SPRITE_SUBSET._card);

        victim = (Card)ctx["victim"];
        before_card = (Card)ctx["before_card"];
        // skill_check is used as the index into both cards' skills arrays, so it must be in range
        // for each.
        skill = (int)ctx["skill_check"];
        luck_potion = (int)ctx["luck_potion"];

        before_skill = before_card.skills[skill];
        new_skill = new_card.skills[skill];

        UpdateSkill();

        App.sound.Play(Def.SOUND.se_card_get);
    }

    void UpdateSkill()
    {
        AppTools.ChangeSkillIconAtlas(dspr_skill_icon_1, before_skill, true);
        AppTools.ChangeSkillIconAtlas(dspr_skill_icon_2, new_skill, true);
    }

    void SkillInfo1()
    {
        Dictionary<string, object> ctx = new Dictionary<string, object>();
        ctx.Add("skill_id", before_skill);
        ctx.Add("cancel_btn_on", 0);
        App.mdm.PushTouchScreen("dlg_skill_info", ctx, -40f);
    }

    void SkillInfo2()
    {
        Dictionary<string, object> ctx = new Dictionary<string, object>();
        ctx.Add("skill_id", new_skill);
        ctx.Add("cancel_btn_on", 0);
        App.mdm.PushTouchScreen("dlg_skill_info", ctx, -40f);
    }

    void OnBtnOk()
    {
        App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CONFIRM_SKILL_TRANSMISSION), SelectOk, null, -40f);
        // The potion flag is set when the confirm dialog opens, before the player answers.
        App.clock.use_potion = true;
    }

    void SelectOk()
    {
        App.mdm.Pop();
        App.lp.ReqSkillSwap();
    }

    void OnBtnCancel()
    {
        if(luck_potion == 0)
        {
            App.sm.Pop();
        }
        else
        {
            App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.USED_LUCK_POTION_BACK), () =>
            {
                // After this scene pops, PeekCTX returns the context of the scene underneath,
                // which is where luck_potion is set back to 0.
                App.mdm.Pop();//SelectDlg

                App.sm.Pop();

                Dictionary<string, object> ctx = App.sm.PeekCTX();
                ctx["luck_potion"] = 0;//서버에 갔다가 돌아왔을 때 초기화

            }, null, -40f);
        }
    }

    /// <summary>
    /// The server's card data replaces the matching entry in App.my.cardlist in place through init;
    /// if no card with that carduid exists, current_card is null and init throws.
    /// </summary>
    public void SkillSwapReq(Dictionary<string, object> dic)
    {
        List<object> basecard_dic = dic.Get<List<object>>("basecard");
        Card new_card = App.fn.GetCard(basecard_dic);
        Card current_card = App.my.cardlist.Find(c => c.carduid == new_card.carduid);
        current_card.init(new_card);

        // A nonzero luck_potion is used as a 1-based slot in the victim card: 2 writes the old
        // skill into victim.skills[1] and keeps the victim. With 0 the victim is removed from the
        // card list, so Right is sent as null.
        if (luck_potion != 0)
        {
            victim.skills[luck_potion - 1] = before_skill;
        }
        else
        {
            App.my.cardlist.Remove(victim);
            victim = null;
        }

        // The achievement type follows the same luck_potion split as above.
        Def.ACHIEVE_CLEAR_TYPE type;
        if (luck_potion != 0)
        {
            type = Def.ACHIEVE_CLEAR_TYPE.SKILL_SWAP_POTION;
        }
        else
        {
            type = Def.ACHIEVE_CLEAR_TYPE.SKILL_SWAP;
        }
        App.acm.CheckAchieve(type);

        Dictionary<string, object> ctx = new Dictionary<string, object>();
        ctx.Add("devil_work_state", Def.DEVIL_WORK_STATE.SKILL_SWAP);
        ctx.Add("Left", current_card);
        ctx.Add("Right", victim);
        ctx.Add("luck_potion", 0);

        App.sm.Pop(ctx);
    }
}
