/*
 * Swaps and shows UI panels, making sure the texture atlases each panel needs are linked before
 * the panel appears. A swap or show turns on the loading indicator and works out the target
 * panel's atlas names from App.sm.material_ctx plus a fixed per-panel extra list. It then loads
 * each atlas from Resources under "UI/" and waits for GoTextureLinker to link it, shows the panel
 * and turns loading off. During a swap, atlases used only by the outgoing panel go into
 * need_unlink_atlas and are unlinked when the incoming panel is in need_unload_news. A pending
 * confirm message set through DlgMsg is shown once after loading ends, and other entry points
 * preload tutorial panels, login-event cards, battle and dialog atlases.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GoScreenManager : MonoBehaviour 
{
    /// <summary>
    /// Set in Awake, so when several instances exist, the one that woke last is returned.
    /// </summary>
    private static GoScreenManager s_inst;
    public static GoScreenManager Inst { get { return s_inst; } }

    /// <summary>
    /// One-shot message: shown in a confirm dialog at the end of the next CoSwap or Show, then
    /// reset to empty, so setting it twice before a swap keeps only the last value.
    /// </summary>
    static string dlg_msg = string.Empty;
    public static string DlgMsg { set { dlg_msg = value; } }

    /// <summary>
    /// Atlases used by the outgoing panel but not by the incoming one; cleared at the start of each
    /// CoSwap and Show and filled by the two-panel PreLoading.
    /// </summary>
    public List<string> need_unlink_atlas = new List<string>();

    /// <summary>
    /// Outgoing panel names whose removal counts as needing unload in IsNeedUnloadPanel, unless an
    /// explicit pair there decides first.
    /// </summary>
    List<string> need_unload_olds = new List<string>()
    {
        "pnl_user_info",
        "pnl_request_select",
        "pnl_card_get_result",
        "pnl_own_card_list",
        "pnl_friend_search",
        "pnl_dungeon",
        "pnl_battle_normal",
        "pnl_battle_boss",
        "pnl_battle_raid_boss",
        "pnl_explore",
        "pnl_ani_dungeon",
        "pnl_title",
        "pnl_mini_album",
        "pnl_all_card_list",
        "pnl_edit_party",
        "pnl_battle_raid_boss_big",
    };

    /// <summary>
    /// Incoming panel names that both trigger unlinking of need_unlink_atlas during a swap and
    /// count as needing unload in IsNeedUnloadPanel.
    /// </summary>
    List<string> need_unload_news = new List<string>()
    {
        "pnl_request_select",
        "pnl_own_card_list",
        "pnl_explore",
        "pnl_dungeon",
        "pnl_battle_normal",
        "pnl_battle_boss",
        "pnl_battle_raid_boss",
        "pnl_mini_album",
        "pnl_all_card_list",
        "pnl_battle_raid_boss_big",
    };

    void Awake()
    {
        s_inst = this;
    }

    public void StartCoSwap(ScreenItem cur_si, ScreenItem new_si)
    {
        StartCoroutine(CoSwap(cur_si, new_si));
    }

    public void StartShow(ScreenItem new_si, Vector3 pos)
    {
        StartCoroutine(Show(new_si, pos));
    }

    /// <summary>
    /// Order matters: atlases for the new panel are linked before the old panel is removed and the
    /// new one shown, so the new panel is not displayed before its textures are ready. With no
    /// current panel, only the new panel's atlases are loaded and nothing is removed.
    /// </summary>
    IEnumerator CoSwap(ScreenItem old_si, ScreenItem new_si)
    {
        App.loading.On();
        App.hom.Clear();
        need_unlink_atlas.Clear();

        if (old_si == null)
            yield return StartCoroutine(PreLoading(new_si));
        else
        {
            yield return StartCoroutine(PreLoading(old_si, new_si));
            // The flag comes from IsNeedUnloadPanel, so for example leaving pnl_battle_boss for
            // any panel passes true.
            old_si.RemoveWithEffect(IsNeedUnloadPanel(old_si.pnl_name, new_si.pnl_name));
        }

        new_si.Show();
        DebugEmptyLogger.Log("before_off_loading");

        // 테스트
        string str_ui = string.Empty;
        string str_mat = string.Empty;
        foreach (UnityEngine.Object ui in Resources.FindObjectsOfTypeAll(typeof(UIAtlas)))
        {
            str_ui += "atlas name = " + ui.name + "  \n";
        }
        foreach (UnityEngine.Object mat in Resources.FindObjectsOfTypeAll(typeof(UnityEngine.Material)))
        {
            str_mat += "material name = " + mat.name + "  \n";
        }
        // 테스트


        App.loading.Off();

        // Checked only after loading turns off, and cleared so the message appears once.
        if (!dlg_msg.Equals(string.Empty))
        {
            App.mdm.Confirm(dlg_msg, -40);
            dlg_msg = string.Empty;
        }
    }

    /// <summary>
    /// Shows a panel without removing any current one and places its main object at pos. Hover
    /// panels leave App.hom untouched, while all others clear it.
    /// </summary>
    IEnumerator Show(ScreenItem new_si, Vector3 pos)
    {
        App.loading.On();

        if (!new_si.is_hover)
            App.hom.Clear();

        need_unlink_atlas.Clear();
        // Unused assets are released and App.fn.GcLoop runs before new atlases load, and unused
        // assets are released again after the panel is shown.
        Resources.UnloadUnusedAssets();
        App.fn.GcLoop();

        yield return StartCoroutine(PreLoading(new_si));

        new_si.Show();
        new_si.pnl_main.transform.position = pos;

        Resources.UnloadUnusedAssets();

        App.loading.Off();

        if (!dlg_msg.Equals(string.Empty))
        {
            App.mdm.Confirm(dlg_msg, -40);
            dlg_msg = string.Empty;
        }
    }

    /// <summary>
    /// Links every atlas listed for the panel one after another; a name that does not load as a
    /// UIAtlas under UI/ is logged and skipped rather than stopping the rest.
    /// </summary>
    IEnumerator PreLoading(ScreenItem new_si)
    {
        List<string> mat_name_list = GetPreloadingAtlases(new_si.pnl_name);
        foreach (string atlas_name in mat_name_list)
        {
            string atlas_path = string.Format("UI/{0}", atlas_name);
            UIAtlas atlas = Resources.Load(atlas_path, typeof(UIAtlas)) as UIAtlas;

            if (atlas == null)
            {
                DebugEmptyLogger.Log("Invalid path, atlas path - " + atlas_path);
                continue;
            }

            yield return StartCoroutine(GoTextureLinker.Inst.CoLinkTexture(atlas, new_si.pnl_name));
        }
    }

    /// <summary>
    /// Example: if the old panel lists atlases A and B and the new one B and C, A goes into
    /// need_unlink_atlas. A is unlinked here only when the new panel is in need_unload_news, and B
    /// and C are then linked for the new panel.
    /// </summary>
    IEnumerator PreLoading(ScreenItem old_si, ScreenItem new_si)
    {
        List<string> origin_mat_list = GetPreloadingAtlases(old_si.pnl_name);
        // Passing the old panel name lets AddPreloadingExtraFiles choose battle backgrounds based
        // on the panel the player came from.
        List<string> mat_name_list = GetPreloadingAtlases(new_si.pnl_name, old_si.pnl_name);

        foreach (string atlas in origin_mat_list)
        {
            if (!mat_name_list.Contains(atlas) && !need_unlink_atlas.Contains(atlas))
                need_unlink_atlas.Add(atlas);
        }

        if (need_unload_news.Contains(new_si.pnl_name))
            foreach (string atlas in need_unlink_atlas)
                GoTextureLinker.Inst.UnLinkTexture(atlas);

        foreach (string atlas_name in mat_name_list)
        {
            string atlas_path = string.Format("UI/{0}", atlas_name);
            UIAtlas atlas = Resources.Load(atlas_path, typeof(UIAtlas)) as UIAtlas;

            if (atlas == null)
            {
                DebugEmptyLogger.Log("Invalid path, atlas path - " + atlas_path);
                continue;
            }

            yield return StartCoroutine(GoTextureLinker.Inst.CoLinkTexture(atlas, new_si.pnl_name));
        }
    }

    /// <summary>
    /// Builds image names for card art a panel shows, taken from the party, the current battle or
    /// App.sv.gacha_id_lst. Main panels and pnl_dungeon use card_thumnail_{id}, while the other
    /// cases use {id}_card; any other panel gets an empty list.
    /// </summary>
    List<string> GetPreloadingImgs(string new_pnl)
    {
        if (new_pnl.StartsWith("pnl_main_"))
        {
            List<string> del_imgs = new List<string>();

            // 관련 리소스 리스트업
            List<Card> party_cards = App.my.GetPartyCards();
            del_imgs.AddRange(party_cards.Select(c => string.Format("card_thumnail_{0}", c.id)));

            return del_imgs;
        }

        switch (new_pnl)
        {
            case "pnl_edit_party":
                List<string> party_card_imgs = new List<string>();
                List<Card> edit_party_cards = App.my.GetPartyCards();
                party_card_imgs.AddRange(edit_party_cards.Select(card => string.Format("{0}_card", card.id)));
                return party_card_imgs;
            case "pnl_dungeon":
                List<string> thumnail_imgs = new List<string>();
                List<Card> dungeon_party_cards = App.my.GetPartyCards();
                thumnail_imgs.AddRange(dungeon_party_cards.Select(c => string.Format("card_thumnail_{0}", c.id)));
                return thumnail_imgs;
            case "pnl_battle_normal":
            case "pnl_battle_boss":
                var preloading_imgs = new List<string>();
                var player_ids = App.my.dungeon.battle_logic.PlayerCards.Select(bc => bc.id);
                var enemy_ids = App.my.dungeon.battle_logic.EnemyCards.Select(bc => bc.id);
                var support_ids = App.my.dungeon.battle_logic.SupportCards.Select(bc => bc.id);
                var temp_ids = App.my.dungeon.battle_logic.TempCards.Select(bc => bc.id);

                // The set merges ids from all four groups, so a card present in more than one
                // group yields one name; the order of the resulting names is not fixed.
                var credit_ids = new HashSet<int>();
                foreach (int player_id in player_ids) { credit_ids.Add(player_id); }
                foreach (int enemy_id in enemy_ids) { credit_ids.Add(enemy_id); }
                foreach (int support_id in support_ids) { credit_ids.Add(support_id); }
                foreach (int temp_id in temp_ids) { credit_ids.Add(temp_id); }

                preloading_imgs.AddRange(credit_ids.Select(id => string.Format("{0}_card", id)));
                return preloading_imgs;
            case "pnl_battle_raid_boss_big":
            case "pnl_battle_raid_boss":
                var preloading_raidboss_imgs = new List<string>();
                IEnumerable<int> player_ids2 = App.my.dungeon.battle_logic.PlayerCards.Select(bc => bc.id);
                preloading_raidboss_imgs.AddRange(player_ids2.Select(id => string.Format("{0}_card", id)));
                return preloading_raidboss_imgs;
            case "pnl_card_get_result":
                var preloading_card_result_imgs = new List<string>();
                foreach (int gacha_id in App.sv.gacha_id_lst)
                {
                    preloading_card_result_imgs.Add(string.Format("{0}_card", gacha_id));
                }
                return preloading_card_result_imgs;
            default:
                return new List<string>();
        }
    }

    /// <summary>
    /// Any name starting with pnl_main_ uses the pnl_main_slide entry, and a panel with no entry
    /// gets only its extras. If the entry is not a List of objects or holds a non-string, the
    /// conversion throws and the catch returns an empty list, dropping the extras too.
    /// </summary>
    public List<string> GetPreloadingAtlases(string new_pnl, string old_pnl = "")
    {
        try
        {
            List<string> mat_list = new List<string>();
            List<object> list = new List<object>();

            // 이전 3DPrabs에서 처리했던 아틀라스 연결 처리
            if (new_pnl.StartsWith("pnl_main_"))
                list = App.sm.material_ctx["pnl_main_slide"] as List<object>;
            else if (App.sm.material_ctx.ContainsKey(new_pnl))
                list = App.sm.material_ctx[new_pnl] as List<object>;

            mat_list = list.ConvertAll<string>(delegate(object o)
            {
                return (string)o;
            });

            AddPreloadingExtraFiles(new_pnl, old_pnl, mat_list);

            return mat_list;
        }
        catch (Exception)
        {
            return new List<string>();
        }
    }

    /// <summary>
    /// Appends fixed atlas names by exact panel name. Only the battle panels also look at old_pnl,
    /// adding the arena background after pnl_arena_main or the pvp background after pnl_pvp_main or
    /// pnl_user_info.
    /// </summary>
    void AddPreloadingExtraFiles(string new_pnl, string old_pnl, List<string> mat_list)
    {
        switch (new_pnl)
        {
            case "pnl_request":
                mat_list.Add("Gstar/bg/bg_main_lobby_1");
                mat_list.Add("Gstar/bg/bg_main_lobby_2");
                mat_list.Add("Gstar/bg/bg_main_lobby_3");
                break;
            case "pnl_battle_raid_boss_big":
                mat_list.Add("Gstar/bg/bg_raid_big");
                mat_list.Add("Gstar/request_btn_bg/battle_raid");
                mat_list.Add("Gstar/request_btn_bg/raid_boss");
                break;
            case "pnl_battle_normal":
            case "pnl_battle_boss":
                mat_list.Add("Gstar/skill/skill_icon");
                if (old_pnl.Equals("pnl_arena_main"))
                    mat_list.Add("Gstar/bg/bg_arena_battle");

                if (old_pnl.Equals("pnl_pvp_main") || old_pnl.Equals("pnl_user_info"))
                    mat_list.Add("Gstar/bg/bg_pvp");
                break;
            case "pnl_kakao_talk":
            case "pnl_facebook":
                mat_list.Add("Gstar/text_image/text_party_rank_image_text");
                mat_list.Add("Gstar/btn_dungeon/btn_dungeons_2");
                break;
            case "pnl_guild_management":
            case "pnl_guild":
            case "pnl_friend_search":
            case "pnl_rank_info":
                mat_list.Add("Gstar/text_image/text_party_rank_image_text");
                break;
            case "pnl_explore":
                mat_list.Add("Gstar/UI/ui_crew_raid");
                mat_list.Add("Gstar/btn_dungeon/btn_dungeons_2");
                break;
            // Matches only the exact name pnl_main_slide, not other pnl_main_ panels that share
            // its material entry.
            case "pnl_main_slide":
                mat_list.Add("Gstar/UI/ui_crew_raid");
                break;
            case "pnl_dungeon":
                mat_list.Add("Gstar/event/event_dungeon_explore");
                break;
            case "pnl_battle_result_lose":
            case "pnl_battle_result_win":
                mat_list.Add("Gstar/bg/bg_raid_big");
                break;
            case "pnl_option":
                mat_list.Add("Gstar/UI/ui_option");
                break;
            case "pnl_title":
                mat_list.Add("Gstar/UI/ui_grade");
                break;
        }
    }

    /// <summary>
    /// Explicit pairs are checked first and override the lists: pnl_explore to pnl_ani_dungeon
    /// returns false even though pnl_explore is in need_unload_olds. Otherwise the result is true
    /// if either panel is listed, so pnl_gacha to pnl_request gives false.
    /// </summary>
    bool IsNeedUnloadPanel(string old_pnl_name, string new_pnl_name)
    {
        if (old_pnl_name == "pnl_main_explore" && new_pnl_name == "pnl_request")//메인탐색, 메뉴
            return true;
        else if (old_pnl_name == "pnl_request" && new_pnl_name == "pnl_request")//메뉴, 메뉴
            return true;
        else if (old_pnl_name == "pnl_request" && new_pnl_name == "pnl_main_explore")//메뉴, 메인탐색
            return true;
        else if (old_pnl_name == "pnl_gacha" && new_pnl_name == "pnl_main_explore")//가챠, 메인탐색
            return true;
        else if (old_pnl_name == "pnl_explore" && new_pnl_name == "pnl_ani_dungeon")
            return false;
        
        return need_unload_olds.Contains(old_pnl_name) || need_unload_news.Contains(new_pnl_name);
    }

    GameObject InstantiatePanelPrefab(string pnl_name)
    {
        // All pnl_main_ panels share the pnl_main_slide prefab, and the instance is placed far
        // back on z, out of view until something moves it.
        string pnl = "Panels/" + (IsMainPnl(pnl_name) ? "pnl_main_slide" : pnl_name);
        Vector3 vec = new Vector3(0f, 0f, -500000f);
        GameObject go = Instantiate(Resources.Load("Prefabs/" + pnl, typeof(GameObject)), vec, Quaternion.identity) as GameObject;

        return go;
    }

    // 테크니컬 헌터 튜토리얼 프리로드 전용
    public GameObject req_pnl;
    public static bool IsMainPnl(string pnl_name)
    {
        return pnl_name.StartsWith("pnl_main_");
    }

    /// <summary>
    /// StartCoroutine runs TutorialPreLoading up to its first yield before returning, and the panel
    /// is instantiated in that part, so req_pnl already holds the new panel here even though its
    /// atlases are still loading.
    /// </summary>
    public GameObject StartReqSwap(string pnl_name, List<string> atlas_lst)
    {
        StartCoroutine(TutorialPreLoading(pnl_name, atlas_lst));
        return req_pnl;
    }

    /// <summary>
    /// Atlases not ending in _card are linked first through GoTextureLinker, then the _card names
    /// go to App.am.CoPreLoading. Only after both finish does the panel move to the origin and
    /// loading turn off.
    /// </summary>
    public IEnumerator TutorialPreLoading(string pnl_name, List<string> atlas_lst)
    {
        req_pnl = TutoInstantiatePanelPrefab(pnl_name);
        App.loading.On();
        Resources.UnloadUnusedAssets();
        App.fn.GcLoop();

        List<string> other_lst = atlas_lst.FindAll(a => !a.EndsWith("_card"));
        yield return StartCoroutine(PreLoading(pnl_name, other_lst));

        List<string> card_lst = atlas_lst.FindAll(a => a.EndsWith("_card"));
        yield return StartCoroutine(App.am.CoPreLoading(card_lst));

        req_pnl.transform.position = Vector3.zero;

        App.loading.Off();
    }

    /// <summary>
    /// Works like the one-panel PreLoading but takes an explicit atlas list and links each atlas
    /// under the given name.
    /// </summary>
    IEnumerator PreLoading(string name, List<string> atlas_lst)
    {
        foreach (string atlas_name in atlas_lst)
        {
            string atlas_path = string.Format("UI/{0}", atlas_name);
            UIAtlas atlas = Resources.Load(atlas_path, typeof(UIAtlas)) as UIAtlas;

            if (atlas == null)
            {
                DebugEmptyLogger.Log("Invalid path, atlas path - " + atlas_path);
                continue;
            }

            yield return StartCoroutine(GoTextureLinker.Inst.CoLinkTexture(atlas, name));
        }
    }

    /// <summary>
    /// Public variant keyed by panel name, so other coroutines can yield on it directly.
    /// </summary>
    public IEnumerator PreLoading(string pnl_name)
    {
        List<string> mat_name_list = GetPreloadingAtlases(pnl_name);
        foreach (string atlas_name in mat_name_list)
        {
            string atlas_path = string.Format("UI/{0}", atlas_name);
            UIAtlas atlas = Resources.Load(atlas_path, typeof(UIAtlas)) as UIAtlas;

            if (atlas == null)
            {
                DebugEmptyLogger.Log("Invalid path, atlas path - " + atlas_path);
                continue;
            }

            yield return StartCoroutine(GoTextureLinker.Inst.CoLinkTexture(atlas, pnl_name));
        }
    }

    GameObject TutoInstantiatePanelPrefab(string name)
    {
        Vector3 vec = new Vector3(0f, 0f, -500000f);
        GameObject go = Instantiate(Resources.Load("Prefabs/Panels/" + name, typeof(GameObject)), vec, Quaternion.identity) as GameObject;

        return go;
    }

    public void CoOpenLoginEventDlg()
    {
        StartCoroutine(OpenLoginEventDlg());
    }

    /// <summary>
    /// Links the {card_id}_card atlas of each card reward in the login reward list, then pushes
    /// dlg_login_event, so the dialog opens only after all linking has finished.
    /// </summary>
    IEnumerator OpenLoginEventDlg()
    {
        var ls = App.my.daily_event.GetLoginRewardList();
        List<string> card_lst = ls.FindAll(r => r.IsRewardCard())
            .Select(r => string.Format("{0}_card", r.card_id))
            .ToList();
        foreach (string atlas_name in card_lst)
        {
            string atlas_path = string.Format("UI/{0}", atlas_name);
            UIAtlas atlas = Resources.Load(atlas_path, typeof(UIAtlas)) as UIAtlas;

            if (atlas == null)
            {
                DebugEmptyLogger.Log("Invalid path, atlas path - " + atlas_path);
                continue;
            }

            yield return StartCoroutine(GoTextureLinker.Inst.CoLinkTexture(atlas, name));
        }
        App.mdm.Push("dlg_login_event");
    }

    public IEnumerator CoBattleAtlasLoding()
    {
        // Unlike the other loaders, this atlas comes from a prefab GameObject outside UI/, with
        // its UIAtlas taken through FGetComp, and it is linked with an empty panel name.
        var atlas = (Resources.Load("Gstar/etc_image/battle_atlas", typeof(GameObject)) as GameObject).FGetComp<UIAtlas>();
        yield return StartCoroutine(GoTextureLinker.Inst.CoLinkTexture(atlas, string.Empty));
    }
    public void CoAtlasLoding(List<string> atlas_path)
    {
        StartCoroutine(AtlasLoding(atlas_path));
    }

    /// <summary>
    /// Links each named atlas from UI/ in order, logging and skipping any that fail to load.
    /// </summary>
    public IEnumerator AtlasLoding(List<string> atlas_path)
    {
        foreach (string atlas_name in atlas_path)
        {
            string atlas_path1 = string.Format("UI/{0}", atlas_name);
            UIAtlas atlas = Resources.Load(atlas_path1, typeof(UIAtlas)) as UIAtlas;

            if (atlas == null)
            {
                DebugEmptyLogger.Log("Invalid path, atlas path - " + atlas_path1);
                continue;
            }

            yield return StartCoroutine(GoTextureLinker.Inst.CoLinkTexture(atlas, name));
        }
    }

    public void CoSingleAtlasLoding(List<string> img_path)
    {
        StartCoroutine(SingleAtlasLoding(img_path));
    }

    public IEnumerator SingleAtlasLoding(List<string> img_path)
    {
        // Wraps App.am.CoPreLoading so that a caller which cannot yield can start it through
        // CoSingleAtlasLoding.
        yield return StartCoroutine(App.am.CoPreLoading(img_path));
    }

    public void CoDlgPreloading(List<string> atlas_path, float z_addition)
    {
        StartCoroutine(DlgAtlasLoding(atlas_path, z_addition));
    }

    /// <summary>
    /// Unused assets are released both before and after the atlases are linked.
    /// </summary>
    public IEnumerator DlgAtlasLoding(List<string> atlas_path, float z_addition)
    {
        Resources.UnloadUnusedAssets();

        foreach (string atlas_name in atlas_path)
        {
            string atlas_path1 = string.Format("UI/{0}", atlas_name);
            UIAtlas atlas = Resources.Load(atlas_path1, typeof(UIAtlas)) as UIAtlas;

            if (atlas == null)
            {
                DebugEmptyLogger.Log("Invalid path, atlas path - " + atlas_path1);
                continue;
            }
            // The z addition is set on the linker before each link call, so every atlas in this
            // list is linked with the same value.
            GoTextureLinker.Inst.SetZAdd(z_addition);
            yield return StartCoroutine(GoTextureLinker.Inst.CoLinkTexture(atlas, ""));
        }

        Resources.UnloadUnusedAssets();
    }
}
