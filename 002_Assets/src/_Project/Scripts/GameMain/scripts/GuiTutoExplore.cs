/*
 * Runs a scripted tutorial version of the dungeon map page. Awake hides the side panels, rewrites
 * the dungeon buttons and sends all three bottom buttons to a confirm message. Outside code then
 * calls BtnDungeonActive or BtnDungeonActive2 to open up the first dungeon button. A press zooms
 * the map, and after 0.6 seconds a one-entry tutorial list appears. Its item opens the dungeon
 * animation panel and plays this page out, and the page destroys itself when that finishes. The
 * two paths differ only in the cell label and the animation method called, and they share the
 * btn_on and Dun_lst guards.
 */
using UnityEngine;
using System.Collections;
//dungeonページ 試練の洞窟タブ
public class GuiTutoExplore : MonoBehaviour
{
	private GoWorldMap m_world_map;
	private GameObject modal;
	/// <summary>
	/// Holds the one highlight effect shown at a time. BtnOnDugeon and BtnOnDugeon2 destroy the
	/// effect made by the activate methods, and the coroutines then assign a fresh one.
	/// </summary>
	private GameObject eff;
	/// <summary>
	/// Set by the first dungeon button press in either path. Later presses, including one that
	/// reaches the other path's handler, return at once, so the zoom and the coroutine start only
	/// once.
	/// </summary>
	private bool btn_on = false;
	/// <summary>
	/// One-shot guard for the dungeon list item, so a second tap cannot spawn another animation
	/// panel.
	/// </summary>
	private bool Dun_lst = false;
	private EUIImageButton btn_record_contest;
	private EUIImageButton btn_back;
	private EUIImageButton btn_edit_party;
	/// <summary>
	/// Local position of the go_button_pos marker, read once in Awake and used as the zoom target
	/// for the selected dungeon button.
	/// </summary>
	private Vector3 m_go_button_pos;
	private void Awake()
	{
        InvalidateScrDungeonMapMinLevel();
		this.GetGobj("pnl_mid/grp_darkness").SetActiveR(false);
		this.GetGobj("pnl_mid/grp_dungeon_list").SetActiveR(false);
		this.GetGobj("pnl_mid/grp_today").SetActiveR(false);
		this.GetGobj("pnl_mid/pnl_world_map_chn").SetActiveR(false);
		this.GetGobj("pnl_mid/pnl_world_map_2").SetActiveR(false);
        this.GetGobj("pnl_mid/grp_new_area").SetActiveR(false);
        this.GetGobj("pnl_mid/grp_tip").SetActiveR(false);

		this.GetGobj("pnl_mid/pnl_world_map/grp_world_map/grp_btn_dungeon/btn_dungeon_1").SetActiveR(false);
		this.GetGobj("pnl_mid/pnl_world_map/grp_world_map/grp_btn_dungeon/btn_dungeon_1").SetActiveR(true);
		this.GetGobj("pnl_mid/pnl_world_map/grp_world_map/grp_btn_dungeon/btn_dungeon_2").SetActiveR(false);
		this.GetGobj("pnl_mid/pnl_world_map/grp_world_map/grp_btn_dungeon/btn_dungeon_2").SetActiveR(true);
		this.GetGobj("pnl_mid/pnl_world_map/grp_world_map/grp_btn_dungeon/btn_dungeon_3").SetActiveR(false);
		this.GetGobj("pnl_mid/pnl_world_map/grp_world_map/grp_btn_dungeon/btn_dungeon_3").SetActiveR(true);
		this.GetGobj("pnl_mid/pnl_world_map/grp_world_map/grp_btn_dungeon/btn_dungeon_7").SetActiveR(false);
		this.GetGobj("pnl_mid/pnl_world_map/grp_world_map/grp_btn_dungeon/btn_dungeon_7").SetActiveR(true);
		m_world_map = this.FGetComp<GoWorldMap>("pnl_mid/pnl_world_map");
		// The map is placed at the same vector that is later passed to
		// Scale_SelectedDungeonButton, so the two must be changed together.
		m_world_map.move(new Vector3(560,200,0));
		// The modal is parented to this page at world z -30 and stays active until an activate
		// method hides it.
		modal = App.prefab.InstantiatePrefab("Etc/spr_modal") as GameObject;
		modal.transform.parent = transform;
		modal.transform.position = new Vector3(0,0,-30);
		m_go_button_pos = transform.FindChild("pnl_mid/go_button_pos").localPosition;
        // The three bottom buttons are wired only to TutorialConfirm, so on this page they just
        // show the localized confirm message.
        btn_record_contest.AddEvent(this, "pnl_bottom/grp_button/btn_record_contest", "TutorialConfirm");
		btn_back.AddEvent(this, "pnl_bottom/grp_button/btn_back", "TutorialConfirm");
		btn_edit_party.AddEvent(this, "pnl_bottom/grp_button/btn_edit_party", "TutorialConfirm");
	}

