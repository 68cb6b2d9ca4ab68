/*
 * Runs a stack of modal dialogs. ModalDlgManager pushes a DlgItem for each dialog, and the item
 * loads the prefab from Resources, finds or adds its DlgComp, and shows it at a depth taken from
 * the static s_CUR_Z_DEPTH. Removing an item gives that depth back, so nested dialogs sit in front
 * of the ones below. Before showing, the push works out which atlases the dialog needs beyond
 * those the current screen already preloads and hands them to GoScreenManager. The typed helpers
 * push a particular prefab, call its Init or content setter, and return the component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DlgItem
{
    /// <summary>
    /// Shared by every dialog: each Show adds its z_addition and each removal subtracts the same
    /// amount, e.g. -80 becomes -120 for the first dialog, -160 for a second, and -120 again when
    /// that one closes.
    /// </summary>
    public static float s_CUR_Z_DEPTH = -80.0f;

    const string DLG_PATH = "Dial/";
    private float Z_ADDITION = -40.0f;
    public string m_dlg_name = string.Empty;
    public DlgComp m_dlg_comp;
    public Dictionary<string, object> m_ctx;
    /*------------------------------------------
	PUBLIC METHODS
	--------------------------------------------*/

    private string comp_name = string.Empty;

    public DlgItem(string dlg_name, Dictionary<string, object> ctx)
    {
        this.m_dlg_name = dlg_name;
        this.m_ctx = ctx;
    }

    public void Show(float z_addition)
    {
        // Kept per item so that removal undoes exactly what this Show added, even with a
        // non-default z_addition.
        this.Z_ADDITION = z_addition;

        s_CUR_Z_DEPTH += Z_ADDITION;

        GameObject dlg_game_obj = this.InstantiateDlg(m_dlg_name);

        // When Show<T> has set a component name, that component is fetched by name and added if
        // the prefab lacks it; otherwise the prefab's existing DlgComp is used.
        if(comp_name != string.Empty)
        {
            Component comp = dlg_game_obj.GetComponent(comp_name);
            if(comp == null)
            {
                comp = dlg_game_obj.AddComponent(comp_name);
            }
            m_dlg_comp = comp as DlgComp;
        }
        else
        {
            m_dlg_comp = dlg_game_obj.FGetComp<DlgComp>();
        }

        UIPanelAlpha alpha = m_dlg_comp.FGetComp<UIPanelAlpha>();
        // The panel starts fully transparent before DlgComp.Show runs with the new depth.
        alpha.alpha = 0;
        m_dlg_comp.Show(s_CUR_Z_DEPTH);
    }

    public void Show<T>(float z_addition) where T : DlgComp
    {
        // Records the type name so that Show can look the component up, or attach it, on the
        // prefab.
        comp_name = typeof(T).Name;
        Show(z_addition);
    }

    public void RemoveWithEffect()
    {
        // Depth is given back before the component runs its closing effect, so a dialog pushed
        // meanwhile is placed as if this one were already gone.
        s_CUR_Z_DEPTH -= Z_ADDITION;

        m_dlg_comp.RemoveWithEffect();
        m_dlg_comp = null;
    }

    public void RemoveWithOutEffect()
    {
        s_CUR_Z_DEPTH -= Z_ADDITION;

        // Destroys both the game object and the component, with no closing effect.
        GameObject.Destroy(m_dlg_comp.gameObject);
        GameObject.Destroy(m_dlg_comp);
        m_dlg_comp = null;
    }

    /*------------------------------------------
	PRIVATE METHODS
	--------------------------------------------*/

    GameObject InstantiateDlg(string dlg_name)
    {
        string path = DLG_PATH + dlg_name;

		// Spawned far back at z -500000; the dialog's depth is passed separately to DlgComp.Show.
		Vector3 pos = new Vector3(0.0f, 0.0f, -500000.0f);

        // Loads from Resources under Prefabs/Dial/, e.g. dlg_select becomes
        // Prefabs/Dial/dlg_select.
        GameObject dlg = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/" + path, typeof(GameObject)), pos, Quaternion.identity);
        return dlg;
    }
}

public class ModalDlgManager
{
    Stack<DlgItem> m_dlg_stack = new Stack<DlgItem>();


    public int Count
    {
        get
        {
            return m_dlg_stack.Count;
        }
    }

    public string CurDlgName
    {
        get
        {
            // Empty when no dialog is open, so it never matches a real dialog name.
            return (m_dlg_stack.Count == 0) ? string.Empty : m_dlg_stack.Peek().m_dlg_name;
        }
    }

