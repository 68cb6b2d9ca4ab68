/*
 * Runs a scripted tutorial on a sliding main screen that holds three panels (community, explore
 * and management) under a grid, whose slide control reports back through OnSlide. The public
 * Move*, *Show and *Active methods do not check their order, so callers must run them in tutorial
 * order. Each Move* method shows an arrow, lifts or restores a panel's modal sprite and sets ts.
 * The next slide then reads ts to destroy a panel that is no longer needed, saving its local
 * position in temp_pos so a later step can put a fresh prefab instance in the same slot. Each
 * *Active method puts a pointer effect over one button and binds it to a private BtnOn* handler,
 * while the other bottom buttons open a confirm prompt. A BtnOn* handler ignores repeat taps,
 * plays dial_out and passes control to GoRequestFuncMgr or GuiTutoExplore.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class GuiTutoMainSlide : MonoBehaviour
{
	/// <summary>
	/// Slide control on the grid child. InitComponent registers this object as its receiver, and
	/// SetSlide picks the starting panel through it.
	/// </summary>
	private FENVIVIAPanelControlSlide control_slide;
	
	/// <summary>
	/// Arrow effects per panel: cm_ is community, ex_ is explore and mm_ is management. All are
	/// hidden during setup, and each is shown by the Move* step that asks the player to slide in
	/// that direction.
	/// </summary>
	private GameObject cm_eff_right;
	private GameObject ex_eff_left;
	private GameObject ex_eff_right;
	private GameObject mm_eff_left;
	
	/// <summary>
	/// Community bottom buttons, which the Btn*Show steps bring forward one at a time.
	/// </summary>
	private GameObject btn_myinfo;
	private GameObject btn_friend;
	private GameObject btn_user_pvp;
	private GameObject btn_mail_box;
	
	/// <summary>
	/// Explore buttons. btn_menu and btn_edit_party come from different panels by region: outside
	/// China, menu is on explore and edit party on management; in China it is the other way round.
	/// </summary>
	private GameObject btn_explore;
	private GameObject btn_request;
	private GameObject btn_gacha;
	private GameObject btn_menu;
	
	private GameObject btn_edit_party;
	private GameObject btn_merge_devil;
	private GameObject btn_sale_devil;
	private GameObject btn_shop;
	
	/// <summary>
	/// Modal sprites per panel. A step hides a panel's modal before pointing at one of its buttons,
	/// and the matching BtnOn* handler shows it again.
	/// </summary>
	private GameObject ex_modal;
	private GameObject cm_modal;
	private GameObject mm_modal;
	
	/// <summary>
	/// Set by CoDelay once the explore panel has loaded; it stays null until then.
	/// </summary>
	private GuiTutoExplore gte;
	
	private GameObject explore_chn;
	private GameObject manage_chn;
	
	/// <summary>
	/// Current panel objects. management and explore are replaced by new prefab instances in later
	/// steps, so these fields can point at a (Clone) object or at one that was already destroyed.
	/// </summary>
	private GameObject management = null;
	private GameObject explore = null;
	private GameObject community = null;
	
	/// <summary>
	/// Field initializer, evaluated when the component is created: China uses the grp_button_chn
	/// group under pnl_bottom, and other regions use grp_button. Only explore and management use
	/// this path; the community paths name grp_button in every region.
	/// </summary>
	string btn_path = (App.conf.country_code != Conf.LOCALE_COUNTRY.China) ? "pnl_bottom/grp_button/" : "pnl_bottom/grp_button_chn/";

	/// <summary>
	/// Pointer effect over the button the player must tap. It is created by each *Active step (and
	/// by OnSlide's MOVEMAIN3 case), and the matching BtnOn* handler destroys it.
	/// </summary>
	private GameObject eff;
	/// <summary>
	/// Local position of the panel most recently destroyed, kept so that a new instance can go into
	/// the same grid slot. For example, MoveCommunity saves management's position before destroying
	/// it, and MoveMainExplore instantiates Panels/pnl_main_management at that position.
	/// </summary>
	private Vector3 temp_pos;
	
	/// <summary>
	/// Tap guards. Each BtnOn* handler sets its flag on the first tap and returns at once on later
	/// taps, so its hand-off runs only once for this component.
	/// </summary>
	private bool on_explore;
	private bool on_gacha;
	private bool on_edit;
	
	private bool on_explore_2 = false;
	private bool on_skill_swap;
	private bool on_merge;
	
	private bool arena;
	
	/// <summary>
	/// Step whose slide is pending. A Move* method sets it, and OnSlide switches on it when the
	/// grid finishes a slide.
	/// </summary>
	private enum Tutostat {
		NONE = -1,
		MOVECOM,
		MOVEMAIN,
		MOVEMANAGE,
		MOVEMAIN2,
		MOVEMANAGE2,
		MOVEMAIN3,
		TUTO2MOVEMANAGE,
		TUTOSSMOVEMANAGE,
		TUTOARENAMOVECOM
	};
	/// <summary>
	/// Starts at NONE, so a slide before the first Move* call only plays the slide sound.
	/// </summary>
	private Tutostat ts = Tutostat.NONE;


	void Awake()
	{
	}

	/// <summary>
	/// Entry point. It finds the panels and buttons, picks the starting panel, fills the three
	/// panel messages from the UI locale table, then starts preloading. InitComponent must run
	/// before SetSlide, because SetSlide uses control_slide.
	/// </summary>
	public void StartPos(string grid_name)
	{
		InitComponent();
		SetSlide(grid_name);
		this.FGetComp<UILabel>("grid/pnl_main_explore/pnl_mid/lbl_message").SetText(App.db.GetLocale(LOCALE_DB.LT.UI_LOCALE, (int)LOCALE_DB.UI_LOCALE.TUTORIAL_BATTLE_DISCRIPTION));
		this.FGetComp<UILabel>("grid/pnl_main_management/pnl_mid/dlg_secratary/lbl_message").SetText(App.db.GetLocale(LOCALE_DB.LT.UI_LOCALE, (int)LOCALE_DB.UI_LOCALE.TUTORIAL_MANAGE_DESCRIPTION));
		this.FGetComp<UILabel>("grid/pnl_main_community/pnl_mid/dlg_secratary/lbl_message").SetText(App.db.GetLocale(LOCALE_DB.LT.UI_LOCALE, (int)LOCALE_DB.UI_LOCALE.TUTORIAL_FORUM_DESCRIPTION));
		StartCoroutine(CoPreLoading());
	}

	/// <summary>
	/// Caches the panels, buttons, arrows and modals from the panels as placed in the scene (paths
	/// without (Clone)). It hides every arrow effect and hides the bottom button group of the
	/// region that is not in use on explore and management.
	/// </summary>
	void InitComponent()
	{
		this.FGetComp<FENVIVIAPanelControlSlide>("grid");
		control_slide = this.GetComp<FENVIVIAPanelControlSlide>("grid");
		// OnSlide has no caller in this class; the slide control reaches it through this object
		// and method-name pair.
		control_slide.receive_object = this.gameObject;
		control_slide.receive_func = "OnSlide";
		
		if(App.conf.country_code != Conf.LOCALE_COUNTRY.China) {
			manage_chn = this.GetGobj("grid/pnl_main_management/pnl_bottom/grp_button_chn");
			manage_chn.SetActiveR(false);
			explore_chn = this.GetGobj("grid/pnl_main_explore/pnl_bottom/grp_button_chn");
			explore_chn.SetActiveR(false);	
		}
		else {
			this.GetGobj("grid/pnl_main_management/pnl_bottom/grp_button").SetActiveR(false);
			this.GetGobj("grid/pnl_main_explore/pnl_bottom/grp_button").SetActiveR(false);		
		}
	
		string grid = "grid/pnl_main_community/";
		cm_eff_right = this.GetGobj(grid + "ani_tutorial_effect_arrow_right");
		cm_eff_right.SetActiveR(false);
		
		btn_myinfo = this.GetGobj(grid + "pnl_bottom/grp_button/grp_z_my_info/btn_myinfo");	
		btn_friend = this.GetGobj(grid + "pnl_bottom/grp_button/grp_z_friend/btn_firend");	
		btn_user_pvp = this.GetGobj(grid + "pnl_bottom/grp_button/grp_z_user_pvp/btn_user_pvp");
		btn_mail_box = this.GetGobj(grid + "pnl_bottom/grp_button/grp_z_mail_box/btn_mail_box");
		
		cm_modal = this.GetGobj(grid + "spr_modal");		
		
		// The community counters show fixed tutorial values, not player data.
		this.FGetComp<UILabel>(grid + "btn_friend_total/lbl_friend_now").SetText("0");
		this.FGetComp<UILabel>(grid + "btn_friend_total/lbl_friend_total").SetText("/1");
		this.FGetComp<UILabel>(grid + "btn_fp_point/lbl_friend_now").SetText("0");
		this.FGetComp<UILabel>(grid + "btn_fp_point/lbl_friend_total").SetText("/1000");

		grid = "grid/pnl_main_explore/";
		ex_eff_left = this.GetGobj(grid + "ani_tutorial_effect_arrow_left");
		ex_eff_right = this.GetGobj(grid + "ani_tutorial_effect_arrow_right");
		ex_eff_left.SetActiveR(false);
		ex_eff_right.SetActiveR(false);

		btn_explore = this.GetGobj(grid + btn_path + "grp_z_explore/btn_explore");
		btn_request = this.GetGobj(grid + btn_path + "grp_z_request/btn_request");
		btn_gacha = this.GetGobj(grid + btn_path + "grp_z_gacha/btn_gacha");
		
		if(App.conf.country_code != Conf.LOCALE_COUNTRY.China) {
			btn_menu = this.GetGobj(grid + btn_path + "grp_z_menu/btn_menu");
		}
		else {
			btn_edit_party = this.GetGobj(grid + btn_path + "grp_z_edit_party/btn_edit_party");
		}
		
		ex_modal = this.GetGobj(grid + "spr_modal");
		
		grid = "grid/pnl_main_management/";
		management = this.GetGobj("grid/pnl_main_management");
		explore = this.GetGobj("grid/pnl_main_explore");
		community = this.GetGobj("grid/pnl_main_community");
		
		temp_pos = management.transform.localPosition;
		mm_eff_left = management.GetGobj("ani_tutorial_effect_arrow_left");
		mm_eff_left.SetActiveR(false);
		
		// Mirrors the explore-panel choice above: management holds edit party outside China and
		// menu in China.
		if(App.conf.country_code != Conf.LOCALE_COUNTRY.China) {
			btn_edit_party = management.GetGobj(btn_path + "grp_z_edit_party/btn_edit_party");
		}
		else {
			btn_menu = management.GetGobj(btn_path + "grp_z_menu/btn_menu");
		}
		
		btn_merge_devil = management.GetGobj(btn_path + "grp_z_merge_devil/btn_merge_devil");
		btn_sale_devil = management.GetGobj(btn_path + "grp_z_sale_devil/btn_sale_devil");
		btn_shop = management.GetGobj(btn_path + "grp_z_devil_contest/btn_devil_contest");
		
		mm_modal = management.GetGobj("spr_modal");
	}
	/// <summary>
	/// Runs after every slide. It plays the slide sound, then acts on ts. Most cases hide an arrow
	/// or destroy the panel left behind, saving its position first where a later step recreates it.
	/// Every case except MOVEMAIN3 ends with IsTutorialSet(false).
	/// </summary>
	private void OnSlide(GameObject go)
	{
		App.sound.Play(Def.SOUND.se_slide);

		switch(ts) {
			case Tutostat.MOVECOM:
				ex_eff_right.SetActiveR(false);
				App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
				break;
			case Tutostat.MOVEMAIN:
				// After the slide back from community to explore, the community panel is removed
				// and explore's modal is shown again.
				Destroy(this.GetGobj("grid/pnl_main_community"));
				ex_modal.SetActiveR(true);
				App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
				break;
			case Tutostat.MOVEMANAGE:
				ex_eff_left.SetActiveR(false);
				App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
				break;
			case Tutostat.MOVEMAIN2:
				ex_modal.SetActiveR(true);
				Destroy(management);
				App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
				break;
			case Tutostat.MOVEMANAGE2:
				// The path uses the (Clone) name of the management panel that MoveManagement2
				// instantiated at runtime. This local hides the explore_chn field of the same
				// name.
				GameObject explore_chn = this.GetGobj("grid/pnl_main_management(Clone)/pnl_bottom/grp_button_chn");
				explore_chn.SetActiveR(false);
				ex_eff_left.SetActiveR(false);
				App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
				// Saves explore's slot so that MoveMainExplore3 can put a new explore panel back
				// in it.
				temp_pos = explore.transform.localPosition;
				Destroy(explore);
				break;
			case Tutostat.MOVEMAIN3:
				temp_pos = management.transform.localPosition;
				Destroy(management);
				
				// btn_explore now refers to the button inside the explore clone made by
				// MoveMainExplore3, so the effect lands on the live panel.
				eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect");
				gameObject.AddChild(eff);
				eff.transform.position = btn_explore.transform.position;
				
				GameObject b = this.GetGobj("grid/pnl_main_explore(Clone)/pnl_bottom/grp_button_chn");
				b.SetActiveR(false);
				
				// btn is null and serves only as the receiver for AddEvent. The arguments carry
				// the binding: this component, the button's path from this object, and the handler
				// name.
				EUIImageButton btn = null;
				btn.AddEvent(this, "grid/pnl_main_explore(Clone)/" + btn_path + "grp_z_explore/btn_explore", "BtnOnExplore2");
				btn.AddEvent(this, "grid/pnl_main_explore(Clone)/" + btn_path + "grp_z_request/btn_request", "BtnTutorialConfirm");
				btn.AddEvent(this, "grid/pnl_main_explore(Clone)/" + btn_path + "grp_z_gacha/btn_gacha", "BtnTutorialConfirm");
				if(App.conf.country_code != Conf.LOCALE_COUNTRY.China)	{
					btn.AddEvent(this, "grid/pnl_main_explore(Clone)/" + btn_path + "grp_z_menu/btn_menu", "BtnTutorialConfirm");
				}
				else {
					btn.AddEvent(this, "grid/pnl_main_explore(Clone)/" + btn_path + "grp_z_edit_party/btn_edit_party", "BtnTutorialConfirm");
				}
				

				break;
			case Tutostat.TUTO2MOVEMANAGE:
				temp_pos = explore.transform.localPosition;
				Destroy(explore);
				App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
				break;
			case Tutostat.TUTOSSMOVEMANAGE:
				temp_pos = explore.transform.localPosition;
				Destroy(explore);
				App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
				break;
			case Tutostat.TUTOARENAMOVECOM:
				temp_pos = explore.transform.localPosition;
				Destroy(explore);
				App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
				break;
			default:
				break;
		}
	}
	
	public void SetSlide(string slide_name)
	{
		control_slide.SetStartChildPanelName(slide_name);
	}
	
	/// <summary>
	/// First slide step. It lifts explore's modal, shows the right arrow, and removes management
	/// after saving its slot, which leaves explore and community in the grid. OnSlide then handles
	/// MOVECOM.
	/// </summary>
	public void MoveCommunity()
	{
		ex_modal.SetActiveR(false);
		ex_eff_right.SetActiveR(true);
		
		temp_pos = management.transform.localPosition;
		Destroy(management);
		
		ts = Tutostat.MOVECOM;
	}
	
	/// <summary>
	/// The four community Btn*Show steps walk the bottom row left to right at x -270, -90, 90 and
	/// 270. Each one brings its button to z -10 and returns the previous button to z -6. For
	/// example, BtnArenaShow sets friend to (-90,0,-6) and user pvp to (90,0,-10).
	/// </summary>
	public void BtnMyInfoShow()
	{
		btn_myinfo.transform.localPosition = new Vector3(-270f, 0f, -10f);
		App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
	}
	
	public void BtnFriendShow()
	{
		btn_myinfo.transform.localPosition = new Vector3(-270f, 0f, -6f);
		btn_friend.transform.localPosition = new Vector3(-90f, 0f, -10f);
		App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
	}
	
	public void BtnArenaShow()
	{
		btn_friend.transform.localPosition = new Vector3(-90f, 0f, -6f);
		btn_user_pvp.transform.localPosition = new Vector3(90f, 0f, -10f);
		App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
	}
	
	public void BtnMailBoxShow()
	{
		btn_user_pvp.transform.localPosition = new Vector3(90f, 0f, -6f);
		btn_mail_box.transform.localPosition = new Vector3(270f, 0f, -10f);
		App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
	}
	
	/// <summary>
	/// Waits for the screen manager to preload pnl_main_slide_tuto, then marks the explore lobby
	/// background sprite as changed so that NGUI rebuilds it.
	/// </summary>
	IEnumerator CoPreLoading()
	{
		yield return StartCoroutine(GoScreenManager.Inst.PreLoading("pnl_main_slide_tuto"));
		UISprite spr_lobby = this.FGetComp<UISprite>("grid/pnl_main_explore/pnl_mid/grp_bg_main_lobby_1/spr_bg_main_lobby_1");
		spr_lobby.MarkAsChanged();
	}
	
	/// <summary>
	/// Reverse of MoveCommunity. From community, it points right back toward explore and
	/// instantiates a new management panel in the slot saved by MoveCommunity. Every cached
	/// management reference is read again from the new instance, because the old objects were
	/// destroyed.
	/// </summary>
	public void MoveMainExplore()
	{
		cm_modal.SetActiveR(false);
		cm_eff_right.SetActiveR(true);
		StartCoroutine(CoPreLoading());
		
		management = App.prefab.InstantiatePrefab("Panels/pnl_main_management");
		this.GetGobj("grid").AddChild(management);
		management.transform.localPosition = temp_pos;

		mm_eff_left = management.GetGobj("ani_tutorial_effect_arrow_left");
		mm_eff_left.SetActiveR(false);
		
		if(App.conf.country_code != Conf.LOCALE_COUNTRY.China) {
			btn_edit_party = management.GetGobj(btn_path + "grp_z_edit_party/btn_edit_party");
		}
		else {
			btn_menu = management.GetGobj(btn_path + "grp_z_menu/btn_menu");
		}
		
		btn_merge_devil = management.GetGobj(btn_path + "grp_z_merge_devil/btn_merge_devil");
		btn_sale_devil = management.GetGobj(btn_path + "grp_z_sale_devil/btn_sale_devil");
		btn_shop = management.GetGobj(btn_path + "grp_z_devil_contest/btn_devil_contest");
		
		mm_modal = management.GetGobj("spr_modal");
		
		// Fixed tutorial counters on the new management panel. MoveManagement2 and BtnOnEdit later
		// write other fixed values into the same labels.
		management.FGetComp<UILabel>("pnl_mid/btn_card_total/lbl_card_now").SetText("5");
		management.FGetComp<UILabel>("pnl_mid/btn_card_total/lbl_card_total").SetText("/42");
		management.FGetComp<UILabel>("pnl_mid/btn_pp_point/lbl_pp_now").SetText("60");
		management.FGetComp<UILabel>("pnl_mid/btn_pp_point/lbl_pp_total").SetText("/70");

		ts = Tutostat.MOVEMAIN;
	}
	
	/// <summary>
	/// Sets MOVEMANAGE. Its OnSlide case only hides the arrow, so every panel stays in place.
	/// </summary>
	public void MoveManagement()
	{
		ex_eff_left.SetActiveR(true);
		ex_modal.SetActiveR(false);

		ts = Tutostat.MOVEMANAGE;
	}
	
	/// <summary>
	/// The management Btn*Show steps use the same x slots as the community row, but return the
	/// previous button to z -1. BtnEditPartyShow needs btn_edit_party, which comes from management
	/// outside China and from explore in China.
	/// </summary>
	public void BtnEditPartyShow()
	{
		btn_edit_party.transform.localPosition = new Vector3(-270f, 0f, -10f);
		App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
	}
	
	public void BtnMergeDevilShow()
	{
		btn_edit_party.transform.localPosition = new Vector3(-270f, 0f, -1f);
		btn_merge_devil.transform.localPosition = new Vector3(-90f, 0f, -10f);
		App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
	}
	
	public void BtnSellCardShow()
	{
		btn_merge_devil.transform.localPosition = new Vector3(-90f, 0f, -1f);
		btn_sale_devil.transform.localPosition = new Vector3(90f, 0f, -10f);
		App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
	}
	
	public void BtnShopShow()
	{
		btn_sale_devil.transform.localPosition = new Vector3(90f, 0f, -1f);
		btn_shop.transform.localPosition = new Vector3(270f, 0f, -10f);
		App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
	}

	
	/// <summary>
	/// Points back from management toward explore. OnSlide's MOVEMAIN2 case then destroys this
	/// management panel without saving its slot.
	/// </summary>
	public void MoveMainExplore2()
	{
		mm_modal.SetActiveR(false);
		mm_eff_left.SetActiveR(true);

		ts = Tutostat.MOVEMAIN2;
	}
	
	/// <summary>
	/// The explore-row steps return the previous button to z 0. BtnMenuShow uses btn_menu, which
	/// comes from management in China.
	/// </summary>
	public void BtnExploreShow()
	{
		btn_explore.transform.localPosition = new Vector3(-270f, 0f, -10f);
		App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
	}
	
	public void BtnStoryShow()
	{
		btn_explore.transform.localPosition = new Vector3(-270f, 0f, 0f);
		btn_request.transform.localPosition = new Vector3(-90f, 0f, -10f);
		App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
	}
	
	public void BtnGachaShow()
	{
		btn_request.transform.localPosition = new Vector3(-90f, 0f, 0f);
		btn_gacha.transform.localPosition = new Vector3(90f, 0f, -10f);
		App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
	}
	
	public void BtnMenuShow()
	{
		btn_gacha.transform.localPosition = new Vector3(90f, 0f, 0f);
		btn_menu.transform.localPosition = new Vector3(270f, 0f, -10f);
		App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
	}
	
	/// <summary>
	/// Destroys the management and community panels, puts the pointer over the explore button and
	/// binds it to BtnOnExplore; the other three bottom buttons open the confirm prompt. The paths
	/// name pnl_main_explore without (Clone), so this step expects the scene's own explore panel.
	/// </summary>
	public void BtnExploreActive()
	{
		Destroy(management);
		Destroy(community);
		ex_modal.SetActiveR(false);
		
		eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect");
		
		gameObject.AddChild(eff);
		eff.transform.position = btn_explore.transform.position;

		EUIImageButton btn = null;
		btn.AddEvent(this, "grid/pnl_main_explore/" + btn_path + "grp_z_explore/btn_explore", "BtnOnExplore");
		btn.AddEvent(this, "grid/pnl_main_explore/" + btn_path + "grp_z_request/btn_request", "BtnTutorialConfirm");
		btn.AddEvent(this, "grid/pnl_main_explore/" + btn_path + "grp_z_gacha/btn_gacha", "BtnTutorialConfirm");
		if(App.conf.country_code != Conf.LOCALE_COUNTRY.China)	{
			btn.AddEvent(this, "grid/pnl_main_explore/" + btn_path + "grp_z_menu/btn_menu", "BtnTutorialConfirm");
		}
		else {
			btn.AddEvent(this, "grid/pnl_main_explore/" + btn_path + "grp_z_edit_party/btn_edit_party", "BtnTutorialConfirm");
		}
	}
	
	/// <summary>
	/// Handler for buttons tapped out of turn. It shows a confirm with the localized prompt,
	/// passing -40 as the second argument.
	/// </summary>
	private void BtnTutorialConfirm()
	{
		App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.TUTORIAL_REQUEST_SELECT_BOTTOM_BUTTON), -40.0f);
	}
	
	/// <summary>
	/// Shows the modal again, removes the pointer and plays dial_out on this object, then loads the
	/// explore screen in CoDelay.
	/// </summary>
	private void BtnOnExplore()
	{
		if(on_explore)	return;
		on_explore = true;
		
		ex_modal.SetActiveR(true);
		
		Destroy(eff);
		
		gameObject.FGetComp<UIPanelAlpha>();
		Animan ani = gameObject.FGetComp<Animan>();
		ani.PlayAnimation("dial_out",false,false);
		
		StartCoroutine(CoDelay());
	}
	
	/// <summary>
	/// Waits for TutorialPreLoading of pnl_explore with the request manager's explore atlases. It
	/// then takes the loaded panel from req_pnl, adds it to App.tr.t_res, and keeps its
	/// GuiTutoExplore in gte.
	/// </summary>
	IEnumerator CoDelay()
	{
		yield return StartCoroutine(GoScreenManager.Inst.TutorialPreLoading ("pnl_explore",App.sm.PeekComp<GoRequestFuncMgr>().GetExploreAtlases()));
		GameObject go = GoScreenManager.Inst.req_pnl;
		App.tr.t_res.Add(go);
		gte= go.FGetComp<GuiTutoExplore>();
		
		App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
	}
	
	/// <summary>
	/// Only forwards the call. If it runs before CoDelay has set gte, it ends in a
	/// NullReferenceException.
	/// </summary>
	public void BtnDungeonActive()
	{
		gte.BtnDungeonActive();
	}
	
	/// <summary>
	/// Binds only gacha and explore: gacha leads to BtnOnGacha and explore to the confirm prompt.
	/// </summary>
	public void BtnGachaActive()
	{
		ex_modal.SetActiveR(false);
		
		eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect");
		
		gameObject.AddChild(eff);
		eff.transform.position = btn_gacha.transform.position;
				
		EUIImageButton btn = null;
		btn.AddEvent(this, "grid/pnl_main_explore/" + btn_path + "grp_z_gacha/btn_gacha", "BtnOnGacha");
		btn.AddEvent(this, "grid/pnl_main_explore/" + btn_path + "grp_z_explore/btn_explore", "BtnTutorialConfirm");
	}

	
	/// <summary>
	/// Same dial-out sequence as BtnOnExplore, but it passes control straight to the request
	/// manager's TutorialGachaShow, with no preloading.
	/// </summary>
	private void BtnOnGacha()
	{
		if(on_gacha)	return;
		on_gacha = true;
		
		ex_modal.SetActiveR(true);
		
		Destroy(eff);
		
		gameObject.FGetComp<UIPanelAlpha>();
		Animan ani = gameObject.FGetComp<Animan>();
		ani.PlayAnimation("dial_out",false,false);

		App.sm.PeekComp<GoRequestFuncMgr>().TutorialGachaShow();
	}
	
	/// <summary>
	/// Second management visit. It instantiates a new management panel in the saved slot and hides
	/// its unused region group before parenting it. It then reads every management reference again
	/// and sets MOVEMANAGE2. The preload coroutine is started but not waited for.
	/// </summary>
	public void MoveManagement2()
	{
		ex_modal.SetActiveR(false);
		ex_eff_left.SetActiveR(true);
		
		StartCoroutine(GoScreenManager.Inst.PreLoading("pnl_main_slide_tuto"));
		management = App.prefab.InstantiatePrefab("Panels/pnl_main_management");
		if(App.conf.country_code != Conf.LOCALE_COUNTRY.China) {
			management.GetGobj("pnl_bottom/grp_button_chn").SetActiveR(false);
		}
		else {
			management.GetGobj("pnl_bottom/grp_button").SetActiveR(false);			
		}
		this.GetGobj("grid").AddChild(management);
		management.transform.localPosition = temp_pos;

		mm_eff_left = management.GetGobj("ani_tutorial_effect_arrow_left");
		mm_eff_left.SetActiveR(false);
		
		if(App.conf.country_code != Conf.LOCALE_COUNTRY.China) {
			btn_edit_party = management.GetGobj(btn_path + "grp_z_edit_party/btn_edit_party");
		}
		else {
			btn_menu = management.GetGobj(btn_path + "grp_z_menu/btn_menu");
		}
		
		btn_merge_devil = management.GetGobj(btn_path + "grp_z_merge_devil/btn_merge_devil");
		btn_sale_devil = management.GetGobj(btn_path + "grp_z_sale_devil/btn_sale_devil");
		btn_shop = management.GetGobj(btn_path + "grp_z_devil_contest/btn_devil_contest");
		
		mm_modal = management.GetGobj("spr_modal");
		
		management.FGetComp<UILabel>("pnl_mid/btn_card_total/lbl_card_now").SetText("7");
		management.FGetComp<UILabel>("pnl_mid/btn_card_total/lbl_card_total").SetText("/42");
		management.FGetComp<UILabel>("pnl_mid/btn_pp_point/lbl_pp_now").SetText("60");
		management.FGetComp<UILabel>("pnl_mid/btn_pp_point/lbl_pp_total").SetText("/70");
		
		ts = Tutostat.MOVEMANAGE2;
		
		EUIImageButton btn = null;
		// Explore's gacha button and three buttons on the management clone are bound to the
		// confirm prompt.
		btn.AddEvent(this, "grid/pnl_main_explore/" + btn_path + "grp_z_gacha/btn_gacha", "BtnTutorialConfirm");
		
		btn.AddEvent(this, "grid/pnl_main_management(Clone)/" + btn_path + "grp_z_merge_devil/btn_merge_devil", "BtnTutorialConfirm");
		btn.AddEvent(this, "grid/pnl_main_management(Clone)/" + btn_path + "grp_z_sale_devil/btn_sale_devil", "BtnTutorialConfirm");
		btn.AddEvent(this, "grid/pnl_main_management(Clone)/" + btn_path + "grp_z_devil_contest/btn_devil_contest", "BtnTutorialConfirm");
		
		this.FGetComp<UILabel>("grid/pnl_main_management(Clone)/pnl_mid/dlg_secratary/lbl_message").SetText(App.db.GetLocale(LOCALE_DB.LT.UI_LOCALE, (int)LOCALE_DB.UI_LOCALE.TUTORIAL_MANAGE_DESCRIPTION));
		
		// The party view gets fixed card ids in five slots; slots 3 to 5 use different ids for
		// Japan and Taiwan. The grp_jpn_frame of the sixth slot is hidden.
		management.FGetComp<UISprite>("pnl_mid/pnl_party_view/grp_card_party_image_6/grp_jpn_frame").SetActiveR(false);
		UISprite spr1 = management.FGetComp<UISprite>("pnl_mid/pnl_party_view/grp_card_party_image_1/dspr_card_battle");
		UISprite spr2 = management.FGetComp<UISprite>("pnl_mid/pnl_party_view/grp_card_party_image_2/dspr_card_battle");
		UISprite spr3 = management.FGetComp<UISprite>("pnl_mid/pnl_party_view/grp_card_party_image_3/dspr_card_battle");
		UISprite spr4 = management.FGetComp<UISprite>("pnl_mid/pnl_party_view/grp_card_party_image_4/dspr_card_battle");
		UISprite spr5 = management.FGetComp<UISprite>("pnl_mid/pnl_party_view/grp_card_party_image_5/dspr_card_battle");
		
		AppTools.ChangeCardSpriteAtlas(spr1, 198, Def.SPRITE_SUBSET._thumbnail_image, true);
		AppTools.ChangeCardSpriteAtlas(spr2, 3, Def.SPRITE_SUBSET._thumbnail_image, true);
		if(App.conf.country_code == Conf.LOCALE_COUNTRY.Japan || App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan) {
			AppTools.ChangeCardSpriteAtlas(spr3, 39, Def.SPRITE_SUBSET._thumbnail_image, true);
			AppTools.ChangeCardSpriteAtlas(spr4, 57, Def.SPRITE_SUBSET._thumbnail_image, true);
			AppTools.ChangeCardSpriteAtlas(spr5, 96, Def.SPRITE_SUBSET._thumbnail_image, true);
		}
		else {
			AppTools.ChangeCardSpriteAtlas(spr3, 6, Def.SPRITE_SUBSET._thumbnail_image, true);
			AppTools.ChangeCardSpriteAtlas(spr4, 9, Def.SPRITE_SUBSET._thumbnail_image, true);
			AppTools.ChangeCardSpriteAtlas(spr5, 18, Def.SPRITE_SUBSET._thumbnail_image, true);
		}
		
		// Hides every deck-selected marker except the one for the current deck. For example,
		// GetSelectindex() returning 2 gives value 3, so markers 1, 2, 4 and 5 are hidden and
		// marker 3 stays. Only markers 1 to 5 are touched.
		int value = App.my.deck_info.GetSelectindex()+1;
		
		for(int i = 1; i < 6; i++) {
			if(value != i) {
				management.GetGobj(string.Format("pnl_mid/pnl_party_view/grp_deck_save/spr_deck_selected_{0}",i)).SetActiveR(false);
			}
		}
	}
	
	/// <summary>
	/// Lifts the modal of whichever panel holds edit party in this region and points at
	/// btn_edit_party. Outside China the button is on the management clone; in China it is on
	/// explore, where gacha is also bound to the confirm prompt.
	/// </summary>
	public void BtnEditPartyActive()
	{
		if(App.conf.country_code != Conf.LOCALE_COUNTRY.China) {
			mm_modal.SetActiveR(false);
		}
		else {
			ex_modal.SetActiveR(false);
		}
		
		eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect");
		
		gameObject.AddChild(eff);
		eff.transform.position = btn_edit_party.transform.position;
		EUIImageButton btn = null;
		if(App.conf.country_code != Conf.LOCALE_COUNTRY.China) {
			btn.AddEvent(this, "grid/pnl_main_management(Clone)/" + btn_path + "grp_z_edit_party/btn_edit_party", "BtnOnEdit");
		}
		else {
			btn.AddEvent(this, "grid/pnl_main_explore/" + btn_path + "grp_z_gacha/btn_gacha", "BtnTutorialConfirm");
			btn.AddEvent(this, "grid/pnl_main_explore/" + btn_path + "grp_z_edit_party/btn_edit_party", "BtnOnEdit");
		}
	}
	
	/// <summary>
	/// After the dial-out, and outside China only, it updates management's counters and switches
	/// party slot 2 to a fixed card id. It then passes control to TutorialEditShow.
	/// </summary>
	private void BtnOnEdit()
	{
		if(on_edit)	return;
		on_edit = true;
		if(App.conf.country_code != Conf.LOCALE_COUNTRY.China) {
			mm_modal.SetActiveR(true);
		}
		else {
			ex_modal.SetActiveR(true);
		}
		Destroy(eff);
		
		gameObject.FGetComp<UIPanelAlpha>();
		Animan ani = gameObject.FGetComp<Animan>();
		ani.PlayAnimation("dial_out",false,false);
		
		if(App.conf.country_code != Conf.LOCALE_COUNTRY.China) {
			management.FGetComp<UILabel>("pnl_mid/btn_card_total/lbl_card_now").SetText("8");
			management.FGetComp<UILabel>("pnl_mid/btn_card_total/lbl_card_total").SetText("/42");
			management.FGetComp<UILabel>("pnl_mid/btn_pp_point/lbl_pp_now").SetText("70");
			management.FGetComp<UILabel>("pnl_mid/btn_pp_point/lbl_pp_total").SetText("/70");
			
			UISprite spr = management.FGetComp<UISprite>("pnl_mid/pnl_party_view/grp_card_party_image_2/dspr_card_battle");
			AppTools.ChangeCardSpriteAtlas(spr, 207, Def.SPRITE_SUBSET._thumbnail_image, true);
		}

		App.sm.PeekComp<GoRequestFuncMgr>().TutorialEditShow();
	}
	
	/// <summary>
	/// Outside China, it recreates explore at temp_pos (saved by OnSlide's MOVEMANAGE2 case), reads
	/// every explore reference again from the clone, and sets MOVEMAIN3, so OnSlide places the
	/// pointer after the slide. In China it keeps the current panels, places the pointer on
	/// btn_explore at once and binds explore to BtnOnExplore2, without changing ts.
	/// </summary>
	public void MoveMainExplore3()
	{
		if(App.conf.country_code != Conf.LOCALE_COUNTRY.China) {
			mm_modal.SetActiveR(false);
			mm_eff_left.SetActiveR(true);
			explore = App.prefab.InstantiatePrefab("Panels/pnl_main_explore");
			this.GetGobj("grid").AddChild(explore);
			explore.transform.localPosition = temp_pos;
			
			explore.GetGobj("pnl_bottom/grp_button_chn").SetActiveR(false);
			this.FGetComp<UILabel>("grid/pnl_main_explore(Clone)/pnl_mid/lbl_message").SetText(App.db.GetLocale(LOCALE_DB.LT.UI_LOCALE, (int)LOCALE_DB.UI_LOCALE.TUTORIAL_BATTLE_DISCRIPTION));
			
			ex_eff_left = explore.GetGobj("ani_tutorial_effect_arrow_left");
			ex_eff_right = explore.GetGobj("ani_tutorial_effect_arrow_right");
			ex_eff_left.SetActiveR(false);
			ex_eff_right.SetActiveR(false);
	
			btn_explore = explore.GetGobj(btn_path + "grp_z_explore/btn_explore");
			btn_request = explore.GetGobj(btn_path + "grp_z_request/btn_request");
			btn_gacha = explore.GetGobj(btn_path + "grp_z_gacha/btn_gacha");
			
			if(App.conf.country_code != Conf.LOCALE_COUNTRY.China) {
				btn_menu = explore.GetGobj(btn_path + "grp_z_menu/btn_menu");
			}
			else {
				btn_edit_party = explore.GetGobj(btn_path + "grp_z_edit_party/btn_edit_party");
			}

			ex_modal = explore.GetGobj("spr_modal");
		
			ex_modal.SetActiveR(false);
			
			ts = Tutostat.MOVEMAIN3;
			

			EUIImageButton btn = null;
			// The path names grp_button directly, because btn_path is grp_button in this branch.
			btn.AddEvent(this, "grid/pnl_main_management(Clone)/pnl_bottom/grp_button/grp_z_edit_party/btn_edit_party", "BtnTutorialConfirm");
		}
		else {
			ex_modal.SetActiveR(false);
			
			eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect");
			
			gameObject.AddChild(eff);
			eff.transform.position = btn_explore.transform.position;	

			EUIImageButton btn = null;
			btn.AddEvent(this, "grid/pnl_main_explore/" + btn_path + "grp_z_explore/btn_explore", "BtnOnExplore2");
			btn.AddEvent(this, "grid/pnl_main_explore/" + btn_path + "grp_z_edit_party/btn_edit_party", "BtnTutorialConfirm");
		}
	}
	
	/// <summary>
	/// Second explore hand-off, bound by MoveMainExplore3 or by OnSlide's MOVEMAIN3 case. It uses
	/// the same dial-out as BtnOnExplore, then continues in CoDelay2.
	/// </summary>
	private void BtnOnExplore2()
	{
		if(on_explore_2)	return;
		
		on_explore_2 = true;
		
		ex_modal.SetActiveR(true);
		
		Destroy(eff);
		
		gameObject.FGetComp<UIPanelAlpha>();
		Animan ani = gameObject.FGetComp<Animan>();
		ani.PlayAnimation("dial_out",false,false);
	
		StartCoroutine(CoDelay2());
	}
	
	/// <summary>
	/// Loads the same way as CoDelay, but calls BtnDungeonActive2 on the loaded panel directly. It
	/// does not store the panel in gte and does not call IsTutorialSet.
	/// </summary>
	IEnumerator CoDelay2()
	{
		yield return StartCoroutine(GoScreenManager.Inst.TutorialPreLoading ("pnl_explore",App.sm.PeekComp<GoRequestFuncMgr>().GetExploreAtlases()));
		GameObject go = GoScreenManager.Inst.req_pnl;
		App.tr.t_res.Add(go);
		go.FGetComp<GuiTutoExplore>().BtnDungeonActive2();
	}
	
	/// <summary>
	/// Works on the scene's own panels. It removes community, fills management's counters from
	/// player data (card count, max cards, pp and max pp), and binds explore's buttons to the
	/// confirm prompt before the slide to management.
	/// </summary>
	public void Tuto2MoveManage()
	{
		ex_modal.SetActiveR(false);
		ex_eff_left.SetActiveR(true);
		
		Destroy(community);
		
		management.FGetComp<UILabel>("pnl_mid/btn_card_total/lbl_card_now").SetText(App.my.cardlist.Count);
		management.FGetComp<UILabel>("pnl_mid/btn_card_total/lbl_card_total").SetText("/" + App.my.user_info.GetMaxOwnCardCnt());
		management.FGetComp<UILabel>("pnl_mid/btn_pp_point/lbl_pp_now").SetText(App.my.asset_info.Get_pp());
		management.FGetComp<UILabel>("pnl_mid/btn_pp_point/lbl_pp_total").SetText("/" + App.my.user_info.GetMaxPP());
		
		ts = Tutostat.TUTO2MOVEMANAGE;
		
		EUIImageButton btn = null;
		btn.AddEvent(this, "grid/pnl_main_explore/" + btn_path + "grp_z_explore/btn_explore", "BtnTutorialConfirm");
		btn.AddEvent(this, "grid/pnl_main_explore/" + btn_path + "grp_z_request/btn_request", "BtnTutorialConfirm");
		btn.AddEvent(this, "grid/pnl_main_explore/" + btn_path + "grp_z_gacha/btn_gacha", "BtnTutorialConfirm");
		if(App.conf.country_code != Conf.LOCALE_COUNTRY.China) {
			btn.AddEvent(this, "grid/pnl_main_explore/" + btn_path + "grp_z_menu/btn_menu", "BtnTutorialConfirm");
		}
		else {
			btn.AddEvent(this, "grid/pnl_main_explore/" + btn_path + "grp_z_edit_party/btn_edit_party", "BtnTutorialConfirm");
		}
		
		// Collects GoGrpCardParty from the six party slots in order. Card k of
		// GetPartyBattleCards() fills slot k+1, so the list must hold at most six cards; slots
		// past its end keep their prefab content.
		List<GoGrpCardParty> comps = new List<GoGrpCardParty>();
		for(int i = 1 ; i < 7 ; i++) {
			comps.Add(this.GetGobj("grid/pnl_main_management/pnl_mid/pnl_party_view/grp_card_party_image_" + i).FGetComp<GoGrpCardParty>());
		}
		GoGrpCardParty[] party_view = comps.ToArray();

		List<BattleCard> bc_list = App.my.GetPartyBattleCards();
		
		int count = 0;
		bc_list.ForEach( bc => 
			party_view[count++].UpdateCard(bc)
		);
		
		int value = App.my.deck_info.GetSelectindex()+1;
		
		for(int i = 1; i < 6; i++) {
			if(value != i) {
				management.GetGobj(string.Format("pnl_mid/pnl_party_view/grp_deck_save/spr_deck_selected_{0}",i)).SetActiveR(false);
			}
		}
	}
	
	/// <summary>
	/// Points at the merge button on the scene's management panel and binds it to BtnOnMerge.
	/// Management's other three buttons (including edit party or menu, by region) open the confirm
	/// prompt.
	/// </summary>
	public void Tuto2DevilBtnActive()
	{
		mm_modal.SetActiveR(false);

		eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect");
		
		gameObject.AddChild(eff);
		eff.transform.position = btn_merge_devil.transform.position;
		
		EUIImageButton btn = null;
		btn.AddEvent(this, "grid/pnl_main_management/" + btn_path + "grp_z_merge_devil/btn_merge_devil", "BtnOnMerge");
		if(App.conf.country_code != Conf.LOCALE_COUNTRY.China) {
			btn.AddEvent(this, "grid/pnl_main_management/" + btn_path + "grp_z_edit_party/btn_edit_party", "BtnTutorialConfirm");
		}
		else {
			btn.AddEvent(this, "grid/pnl_main_management/" + btn_path + "grp_z_menu/btn_menu", "BtnTutorialConfirm");
		}
		btn.AddEvent(this, "grid/pnl_main_management/" + btn_path + "grp_z_sale_devil/btn_sale_devil", "BtnTutorialConfirm");
		btn.AddEvent(this, "grid/pnl_main_management/" + btn_path + "grp_z_devil_contest/btn_devil_contest", "BtnTutorialConfirm");
	}
	
	/// <summary>
	/// Passes control to Tuto2Merge after the usual dial-out.
	/// </summary>
	private void BtnOnMerge()
	{
		if(on_merge)	return;
		on_merge = true;
		
		mm_modal.SetActiveR(true);
		
		Destroy(eff);
		
		gameObject.FGetComp<UIPanelAlpha>();
		Animan ani = gameObject.FGetComp<Animan>();
		ani.PlayAnimation("dial_out",false,false);

		App.sm.PeekComp<GoRequestFuncMgr>().Tuto2Merge();
	}

	/// <summary>
	/// Same setup as Tuto2MoveManage, differing only in the state it sets, so OnSlide's
	/// TUTOSSMOVEMANAGE case runs after the slide.
	/// </summary>
	public void TutoSkillSwapMoveManage()
	{
		ex_modal.SetActiveR(false);
		ex_eff_left.SetActiveR(true);
		
		Destroy(community);
		
		management.FGetComp<UILabel>("pnl_mid/btn_card_total/lbl_card_now").SetText(App.my.cardlist.Count);
		management.FGetComp<UILabel>("pnl_mid/btn_card_total/lbl_card_total").SetText("/" + App.my.user_info.GetMaxOwnCardCnt());
		management.FGetComp<UILabel>("pnl_mid/btn_pp_point/lbl_pp_now").SetText(App.my.asset_info.Get_pp());
		management.FGetComp<UILabel>("pnl_mid/btn_pp_point/lbl_pp_total").SetText("/" + App.my.user_info.GetMaxPP());
		
		ts = Tutostat.TUTOSSMOVEMANAGE;
		
		EUIImageButton btn = null;
		btn.AddEvent(this, "grid/pnl_main_explore/" + btn_path + "grp_z_explore/btn_explore", "BtnTutorialConfirm");
		btn.AddEvent(this, "grid/pnl_main_explore/" + btn_path + "grp_z_request/btn_request", "BtnTutorialConfirm");
		btn.AddEvent(this, "grid/pnl_main_explore/" + btn_path + "grp_z_gacha/btn_gacha", "BtnTutorialConfirm");
		if(App.conf.country_code != Conf.LOCALE_COUNTRY.China) {
			btn.AddEvent(this, "grid/pnl_main_explore/" + btn_path + "grp_z_menu/btn_menu", "BtnTutorialConfirm");
		}
		else {
			btn.AddEvent(this, "grid/pnl_main_explore/" + btn_path + "grp_z_edit_party/btn_edit_party", "BtnTutorialConfirm");
		}
		
		List<GoGrpCardParty> comps = new List<GoGrpCardParty>();
		for(int i = 1 ; i < 7 ; i++) {
			comps.Add(this.GetGobj("grid/pnl_main_management/pnl_mid/pnl_party_view/grp_card_party_image_" + i).FGetComp<GoGrpCardParty>());
		}
		GoGrpCardParty[] party_view = comps.ToArray();

		List<BattleCard> bc_list = App.my.GetPartyBattleCards();
		
		int count = 0;
		bc_list.ForEach( bc => 
			party_view[count++].UpdateCard(bc)
		);
		
		int value = App.my.deck_info.GetSelectindex()+1;
		
		for(int i = 1; i < 6; i++) {
			if(value != i) {
				management.GetGobj(string.Format("pnl_mid/pnl_party_view/grp_deck_save/spr_deck_selected_{0}",i)).SetActiveR(false);
			}
		}
	}
	
	/// <summary>
	/// Same pointer and bindings as Tuto2DevilBtnActive, except that the merge button leads to
	/// BtnOnSkillSwap.
	/// </summary>
	public void TutoSkillSwapBtnActive()
	{
		mm_modal.SetActiveR(false);

		eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect");
		
		gameObject.AddChild(eff);
		eff.transform.position = btn_merge_devil.transform.position;
		EUIImageButton btn = null;
		btn.AddEvent(this, "grid/pnl_main_management/" + btn_path + "grp_z_merge_devil/btn_merge_devil", "BtnOnSkillSwap");
		if(App.conf.country_code != Conf.LOCALE_COUNTRY.China) {
			btn.AddEvent(this, "grid/pnl_main_management/" + btn_path + "grp_z_edit_party/btn_edit_party", "BtnTutorialConfirm");
		}
		else {
			btn.AddEvent(this, "grid/pnl_main_management/" + btn_path + "grp_z_menu/btn_menu", "BtnTutorialConfirm");
		}
		btn.AddEvent(this, "grid/pnl_main_management/" + btn_path + "grp_z_sale_devil/btn_sale_devil", "BtnTutorialConfirm");
		btn.AddEvent(this, "grid/pnl_main_management/" + btn_path + "grp_z_devil_contest/btn_devil_contest", "BtnTutorialConfirm");
	}
	
	/// <summary>
	/// Passes control to TutoSkillSwap after the usual dial-out.
	/// </summary>
	private void BtnOnSkillSwap()
	{
		if(on_skill_swap)	return;
		on_skill_swap = true;
		
		mm_modal.SetActiveR(true);
		
		Destroy(eff);
		
		gameObject.FGetComp<UIPanelAlpha>();
		Animan ani = gameObject.FGetComp<Animan>();
		ani.PlayAnimation("dial_out",false,false);

		App.sm.PeekComp<GoRequestFuncMgr>().TutoSkillSwap();
	}
	
	/// <summary>
	/// Same as MoveCommunity, plus explore's four buttons bound to the confirm prompt. OnSlide's
	/// TUTOARENAMOVECOM case then removes explore too, which leaves only community in the grid.
	/// </summary>
	public void TutoArenaMoveCom()
	{
		ex_modal.SetActiveR(false);
		ex_eff_right.SetActiveR(true);
		
		temp_pos = management.transform.localPosition;
		Destroy(management);
		
		ts = Tutostat.TUTOARENAMOVECOM;
		
		EUIImageButton btn = null;
		btn.AddEvent(this, "grid/pnl_main_explore/" + btn_path + "grp_z_explore/btn_explore", "BtnTutorialConfirm");
		btn.AddEvent(this, "grid/pnl_main_explore/" + btn_path + "grp_z_request/btn_request", "BtnTutorialConfirm");
		btn.AddEvent(this, "grid/pnl_main_explore/" + btn_path + "grp_z_gacha/btn_gacha", "BtnTutorialConfirm");
		if(App.conf.country_code != Conf.LOCALE_COUNTRY.China) {
			btn.AddEvent(this, "grid/pnl_main_explore/" + btn_path + "grp_z_menu/btn_menu", "BtnTutorialConfirm");
		}
		else {
			btn.AddEvent(this, "grid/pnl_main_explore/" + btn_path + "grp_z_edit_party/btn_edit_party", "BtnTutorialConfirm");
		}
	}
	
	/// <summary>
	/// The three other community buttons are bound to the confirm prompt before the pointer is
	/// placed on user pvp, which is bound last, to BtnOnArena.
	/// </summary>
	public void ArenaBtnActive()
	{
		EUIImageButton btn = null;
		btn.AddEvent(this, "grid/pnl_main_community/pnl_bottom/grp_button/grp_z_my_info/btn_myinfo", "BtnTutorialConfirm");
		btn.AddEvent(this, "grid/pnl_main_community/pnl_bottom/grp_button/grp_z_friend/btn_firend", "BtnTutorialConfirm");
		btn.AddEvent(this, "grid/pnl_main_community/pnl_bottom/grp_button/grp_z_mail_box/btn_mail_box", "BtnTutorialConfirm");
		
		cm_modal.SetActiveR(false);

		eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect");
		
		gameObject.AddChild(eff);
		eff.transform.position = btn_user_pvp.transform.position;
		
		btn.AddEvent(this, "grid/pnl_main_community/pnl_bottom/grp_button/grp_z_user_pvp/btn_user_pvp", "BtnOnArena");
	}
	
	/// <summary>
	/// Restores the community modal, then passes control to TutoArenaShow after the dial-out.
	/// </summary>
	private void BtnOnArena()
	{
		if(arena)	return;
		arena = true;
		
		cm_modal.SetActiveR(true);
		
		Destroy(eff);
		
		gameObject.FGetComp<UIPanelAlpha>();
		Animan ani = gameObject.FGetComp<Animan>();
		ani.PlayAnimation("dial_out",false,false);
		
		App.sm.PeekComp<GoRequestFuncMgr>().TutoArenaShow();
	}
	

}
