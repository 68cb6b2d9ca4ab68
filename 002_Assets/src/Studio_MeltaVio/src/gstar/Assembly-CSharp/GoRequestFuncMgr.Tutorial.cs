/*
 * Runs a scripted tutorial on top of the request screen. Most numbered Tutorial_N handlers set
 * is_tutorial and advance one step on a tutorial GUI component. Several public entry points
 * instantiate panels (main slide, arena, devil work, dungeon, result screens) and clear the flag
 * again. Tutorial battles and the dungeon walk use fixed card parties and atlas name lists built
 * here; the third to fifth cards and atlas names switch on whether App.conf.country_code is Japan
 * or Taiwan. The fields main_slide, go, modal and temp carry panels from step to step, so a
 * handler that reads one of them assumes an earlier step set it. Later steps are chained through
 * method-name strings and lambdas passed to ExplorerExecute, AddEvent, BattleStartExecute and
 * SendMessage, so those names must match the methods defined here.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DUNGEON;


public partial class GoRequestFuncMgr : MonoBehaviour
{
    /// <summary>
    /// Builds the five-card party used on the tutorial dungeon cells: the first two cards are fixed
    /// and the last three depend on the locale check. Callers rely on this order, because
    /// TutorialResultCardGet overwrites HP at indices 2 and 4. Each call creates new Card and
    /// BattleCard objects, so HP changes made to one returned list do not carry into the next call.
    /// </summary>
    List<BattleCard> TutorialDungeon1Party()    
    {
        List<BattleCard> b_lst = new List<BattleCard>();
        Card c1 = new Card(0, 198, 21750, 2255, 0, 6295, new int[] { 15, 73, 38 }, new int[4], Def.CARD_STATE.NORMAL, Def.POWER.D);
        BattleCard b1 = new BattleCard(c1);

        Card c2 = new Card(0, 3, 1125, 805, 0, 1635, new int[] { 8, 19, 10 }, new int[4], Def.CARD_STATE.NORMAL, Def.POWER.D);
        BattleCard b2 = new BattleCard(c2);

        // Japan and Taiwan get a different card in this slot. The three-value array and the new
        // int[4] are the same in both branches; only the other constructor arguments change.
        Card c3;
        if (App.conf.country_code == Conf.LOCALE_COUNTRY.Japan ||
           App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan)
        {
            c3 = new Card(0, 39, 1125, 955, 0, 1785, new int[] { 4, 12, 14 }, new int[4], Def.CARD_STATE.NORMAL, Def.POWER.D);
        }
        else
        {
            c3 = new Card(0, 6, 1125, 905, 0, 1435, new int[] { 4, 12, 14 }, new int[4], Def.CARD_STATE.NORMAL, Def.POWER.D);
        }
        BattleCard b3 = new BattleCard(c3);

        Card c4;
        if (App.conf.country_code == Conf.LOCALE_COUNTRY.Japan ||
           App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan)
        {
            c4 = new Card(0, 57, 1125, 980, 15, 1635, new int[] { 8, 37, 20 }, new int[4], Def.CARD_STATE.NORMAL, Def.POWER.D);
        }
        else
        {
            c4 = new Card(0, 9, 1125, 780, 35, 1435, new int[] { 8, 37, 20 }, new int[4], Def.CARD_STATE.NORMAL, Def.POWER.D);
        }
        BattleCard b4 = new BattleCard(c4);

        Card c5;
        if (App.conf.country_code == Conf.LOCALE_COUNTRY.Japan ||
           App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan)
        {
            c5 = new Card(0, 96, 2250, 1640, 0, 2510, new int[] { 4, 25, 27 }, new int[4], Def.CARD_STATE.NORMAL, Def.POWER.D);
        }
        else
        {
            c5 = new Card(0, 18, 1125, 930, 0, 1385, new int[] { 4, 25, 27 }, new int[4], Def.CARD_STATE.NORMAL, Def.POWER.D);
        }
        BattleCard b5 = new BattleCard(c5);

        // The order of these Add calls sets the indices callers use; b3, b4 and b5 are the
        // locale-dependent entries.
        b_lst.Add(b1);
        b_lst.Add(b2);
        b_lst.Add(b3);
        b_lst.Add(b4);
        b_lst.Add(b5);

        return b_lst;
    }

    /// <summary>
    /// Same layout as TutorialDungeon1Party except for the second card, which uses different
    /// constructor values. The first card and the three locale-dependent cards are identical, so a
    /// change to a shared card has to be made in both builders.
    /// </summary>
    List<BattleCard> TutorialDungeon2Party()
    {
        List<BattleCard> b_lst = new List<BattleCard>();
        Card c1 = new Card(0, 198, 21750, 2255, 0, 6295, new int[] { 15, 73, 38 }, new int[4], Def.CARD_STATE.NORMAL, Def.POWER.D);
        BattleCard b1 = new BattleCard(c1);

        Card c2 = new Card(0, 207, 0, 1600, 0, 3400, new int[] { 2, 49, 3 }, new int[4], Def.CARD_STATE.NORMAL, Def.POWER.D);
        BattleCard b2 = new BattleCard(c2);

        Card c3;
        if(App.conf.country_code == Conf.LOCALE_COUNTRY.Japan ||
            App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan)
        {
            c3 = new Card(0, 39, 1125, 955, 0, 1785, new int[] {4, 12, 14}, new int[4], Def.CARD_STATE.NORMAL, Def.POWER.D);
        }
        else
        {
            c3 = new Card(0, 6, 1125, 905, 0, 1435, new int[] { 4, 12, 14 }, new int[4], Def.CARD_STATE.NORMAL, Def.POWER.D);
        }
        BattleCard b3 = new BattleCard(c3);

        Card c4;
        if(App.conf.country_code == Conf.LOCALE_COUNTRY.Japan ||
            App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan)
        {
             c4 = new Card(0, 57, 1125, 980, 15, 1635, new int[] {8, 37, 20}, new int[4], Def.CARD_STATE.NORMAL, Def.POWER.D);
        }
        else
        {
            c4 = new Card(0, 9, 1125, 780, 35, 1435, new int[] { 8, 37, 20 }, new int[4], Def.CARD_STATE.NORMAL, Def.POWER.D);
        }
        BattleCard b4 = new BattleCard(c4);

        Card c5;
        if (App.conf.country_code == Conf.LOCALE_COUNTRY.Japan ||
            App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan)
        {
            c5 = new Card(0, 96, 2250, 1640, 0, 2510, new int[] { 4, 25, 27 }, new int[4], Def.CARD_STATE.NORMAL, Def.POWER.D);
        }
        else
        {
            c5 = new Card(0, 18, 1125, 930, 0, 1385, new int[] { 4, 25, 27 }, new int[4], Def.CARD_STATE.NORMAL, Def.POWER.D);
        }
        BattleCard b5 = new BattleCard(c5);

        b_lst.Add(b1);
        b_lst.Add(b2);
        b_lst.Add(b3);
        b_lst.Add(b4);
        b_lst.Add(b5);

        return b_lst;
    }

    /// <summary>
    /// Stores the object in temp. TutorialBattleStart destroys whatever temp holds, and Tutorial_61
    /// also writes temp, so the last writer decides what gets destroyed.
    /// </summary>
    public void GameObjectSetting(GameObject temp)
    {
        this.temp = temp;
    }

    /// <summary>
    /// Fixed atlas names for the prologue battle, with no locale branch; each entry uses the same
    /// "&lt;number&gt;_card" pattern that GetReqBattleAtlases builds from ids.
    /// </summary>
    List<string> GetTutoPrologBattleAtlases()
    {
        List<string> atls = new List<string>();

       atls.Add("461_card");
       atls.Add("332_card");
       atls.Add("356_card");
       atls.Add("367_card");
       atls.Add("353_card");
       atls.Add("377_card");
       atls.Add("530_card");

        return atls;
    }
    /// <summary>
    /// Atlas list for the first tutorial battle, which TutorialBattleStart passes to
    /// BattleExecuteSeq. The locale branch uses the same Japan/Taiwan check as the party builders;
    /// the names outside the branch are loaded in every locale.
    /// </summary>
    List<string> GetTutoBattle1Atlases()
    {
        List<string> atls = new List<string>();

        atls.Add("198_card");
        atls.Add("3_card");
        if(App.conf.country_code == Conf.LOCALE_COUNTRY.Japan ||
            App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan)
        {
            atls.Add("39_card");
            atls.Add("57_card");
            atls.Add("96_card");
        }
        else
        {
            atls.Add("6_card");
            atls.Add("9_card");
            atls.Add("18_card");
        }
        atls.Add("33_card");
        atls.Add("48_card");
        atls.Add("60_card");
        atls.Add("63_card");

        return atls;
    }

    /// <summary>
    /// Atlas list for the second battle, started from TutorialCell4End. Entries are appended
    /// without de-duplication, so outside Japan and Taiwan "6_card" appears twice in the returned
    /// list.
    /// </summary>
    List<string> GetTutoBattle2Atlases()
    {
        List<string> atls = new List<string>();

        atls.Add("198_card");
        atls.Add("3_card");
        if (App.conf.country_code == Conf.LOCALE_COUNTRY.Japan ||
            App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan)
        {
            atls.Add("39_card");
            atls.Add("57_card");
            atls.Add("96_card");
        }
        else
        {
            atls.Add("6_card");
            atls.Add("9_card");
            atls.Add("18_card");
        }
        atls.Add("6_card");
        atls.Add("15_card");
        atls.Add("21_card");
        atls.Add("24_card");
        atls.Add("33_card");

        return atls;
    }

    List<string> GetTutoBattle3Atlases()
    {
        List<string> atls = new List<string>();

        atls.Add("198_card");
        atls.Add("207_card");
        if (App.conf.country_code == Conf.LOCALE_COUNTRY.Japan ||
            App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan)
        {
            atls.Add("39_card");
            atls.Add("57_card");
            atls.Add("96_card");
        }
        else
        {
            atls.Add("6_card");
            atls.Add("9_card");
            atls.Add("18_card");
        }
        atls.Add("21_card");
        atls.Add("24_card");
        atls.Add("33_card");
        atls.Add("48_card");
        atls.Add("60_card");
        atls.Add("63_card");

        return atls;
    }

    List<string> GetTutoBattle4Atlases()
    {
        List<string> atls = new List<string>();

        atls.Add("198_card");
        atls.Add("207_card");
        if (App.conf.country_code == Conf.LOCALE_COUNTRY.Japan ||
            App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan)
        {
            atls.Add("39_card");
            atls.Add("57_card");
            atls.Add("96_card");
        }
        else
        {
            atls.Add("6_card");
            atls.Add("9_card");
            atls.Add("18_card");
        }
        atls.Add("526_card");
        atls.Add("24_card");
        atls.Add("33_card");
        atls.Add("432_card");
        atls.Add("6_card");
        atls.Add("60_card");

        return atls;
    }

    /// <summary>
    /// Returns full resource paths rather than "_card" names, and has no locale branch: both the
    /// base and the regional world map and dungeon button entries are always listed.
    /// </summary>
    public List<string> GetExploreAtlases()
    {
        List<string> atls = new List<string>();

        atls.Add("Gstar/bg/bg_worldmap");
        atls.Add("Gstar/bg/bg_worldmap_chn");
        atls.Add("Gstar/event/event");
        atls.Add("Gstar/bg_ani/bg_explore_effect");
        atls.Add("Gstar/btn_dungeon/btn_dungeons_1");
        atls.Add("Gstar/btn_dungeon/btn_dungeons_2");
        atls.Add("Gstar/btn_dungeon/btn_dungeons_3");
        atls.Add("Gstar/btn_dungeon/btn_dungeons_4");
        atls.Add("Gstar/btn_dungeon/btn_dungeons_twn_1");

        return atls;
    }

    /// <summary>
    /// Collects atlas names for a battle in three groups: cards from the player's selected deck,
    /// then every card in b_lst, then the supporters if any are given. A null supporters list skips
    /// the third group. Nothing is de-duplicated, so an id found in both the deck and b_lst appears
    /// twice.
    /// </summary>
    List<string> GetReqBattleAtlases(List<BattleCard> b_lst, List<BattleCard> supporters = null)
    {
        List<string> atls = new List<string>();
        // Ids are formatted into names such as "12_card", the same pattern the hand-written
        // tutorial lists use.
        foreach (Card c in App.my.GetSelectedDeckCards())
        {
            atls.Add(string.Format("{0}_card", c.id));
        }
        foreach (BattleCard b in b_lst)
        {
            atls.Add(string.Format("{0}_card", b.id));
        }
        if (supporters != null)
        {
            foreach (BattleCard b in supporters)
            {
                atls.Add(string.Format("{0}_card", b.id));
            }
        }
        return atls;
    }
    
    /// <summary>
    /// Opens the tutorial main slide at the explore page. Tutorial_47 and Tutorial_48 then drive
    /// arena steps on the same main_slide. The body matches Tutorial_40, which leads into the skill
    /// swap steps instead.
    /// </summary>
    void Tutorial_46()
    {
        is_tutorial = true;

        UIPanelAlpha pa = gameObject.FGetComp<UIPanelAlpha>();
        Animan a = gameObject.FGetComp<Animan>();
        // dial_out is started but not awaited: the slide panel is created in the same frame,
        // whereas Tutorial_1 waits half a second first.
        a.PlayAnimation("dial_out");
        // StartCoroutine runs PreLoading only up to its first yield before returning, so
        // InstantiatePrefab on the next line does not wait for the preload to finish.
        StartCoroutine(GoScreenManager.Inst.PreLoading("pnl_main_slide_tuto"));
        main_slide = App.prefab.InstantiatePrefab("Panels/pnl_main_slide_tuto");
        GuiTutoMainSlide st = main_slide.FGetComp<GuiTutoMainSlide>();
        st.StartPos("pnl_main_explore");

        // Registered in App.tr.t_res like the other panels this class creates; the delayed path
        // through CoWait does not add its slide there.
        App.tr.t_res.Add(main_slide);
        App.sm.PeekComp<ScRequest>().SetQuick(false);

        // The flag is set and cleared within this single call, so it is already false when the
        // method returns.
        is_tutorial = false;
    }
    /// <summary>
    /// Assumes main_slide was set by Tutorial_46, Tutorial_40 or CoWait. is_tutorial stays true
    /// after this returns until a later entry point, such as TutoArenaShow, clears it.
    /// </summary>
    void Tutorial_47()
    {
        is_tutorial = true;

        GuiTutoMainSlide st = main_slide.FGetComp<GuiTutoMainSlide>();
        st.TutoArenaMoveCom();
    }
    void Tutorial_48()
    {
        is_tutorial = true;

        GuiTutoMainSlide st = main_slide.FGetComp<GuiTutoMainSlide>();
        st.ArenaBtnActive();
    }

    /// <summary>
    /// Arena entry point: creates the arena panel and parents a modal sprite under it. It then
    /// restores this object's alpha and scale, hides the bottom panel through App.hom and clears
    /// is_tutorial.
    /// </summary>
    public void TutoArenaShow()
    {
        StartCoroutine(GoScreenManager.Inst.PreLoading("pnl_arena_main"));
        go = PrefabHelper.InstantiatePrefab("Panels/pnl_arena_main");
        App.tr.t_res.Add(go);

        GuiTutoArena gta = go.FGetComp<GuiTutoArena>();

        modal = PrefabHelper.InstantiatePrefab("Etc/spr_modal");
        modal.transform.parent = go.transform;
        // position, not localPosition, is set after parenting, so the modal's world z is -45
        // wherever the arena panel sits.
        modal.transform.position = new Vector3(0, 0, -45);

        UIPanelAlpha pa = gameObject.FGetComp<UIPanelAlpha>();
        // Puts this panel back at full opacity and unit scale, whatever state the dial_out
        // animation left it in.
        pa.alpha = 1f;
        gameObject.transform.localScale = Vector3.one;

        App.hom.Hide(this.GetGobj("pnl_bottom"));
        is_tutorial = false;
    }

    /// <summary>
    /// Starts the skill swap branch with the same slide setup as Tutorial_46; Tutorial_41 and
    /// Tutorial_42 then drive skill swap steps on main_slide.
    /// </summary>
    void Tutorial_40()
    {
        is_tutorial = true;

        UIPanelAlpha pa = gameObject.FGetComp<UIPanelAlpha>();
        Animan a = gameObject.FGetComp<Animan>();
        a.PlayAnimation("dial_out");
        StartCoroutine(GoScreenManager.Inst.PreLoading("pnl_main_slide_tuto"));
        main_slide = App.prefab.InstantiatePrefab("Panels/pnl_main_slide_tuto");
        GuiTutoMainSlide st = main_slide.FGetComp<GuiTutoMainSlide>();
        st.StartPos("pnl_main_explore");

        App.tr.t_res.Add(main_slide);
        App.sm.PeekComp<ScRequest>().SetQuick(false);

        is_tutorial = false;
    }
    void Tutorial_41()
    {
        is_tutorial = true;

        GuiTutoMainSlide st = main_slide.FGetComp<GuiTutoMainSlide>();
        st.TutoSkillSwapMoveManage();
    }
    void Tutorial_42()
    {
        is_tutorial = true;

        GuiTutoMainSlide st = main_slide.FGetComp<GuiTutoMainSlide>();
        st.TutoSkillSwapBtnActive();
    }


    /// <summary>
    /// Creates a devil work panel and asks its GuiTutoDevilMerge component to move on to skill
    /// swap. is_tutorial is left true here; MoveSkillSwap, IconActive and SkillSwapEnd each set it
    /// back to false.
    /// </summary>
    public void TutoSkillSwap()
    {
        is_tutorial = true;

        StartCoroutine(GoScreenManager.Inst.PreLoading("pnl_devil_work"));
        go = PrefabHelper.InstantiatePrefab("Panels/pnl_devil_work");
        App.tr.t_res.Add(go);

        GuiTutoDevilMerge gtt = go.FGetComp<GuiTutoDevilMerge>();
        gtt.MoveSkillSwap();
    }

    public void MoveSkillSwap()
    {
        StartCoroutine(GoScreenManager.Inst.PreLoading("pnl_devil_work"));
        // Every call instantiates a fresh pnl_devil_work and overwrites go, so earlier instances
        // are no longer reachable through go.
        go = PrefabHelper.InstantiatePrefab("Panels/pnl_devil_work");
        App.tr.t_res.Add(go);

        GuiTutoSkillSwap gt = go.FGetComp<GuiTutoSkillSwap>();

        modal = PrefabHelper.InstantiatePrefab("Etc/spr_modal");
        modal.transform.parent = go.transform;
        modal.transform.position = new Vector3(0, 0, -45);
        is_tutorial = false;
    }

    /// <summary>
    /// Removes the modal placed by MoveSkillSwap or IconActive, then enables the base card button
    /// on the current go panel.
    /// </summary>
    void Tutorial_43()
    {
        is_tutorial = true;

        Destroy(modal);

        GuiTutoSkillSwap gt = go.FGetComp<GuiTutoSkillSwap>();
        gt.ButtonBaseActive();
    }
    void Tutorial_44()
    {
        is_tutorial = true;

        // callback_obj and callback_func_str are assigned outside this method. DontRequireReceiver
        // keeps SendMessage from logging an error when no method by that name exists.
        callback_obj.SendMessage(callback_func_str, SendMessageOptions.DontRequireReceiver);
        Destroy(modal);
    }

    /// <summary>
    /// Same setup as MoveSkillSwap, but it also refreshes the base and sub card views before the
    /// modal is added.
    /// </summary>
    public void IconActive()
    {
        StartCoroutine(GoScreenManager.Inst.PreLoading("pnl_devil_work"));
        go = App.prefab.InstantiatePrefab("Panels/pnl_devil_work");
        App.tr.t_res.Add(go);
        GuiTutoSkillSwap gt = go.FGetComp<GuiTutoSkillSwap>();
        gt.UpdateBaseCard();
        gt.UpdateSubCard();

        modal = PrefabHelper.InstantiatePrefab("Etc/spr_modal");
        modal.transform.parent = go.transform;
        modal.transform.position = new Vector3(0, 0, -45);

        is_tutorial = false;
    }

    /// <summary>
    /// Removes the current modal, then hands control to the GuiTutoSkillSwap IconActive step.
    /// </summary>
    void Tutorial_63()
    {
        is_tutorial = true;

        Destroy(modal);
        GuiTutoSkillSwap gt = go.FGetComp<GuiTutoSkillSwap>();
        gt.IconActive();
    }

    /// <summary>
    /// Forwards to the panel's component without touching is_tutorial.
    /// </summary>
    public void SwapButtonActive()
    {
        GuiTutoSkillSwap gt = go.FGetComp<GuiTutoSkillSwap>();
        gt.SwapButtonActive();
    }

    void Tutorial_45()
    {
        is_tutorial = true;

        GuiTutoSkillSwap gt = go.FGetComp<GuiTutoSkillSwap>();
        gt.DecisionActive();
    }

    /// <summary>
    /// Final skill swap screen: a new devil work panel and modal, then the same alpha and scale
    /// reset as TutoArenaShow plus a zero local position. It also hides the bottom panel and clears
    /// is_tutorial.
    /// </summary>
    public void SkillSwapEnd()
    {

        StartCoroutine(GoScreenManager.Inst.PreLoading("pnl_devil_work"));
        go = PrefabHelper.InstantiatePrefab("Panels/pnl_devil_work");
        App.tr.t_res.Add(go);

        GuiTutoSkillSwap gt = go.FGetComp<GuiTutoSkillSwap>();
        gt.SkillSwapEnd();

        modal = PrefabHelper.InstantiatePrefab("Etc/spr_modal");
        modal.transform.parent = go.transform;
        modal.transform.position = new Vector3(0, 0, -45);

        UIPanelAlpha pa = gameObject.FGetComp<UIPanelAlpha>();
        pa.alpha = 1f;
        gameObject.transform.localScale = Vector3.one;
        gameObject.transform.localPosition = Vector3.zero;
        App.hom.Hide(this.GetGobj("pnl_bottom"));
        is_tutorial = false;
    }
    /// <summary>
    /// Delayed variant of the slide setup: dial_out plays, then CoWait builds the slide 0.5 seconds
    /// later. is_tutorial stays true for the whole wait.
    /// </summary>
    void Tutorial_1()
    {
        is_tutorial = true;

        UIPanelAlpha pa = gameObject.FGetComp<UIPanelAlpha>();
        Animan a = gameObject.FGetComp<Animan>();
        a.PlayAnimation("dial_out");

        StartCoroutine(CoWait(0.5f));
    }
    /// <summary>
    /// WaitForSeconds counts scaled time, so a changed Time.timeScale stretches or shortens the 0.5
    /// second delay from Tutorial_1.
    /// </summary>
    IEnumerator CoWait(float time)
    {
        yield return new WaitForSeconds(time);

        StartCoroutine(GoScreenManager.Inst.PreLoading("pnl_main_slide_tuto"));
        main_slide = App.prefab.InstantiatePrefab("Panels/pnl_main_slide_tuto");
        GuiTutoMainSlide st = main_slide.FGetComp<GuiTutoMainSlide>();
        st.StartPos("pnl_main_explore");

        App.sm.PeekComp<ScRequest>().SetQuick(false);

        is_tutorial = false;
    }
    /// <summary>
    /// Tutorial_2 through Tutorial_19 each set is_tutorial and forward one call to GuiTutoMainSlide
    /// on main_slide. They assume a slide already exists and leave the flag set.
    /// </summary>
    void Tutorial_2()
    {
        is_tutorial = true;

        GuiTutoMainSlide st = main_slide.FGetComp<GuiTutoMainSlide>();
        st.MoveCommunity();
    }
    void Tutorial_3()
    {
        is_tutorial = true;

        GuiTutoMainSlide st = main_slide.FGetComp<GuiTutoMainSlide>();
        st.BtnMyInfoShow();
    }
    void Tutorial_4()
    {
        is_tutorial = true;

        GuiTutoMainSlide st = main_slide.FGetComp<GuiTutoMainSlide>();
        st.BtnFriendShow();
    }
    void Tutorial_5()
    {
        is_tutorial = true;

        GuiTutoMainSlide st = main_slide.FGetComp<GuiTutoMainSlide>();
        st.BtnArenaShow();
    }
    void Tutorial_6()
    {
        is_tutorial = true;

        GuiTutoMainSlide st = main_slide.FGetComp<GuiTutoMainSlide>();
        st.BtnMailBoxShow();
    }
    void Tutorial_7()
    {
        is_tutorial = true;

        GuiTutoMainSlide st = main_slide.FGetComp<GuiTutoMainSlide>();
        st.MoveMainExplore();
    }
    void Tutorial_8()
    {
        is_tutorial = true;

        GuiTutoMainSlide st = main_slide.FGetComp<GuiTutoMainSlide>();
        st.MoveManagement();
    }
    void Tutorial_9()
    {
        is_tutorial = true;

        GuiTutoMainSlide st = main_slide.FGetComp<GuiTutoMainSlide>();
        st.BtnEditPartyShow();
    }
    void Tutorial_10()
    {
        is_tutorial = true;

        GuiTutoMainSlide st = main_slide.FGetComp<GuiTutoMainSlide>();
        st.BtnMergeDevilShow();
    }
    void Tutorial_11()
    {
        is_tutorial = true;

        GuiTutoMainSlide st = main_slide.FGetComp<GuiTutoMainSlide>();
        st.BtnSellCardShow();
    }
    void Tutorial_12()
    {
        is_tutorial = true;

        GuiTutoMainSlide st = main_slide.FGetComp<GuiTutoMainSlide>();
        st.BtnShopShow();
    }
    void Tutorial_13()
    {
        is_tutorial = true;

        GuiTutoMainSlide st = main_slide.FGetComp<GuiTutoMainSlide>();
        st.MoveMainExplore2();
    }
    void Tutorial_14()
    {
        is_tutorial = true;

        GuiTutoMainSlide st = main_slide.FGetComp<GuiTutoMainSlide>();
        st.BtnExploreShow();
    }
    void Tutorial_15()
    {
        is_tutorial = true;

        GuiTutoMainSlide st = main_slide.FGetComp<GuiTutoMainSlide>();
        st.BtnStoryShow();
    }
    void Tutorial_16()
    {
        is_tutorial = true;

        GuiTutoMainSlide st = main_slide.FGetComp<GuiTutoMainSlide>();
        st.BtnGachaShow();
    }
    void Tutorial_17()
    {
        is_tutorial = true;

        GuiTutoMainSlide st = main_slide.FGetComp<GuiTutoMainSlide>();
        st.BtnMenuShow();
    }
    void Tutorial_18()
    {
        is_tutorial = true;

        GuiTutoMainSlide st = main_slide.FGetComp<GuiTutoMainSlide>();
        st.BtnExploreActive();
    }

    void Tutorial_19()
    {
        is_tutorial = true;

        GuiTutoMainSlide st = main_slide.FGetComp<GuiTutoMainSlide>();
        st.BtnDungeonActive();
    }

    /// <summary>
    /// Builds the tutorial dungeon from scratch. Both background sprites are switched by
    /// AppTools.ChangeDungeonBG with the argument 1, a fresh dungeon is installed in App.my, and
    /// the dungeon panel is instantiated and given the first party and cell settings.
    /// </summary>
    public void TutoExploreStart()
    {
        UISprite s1 = this.FGetComp<UISprite>("pnl_mid/grp_bg/dspr_bg_1");
        UISprite s2 = this.FGetComp<UISprite>("pnl_mid/grp_bg/dspr_bg_2");
        AppTools.ChangeDungeonBG(s1, 1);
        AppTools.ChangeDungeonBG(s2, 1);

        // Reward for the first cell: a NOTHING step that grants 25 exp and 25 coin.
        StepReward sr = new StepReward();
        sr.step_type = DUNGEON_STEP_TYPE.NOTHING;
        sr.goods.exp = 25;
        sr.goods.coin = 25;

        // Replaces App.my.dungeon with a new Dungeon. Its mission is reset to the default value
        // and marked checked, and an Explorer is attached, all before the dungeon panel is
        // instantiated below.
        Dungeon d = new Dungeon();
        App.my.dungeon = d;
        App.my.dungeon.mission = default(Mission);
        App.my.dungeon.mission.is_checked = true;
        App.my.dungeon.explorer = new Explorer();

        App.my.dungeon.step_reward = sr;
        App.rand.ResetSeed_Time();
        App.my.dungeon.is_stepable = true;
        go = App.prefab.InstantiatePrefab("Panels/pnl_dungeon");
        List<BattleCard> tutorial_dungeon_b_lst;
        {
            tutorial_dungeon_b_lst = TutorialDungeon1Party();
        }


        ScRequestDungeon srd = go.FGetComp<ScRequestDungeon>();
        srd.TutorialPartySetting(tutorial_dungeon_b_lst);
        // The TutorialSetting and TutorialSettingNext pairs chain across the cells. The first
        // values advance by 25 per step (0, 25, 50, 75, 100). The second values run 1000, 975,
        // 875, 875, then 675 from TutorialResultCardGet on.
        srd.TutorialSetting(0, 1000);
        App.tr.t_res.Add(go);

        is_tutorial = false;
    }

    /// <summary>
    /// Plays the cell effect and registers TutorialCell1End by name on this gameObject; the flag
    /// stays true until that callback clears it.
    /// </summary>
    void Tutorial_20()
    {
        is_tutorial = true;

        ScRequestDungeon srd = go.FGetComp<ScRequestDungeon>();

        srd.TutorialEffect();
        srd.AddEvent(gameObject, "TutorialCell1End");

        srd.TutorialSettingNext(25, 975);
    }
    void TutorialCell1End()
    {
        is_tutorial = false;
    }

    /// <summary>
    /// Second cell: a looting reward of 100 user exp with an empty type string, continuing by name
    /// at TutorialCell2End. The party is rebuilt and the settings move from (25, 975) to (50, 875).
    /// </summary>
    void Tutorial_60()
    {
        StepReward sr = new StepReward();
        sr.step_type = DUNGEON_STEP_TYPE.LOOTING;
        sr.lrt = Def.LOOTING_TYPE.user_exp;
        sr.type_string = string.Empty;
        sr.goods.exp = 100;

        ExplorerExecute(sr, "TutorialCell2End");

        List<BattleCard> tutorial_dungeon_b_lst;
        {
            tutorial_dungeon_b_lst = TutorialDungeon1Party();
        }

        // go still holds the pnl_dungeon instance created in TutoExploreStart at this point.
        ScRequestDungeon srd = go.FGetComp<ScRequestDungeon>();
        srd.TutorialPartySetting(tutorial_dungeon_b_lst);
        srd.TutorialSetting(25, 975);
        srd.TutorialSettingNext(50, 875);

        srd.TutorialEffect();
    }
    /// <summary>
    /// Third cell is a normal battle step continuing at TutorialCell3End, which clears is_tutorial.
    /// TutorialNoneBattle is called before the cell effect plays.
    /// </summary>
    void TutorialCell2End()
    {
        StepReward sr = new StepReward();
        sr.step_type = DUNGEON_STEP_TYPE.BATTLE;
        sr.brt = Def.BATTLE_TYPE.NORMAL;

        ExplorerExecute(sr, "TutorialCell3End");

        List<BattleCard> tutorial_dungeon_b_lst;
        {
            tutorial_dungeon_b_lst = TutorialDungeon1Party();
        }

        ScRequestDungeon srd = go.FGetComp<ScRequestDungeon>();
        srd.TutorialPartySetting(tutorial_dungeon_b_lst);
        srd.TutorialSetting(50, 875);
        srd.TutorialSettingNext(75, 875);

        srd.TutorialNoneBattle();

        srd.TutorialEffect();
    }
    void TutorialCell3End()
    {
        is_tutorial = false;
    }

    /// <summary>
    /// Keeps the dungeon panel in temp so that TutorialBattleStart can destroy it when the battle
    /// start sequence calls back by name.
    /// </summary>
    void Tutorial_61()
    {
        temp = go;
        BattleStartExecute("TutorialBattleStart");
    }

    /// <summary>
    /// Destroys the panel saved in temp if one is set, then runs battle 1 with TutorialBattle1,
    /// index 0 and the matching atlas list.
    /// </summary>
    void TutorialBattleStart()
    {
        if (temp != null)
        {
            Destroy(temp);
        }
        BattleExecuteSeq(TutorialBattle1(), 0, GetTutoBattle1Atlases()); 
    }

    /// <summary>
    /// Grants a card after battle 1. This panel's alpha drops to 0 while the card-get movie plays;
    /// the result panel is built only in the movie's completion callback, which also clears
    /// is_tutorial.
    /// </summary>
    void Tutorial_51()
    {
        Card c = new Card(0, 33, 0, 570, 0, 1120, new int[] { 1, 15, 41 }, new int[4], Def.CARD_STATE.NORMAL, Def.POWER.D);
        is_tutorial = true;

        UIPanelAlpha pa = this.FGetComp<UIPanelAlpha>();
        pa.alpha = 0;
        App.movie.PlayExternal(Def.MOVIE.normal_card_get, () =>
        {
            Dictionary<string, object> ctx = App.sm.PeekCTX();
            // Stored under "card" in the context peeked from App.sm before pnl_result_getcard is
            // instantiated, so the entry exists when the panel is created.
            SetCTX(ctx, "card", c);

            StartCoroutine(GoScreenManager.Inst.PreLoading("pnl_result_getcard"));
            go = App.prefab.InstantiatePrefab("Panels/pnl_result_getcard");

            App.tr.t_res.Add(go);
            is_tutorial = false;
        });
    }
    /// <summary>
    /// Hooks the result panel's event so that it sends "TutorialCardGet" to this gameObject, which
    /// reaches TutorialCardGet on any component attached here.
    /// </summary>
    void Tutorial_62()
    {
        is_tutorial = true;

        GuiResultGetCard srfm = go.FGetComp<GuiResultGetCard>();
        srfm.AddEvent(()=>
            {
                SendMessage("TutorialCardGet", SendMessageOptions.DontRequireReceiver);
            });
    }

    /// <summary>
    /// Plays dial_out on the result panel; the flow continues only when Animan calls
    /// TutorialCardGetAniEnd.
    /// </summary>
    void TutorialCardGet()
    {
        UIPanelAlpha pa = go.FGetComp<UIPanelAlpha>();
        Animan a = go.FGetComp<Animan>();
        a.PlayAnimation("dial_out");
        a.AddCallBack(TutorialCardGetAniEnd);
    }

    void TutorialCardGetAniEnd()
    {
        if (go != null)
        {
            Destroy(go);
        }

        // Same constructor values as the card in Tutorial_51, so the win screen shows the card
        // that was just obtained.
        Card c = new Card(0, 33, 0, 570, 0, 1120, new int[] { 1, 15, 41 }, new int[4], Def.CARD_STATE.NORMAL, Def.POWER.D);


        StartCoroutine(GoScreenManager.Inst.PreLoading("pnl_battle_result_win"));
        go = App.prefab.InstantiatePrefab("Panels/pnl_battle_result_win");
        App.tr.t_res.Add(go);
        GuiTutoResultWin result_win = go.FGetComp<GuiTutoResultWin>();

        // These literal values go straight to GuiTutoResultWin; none of them is taken from the
        // dungeon state.
        result_win.InvalidateTuto(200, 100, 675, 32, 0.32f, c);
        result_win.AddEvent(() =>
            {
                TutorialResultCardGet();
            });
    }
    /// <summary>
    /// Fourth cell: another normal battle step, continuing at TutorialCell4End, which starts battle
    /// 2. Buttons are disabled here, and Tutorial_21 enables them again after the potion step.
    /// </summary>
    void TutorialResultCardGet()
    {
        StepReward sr = new StepReward();
        sr.step_type = DUNGEON_STEP_TYPE.BATTLE;
        sr.brt = Def.BATTLE_TYPE.NORMAL;

        ExplorerExecute(sr, "TutorialCell4End");

        List<BattleCard> tutorial_dungeon_b_lst = TutorialDungeon1Party();

        // Overwrites the HP of the third and fifth party members (indices 2 and 4), the
        // locale-dependent cards, with values that differ per branch. This relies on
        // TutorialDungeon1Party returning exactly five cards in its fixed order.
        if (App.conf.country_code == Conf.LOCALE_COUNTRY.Japan || App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan)
        {
            tutorial_dungeon_b_lst[2].HP = 1125;
            tutorial_dungeon_b_lst[4].HP = 1610;
        }
        else
        {
            tutorial_dungeon_b_lst[2].HP = 775;
            tutorial_dungeon_b_lst[4].HP = 485;
        }
        ScRequestDungeon srd = go.FGetComp<ScRequestDungeon>();
        srd.TutorialBtnDisable();
        srd.TutorialPartySetting(tutorial_dungeon_b_lst);
        srd.TutorialSetting(75, 675);
        srd.TutorialSettingNext(100, 675);
        is_tutorial = false;

    }

    /// <summary>
    /// Starts the potion prompt. TutorialPotionUse forwards the actual use to the dungeon
    /// component, and Tutorial_21 then re-enables the buttons and activates the card.
    /// </summary>
    void Tutorial_52()
    {
        is_tutorial = true;

        ScRequestDungeon srd = go.FGetComp<ScRequestDungeon>();
        srd.TutorialPotion();
    }

    public void TutorialPotionUse()
    {
        ScRequestDungeon srd = go.FGetComp<ScRequestDungeon>();
        srd.TutorialPotionUse();
    }

    void Tutorial_21()
    {
        is_tutorial = true;

        ScRequestDungeon srd = go.FGetComp<ScRequestDungeon>();
        srd.TutorialBtnEnable();
        srd.AfterPotionUseCardActive();
        srd.TutorialEffect();
    }
    /// <summary>
    /// Runs battle 2 with its party from TutorialBattle2, index 0 and the atlas list from
    /// GetTutoBattle2Atlases.
    /// </summary>
    void TutorialCell4End()
    {
        BattleExecuteSeq(TutorialBattle2(), 0, GetTutoBattle2Atlases());
    }

    /// <summary>
    /// Grants a second card after battle 2; CardGetPnl shows it and is given "TutorialCardGet2" as
    /// the method to continue with.
    /// </summary>
    void Tutorial_53()
    {
        is_tutorial = true;

        Card c = new Card(0, 15, 0, 520, 0, 1220, new int[] { 4, 19, 49 }, new int[4], Def.CARD_STATE.NORMAL, Def.POWER.D);
        CardGetPnl(c, "TutorialCardGet2");
    }
    /// <summary>
    /// Mirrors TutorialCardGet for the second card: dial_out plays on go, then
    /// TutorialCardGetAniEnd2 runs as the animation callback.
    /// </summary>
    void TutorialCardGet2()
    {
        UIPanelAlpha pa = go.FGetComp<UIPanelAlpha>();
        Animan a = go.FGetComp<Animan>();
        a.PlayAnimation("dial_out");
        a.AddCallBack(TutorialCardGetAniEnd2);
    }

}