    public DlgComp Push(string dlg_name, Dictionary<string, object> ctx = null, float z_addition = -40.0f, List<string> loded_lst = null)
    {
        // Pushing the dialog already on top returns its component instead of opening a second
        // copy; the same name lower in the stack is pushed again.
        if (CurDlgName == dlg_name) return m_dlg_stack.Peek().m_dlg_comp;

        // Atlases that the current screen or loded_lst already hold are removed from the dialog's
        // list, so only missing ones are preloaded; e.g. dlg_card_detail over a screen that
        // preloads Gstar/skill/skill_N leaves nothing to load.
        List<string> now_atlases = GoScreenManager.Inst.GetPreloadingAtlases(App.sm.Peek().pnl_name, string.Empty);
        List<string> new_atlases = this.GetPreloadingAtlases(dlg_name);
        foreach (string now in now_atlases)
        {
            if (new_atlases.Contains(now))
                new_atlases.Remove(now);
        }

        if (loded_lst != null)
        {
            foreach (string now in loded_lst)
            {
                if (new_atlases.Contains(now))
                    new_atlases.Remove(now);
            }
        }

        DlgItem dlg = new DlgItem(dlg_name, ctx);
        m_dlg_stack.Push(dlg);
        dlg.Show(z_addition);

        DebugEmptyLogger.Log("DlgItem.s_CUR_Z_DEPTH : " + DlgItem.s_CUR_Z_DEPTH);

        // Preloading starts after Show, so it receives the depth this dialog has just taken.
        GoScreenManager.Inst.CoDlgPreloading(new_atlases, DlgItem.s_CUR_Z_DEPTH);

        return dlg.m_dlg_comp;
    }

    public DlgComp Replace(string dlg_name)
    {
        // Removes the top dialog at once, without its effect, then pushes the new one with the
        // default context and depth.
        if (CurDlgName == dlg_name) return m_dlg_stack.Peek().m_dlg_comp;

        if (m_dlg_stack.Count > 0)
        {
            m_dlg_stack.Pop().RemoveWithOutEffect();
        }

        return this.Push(dlg_name);
    }

    public void Pop()
    {
        // Nothing happens on an empty stack.
        if (m_dlg_stack.Count == 0) return;
        m_dlg_stack.Pop().RemoveWithEffect();
    }

    public T PushComp<T>(string dlg_name, Dictionary<string, object> ctx = null, float z_addition = -40.0f) where T : DlgComp
    {
        // Works like Push but shows through Show<T>, so the T component is added if the prefab
        // lacks it, and no loaded-atlas list is consulted.
        if (CurDlgName == dlg_name) return m_dlg_stack.Peek().m_dlg_comp.gameObject.FGetComp<T>();

        List<string> now_atlases = GoScreenManager.Inst.GetPreloadingAtlases(App.sm.Peek().pnl_name, string.Empty);
        List<string> new_atlases = this.GetPreloadingAtlases(dlg_name);
        foreach (string now in now_atlases)
        {
            if (new_atlases.Contains(now))
                new_atlases.Remove(now);
        }

        DlgItem dlg = new DlgItem(dlg_name, ctx);
        m_dlg_stack.Push(dlg);

        dlg.Show<T>(z_addition);

        GoScreenManager.Inst.CoDlgPreloading(new_atlases, DlgItem.s_CUR_Z_DEPTH);

        return dlg.m_dlg_comp as T;
    }

    public void PopAll()
    {
        if (m_dlg_stack.Count == 0) return;
        // Only the top dialog plays its closing effect; the ones beneath are destroyed at once,
        // and each gives its depth back.
        m_dlg_stack.Pop().RemoveWithEffect();

        while (m_dlg_stack.Count != 0)
        {
            m_dlg_stack.Pop().RemoveWithOutEffect();
        }
    }

    public DlgComp PushTouchScreen(string dlg_name, Dictionary<string, object> ctx = null, float z_addition = -40.0f)
    {
        DlgComp dlg_comp = this.Push(dlg_name, ctx, z_addition);

        // In the callback given to AddInEndEvent, a touch-screen animation is attached as a child
        // of the dialog and moved 580 units down and 2 units along negative z.
        dlg_comp.AddInEndEvent(
            () =>
            {
                GameObject touch_ani_obj = App.prefab.InstantiatePrefab("Motion/ani_touch_screen", new Vector3(0, 0, 1000));
                dlg_comp.gameObject.AddChild(touch_ani_obj);
                touch_ani_obj.transform.Translate(Vector3.up * -580.0f);
                touch_ani_obj.transform.Translate(Vector3.forward * -2);
            }
        );

        return dlg_comp;
    }

