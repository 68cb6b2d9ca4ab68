/*
 * Runs one step-by-step exploration screen. Awake wires the widgets and the walk and explore-card
 * effects, and Start draws the party and shows the explore cards. The effects call back into this
 * component through the method names registered in InitEffects. FinishWalk refreshes the labels
 * and party, and FinishExploreCard dispatches on the current step reward's type to a battle, boss,
 * friend, loot or fruitless event. The battle and event paths hand control back by sending the
 * message stored by AddEvent to the registered receiver. The Tutorial methods let an outside
 * caller supply the party, preset labels, add pointer effects, and switch off battles or buttons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScRequestDungeon : MonoBehaviour
{
    /// <summary>
    /// receiver and receive_func are set together by AddEvent. Every completion path sends
    /// receive_func to receiver with DontRequireReceiver, and skips the send when receiver is null.
    /// </summary>
    private GameObject receiver;
    private string receive_func;

    EUIImageButton btn_exit;
    EUIImageButton btn_mission_view;
    UISlider pgb_gaze;
    UISlider pgb_dungeon_progress;
    UILabel lbl_progress;
    EUIImageButton btn_gaze;
    FENVIVIAExploreCard card_effect;
    FENVIVIAWalkEffect walk_effect;
    /// <summary>
    /// Six party slots, filled in InitComponent in the order grp_card_party_image_1 to 6, so index
    /// 0 is slot 1.
    /// </summary>
    GoGrpBattleCardParty[] party_view;

    [HideInInspector]
    public StepReward step_reward;

    GameObject party_potion;
    GameObject potion;
    GameObject gaze;
    GameObject grp_detail_info_top;
    GameObject eff;
    GameObject ani_container;
    GameObject grp_auto_progress;

    /// <summary>
    /// Holds the three tutorial pointer effects made by TutorialEffect. on_eff_lst tells
    /// PlayWalkEffect that they exist and must be destroyed.
    /// </summary>
    List<GameObject> eff_lst = new List<GameObject>();
    bool party_potion_click;
    bool on_eff_lst;
    /// <summary>
    /// Set by TutorialNoneBattle. EvtBattle then skips the battle-start panel and reports back to
    /// the receiver at once.
    /// </summary>
    bool none_battle;
    /// <summary>
    /// progress, need_exp and w_gaze are stored by TutorialSettingNext, and only written to widgets
    /// by UpdateTutorial once turorial_setting is true.
    /// </summary>
    int progress;
    int need_exp;
    float w_gaze;
    bool turorial_setting;
    bool btn_dis;
    /// <summary>
    /// Chooses, in OnAniDungeonTouched, which clear dialog and exit handler follow the clear
    /// animation.
    /// </summary>
    int tuto_clear_num;

    /// <summary>
    /// When not null, replaces the player's party in UpdatePartyStatus.
    /// </summary>
    List<BattleCard> tutorial_bcs;
    int req_background_id;

    void Awake()
    {
        App.sound.Play("bg_search");

        InitComponent();
        InitEffects();

        // 던전 리퀘스트 진행중인경우, 이전에 있던 리퀘스트 배경을 깔아준다.
        if (IsRequesting())
        {
            // When IsRequesting is true, the background id is read from the ScRequest on the
            // screen stack, and both background sprites are linked to that same id.
            req_background_id = App.sm.PeekComp<ScRequest>().background_id;

            UISprite grp_bg_1 = this.FGetComp<UISprite>("pnl_mid/grp_bg/dspr_bg_dungeon_1");
            UISprite grp_bg_2 = this.FGetComp<UISprite>("pnl_mid/grp_bg/dspr_bg_dungeon_2");

            App.am.Link_request_bg_N(grp_bg_1, req_background_id);
            App.am.Link_request_bg_N(grp_bg_2, req_background_id);
        }
    }

    void InitComponent()
    {
        grp_auto_progress = this.GetGobj("pnl_mid/grp_auto_progress_ongoing");
        pgb_dungeon_progress = this.GetComp<UISlider>("pnl_mid/pgb_dungeon_progress");
        lbl_progress = this.GetComp<UILabel>("pnl_mid/pgb_dungeon_progress/lbl_progress");
        pgb_gaze = this.GetComp<UISlider>("pnl_mid/pgb_gaze");

        // Everything hidden here stays hidden until TutorialSetting reveals the progress bar,
        // detail panel, gaze bar and potion and gaze buttons. The mission, auto, reward and
        // devil-progress widgets are not shown again by this class.
        grp_auto_progress.SetActiveR(false);
        this.GetGobj("pnl_mid/pgb_devil_dungeon_progress").SetActiveR(false);
        pgb_dungeon_progress.SetActiveR(false);
        grp_detail_info_top = this.GetGobj("pnl_mid/grp_detail_info_top");
        grp_detail_info_top.SetActiveR(false);

        this.GetGobj("pnl_bottom/grp_button/btn_mission_view").SetActiveR(false);
        this.GetGobj("pnl_bottom/grp_button/btn_auto_progress").SetActiveR(false);
        this.GetGobj("pnl_bottom/grp_button/btn_auto_cancel").SetActiveR(false);
        this.GetGobj("pnl_bottom/grp_button/btn_reward").SetActiveR(false);

        string btn_root = "pnl_bottom/grp_button";

        // The button returned by AddEvent is kept in btn_exit because EvtBattle and EvtBattleBoss
        // later hide it.
        btn_exit = btn_exit.AddEvent(this, btn_root, "btn_exit", "OnBtnExit");
        btn_mission_view.AddEvent(this, btn_root, "btn_mission_view", "OnBtnMissionView");

        this.FGetComp<UIButtonMessage>("pnl_mid/btn_potion").AddEvent(gameObject, "OnPotion");
        btn_gaze.AddEvent(this, "pnl_mid/btn_gaze", "OnGaze");

        party_potion = this.GetGobj("pnl_mid/btn_party_potion");
        potion = this.GetGobj("pnl_mid/btn_potion");
        gaze = this.GetGobj("pnl_mid/btn_gaze");

        this.GetGobj("pnl_mid/pgb_gaze").SetActiveR(false);

        party_potion.SetActiveR(false);
        potion.SetActiveR(false);
        gaze.SetActiveR(false);

        List<GoGrpBattleCardParty> buf = new List<GoGrpBattleCardParty>();

        // Slots 1 to 6 are looked up in order. ApplyPotion and UpdatePartyStatus index this array
        // from 0, so it must hold six entries.
        for (int i = 1; i <= 6; i++)
        {
            buf.Add(this.FGetComp<GoGrpBattleCardParty>("pnl_mid/pnl_party_view/grp_card_party_image_" + i));
        }

        party_view = buf.ToArray();
    }

    void InitEffects()
    {
        //explore card init
        walk_effect = this.FGetComp<FENVIVIAWalkEffect>("pnl_mid/grp_bg");
        // walk_effect reports back through FinishWalk. card_effect reports through the handler
        // names below, with an empty name in the second position.
        walk_effect.AddEvent(gameObject, "FinishWalk");

        card_effect = this.FGetComp<FENVIVIAExploreCard>("pnl_mid/pnl_card_btn");
        card_effect.AddEvent(gameObject, "PlayWalkEffect",string.Empty, "FinishExploreCard",
                             "FinishCardUp", "SelectCard");
    }

    bool IsRequesting()
    {
        // Returns true when the current dungeon id is 0; Awake then takes the background from the
        // ScRequest screen.
        return App.my.dungeon.dungeon_id == 0;
    }

    // used for external method
    public void AddEvent(GameObject receiver, string fn_str)
    {
        // The battle, boss, explore-finish and battle-start paths later send fn_str to this
        // receiver.
        this.receiver = receiver;
        receive_func = fn_str;
    }

    public void TutorialPartySetting(List<BattleCard> bcs)
    {
        tutorial_bcs = bcs;
    }

    public void TutorialSetting(int progress, int need_exp, int party_potion_count = 0, int potion_count = 0, float w_gaze = 0f)
    {
        // Reveals the widgets InitComponent hid and writes the given values straight away. Counts
        // show as "x" plus the number, so 3 potions give "x3".
        party_potion.SetActiveR(true);
        potion.SetActiveR(true);
        gaze.SetActiveR(true);
        pgb_dungeon_progress.SetActiveR(true);
        grp_detail_info_top.SetActiveR(true);
        pgb_gaze.SetActiveR(true);

        lbl_progress.SetText(progress + "%");
        grp_detail_info_top.FGetComp<UILabel>("lbl_exp").SetText(need_exp);
        party_potion.FGetComp<UILabel>("lbl_ea").SetText("x" + party_potion_count);
        potion.FGetComp<UILabel>("lbl_ea").SetText("x" + potion_count); 
        pgb_gaze.sliderValue = w_gaze;
    }

    public void TutorialSettingNext(int progress, int need_exp, float w_gaze = 0f)
    {
        // Unlike TutorialSetting, this only stores values. UpdateTutorial applies them on the next
        // UpdateDungeonStatus, which FinishWalk calls after a walk ends.
        turorial_setting = true;
        this.progress = progress;
        this.need_exp = need_exp;
        this.w_gaze = w_gaze;        
    }

    public void TutorialEffect()
    {
        // Flags PlayWalkEffect to destroy these three effects when walking starts.
        on_eff_lst = true;

        // Three identical pointer effects are placed on one row at x = -220, 0 and 220, at z -100.
        GameObject eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect");
        Extensions.AddChild(gameObject, eff);
        eff.transform.localPosition = new Vector3(-220, -315, -100);
        eff_lst.Add(eff);


        GameObject eff2 = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect");
        Extensions.AddChild(gameObject, eff2);
        eff2.transform.localPosition = new Vector3(0, -315, -100);
        eff_lst.Add(eff2);

        GameObject eff3 = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect");
        Extensions.AddChild(gameObject, eff3);
        eff3.transform.localPosition = new Vector3(220, -315, -100);
        eff_lst.Add(eff3);
    }

    void TutorialEffectDestroy()
    {
        // Requires that TutorialEffect has run, so eff_lst holds at least three entries. The list
        // itself is not cleared.
        Destroy(eff_lst[0]);
        Destroy(eff_lst[1]);
        Destroy(eff_lst[2]);
    }

    public void TutorialNoneBattle()
    {
        none_battle = true;
    }

    public void TutorialBtnDisable()
    {
        btn_dis = true;
    }

    public void TutorialBtnEnable()
    {
        card_effect.BtnEnable();
    }

    void UpdateTutorial()
    {
        // Nothing is written until TutorialSettingNext has run.
        if (!turorial_setting)
        {
            return;
        }

        lbl_progress.SetText(progress + "%");
        grp_detail_info_top.FGetComp<UILabel>("lbl_exp").SetText(need_exp);
        pgb_gaze.sliderValue = w_gaze;
    }

    void ApplyPotion(int uid)
    {
        // Records whether any slot was healed, so the potion sound plays at most once, and not at
        // all when nothing matched.
        bool count = false;
        for (int i = 0; i < 6; i++)
        {
            if (party_view[i].GetBC() != null)
            {
                // uid 0 means every occupied slot; any other uid heals only the card whose carduid
                // equals it. For example, uid 0 with cards in slots 1 and 3 heals both.
                if (uid == 0 || uid == party_view[i].GetBC().carduid)
                {
                    party_view[i].ApplyPotion(false);
                    count = true;
                }
            }
        }
        if (count)
        {
            App.sound.Play(Def.SOUND.se_potion);
        }
        // The dialog stack is cleared whether or not any card was healed.
        App.mdm.PopAll();
    }

	void Start()
    {
        // Start runs after Awake, so party_view is already filled when the party is drawn.
        // step_reward is the field read by the loot and fruitless events.
        UpdatePartyStatus();

        //정보 저장
        step_reward = App.my.dungeon.step_reward;

        ShowExploreCards();
    }

    private void PlayWalkEffect()
    {
        // The tutorial pointers are removed as soon as walking begins.
        if (on_eff_lst)
        {
            TutorialEffectDestroy();
        }
        walk_effect.PlayWalkEffect();
        card_effect.HideCard();
    }

    void FinishWalk()
    {
        // After the walk, the cards are shown, the step is finished, and the cards are set and
        // rotated. Then the labels and party are refreshed.
        card_effect.WalkEndShowCard();
        walk_effect.FinishStep();
        card_effect.SetExploreCard();
        card_effect.PlayRotateAllCards();
        
        UpdateDungeonStatus();
    }

    void EvtBattle(bool is_rare)
    {
        // The exit button is hidden before either branch runs, so it stays hidden while a battle
        // is handed off.
        btn_exit.gameObject.SetActiveR(false);

        if (!none_battle)
        {
            // Loading of the battle atlas starts as a coroutine on this component. The
            // battle-start panel then calls FinishBattleStart, which forwards to the receiver.
            StartCoroutine(GoScreenManager.Inst.CoBattleAtlasLoding());

            GameObject obj = App.prefab.InstantiatePrefab("Panels/pnl_battle_start");
            GoBattleStart bs = obj.FGetComp<GoBattleStart>();
            bs.ShowEncounterDirecting(is_rare);
            bs.AddEvent(gameObject, "FinishBattleStart");

            Extensions.AddChild(gameObject, obj);
        }
        else
        {
            // With battles switched off by TutorialNoneBattle, the receiver is told straight away.
            if (receiver != null)
            {
                receiver.SendMessage(receive_func, SendMessageOptions.DontRequireReceiver);
            }
            return;
        }
        
    }

    void EvtBattleBoss()
    {
        btn_exit.SetActiveR(false);
        if (receiver != null)
        {
            receiver.SendMessage(receive_func, SendMessageOptions.DontRequireReceiver);
        }
    }


    void EvtMeetFriend()
    {
        // Marked as a request dialog. When it ends, FinishExplorer closes the dialog stack and
        // notifies the receiver.
        DlgMeetFriendEvt dlg = App.mdm.PushComp<DlgMeetFriendEvt>("dlg_meet_friend", null, -40f);
        dlg.m_is_request = true;
        dlg.AddEndEvent(gameObject, "FinishExplorer");
        dlg.PlayMeetFriend(string.Empty, "hello", 1, 1, "hello", 10, 10, false);
    }

    void EvtLootingOrDiscovery()
    {
        DlgComp dlg = App.mdm.Push("dlg_dungeon_event", null, -40f);

        DlgItemGetEvt dlg_item_get_evt = dlg.gameObject.FGetComp<DlgItemGetEvt>();
        // is_looting is true only when the reward's type_string equals "d". It is passed with 2f
        // to the event dialog, which ends in FinishExplorer.
        bool is_looting = step_reward.type_string.Equals("d");
        dlg_item_get_evt.PlayMeetEvent(step_reward, 2f, is_looting);
        dlg_item_get_evt.AddEndEvent(gameObject, "FinishExplorer");
    }

    void EvtFruitless()
    {
        // noting
        GameObject obj = App.prefab.InstantiatePrefab("Dial/dlg_fruitless_evt");

        DlgVain dlg_vain = obj.FGetComp<DlgVain>();
        dlg_vain.AddEndEvent(gameObject, "FinishExplorer");
        // The fruitless dialog is given the step's exp and coin gains and ends in FinishExplorer.
        dlg_vain.PlayVainText(step_reward.goods.exp, step_reward.goods.coin);
    }

    void FinishExplorer()
    {
        // Pops all dialogs only when any are open, then notifies the receiver.
        if(App.mdm.Count > 0)
        {
            App.mdm.PopAll();
        }
        if (receiver != null)
        {
            receiver.SendMessage(receive_func, SendMessageOptions.DontRequireReceiver);
        }
    }

    void FinishBattleStart()
    {
        if (receiver != null)
        {
            receiver.SendMessage(receive_func, SendMessageOptions.DontRequireReceiver);
        }
    }

    void CheckingProcess()
    {
    }

    void CheckMissionDlg()
    {
        // The mission dialog shows at most once while is_checked stays true. The flag is set
        // before pushing, and the dialog's event runs CheckLevelUp, the same path taken directly
        // when the mission is already checked.
        if(App.my.dungeon.mission.is_checked)
        {
            CheckLevelUp();
        }
        else
        {
            App.my.dungeon.mission.is_checked = true;

            DlgComp dlg = App.mdm.PushTouchScreen("dlg_dungeon_mission", null, -40f);
            dlg.AddEvent(gameObject, "CheckLevelUp");

            DlgDungeonMission dlg_dungeon = dlg.gameObject.FGetComp<DlgDungeonMission>();
            dlg_dungeon.UpdateDungeonMission(App.my.dungeon);
        }
    }

    void CheckLevelUp()
    {
        CheckClearDungeon();
    }

    void CheckClearDungeon()
    {
        // If the dungeon is not cleared, the next explore cards are shown. Otherwise the clear
        // animation plays and its callback runs Exit.
        if (!App.my.dungeon.is_clear)
        {
            ShowExploreCards();
        }
        else
        {
            DlgComp it = App.mdm.Push("ani_dungeon_clear", null, -40f);
            Animan ga = it.gameObject.FGetComp<Animan>("ani_clear_mark");
            ga.PlayAnimation("ani_dungeon_clear", false, false);
            ga.AddCallBack(new Animan.VoidFn(Exit));
        }
    }
    void ShowExploreCards()
    {
        card_effect.ShowExploreCard();
    }

    void FinishCardUp()
    {
        if (btn_dis)
        {
            card_effect.BtnDisable();
        }
    }

    void SelectCard()
    {
        // Choosing a card blocks OnBtnExit, because is_stepable becomes false, and stops clicks on
        // every party slot.
        App.my.dungeon.is_stepable = false;

        foreach (GoGrpBattleCardParty gbbp in party_view)
        {
            gbbp.m_enable_click = false;
        }
    }

    void FinishExploreCard()
    {
        StepReward sr = App.my.dungeon.step_reward;
        // DISCOVER and LOOTING share one dialog. Any other step type re-shows the explore cards
        // without notifying the receiver.
        switch (sr.step_type)
        {
            case DUNGEON.DUNGEON_STEP_TYPE.BATTLE :
                {
                    this.EvtBattle(sr.brt == Def.BATTLE_TYPE.RARE);
                }
                break;
            case DUNGEON.DUNGEON_STEP_TYPE.BOSS_BATTLE :
                {
                   this.EvtBattleBoss();
                }
                break;
            case DUNGEON.DUNGEON_STEP_TYPE.FRIEND :
                {
                    this.EvtMeetFriend();
                }
                break;
            case DUNGEON.DUNGEON_STEP_TYPE.DISCOVER :
            case DUNGEON.DUNGEON_STEP_TYPE.LOOTING :
                {
                    this.EvtLootingOrDiscovery();
                }
                break;
            case DUNGEON.DUNGEON_STEP_TYPE.NOTHING :
                {
                    this.EvtFruitless();
                }
                break;
            default:
                {
                    ShowExploreCards();
                }
                break;
        }
    }

    public void TutorialPotion()
    {
        eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect");
        Extensions.AddChild(gameObject, eff);
        eff.transform.localPosition = new Vector3(38, 332, -10);

        // Moves and enlarges the screen's collider to 1000 by 500 centred at y -300 while the
        // potion tutorial runs. AfterPotionUseCardActive later shrinks it to zero.
        BoxCollider bc = this.FGetComp<BoxCollider>();
        bc.center = new Vector3(0, -300, -30);
        bc.size = new Vector3(1000, 500, 1);

        EUIImageButton eui = null;
        eui.AddEvent(this, "pnl_mid/btn_party_potion", "PartyPotion");
    }

    void PartyPotion()
    {
        // Stops a second tap from pushing the dialog again; this class never clears the flag.
        if (party_potion_click)
        {
            return;
        }

        party_potion_click = true;

        App.mdm.Push("dlg_select_yuki", null, -40f);
        App.mdm.Peek().FGetComp<GuiTutoDlgPartyPotion>();

        Destroy(eff);
    }

    public void TutorialPotionUse()
    {
        // uid 0 heals every occupied slot. The tutorial cards at indices 2 and 4 then get HP set
        // from hp, so tutorial_bcs needs at least five entries before the party is redrawn.
        ApplyPotion(0);
        tutorial_bcs[2].HP = tutorial_bcs[2].hp;
        tutorial_bcs[4].HP = tutorial_bcs[4].hp;
        UpdatePartyStatus();
        party_potion.FGetComp<UILabel>("lbl_ea").SetText("x0");
        // After 1.5, the request manager's tutorial flag is set to false.
        StartCoroutine(PotionEffectWait(1.5f));
    }

    IEnumerator PotionEffectWait(float sec)
    {
        yield return new WaitForSeconds(sec);

        App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
    }

    public void AfterPotionUseCardActive()
    {
        BoxCollider bc = this.FGetComp<BoxCollider>();
        // Shrinks the collider that TutorialPotion enlarged down to zero size.
        bc.size = new Vector3(0, 0, 0);
        bc.center = new Vector3(0, -300, 30);
    }

    public void ShowAniClearDungeon(int num)
    {
        tuto_clear_num = num;

        // Hides the card buttons and exit button before the clear animation starts.
        this.GetGobj("pnl_mid/pnl_card_btn").SetActiveR(false);
        this.GetGobj("pnl_bottom/grp_button/btn_exit").SetActiveR(false);
        App.sound.Play(Def.SOUND.se_story_clear);

        // Groups the clear animation and modal panel so that OnAniDungeonTouched removes both with
        // one Destroy.
        ani_container = new GameObject("ani_container");
        Extensions.AddChild(gameObject, ani_container);
        ani_container.transform.localPosition = Vector3.forward * -50;

        GameObject clear_itm = App.prefab.InstantiatePrefab("Motion/ani_dungeon_clear");
        GameObject pnl_modal = App.prefab.InstantiatePrefab("Panels/pnl_modal");

        Extensions.AddChild(ani_container, clear_itm);
        Extensions.AddChild(ani_container, pnl_modal);

        pnl_modal.transform.localPosition = Vector3.forward * 30;
        pnl_modal.transform.localScale = new Vector3(2000, 2000, 0);

        // When the animation finishes, OnAniDungeonCleared adds the touch prompt and makes the
        // container tappable.
        Animan ani = clear_itm.AddComponent<Animan>();
        ani.AddCallBack(this.gameObject, "OnAniDungeonCleared");
        ani.PlayAnimation("ani_request_clear", false, false);

        GameObject grp_bg = this.GetGobj("pnl_mid/grp_bg");
        // Moves the background group to z -15 and recentres both background sprites at zero.
        grp_bg.transform.localPosition = Vector3.forward * -15;
        grp_bg.GetGobj("dspr_bg_dungeon_1").transform.localPosition = Vector3.zero;
        grp_bg.GetGobj("dspr_bg_dungeon_2").transform.localPosition = Vector3.zero;
    }

    void OnAniDungeonCleared()
    {
        GameObject ga = App.prefab.InstantiatePrefab("Motion/ani_touch_screen");
        Extensions.AddChild(gameObject, ga);
        ga.transform.localPosition = new Vector3(0, -580, -20);

        BoxCollider bc = ani_container.FGetComp<BoxCollider>();
        // A 2000 by 2000 collider lets a tap almost anywhere reach OnAniDungeonTouched.
        bc.size = new Vector3(2000, 2000, 1);

        UIButtonMessage uibm = ani_container.FGetComp<UIButtonMessage>();
        uibm.AddEvent(gameObject, "OnAniDungeonTouched");
        
    }

    void OnAniDungeonTouched()
    {
        Destroy(ani_container);

        // Value 1 leads to Exit and 2 to Exit2. Any other value pushes no dialog after the
        // container is destroyed.
        switch (tuto_clear_num)
        {
            case 1:
                App.mdm.PushTouchScreen("dlg_dungeon_clear", null, -40f).AddEvent(gameObject, "Exit");
                App.mdm.Peek().FGetComp<GuiTutoDlgClear>();
            break;
            case 2:
                App.mdm.PushTouchScreen("dlg_dungeon_clear", null, -40f).AddEvent(gameObject, "Exit2");
                App.mdm.Peek().FGetComp<GuiTutoDlgClear2>();
            break;
        }
    }

    void Exit()
    {
        App.sm.PeekComp<GoRequestFuncMgr>().TutorialDungeonClear();
    }

    void Exit2()
    {
        App.sm.PeekComp<GoRequestFuncMgr>().TutorialDungeonClear2();
    }

    public void UpdateDungeonStatus()
    {
        UpdateTutorial();
        UpdatePartyStatus();
    }

    void UpdatePartyStatus()
    {
        List<BattleCard> bcs;

        // tutorial_bcs takes precedence over the player's party whenever it has been set.
        if (tutorial_bcs != null)
        {
            bcs = tutorial_bcs;
        }
        else
        {
            bcs = App.my.GetPartyBattleCards();
        }

        int i = 0;

        // i is captured and incremented per card, so the nth card goes to the nth slot. The list
        // must hold at most six cards.
        bcs.ForEach(bc =>
        {
            party_view[i++].UpdateCard(bc);
        });
    }

    void OnBtnExit()
    {
        // Exit is ignored once a card is selected, since SelectCard clears is_stepable.
        if (!App.my.dungeon.is_stepable)
            return;

        // During the tutorial, a message is shown instead of leaving the screen.
        if (turorial_setting == true)
        {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.TUTORIAL_REQUEST_SELECT_BOTTOM_BUTTON), -40f);
            return;
        }

        App.sm.PeekComp<ScRequest>().OnExit();
    }

    void OnBtnMissionView() { }
    void OnPotion() { }
    void OnGaze() { }

    void PlaySound(StepReward sr)
    {
        // Plays the sound that GetSoundStr picks for the step.
        Def.SOUND se = GetSoundStr(sr);
        App.sound.Play(se);
    }

    Def.SOUND GetSoundStr(StepReward sr)
    {
        // LOOTING and DISCOVER resolve through the reward's own looting or discovery type.
        // Unlisted step types, battles included, give se_none. For example, DISCOVER with drt
        // hp_heal_all gives se_recovery.
        switch (sr.step_type)
        {
            case DUNGEON.DUNGEON_STEP_TYPE.FRIEND:
                return Def.SOUND.se_meet_friend;
            case DUNGEON.DUNGEON_STEP_TYPE.LOOTING:
                return GetSoundStr(sr.lrt);
            case DUNGEON.DUNGEON_STEP_TYPE.DISCOVER:
                return GetSoundStr(sr.drt);
            case DUNGEON.DUNGEON_STEP_TYPE.NOTHING:
                return Def.SOUND.se_nothing;
            default:
                return Def.SOUND.se_none;
        }
    }

    Def.SOUND GetSoundStr(Def.DISCOVERY_TYPE dt)
    {
        switch (dt)
        {
            case Def.DISCOVERY_TYPE.pos:
                return Def.SOUND.se_run;
            case Def.DISCOVERY_TYPE.watchpoint:
            case Def.DISCOVERY_TYPE.watchpoint_max:
                return Def.SOUND.se_point;
            case Def.DISCOVERY_TYPE.hp_heal_without_death:
            case Def.DISCOVERY_TYPE.hp_heal_all:
            case Def.DISCOVERY_TYPE.hp_heal_all_max:
                return Def.SOUND.se_recovery;
            default:
                return Def.SOUND.se_none;
        }
    }

    Def.SOUND GetSoundStr(Def.LOOTING_TYPE lt)
    {
        switch (lt)
        {
            case Def.LOOTING_TYPE.card:
                // Card looting plays no sound, the same as the default case.
                return Def.SOUND.se_none;
            case Def.LOOTING_TYPE.coin:
            case Def.LOOTING_TYPE.event_coin:
                return Def.SOUND.se_coinbag;
            case Def.LOOTING_TYPE.user_exp:
                return Def.SOUND.se_book;
            default:
                return Def.SOUND.se_none;
        }
    }
}
