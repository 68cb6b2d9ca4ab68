/*
 * Runs a skill-swap screen in which the player picks a left (base) card and a right (victim) card,
 * marks one skill slot on the left card and may place a luck potion on one of the right card's
 * skills, then requests the swap. Selection state moves between this screen and the card-list
 * panel through a context dictionary: each trip stores Left, Right, skill_check and luck_potion
 * with App.sm.SetCTX, and StartTab/InitCard read them back on return. Awake binds the UI and fills
 * the labels, StartTab restores the context, and Start draws whichever cards are set at that
 * moment. SkillSwap validates and confirms, SkillSwapOk sends ReqPreSkillSwap, and SwapPre takes
 * the reply, plays the movie and opens the result panel.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;


public class GuiSkillSwap : MonoBehaviour
{
    public Card m_card_left = null;
    public Card m_card_right = null;

    void Awake()
    {
        InitComponent();        
        InitInfo();

        BackButtonCheck();
    }

    /// <summary>
    /// Index of the left card's skill slot being swapped; it indexes both spr_skill_frame and
    /// m_card_left.skills, so it must stay in 0..2.
    /// </summary>
    private int skill_check;
    /// <summary>
    /// Zero means no luck potion is applied; any other value is the target passed to UseLuckPotion.
    /// </summary>
    private int lpotion_used;
    public int Get_skill_check() { return skill_check; }
    public int Get_lpotion_used() { return lpotion_used; }
    public void Set_lpotion_used(int is_used) { lpotion_used = is_used; }
    /// <summary>
    /// Any nonzero lpotion_used counts as used.
    /// </summary>
    public bool Is_UseLuckPotion() { return (lpotion_used == 0) ? false : true; }

    /// <summary>
    /// Stores the incoming context as the current one before InitCard reads it, so a null ctx is
    /// first stored as null and then replaced by the fresh context InitCard builds.
    /// </summary>
    public void StartTab(Dictionary<string, object> ctx)
    {
        App.sm.SetCTX(ctx);
        InitCard(ctx);
    }

    EUIImageButton btn_base_card_select;
    EUIImageButton btn_victim_card_select;

    /// <summary>
    /// Three skill icons on the right card's front, refreshed by UseLuckPotion.
    /// </summary>
    UISprite[] dpsr_icon_skill = new UISprite[3];

    UILabel lbl_amount_now;
    UILabel lbl_potion_now;
    UILabel lbl_potion_total;

    /// <summary>
    /// One highlight frame per left-card skill slot; SkillCheck and UpdateCardInfo turn on only the
    /// frame at the chosen index.
    /// </summary>
    UnityEngine.GameObject[] spr_skill_frame = new GameObject[3];

    /// <summary>
    /// Icon 1 shows the chosen skill of the left card; icons 2 to 4 show the right card's three
    /// skills.
    /// </summary>
    UISprite dspr_skill_icon_1;
    UISprite dspr_skill_icon_2;
    UISprite dspr_skill_icon_3;
    UISprite dspr_skill_icon_4;

    GoCard dlg_card_front_1;
    GoCard dlg_card_front_2;

    GameObject spr_skill_frame_select;

    #region Init

    /// <summary>
    /// Looks up child widgets by hierarchy path and routes button messages to handlers on this
    /// object. Both the potion button and btn_portion_select lead to OnBtnPotion. The card fronts
    /// start visible only if the public card fields were already set when Awake runs.
    /// </summary>
    private void InitComponent()
    {
        // 베이스 카드
        Extensions.AddEvent(btn_base_card_select, this, "grp_card/btn_base_card_select", 
                 "OnBtnCardSelectLeft");
        Extensions.AddEvent(btn_victim_card_select, this, "grp_card/btn_victim_card_select", 
                 "OnBtnCardSelectRight");

        // 정령술 변경에 사용할 실버
        lbl_amount_now = Extensions.FGetComp<UILabel>(this, "grp_item/lbl_amount_now");

        // 럭키포션 사용개수
        lbl_potion_now = Extensions.FGetComp<UILabel>(this, "grp_lucky_potion/lbl_potion_now");
        lbl_potion_total = Extensions.FGetComp<UILabel>(this, "grp_lucky_potion/lbl_potion_total");
        Extensions.AddEvent(Extensions.FGetComp<UIButtonMessage>(this, "grp_lucky_potion/btn_luck_potion"), this.gameObject, "OnBtnPotion");

        // 왼쪽 정령 아이콘
        dspr_skill_icon_1 = Extensions.FGetComp<UISprite>(this, "grp_skill_down/dspr_skill_icon_1");
        dspr_skill_icon_2 = Extensions.FGetComp<UISprite>(this, "grp_skill_down/dspr_skill_icon_2");
        dspr_skill_icon_3 = Extensions.FGetComp<UISprite>(this, "grp_skill_down/dspr_skill_icon_3");
        dspr_skill_icon_4 = Extensions.FGetComp<UISprite>(this, "grp_skill_down/dspr_skill_icon_4");

        // 왼쪽 정령술 버튼
        Extensions.AddEvent(Extensions.FGetComp<UIButtonMessage>(this, "grp_skill_down/btn_skill_select"), this.gameObject, "OnBtnSkillSelect");

        // 교체 스킬
        Extensions.AddEvent(Extensions.FGetComp<UIButtonMessage>(this, "grp_skill_down/btn_portion_select"), this.gameObject, "OnBtnPotion");

        // 카드 전면
        dlg_card_front_1 = Extensions.FGetComp<GoCard>(this, "grp_card/dlg_card_front_1");
        dlg_card_front_2 = Extensions.FGetComp<GoCard>(this, "grp_card/dlg_card_front_2");

        // 카드 선택 이벤트
        Extensions.AddEvent(Extensions.FGetComp<UIButtonMessage>(this, "grp_card/dlg_card_front_1"), gameObject, "OnBtnDetailLeft");

        Extensions.AddEvent(Extensions.FGetComp<UIButtonMessage>(this, "grp_card/dlg_card_front_2"), gameObject, "OnBtnDetailRight");

        // 스킬 아이콘들
        for (int i = 0; i < 3; ++i)
        {
            dpsr_icon_skill[i] = Extensions.FGetComp<UISprite>(this, "grp_card/dlg_card_front_2/dspr_icon_skill_" + (i + 1));

            // 스킬 프레임들
            spr_skill_frame[i] = Extensions.GetGobj(this, "grp_card/grp_z/spr_skill_frame_" + (i + 1));
            // Every frame starts hidden; UpdateCardInfo shows the one for skill_check once a left
            // card exists.
            Extensions.SetActiveR(spr_skill_frame[i], false);
        }

        spr_skill_frame_select = Extensions.GetGobj(this, "grp_skill_down/spr_skill_frame_1");

        App.hom.SetVisible(dlg_card_front_1.gameObject, (m_card_left != null));
        App.hom.SetVisible(dlg_card_front_2.gameObject, (m_card_right != null));
        
        App.hom.Hide(spr_skill_frame_select);
    }


    /// <summary>
    /// Draws the cards after Awake and any StartTab call made before this point; a card set later
    /// is not drawn here.
    /// </summary>
    void Start()
    {
        UpdateCardInfo();
    }

    /// <summary>
    /// Returns the screen to its empty state: both selections cleared, card fronts hidden, the
    /// select prompts shown again and all four skill icons set to skill 0.
    /// </summary>
    public void DeleteCardInfo()
    {
        m_card_left = null;

        App.hom.Hide(dlg_card_front_1.gameObject);

        App.hom.Hide(spr_skill_frame_select);

        for (int i = 0; i < 3; ++i)
        {
            if (spr_skill_frame[i])
            {
                Extensions.SetActiveR(spr_skill_frame[i], false);
            }
        }

        App.hom.Show(Extensions.GetGobj(this, "grp_card/grp_btn_card_back_left/@lbl_base_card_select"));

        m_card_right = null;

        App.hom.Hide(dlg_card_front_2.gameObject);

        App.hom.Show(Extensions.GetGobj(this,  "grp_card/grp_btn_card_back_right/@lbl_victim_card_select"));

        // 정령 아이콘
        AppTools.ChangeSkillIconAtlas(dspr_skill_icon_1, 0);
        AppTools.ChangeSkillIconAtlas(dspr_skill_icon_2, 0);
        AppTools.ChangeSkillIconAtlas(dspr_skill_icon_3, 0);
        AppTools.ChangeSkillIconAtlas(dspr_skill_icon_4, 0);

        // 럭키포션 사용
        if (Is_UseLuckPotion()) 
        {
            Destroy(Extensions.GetGobj(this, "ani_lucky_skill_potion(Clone)"));
            lpotion_used = 0;
        }
    }

    /// <summary>
    /// A null ctx means the first open, so a fresh context holding the current fields becomes the
    /// current one. Otherwise ctx must contain Left and Right, since the dictionary indexer throws
    /// on a missing key, and a card chosen in the list panel is placed on the side named by
    /// PnlName_Stat.
    /// </summary>
    void InitCard(Dictionary<string, object> ctx)
    {
        // 처음으로 GuiSkillSwap을 Open할때
        if (ctx == null)
        {
            App.sm.SetCTX(new Dictionary<string, object>{
                    {"devil_work_state", Def.DEVIL_WORK_STATE.SKILL_SWAP},
                    {"Left", m_card_left},
                    {"Right", m_card_right}});
        }
        else
        {
            m_card_left = ctx["Left"] as Card;
            m_card_right = ctx["Right"] as Card;

            if (! ctx.ContainsKey("skill_check"))
                ctx.Add("skill_check", 0);

            if (ctx.ContainsKey("card"))
            {
                Card card = ctx["card"] as Card;
                string pnl_name = ctx["PnlName_Stat"] as string;

                if (pnl_name == "DevilWork_1_Left")
                {
                    m_card_left = card;
                    // A new left card resets the slot to 0 because the old index referred to the
                    // previous card's skills; choosing a right card leaves it unchanged.
                    ctx["skill_check"] = 0;
                }
                else if (pnl_name == "DevilWork_1_Right")
                {
                    m_card_right = card;
                }
            }

            // Unboxes directly, so the stored value must be a boxed int; the ContainsKey check
            // above ensures the key exists.
            skill_check = (int)ctx["skill_check"];

            if (ctx.ContainsKey("luck_potion"))
            {
                lpotion_used = (int)ctx["luck_potion"];
            }
            else
            {
                lpotion_used = 0;
            }
        }
    }

    /// <summary>
    /// Shows each side that holds a card and hides its select prompt; a side without a card keeps
    /// its prompt.
    /// </summary>
    void UpdateCardInfo()
    {
        if (m_card_left != null)
        {
            SetCardLeft(m_card_left);

            // Throws if skill_check is outside 0..2, because the frame array has three entries.
            spr_skill_frame[skill_check].SetActive(true);
            App.hom.Show(dlg_card_front_1.gameObject);

            App.hom.Show(spr_skill_frame_select);
            DebugEmptyLogger.Log("spr_skill_frame_select : show()");

            App.hom.Hide(Extensions.GetGobj(this, "grp_card/"
                                     + "grp_btn_card_back_left/"
                                     + "@lbl_base_card_select"));
        }

        if (m_card_right != null)
        {
            SetCardRight(m_card_right);
            App.hom.Show(dlg_card_front_2.gameObject);


            App.hom.Hide(Extensions.GetGobj(this, "grp_card/"
                                     + "grp_btn_card_back_right/"
                                     + "@lbl_victim_card_select"));
        }
    }

    /// <summary>
    /// Fills the owned fortune-potion count, the fixed total of 99 and the silver cost of one swap.
    /// </summary>
    public void InitInfo()
    {
        // 소지 럭키포션
        Extensions.SetText(lbl_potion_now, App.my.item_info.Get_item_count(Def.ITEM_ID._FORTUNE_POTION));

        // 럭키포션 최대 개수
        int MAX_POTION = 99;
        Extensions.SetText(lbl_potion_total, "/" + MAX_POTION);

        // 정령술 변경에 필요한 실버
        Extensions.SetText(lbl_amount_now, App.ci.GetCoinSkillSwap());
    }

    #endregion

    #region Event functions

    // 카드 선택
    void OnBtnCardSelectLeft()
    {
        // For the left side only cards in dark exploration are excluded, plus the right card if
        // one is set.
        Def.EXCEPTUID_STATE mask = Def.EXCEPTUID_STATE.DARKEXPLORE;

        List<int> exceptUids = App.fn.GetExceptUid(mask);

        if (m_card_right != null)
        {
            exceptUids.Add(m_card_right.carduid);
        }

        // When the excluded count equals the owned card count there is nothing to pick, for
        // example 6 cards with 5 in dark exploration plus the right card gives 6, so a message is
        // shown instead of the list.
        if (exceptUids.Count == App.my.GetCardCountWithoutTrade())
        {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SELECT_CARD_LIST_EMPTY), -40);
            return;
        }    

        // PnlName_Stat tells InitCard which side the picked card fills when the list returns; the
        // other keys carry the current state across.
        var _ctx = new Dictionary<string, object>{
                      {"layout",  ScPnlOwnCardList.LAYOUT.SINGLE},
                      {"devil_work_state", Def.DEVIL_WORK_STATE.SKILL_SWAP},
                      {"PnlName_Stat", "DevilWork_1_Left"},
                      {"Left", m_card_left},
                      {"Right", m_card_right},
                      {"skill_check", skill_check},
                      {"except_uids", exceptUids},
                      {"luck_potion", lpotion_used}};

        App.sm.SetCTX(_ctx);
        App.sm.PushCom<ScPnlOwnCardList>("pnl_own_card_list", _ctx);
    }

    void OnBtnCardSelectRight()
    {
        // The right card cannot be changed while a potion is applied, since the potion refers to
        // that card's skills.
        if(Is_UseLuckPotion())
        {
            App.mdm.Confirm(App.db.GetLocale(
                            LOCALE_DB.UI_LOCALE.USED_LUCK_POTION), -40);
            return;
        }

        Def.EXCEPTUID_STATE mask =
            Def.EXCEPTUID_STATE.MEMBER |
            Def.EXCEPTUID_STATE.WISHLIST |
            Def.EXCEPTUID_STATE.DARKEXPLORE |
            Def.EXCEPTUID_STATE.LOCK |
            Def.EXCEPTUID_STATE.SUPPORT;

        List<int> exceptUids = App.fn.GetExceptUid(mask);

        // The left card is added only if the mask did not already exclude it, so the count
        // compared below has no duplicates.
        if (m_card_left != null &&
            !exceptUids.Any((c) => c == m_card_left.carduid))
        {
            exceptUids.Add(m_card_left.carduid);
        }

        if (exceptUids.Count 
            == App.my.GetCardCountWithoutTrade())
        {
            App.mdm.Confirm(App.db.GetLocale(
                LOCALE_DB.UI_LOCALE.SELECT_CARD_LIST_EMPTY), -40);
            return;
        }

        var _ctx = new Dictionary<string, object>{
                      {"layout"    ,  ScPnlOwnCardList.LAYOUT.SINGLE},
                      {"except_uids", exceptUids},
                      {"devil_work_state", Def.DEVIL_WORK_STATE.SKILL_SWAP},
                      {"PnlName_Stat", "DevilWork_1_Right"},
                      {"Left", m_card_left},
                      {"Right", m_card_right},
                      {"skill_check", skill_check},
                      {"luck_potion", lpotion_used}};

        App.sm.SetCTX(_ctx);
        App.sm.PushCom<ScPnlOwnCardList>("pnl_own_card_list", _ctx);
    }

    /// <summary>
    /// Opens the slot-choice dialog for the left card; with no left card only the click sound
    /// plays.
    /// </summary>
    void OnBtnSkillSelect()
    {
        if (m_card_left != null)
        {
            Dictionary<string, object> ctx = new Dictionary<string, object>();
            ctx.Add("card", m_card_left);

            App.mdm.PushComp<DlgSkillSwap>("dlg_skill_swap_sub", ctx, -40);
        }

        App.sound.Play(Def.SOUND.se_click);
    }

    /// <summary>
    /// With a potion already applied, a different dialog opens than for a first application; with
    /// no right card a message is shown instead.
    /// </summary>
    void OnBtnPotion()
    {
        if (m_card_right != null)
        {
            Dictionary<string, object> ctx = new Dictionary<string, object>();
            ctx.Add("card", m_card_right);

            if (Is_UseLuckPotion())
            {
                App.mdm.Push("dlg_skill_swap_potion_select", ctx, -40);
            }
            else
            {
                App.mdm.PushComp<DlgLuckPotion>("dlg_select_nana_skill_swap", ctx, -40);
            }
        }
        else
        {
            App.mdm.Confirm(App.db.GetLocale(
                        LOCALE_DB.UI_LOCALE.SKILL_SWAP_RIGHT_CARD_NONE), -40);
        }

        App.sound.Play(Def.SOUND.se_click);
    }

    /// <summary>
    /// The icon is read from m_card_left, not from the card argument, so m_card_left must already
    /// hold the card and skill_check must be a valid slot.
    /// </summary>
    public void SetCardLeft(Card card)
    {
        dlg_card_front_1.SetCard(card, Def.SPRITE_SUBSET._card);

        AppTools.ChangeSkillIconAtlas(dspr_skill_icon_1, m_card_left.skills[skill_check]);
    }

    /// <summary>
    /// Stores the card and shows its first three opened skills, so GetOpenedSkills must return at
    /// least three entries; an applied potion is then drawn again on the new display.
    /// </summary>
    public void SetCardRight(Card card)
    {
        m_card_right = card;

        dlg_card_front_2.SetCard(card, Def.SPRITE_SUBSET._card);

        int[] arrayCardSkills = card.GetOpenedSkills();

        AppTools.ChangeSkillIconAtlas(dspr_skill_icon_2, arrayCardSkills[0]);
        AppTools.ChangeSkillIconAtlas(dspr_skill_icon_3, arrayCardSkills[1]);
        AppTools.ChangeSkillIconAtlas(dspr_skill_icon_4, arrayCardSkills[2]);

        if (Is_UseLuckPotion())
        {
            UseLuckPotion(lpotion_used);
        }
    }

    void OnBtnDetailLeft()
    {
        if (m_card_left != null)
        {
            Dictionary<string, object> ctx = new Dictionary<string, object>();
            ctx.Add("card", m_card_left);
            ctx.Add("absorb_level", App.my.user_info.Get_lvl());

            // 카드 상세 정보 
            App.mdm.Push("dlg_card_detail", ctx, -40);
        }

        App.sound.Play(Def.SOUND.se_click);
    }

    /// <summary>
    /// Unlike the left detail, this passes luck_potion so the detail view receives the potion
    /// state.
    /// </summary>
    void OnBtnDetailRight()
    {
        if (m_card_right != null)
        {
            Dictionary<string, object> ctx = new Dictionary<string, object>();
            ctx.Add("card", m_card_right);
            ctx.Add("luck_potion", lpotion_used);
            ctx.Add("absorb_level", App.my.user_info.Get_lvl());

            // 카드 상세 정보 
            App.mdm.Push("dlg_card_detail", ctx, -40);
        }

        App.sound.Play(Def.SOUND.se_click);
    }

    /// <summary>
    /// Writes the slot into the context on top of the stack so it survives a round trip through the
    /// card list, then updates the field, frames and icon; s must be 0..2 and a left card must be
    /// set.
    /// </summary>
    public void SkillCheck(int s)
    {
        // check스킬값 변경
        Dictionary<string, object> ctx_skill_swap = App.sm.PeekCTX();

        if (ctx_skill_swap.ContainsKey("skill_check"))
        {
            ctx_skill_swap["skill_check"] = s;
        }
        else
        {
            ctx_skill_swap.Add("skill_check", s);
        }

        skill_check = s;

        for (int i = 0; i < spr_skill_frame.Length; i++) {
            spr_skill_frame[i].SetActive(s == i);
        }

        AppTools.ChangeSkillIconAtlas(dspr_skill_icon_1, m_card_left.skills[s]);
    }

    #endregion

    #region 럭키포션.

    /// <summary>
    /// Only one potion animation is kept: any earlier one is destroyed before a new one is made and
    /// parented here with its start child hidden.
    /// </summary>
    public void UseLuckPotion(int n)
    {
        if (lpotion_used != 0) 
        {
            Destroy(Extensions.GetGobj(this, "ani_lucky_skill_potion(Clone)"));
        }

        GameObject ani_potion = App.prefab.InstantiatePrefab("Motion/ani_lucky_skill_potion");
        ani_potion.gameObject.transform.parent = gameObject.transform;
        ani_potion.transform.FindChild("start").SetActiveR(false);

        // The animation sits over icon n+1, so n = 1 places it on dspr_skill_icon_2, the right
        // card's first skill.
        ani_potion.transform.position = Extensions.GetGobj(this, "grp_skill_down/dspr_skill_icon_" + (n + 1)).transform.position;

        Set_lpotion_used(n);

        // These icons are read from m_card_right.skills, not from GetOpenedSkills as SetCardRight
        // does, so a right card must be set.
        for(int i = 0; i < 3; ++i)
        {
            AppTools.ChangeSkillIconAtlas(dpsr_icon_skill[i], m_card_right.skills[i]);
        }

        AppTools.ChangeSkillIconAtlas(dspr_skill_icon_2, m_card_right.skills[0]);
        AppTools.ChangeSkillIconAtlas(dspr_skill_icon_3, m_card_right.skills[1]);
        AppTools.ChangeSkillIconAtlas(dspr_skill_icon_4, m_card_right.skills[2]);
    }

    #endregion

    #region 스킬교체 액션.

    /// <summary>
    /// Checks in order that both cards are chosen, that the coin balance covers the swap cost, and,
    /// when a potion is applied, that the player confirms; only then does it go on to SkillSwapOk.
    /// </summary>
    public void SkillSwap()
    {
        if (m_card_left == null || m_card_right == null)
        {
            App.mdm.Confirm(App.db.GetLocale(
                LOCALE_DB.UI_LOCALE.CARD_NOT_SELECT), -40);
            return;
        }

        int skill_swap_cost = App.ci.GetCoinSkillSwap();

        // 지불 실버 검사 
        if (App.my.wallet_info.Get_coin() < skill_swap_cost)
        {
            App.mdm.Confirm(App.db.GetLocale(
                LOCALE_DB.UI_LOCALE.NOT_ENOUGH_SILVER), -40);

            return;
        }  

        if(Is_UseLuckPotion())
        {
            App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.USED_LUCK_POTION_DECISION),
                              () => SkillSwapOk(), null, -40);
        }
        else
        {
            SkillSwapOk();
        }
    }

    void SkillSwapOk()
    {
        // Closes the top modal, which on the potion path is the confirmation dialog that led here.
        App.mdm.Pop();

        // The cost is read again here rather than passed in from SkillSwap.
        int skill_swap_cost = App.ci.GetCoinSkillSwap();

        // An id above -1 in any of the first three absorb slots means the victim card carries
        // something, so the player must confirm before the request is sent.
        if (m_card_right.equiped_absorb[0].id > -1 ||
            m_card_right.equiped_absorb[1].id > -1 ||
            m_card_right.equiped_absorb[2].id > -1)
        {
            App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CONFIRM_ABSORB_IN_CARD_LIST), () =>
            {
                App.mdm.Pop();
                App.lp.ReqPreSkillSwap(m_card_left.carduid, Get_skill_check(),
                                    m_card_right.carduid, Get_lpotion_used(),
                                    skill_swap_cost);
            }, null, -40);
        }
        else
        {
            App.lp.ReqPreSkillSwap(m_card_left.carduid, Get_skill_check(),
                                   m_card_right.carduid, Get_lpotion_used(),
                                   skill_swap_cost);
        }

    }

    /// <summary>
    /// Handles the pre-swap reply: it applies the returned wallet and builds the resulting card
    /// from the basecard list.
    /// </summary>
    public void SwapPre(Dictionary<string, object> dic)
    {
        var walletInfo = dic.Get<Dictionary<string, object>>("wallet");
        App.my.SetWallet(walletInfo);

        var newCard = dic.Get<List<object>> ("basecard");
        Card new_card = App.fn.GetCard(newCard);

        // The saved context has no card or PnlName_Stat key, so InitCard on return restores Left
        // and Right as they were and places no newly picked card.
        var _ctx = new Dictionary<string, object>{
                      {"layout",  ScPnlOwnCardList.LAYOUT.SINGLE},
                      {"devil_work_state", Def.DEVIL_WORK_STATE.SKILL_SWAP},
                      {"Left", m_card_left},
                      {"Right", m_card_right},
                      {"skill_check", skill_check},
                      {"luck_potion", lpotion_used}};

        App.sm.SetCTX(_ctx);

        // The result panel opens only from the movie's completion callback, carrying the new card
        // next to the pre-swap left card and the victim.
        App.movie.PlayExternal(Def.MOVIE.skill_swap, () =>
        {
            var ctx = new Dictionary<string, object>{{"card", new_card},
                                                     {"before_card", m_card_left},
                                                     {"victim", m_card_right},
                                                     {"skill_check", skill_check},
                                                     {"luck_potion", lpotion_used}};

            App.sm.PushCom<ScSkillSwapResult>("pnl_skill_swap_result", ctx);
        }, true);
    }

    #endregion

    /// <summary>
    /// The card-back buttons are bound only for sides empty at Awake; InitComponent shows the card
    /// front for sides that already hold a card.
    /// </summary>
    private void BackButtonCheck()
    {
        if(m_card_left == null)
        {
            Extensions.AddEvent(Extensions.FGetComp<UIButtonMessage>(this, "grp_card/grp_btn_card_back_left"), this.gameObject, "OnBtnCardSelectLeft");
        }

        if (m_card_right == null)
        {
            Extensions.AddEvent(Extensions.FGetComp<UIButtonMessage>(this, "grp_card/grp_btn_card_back_right"), this.gameObject, "OnBtnCardSelectRight");
        }
    }
}