    public DlgConfirm Confirm(string content, float z_addition = -40.0f)
    {
        // Goes through PushTouchScreen, so the confirm dialog also gets the touch animation; the
        // content is set right after the push.
        DlgConfirm dlg_confirm = this.PushTouchScreen("dlg_confirm", null, z_addition) as DlgConfirm;
        dlg_confirm.UpdateContent(content);

        GoModalDlgTouchScreen dlg_touch_screen = dlg_confirm.FGetComp<GoModalDlgTouchScreen>();

        return dlg_confirm;
    }

    public DlgAuraConfirm AuraConfirm(string content, float z_addition = -40.0f)
    {
        DlgAuraConfirm dlg_confirm = this.PushTouchScreen("dlg_aura_confirm", null, z_addition) as DlgAuraConfirm;
        dlg_confirm.UpdateContent(content);

        GoModalDlgTouchScreen dlg_touch_screen = dlg_confirm.FGetComp<GoModalDlgTouchScreen>();

        return dlg_confirm;
    }

    public DlgBuffCheck BuffCheck(System.DateTime time, Def.BOOST_ITEM_TYPE buff_type, float rate, float z_addition = -40.0f)
    {
        DlgBuffCheck dlg_confirm = this.PushTouchScreen("dlg_aura_check", null, z_addition) as DlgBuffCheck;
        dlg_confirm.Init(time, buff_type, rate);

        GoModalDlgTouchScreen dlg_touch_screen = dlg_confirm.FGetComp<GoModalDlgTouchScreen>();
        return dlg_confirm;
    }

    public DlgConfirm Confirm(string content, GameObject receiver, string receive_func)
    {
        // Uses the default depth step, and routes the dialog's event to receive_func on receiver
        // through AddEvent.
        DlgConfirm dlg_confirm = this.Confirm(content);

        dlg_confirm.AddEvent(receiver, receive_func);

        return dlg_confirm;
    }

	public DlgReward Reward(float z_addition = -40.0f)
	{
		DlgReward dlg_reward = this.PushComp<DlgReward>("dlg_raid_boss_reward", null, z_addition);
		// Initialised with the player's current raid season id.
		dlg_reward.Init(App.my.raid_season_id);
		return dlg_reward;
	}

    public DlgSkillInfo PreviewSkillInfo(Dictionary<string, object> ctx = null, float z_addition = -40.0f)
    {
        DlgSkillInfo dlg_confirm = this.Push("dlg_skill_info", ctx, z_addition) as DlgSkillInfo;

        return dlg_confirm;
    }

    public DlgWeakPoint WeakDlg(List<string> option_ids, bool isGbattle = false)
    {
        // Guild battle uses a different prefab but the same DlgWeakPoint component.
        string dlg_name = (isGbattle == true) ? "dlg_guild_guardian_weak_point" : "dlg_weak_point_info";
        DlgWeakPoint dlg_confirm = this.PushComp<DlgWeakPoint>(dlg_name, null, -40.0f);
        dlg_confirm.InitComponent(option_ids);

        return dlg_confirm;
    }

    public DlgSelect SelectDlg(string content, DlgSelect.VoidFn ok_fn, DlgSelect.CancelFn cancel_fn = null, float z_addition = -40.0f)
    {
        DlgSelect dlg = this.PushComp<DlgSelect>("dlg_select", null, z_addition);
        dlg.Init(content, ok_fn, cancel_fn);

        return dlg;
    }

    public DlgSelect SelectDlg(string content, DlgSelect.Fn_factor ok_fn, object obj, DlgSelect.CancelFn cancel_fn = null, float z_addition = -40.0f)
    {
        DlgSelect dlg = this.PushComp<DlgSelect>("dlg_select", null, z_addition);
        dlg.Init(content, ok_fn, obj, cancel_fn);

        return dlg;
    }

    public DlgSelectRaid SelectRaidDlg(string content, int type, int card_1, int card_2, DlgSelectRaid.VoidFn ok_fn, DlgSelectRaid.CancelFn cancel_fn = null)
    {
        // The prefab is picked by type, e.g. type 2 opens dlg_select_raid_2.
        DlgSelectRaid dlg = this.PushComp<DlgSelectRaid>("dlg_select_raid_" + type, null, -40.0f);
        dlg.Init(content, card_1, card_2, ok_fn, cancel_fn);

        return dlg;
    }

    public DlgSelectBossRaid SelectBossRaidDlg(int try_count, uint combo_time, int hit, Dictionary<string, object> cost, DlgSelectBossRaid.VoidFn ok_fn, DlgSelectBossRaid.CancelFn cancel_fn = null)
    {
        DlgSelectBossRaid dlg = this.PushComp<DlgSelectBossRaid>("dlg_raid_boss_join_yuki", null, -40.0f);
        dlg.Init(try_count, combo_time, hit, cost, ok_fn, cancel_fn);

        return dlg;
    }