	private void TutorialConfirm()
	{
		App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.TUTORIAL_REQUEST_SELECT_BOTTOM_BUTTON), -40);
	}

    // 試練の洞窟名から、最低必要レベルを除去
    private void InvalidateScrDungeonMapMinLevel()
    {
        string path = "pnl_mid/pnl_world_map/grp_world_map/grp_btn_dungeon/";
        GameObject objDungeonRoot = this.GetGobj("pnl_mid/pnl_world_map/grp_world_map/grp_btn_dungeon");
        // 各地点ごとに
        for (int i = 0; i < objDungeonRoot.transform.GetChildCount(); i++)
        {
            Transform tfChild = objDungeonRoot.transform.GetChild(i);
            // Every child of grp_btn_dungeon must be named btn_dungeon_ followed by a number,
            // because int.Parse throws on anything else. For example, btn_dungeon_12 becomes 12
            // and is hidden.
            string name = tfChild.name.Replace("btn_dungeon_", string.Empty);
            int btnNo = int.Parse(name);
            // 10以上は非表示に
            if (btnNo >= 10)
            {
                tfChild.SetActiveR(false);
            }
        }

        // 最低必要レベル表記を設定
        this.GetGobj(path + "btn_dungeon_1/grp_level").SetActiveR(false);
        // Button 1 has its level group hidden and its level written into the label inside its name
        // group instead, while buttons 2 to 9 use their own level groups.
        this.FGetComp<UILabel>(path + "btn_dungeon_1/grp_dungeon_name/lbl_level").SetText(1);
        this.FGetComp<UILabel>(path + "btn_dungeon_2/grp_level/lbl_level").SetText(7);
        this.FGetComp<UILabel>(path + "btn_dungeon_3/grp_level/lbl_level").SetText(11);
        this.FGetComp<UILabel>(path + "btn_dungeon_4/grp_level/lbl_level").SetText(18);
        this.FGetComp<UILabel>(path + "btn_dungeon_5/grp_level/lbl_level").SetText(24);
        this.FGetComp<UILabel>(path + "btn_dungeon_6/grp_level/lbl_level").SetText(32);
        this.FGetComp<UILabel>(path + "btn_dungeon_7/grp_level/lbl_level").SetText(42);
        this.FGetComp<UILabel>(path + "btn_dungeon_8/grp_level/lbl_level").SetText(30);
        this.FGetComp<UILabel>(path + "btn_dungeon_9/grp_level/lbl_level").SetText(20);

        // バフ表示と2地点目以降の名前表示を非表示に
        this.GetGobj(path + "btn_dungeon_1/grp_buff").SetActiveR(false);
        // Buttons 2 to 11 are looked up by path here, so buttons 10 and 11 must still exist even
        // though the loop above deactivated them.
        for (int i = 2; i <= 11; ++i)
        {
            this.GetGobj(path + "btn_dungeon_" + i + "/grp_buff").SetActiveR(false);
            this.GetGobj(path + "btn_dungeon_" + i + "/grp_dungeon_name").SetActiveR(false);
        }
    }

	/// <summary>
	/// Called from outside to hand control to the player: it hides the modal, makes btn_dungeon_1
	/// call BtnOnDugeon and places the highlight effect near that button.
	/// </summary>
	public void BtnDungeonActive()
	{
		modal.SetActiveR(false);
		EUIImageButton btn_event = null;
        btn_event = btn_event.AddEvent(this, "pnl_mid/pnl_world_map/grp_world_map/grp_btn_dungeon/btn_dungeon_1", "BtnOnDugeon");
		eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect") as GameObject;
		Extensions.AddChild(gameObject, eff);
		eff.transform.localPosition = new Vector3(-91f,66f,-15f);
	}
	private void BtnOnDugeon()
	{
		if (btn_on == true)
		{
			return;
		}
		btn_on = true;
		Destroy(eff);
		// Zooms the selected button toward the stored marker. The 0.6 second wait in ScaleDuration
		// gives this zoom time before the list appears.
		m_world_map.Scale_SelectedDungeonButton(m_go_button_pos, new Vector3(560,200,0));
		StartCoroutine(ScaleDuration(0.6f));
	}
	private IEnumerator ScaleDuration(float seconds)
	{
		yield return new WaitForSeconds(seconds);
        // After the delay, shows the tutorial dungeon list, highlights its only item and makes
        // that item send DungeonEnt to this object. The lock, text and clear marks are hidden, and
        // the name and info labels come from the locale table.
        this.GetGobj("pnl_mid/grp_dungeon_list_tuto").SetActiveR(true);
		eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect") as GameObject;
		Extensions.AddChild(gameObject, eff);
		eff.transform.localPosition = new Vector3(0f,75f,-100f);
		this.FGetComp<UIButtonMessage>("pnl_mid/grp_dungeon_list_tuto/drag_pnl/itm_dungeon").AddEvent(gameObject, "DungeonEnt");
        var base_path = "pnl_mid/grp_dungeon_list_tuto/drag_pnl/itm_dungeon/";
        this.GetGobj(base_path + "spr_icon_lcok").SetActiveR(false);
		this.GetGobj(base_path + "lbl_text").SetActiveR(false);
		this.GetGobj(base_path + "spr_icon_clear").SetActiveR(false);
		this.FGetComp<UILabel>(base_path + "lbl_dungeon_cell").SetText("4");
        this.FGetComp<UILabel>(base_path + "lbl_dungeon_name").SetText( App.db.GetLocale(LOCALE_DB.UI_LOCALE.TUTORIAL_DUNGEON_NAME));
        base_path = "pnl_mid/grp_dungeon_list_tuto/";
        this.FGetComp<UILabel>(base_path + "grp_dungeon_info/lbl_dungeon_title_down").SetText( App.db.GetLocale(LOCALE_DB.UI_LOCALE.TUTORIAL_DUNGEON_TITLE));
        this.FGetComp<UILabel>(base_path + "grp_dungeon_info/lbl_dungeon_history").SetText( App.db.GetLocale(LOCALE_DB.UI_LOCALE.TUTORIAL_DUNGEON_HISTORY));
	}
	private void DungeonEnt()
	{
		if(Dun_lst == true)
		{
			return;
		}
		else
		{
			Dun_lst = true;
		}
		// The animation panel is registered in App.tr.t_res and told to run Dungeon1. This page
		// then plays dial_out, and EndDialOut destroys it when the animation calls back.
		GameObject ani_modal = App.prefab.InstantiatePrefab("Panels/pnl_ani_dungeon") as GameObject;
		App.tr.t_res.Add(ani_modal);
		ani_modal.FGetComp<GuiTutoAniDungeon>().Dungeon1();
		gameObject.FGetComp<UIPanelAlpha>();
		Animan ani = gameObject.FGetComp<Animan>();
		ani.PlayAnimation("dial_out", false, false);
		ani.AddCallBack(EndDialOut);
	}

	/// <summary>
	/// Same flow as BtnDungeonActive, but wired to BtnOnDugeon2, which leads to cell 3 and Dungeon2
	/// instead of cell 4 and Dungeon1.
	/// </summary>
	public void BtnDungeonActive2()
	{
		modal.SetActiveR(false);
		EUIImageButton btn_event = null;
		btn_event = btn_event.AddEvent(this, "pnl_mid/pnl_world_map/grp_world_map/grp_btn_dungeon/btn_dungeon_1", "BtnOnDugeon2");
		eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect") as GameObject;
		Extensions.AddChild(gameObject, eff);
		eff.transform.localPosition = new Vector3(-91f,66f,-15f);
	}
	private void BtnOnDugeon2()
	{
		if (btn_on == true)
		{
			return;
		}
		btn_on = true;
		Destroy(eff);
		m_world_map.Scale_SelectedDungeonButton(m_go_button_pos, new Vector3(560,200,0));
		StartCoroutine(ScaleDuration2(0.6f));
	}
	private IEnumerator ScaleDuration2(float seconds)
	{
		yield return new WaitForSeconds(seconds);
        this.GetGobj("pnl_mid/grp_dungeon_list_tuto").SetActiveR(true);
		eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect") as GameObject;
		Extensions.AddChild(gameObject, eff);
		eff.transform.localPosition = new Vector3(0f,75f,-100f);
		this.FGetComp<UIButtonMessage>("pnl_mid/grp_dungeon_list_tuto/drag_pnl/itm_dungeon").AddEvent(gameObject, "DungeonEnt2");
        var base_path = "pnl_mid/grp_dungeon_list_tuto/drag_pnl/itm_dungeon/";
		this.GetGobj(base_path + "spr_icon_lcok").SetActiveR(false);
		this.GetGobj(base_path + "lbl_text").SetActiveR(false);
		this.GetGobj(base_path + "spr_icon_clear").SetActiveR(false);
		this.FGetComp<UILabel>(base_path + "lbl_dungeon_cell").SetText("3");
        this.FGetComp<UILabel>(base_path + "lbl_dungeon_name").SetText( App.db.GetLocale(LOCALE_DB.UI_LOCALE.TUTORIAL_DUNGEON_NAME));
        base_path = "pnl_mid/grp_dungeon_list_tuto/";
        this.FGetComp<UILabel>(base_path + "grp_dungeon_info/lbl_dungeon_title_down").SetText( App.db.GetLocale(LOCALE_DB.UI_LOCALE.TUTORIAL_DUNGEON_TITLE));
        this.FGetComp<UILabel>(base_path + "grp_dungeon_info/lbl_dungeon_history").SetText( App.db.GetLocale(LOCALE_DB.UI_LOCALE.TUTORIAL_DUNGEON_HISTORY));
	}
	private void DungeonEnt2()
	{
		if(Dun_lst == true)
		{
			return;
		}
		else
		{
			Dun_lst = true;
		}
		GameObject ani_modal = App.prefab.InstantiatePrefab("Panels/pnl_ani_dungeon") as GameObject;
		App.tr.t_res.Add(ani_modal);
		ani_modal.FGetComp<GuiTutoAniDungeon>().Dungeon2();
		gameObject.FGetComp<UIPanelAlpha>();
		Animan ani = gameObject.FGetComp<Animan>();
		ani.PlayAnimation("dial_out", false, false);
		ani.AddCallBack(EndDialOut);
	}
	/// <summary>
	/// Runs only as the dial_out callback added in DungeonEnt or DungeonEnt2, so the page is
	/// removed after its exit animation.
	/// </summary>
	private void EndDialOut()
	{
		Destroy(gameObject);
	}
}