    public DlgSelectCrewRaid SelectCrewRaidDlg(int try_count, int hit, Dictionary<string, object> cost, DlgSelectCrewRaid.VoidFn ok_fn, DlgSelectCrewRaid.CancelFn cancel_fn = null)
    {
        // Shares its prefab with the boss raid join dialog; through Show<T>, each attaches its own
        // component type if the prefab lacks it.
        DlgSelectCrewRaid dlg = this.PushComp<DlgSelectCrewRaid>("dlg_raid_boss_join_yuki", null, -40.0f);
        dlg.Init(try_count, hit, cost, ok_fn, cancel_fn);

        return dlg;
    }

    public DlgCombineRefund SelectRefundDlg(string content, string sub_content, DlgCombineRefund.VoidFn ok_fn, DlgCombineRefund.CancelFn cancel_fn = null)
    {
        DlgCombineRefund dlg = this.PushComp<DlgCombineRefund>("dlg_combine_refund_msg", null, -40.0f);
        dlg.Init(content, sub_content, ok_fn, cancel_fn);

        return dlg;
    }

    public DlgSelectCardNum SelectCardNumDlg(string content, int cost, DlgSelectCardNum.VoidFn ok_fn, DlgSelectCardNum.CancelFn cancel_fn = null)
    {
        DlgSelectCardNum dlg = this.PushComp<DlgSelectCardNum>("dlg_select_card_num", null, -40.0f);
        dlg.Init(cost, content, ok_fn, cancel_fn);

        return dlg;
    }
    
     public DlgGuildCostSelect SelectGuildCost(string msg_1, string msg_2, int c_coin, int c_up, DlgGuildCostSelect.VoidFn ok_fn, DlgGuildCostSelect.CancelFn cancel_fn = null)
    {
        DlgGuildCostSelect dlg = this.PushComp<DlgGuildCostSelect>("dlg_guild_guardian_devil_option_reset", null, -40.0f);
        dlg.Init(c_coin, c_up, msg_1, msg_2, ok_fn, cancel_fn);

        return dlg;
    }

     public DlgSelectTwoLabel SelectTwoLabel(string msg_1, string msg_2, DlgSelectTwoLabel.VoidFn ok_fn, DlgSelectTwoLabel.CancelFn cancel_fn = null)
     {
         DlgSelectTwoLabel dlg = this.PushComp<DlgSelectTwoLabel>("dlg_guild_leave", null, -40.0f);
         dlg.Init(msg_1, msg_2, ok_fn, cancel_fn);

         return dlg;
     }

     public DlgBonusItemGacha SelectBonusItemGachaDlg()
     {
         DlgBonusItemGacha dlg = this.PushComp<DlgBonusItemGacha>("dlg_bonus_item_gacha", null, -40.0f);
         return dlg;
     }

     public DlgHelp Help(Def.HELP_DLG hd, string title, string contents)
     {
         // The prefab name is built from the enum member's name after dlg_help_, and the touch
         // animation is added the same way as in PushTouchScreen.
         DlgHelp dlg_help = this.PushComp<DlgHelp>("dlg_help_" + hd.ToString(), null, -40.0f);
         dlg_help.UpdateDlgHelp(title, contents);

         dlg_help.AddInEndEvent(
           () =>
           {
               GameObject touch_ani_obj = App.prefab.InstantiatePrefab("Motion/ani_touch_screen", new Vector3(0, 0, 1000));
               dlg_help.gameObject.AddChild(touch_ani_obj);
               touch_ani_obj.transform.Translate(Vector3.up * -580.0f);
               touch_ani_obj.transform.Translate(Vector3.forward * -2);
           }
       );

         return dlg_help;
     }

    public Dictionary<string, object> PeekCTX()
    {
        // The Peek methods return null on an empty stack; PeekComp casts directly, so it throws if
        // the top component is not a T.
        return (m_dlg_stack.Count == 0) ? null : m_dlg_stack.Peek().m_ctx;
    }

    public T PeekComp<T>() where T : DlgComp
    {
        return (m_dlg_stack.Count == 0) ? null : (T)m_dlg_stack.Peek().m_dlg_comp;
    }

    public DlgComp Peek()
    {
        return (m_dlg_stack.Count == 0) ? null : m_dlg_stack.Peek().m_dlg_comp;
    }

    public List<string> GetPreloadingAtlases(string new_pnl)
    {
        // Returns a new list on each call because Push removes entries from it; only the two
        // card-detail dialogs need an extra atlas.
        switch (new_pnl)
        {
            case "dlg_card_detail":
            case "dlg_card_view_detail":
                List<string> result = new List<string>();
                result.Add("Gstar/skill/skill_N");
                return result;
            default:
                return new List<string>();
        }
    }
}
