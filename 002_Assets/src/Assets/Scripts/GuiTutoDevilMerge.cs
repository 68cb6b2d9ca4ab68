/*
 * Runs the scripted steps of the devil-merge tutorial screen. Awake hides the tabs and panels the
 * tutorial does not use. The public entry points (ButtonActive, CardSet, CardSetRight,
 * MoveRecontract, MoveUpgrade, MoveSkillSwap) each prepare one step: they fill in fixed card data,
 * place a pointer effect and bind one target button. Most tap handlers remove the effect and play
 * dial_out. In its callback they either open the owned-card list or the result panel, or hand
 * control to GoRequestFuncMgr, and then destroy this screen. Each entry point that binds a target
 * button calls BtnEnable first, which points every button at a reminder dialog.
 */
using UnityEngine;

public class GuiTutoDevilMerge : MonoBehaviour
{
	/// <summary>
	/// Pointer effect for the current step. Each entry point creates a new one, and the matching
	/// tap handler destroys it.
	/// </summary>
	GameObject eff;
	/// <summary>
	/// Next-level group on the base card. Awake hides it, and no other method here touches it
	/// again.
	/// </summary>
	GameObject next_lvl;
	/// <summary>
	/// Overlay created from Etc/spr_modal by CardSetRight and MoveUp and parented to this screen.
	/// DecisionActive destroys the one CardSetRight created.
	/// </summary>
	GameObject modal;
	EUIImageButton merge;
	/// <summary>
	/// Set on the first skill-swap tab tap so later taps return at once.
	/// </summary>
	bool tab_skill_click = false;
	/// <summary>
	/// Shared by MoveUp and RecontractTab: once either has run, both return immediately.
	/// </summary>
	bool tab_recon_click = false;
	/// <summary>
	/// Guards OnLeftBtn so the dial_out animation and its hand-off start only once.
	/// </summary>
	bool left = false;
	/// <summary>
	/// Guards OnRightBtn in the same way as left.
	/// </summary>
	bool right = false;

	/// <summary>
	/// Starts the screen as a bare merge view: recontract, skill-swap and upgrade groups, their
	/// bottom buttons, the base card face and the tutorial victim group are all turned off. The
	/// step methods switch the needed parts back on.
	/// </summary>
	void Awake()
	{
		this.GetGobj("pnl_mid/grp_recontract").SetActiveR(false);
		this.GetGobj("pnl_mid/grp_skill_swap").SetActiveR(false);
		// The merge tab is hidden through App.hom.Hide rather than SetActiveR; MoveUp reverses it
		// with App.hom.Show.
		App.hom.Hide(this.GetGobj("pnl_mid/grp_tap_btn/btn_merge_devil"));
		this.GetGobj("pnl_mid/grp_upgrade").SetActiveR(false);
		this.GetGobj("pnl_bottom/grp_recontract_btn").SetActiveR(false);
		this.GetGobj("pnl_bottom/grp_skill_swap_btn").SetActiveR(false);
		this.GetGobj("pnl_mid/grp_merge_devil/grp_base_card/grp_base_card_on/dlg_card_front").SetActiveR(false);
		this.GetGobj("pnl_mid/grp_merge_devil/grp_tuto").SetActiveR(false);

		string path = "pnl_mid/grp_merge_devil/";

		// The victim selection count starts at 0; CardSetRight raises it to 1 when it places the
		// tutorial victim card.
		this.FGetComp<UILabel>(path + "grp_victim_card/grp_victim_card_on/lbl_sel_card_now").SetText("0");
		next_lvl = this.GetGobj(path + "grp_base_card/grp_base_card_on/grp_next_level");
		next_lvl.SetActiveR(false);

		CheckFlag2JpnVersion();
	}

	/// <summary>
	/// For the Japan and Taiwan country codes, hides the recontract tab and its selection marker;
	/// any other code leaves them as they are. MoveUp calls this again because it turns
	/// btn_recontract back on.
	/// </summary>
	void CheckFlag2JpnVersion()
	{
		if(App.conf.country_code == Conf.LOCALE_COUNTRY.Japan || App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan)
		{
			this.GetGobj("pnl_mid/grp_tap_btn/btn_recontract").SetActiveR(false);
			this.GetGobj("pnl_mid/grp_tap_btn/grp_recontract_select").SetActiveR(false);
		}
	}

	// Use this for initialization
	void Start()
	{
	}

	/// <summary>
	/// First step. Binds the base card's left button to OnLeftBtn and places the pointer at world
	/// position (-180, 130, -20); the position is assigned after AddChild.
	/// </summary>
	public void ButtonActive()
	{
		BtnEnable();
		string path = "pnl_mid/grp_merge_devil/grp_base_card/grp_btn_left";
		this.FGetComp<UIButtonMessage>(path).AddEvent(this.gameObject, "OnLeftBtn");

		eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect");
		this.gameObject.AddChild(eff);
		eff.transform.position = new Vector3(-180, 130, -20);
	}

	/// <summary>
	/// Ignores every tap after the first, removes the pointer and plays dial_out without looping.
	/// CallBack runs when the animation reports back.
	/// </summary>
	void OnLeftBtn()
	{
		if(left)
			return;

		left = true;
		Destroy(eff);

		var panel_alpha = this.gameObject.FGetComp<UIPanelAlpha>();
		var anm = this.gameObject.FGetComp<Animan>();
		anm.PlayAnimation("dial_out", false);
		anm.AddCallBack(CallBack);
	}

	/// <summary>
	/// Opens the owned-card list, registers it in App.tr.t_res and calls ButtonActiveFromMerge so
	/// that panel continues the tutorial, then destroys this screen.
	/// </summary>
	void CallBack()
	{
		GameObject screen;
		screen = App.prefab.InstantiatePrefab("Panels/pnl_own_card_list");
		StartCoroutine(GoScreenManager.Inst.PreLoading("pnl_own_card_list"));
		App.tr.t_res.Add(screen);
		var own = screen.FGetComp<GuiTutoOwnCardList>();
		own.ButtonActiveFromMerge();
		Destroy(this.gameObject);
	}

	/// <summary>
	/// Shows the base card at Lv.1 with 0% exp, using the same fixed Card arguments as
	/// CardSetRight. It then gives GoRequestFuncMgr this object with the method name
	/// RightButtonActive and calls IsTutorialSet(false).
	/// </summary>
	public void CardSet()
	{
		BtnEnable();
		this.GetGobj("pnl_mid/grp_merge_devil/grp_base_card/grp_base_card_on/dlg_card_front").SetActiveR(true);

		this.FGetComp<UILabel>("pnl_mid/grp_merge_devil/grp_base_card/grp_base_card_on/lbl_exp").SetText("0%");
		this.FGetComp<UILabel>("pnl_mid/grp_merge_devil/grp_base_card/grp_base_card_on/lbl_level").SetText("Lv.1");
		int[] t = new int[] { 1, 2, 38 };
		Card card = new Card(1, 72, 0, 1015, 0, 1690, t, new int[4], Def.CARD_STATE.NORMAL, Def.POWER.D, null, null, null, Def.CARD_STATE_DETAIL.NONE, 0);
		GoCard deck_comp = this.FGetComp<GoCard>("pnl_mid/grp_merge_devil/grp_base_card/grp_base_card_on/dlg_card_front");
		deck_comp.SetCard(card, Def.SPRITE_SUBSET._card, false);

		App.sm.PeekComp<GoRequestFuncMgr>().TutorialCallBack(this.gameObject, "RightButtonActive");
		App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
	}
	
	/// <summary>
	/// Entered through the name registered in CardSet. Removes the spr_modal clone child, binds the
	/// right button to OnRightBtn and places the pointer at (180, 82, -20).
	/// </summary>
	void RightButtonActive()
	{
		// modalを非表示
		Destroy(this.GetGobj("spr_modal(Clone)"));

		// 進化先を押せるように
		string path = "pnl_mid/grp_merge_devil/grp_base_card/grp_btn_right";
		this.FGetComp<UIButtonMessage>(path).AddEvent(this.gameObject, "OnRightBtn");

		// エフェクト表示
		eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect");
		this.gameObject.AddChild(eff);
		eff.transform.position = new Vector3(180, 82, -20);

	}

	/// <summary>
	/// Same single-tap guard and dial_out sequence as OnLeftBtn, using the right flag and
	/// CallBackRight.
	/// </summary>
	void OnRightBtn()
	{
		if(right)
			return;

		right = true;
		Destroy(eff);

		var panel_alpha = this.gameObject.FGetComp<UIPanelAlpha>();
		var anm = this.gameObject.FGetComp<Animan>();
		anm.PlayAnimation("dial_out", false);
		anm.AddCallBack(CallBackRight);
	}

	/// <summary>
	/// Same hand-off as CallBack, but calls ButtonActiveRight on the owned-card list instead of
	/// ButtonActiveFromMerge.
	/// </summary>
	void CallBackRight()
	{
		StartCoroutine(GoScreenManager.Inst.PreLoading("pnl_own_card_list"));
		GameObject screen;
		screen = App.prefab.InstantiatePrefab("Panels/pnl_own_card_list");
		App.tr.t_res.Add(screen);
		var own = screen.FGetComp<GuiTutoOwnCardList>();
		own.ButtonActiveRight();
		Destroy(this.gameObject);
	}

	/// <summary>
	/// Second visit to the merge view. The base card is shown at Lv.3 in green and the victim slot
	/// is filled with a fixed card, with the count set to 1 and the required amount to 300.
	/// DecisionActive is then registered with GoRequestFuncMgr and an overlay is placed in front at
	/// z -45.
	/// </summary>
	public void CardSetRight()
	{
		BtnEnable();
		this.GetGobj("pnl_mid/grp_merge_devil/grp_base_card/grp_base_card_on/dlg_card_front").SetActiveR(true);
		
		this.FGetComp<UILabel>("pnl_mid/grp_merge_devil/grp_base_card/grp_base_card_on/lbl_exp").SetText("0%");
		this.FGetComp<UILabel>("pnl_mid/grp_merge_devil/grp_base_card/grp_base_card_on/lbl_level").SetText("Lv.3");
		this.FGetComp<UILabel>("pnl_mid/grp_merge_devil/grp_base_card/grp_base_card_on/lbl_level").color = Color.green;
		this.GetGobj("pnl_mid/grp_merge_devil/grp_tuto").SetActiveR(true);
		this.GetGobj("pnl_mid/grp_merge_devil/grp_victim_card/@lbl_victim_card_back").SetActiveR(false);
		this.FGetComp<UILabel>("pnl_mid/grp_merge_devil/grp_victim_card/grp_victim_card_on/lbl_sel_card_now").SetText("1");
		this.FGetComp<UILabel>("pnl_mid/grp_merge_devil/grp_base_card/grp_bot_info_text/lbl_need_amount_info").SetText("300");
		int[] t = new int[] { 1, 2, 38 };
		Card card = new Card(1, 72, 0, 1015, 0, 1690, t, new int[4], Def.CARD_STATE.NORMAL, Def.POWER.D, null, null, null, Def.CARD_STATE_DETAIL.NONE, 0);
		this.FGetComp<GoCard>("pnl_mid/grp_merge_devil/grp_base_card/grp_base_card_on/dlg_card_front")
			.SetCard(card, Def.SPRITE_SUBSET._card, false);
		// 育てたデビルを設置
		int[] set_t = new int[] { 1, 15, 51 };
		// Its second argument, 24, is the same number passed to ChangeCardSpriteAtlas for the
		// victim thumbnail below.
		Card set_card = new Card(0, 24, 0, 400, 0, 1400, set_t, new int[4], Def.CARD_STATE.NORMAL, Def.POWER.B, null, null, null, Def.CARD_STATE_DETAIL.NONE, 0);
		this.FGetComp<GoCard>("pnl_mid/grp_merge_devil/grp_tuto/itm_victim_card").SetCard(set_card, Def.SPRITE_SUBSET._card, false);

		var comp = this.FGetComp<UISprite>("pnl_mid/grp_merge_devil/grp_tuto/itm_victim_card/grp_z/dspr_card_thumbnail");
		AppTools.ChangeCardSpriteAtlas(comp, 24, Def.SPRITE_SUBSET._thumbnail_image, true);

		// モーダル解除
		App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
		App.sm.PeekComp<GoRequestFuncMgr>().TutorialCallBack(this.gameObject, "DecisionActive");

		// モーダル
		modal = App.prefab.InstantiatePrefab("Etc/spr_modal");
		// As a child of this screen, the overlay is destroyed along with the screen by Unity.
		modal.transform.parent = this.transform;
		modal.transform.position = new Vector3(0,0,-45);
	}

	/// <summary>
	/// Entered through the name registered in CardSetRight. Removes that overlay, binds the bottom
	/// decision button to OnBtnMerge and places the pointer at (-271, -550, -40).
	/// </summary>
	void DecisionActive()
	{
		Destroy(modal);
		// 合成可能
		// 決定ボタンを押せるように
		string path = "pnl_bottom/grp_merge_devil_btn/grp_button/btn_decision";
		merge.AddEvent(this, path, "OnBtnMerge");

		eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect");
		this.gameObject.AddChild(eff);
		eff.transform.position = new Vector3(-271, -550, -40);
	}

	/// <summary>
	/// Removes the pointer and plays dial_out; EndTuto runs from the animation callback.
	/// </summary>
	void OnBtnMerge() {

		Destroy(eff);

		var panel_alpha = this.gameObject.FGetComp<UIPanelAlpha>();
		var anm = this.gameObject.FGetComp<Animan>();
		anm.PlayAnimation("dial_out", false);
		anm.AddCallBack(EndTuto);
	}

	/// <summary>
	/// Plays the merge_devil movie through App.movie.PlayExternal. In its completion callback it
	/// destroys this screen, opens pnl_merge_devil_result, fetches its GuiTutoDevilMergeRe and
	/// calls IsTutorialSet(false). Unity defers Destroy to the end of the frame, so the statements
	/// after it still run.
	/// </summary>
	void EndTuto()
	{
		App.movie.PlayExternal(Def.MOVIE.merge_devil, () => {
			Destroy(this.gameObject);
			StartCoroutine(GoScreenManager.Inst.PreLoading("pnl_merge_devil_result"));
			GameObject screen;
			screen = App.prefab.InstantiatePrefab("Panels/pnl_merge_devil_result");
			App.tr.t_res.Add(screen);
			screen.FGetComp<GuiTutoDevilMergeRe>();
			App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
		}, false);
	}

	/// <summary>
	/// Recontract step. Places the pointer at (94, 415, -40) and shows the base card at Lv.3, built
	/// with 150 as the third Card argument where CardSet passes 0. Binds the recontract tab to
	/// RecontractTab.
	/// </summary>
	public void MoveRecontract()
	{
		BtnEnable();
		eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect");
		this.gameObject.AddChild(eff);
		eff.transform.position = new Vector3(94, 415, -40);

		// 育てたデビルを設置
		this.GetGobj("pnl_mid/grp_merge_devil/grp_base_card/grp_base_card_on/dlg_card_front").SetActiveR(true);

		this.FGetComp<UILabel>("pnl_mid/grp_merge_devil/grp_base_card/grp_base_card_on/lbl_exp").SetText("0%");
		this.FGetComp<UILabel>("pnl_mid/grp_merge_devil/grp_base_card/grp_base_card_on/lbl_level").SetText("Lv.3");
		int[] t = new int[] { 1, 2, 38 };
		Card card = new Card(1, 72, 150, 1125, 0, 1870, t, new int[4], Def.CARD_STATE.NORMAL, Def.POWER.D, null, null, null, Def.CARD_STATE_DETAIL.NONE, 0);
		GoCard deck_comp = this.FGetComp<GoCard>("pnl_mid/grp_merge_devil/grp_base_card/grp_base_card_on/dlg_card_front");
		deck_comp.SetCard(card, Def.SPRITE_SUBSET._card, false);

		EUIImageButton merge = null;
		merge.AddEvent(this, "pnl_mid/grp_tap_btn/btn_recontract", "RecontractTab");
	}

	/// <summary>
	/// Same setup as MoveRecontract, but the pointer sits at (270, 415, -40) and the upgrade tab is
	/// bound to MoveUp.
	/// </summary>
	public void MoveUpgrade()
	{
		BtnEnable();
		eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect");
		this.gameObject.AddChild(eff);
		eff.transform.position = new Vector3(270, 415, -40);

		// 育てたデビルを設置
		this.GetGobj("pnl_mid/grp_merge_devil/grp_base_card/grp_base_card_on/dlg_card_front").SetActiveR(true);

		this.FGetComp<UILabel>("pnl_mid/grp_merge_devil/grp_base_card/grp_base_card_on/lbl_exp").SetText("0%");
		this.FGetComp<UILabel>("pnl_mid/grp_merge_devil/grp_base_card/grp_base_card_on/lbl_level").SetText("Lv.3");
		int[] t = new int[] { 1, 2, 38 };
		Card card = new Card(1, 72, 150, 1125, 0, 1870, t, new int[4], Def.CARD_STATE.NORMAL, Def.POWER.D, null, null, null, Def.CARD_STATE_DETAIL.NONE, 0);
		GoCard deck_comp = this.FGetComp<GoCard>("pnl_mid/grp_merge_devil/grp_base_card/grp_base_card_on/dlg_card_front");
		deck_comp.SetCard(card, Def.SPRITE_SUBSET._card, false);

		EUIImageButton merge = null;
		merge.AddEvent(this, "pnl_mid/grp_tap_btn/btn_upgrade", "MoveUp");
	}

	/// <summary>
	/// Switches from the merge view to the upgrade view with its first page blanked: zero counts, a
	/// single-space name, an empty text label, and the card face and thumbnail hidden. Re-enables
	/// the recontract and merge tabs and reapplies the locale check. Finishes with
	/// IsTutorialSet(false) and MoveUpgradeEnd on GoRequestFuncMgr.
	/// </summary>
	void MoveUp()
	{
		if(tab_recon_click)
			return;

		tab_recon_click = true;
		Destroy(eff);

		// modalを表示
		modal = App.prefab.InstantiatePrefab("Etc/spr_modal");
		modal.transform.parent = this.gameObject.transform;
		modal.transform.position = new Vector3(0,0,-45);

		//リミッター
		this.GetGobj("pnl_mid/grp_merge_devil").SetActiveR(false);
		this.GetGobj("pnl_bottom/grp_recontract_btn").SetActiveR(false);
		this.GetGobj("pnl_mid/grp_recontract").SetActiveR(false);
		this.GetGobj("pnl_mid/grp_upgrade").SetActiveR(true);
		this.GetGobj("pnl_mid/grp_upgrade/grp_upgrade_2").SetActiveR(false);
		this.GetGobj("pnl_mid/grp_tap_btn/btn_upgrade").SetActiveR(false);
		this.GetGobj("pnl_mid/grp_tap_btn/btn_recontract").SetActiveR(true);
		this.GetGobj("pnl_mid/grp_upgrade/grp_upgrade_1/grp_card/dlg_card_front_1").SetActiveR(false);
		this.GetGobj("pnl_mid/grp_upgrade/grp_upgrade_1/grp_down_info/grp_card_info_1/dspr_card_thumbnail").SetActiveR(false);
		this.FGetComp<UILabel>("pnl_mid/grp_upgrade/grp_upgrade_1/grp_down_info/grp_card_info_1/lbl_sum_1").SetText(0);
		this.FGetComp<UILabel>("pnl_mid/grp_upgrade/grp_upgrade_1/grp_down_info/grp_card_info_1/lbl_sum_2").SetText(0);
		this.FGetComp<UILabel>("pnl_mid/grp_upgrade/grp_upgrade_1/grp_down_info/grp_card_info_1/lbl_devil_name").SetText(" ");
		this.FGetComp<UILabel>("pnl_mid/grp_upgrade/grp_upgrade_1/grp_down_info/grp_card_info_1/grp_jpn_frame").SetActiveR(false);		
		this.FGetComp<UILabel>("pnl_mid/grp_upgrade/grp_upgrade_1/grp_item/lbl_amount_now").SetText(0);
		this.FGetComp<UILabel>("pnl_mid/grp_upgrade/grp_upgrade_1/grp_upgrade_info/grp_need_point/lbl_point").SetText(0);
		this.FGetComp<UILabel>("pnl_mid/grp_upgrade/grp_upgrade_1/grp_upgrade_info/grp_own_point/lbl_point").SetText(0);
		this.FGetComp<UILabel>("pnl_mid/grp_upgrade/grp_upgrade_1/lbl_upgrade_text").SetText(string.Empty);


		// Reverses the App.hom.Hide applied to this tab in Awake.
		App.hom.Show(this.GetGobj("pnl_mid/grp_tap_btn/btn_merge_devil"));
		CheckFlag2JpnVersion();

		// モーダル解除
		App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
		App.sm.PeekComp<GoRequestFuncMgr>().MoveUpgradeEnd();
	}

	/// <summary>
	/// Hands off to GoRequestFuncMgr.MoveRecontract and destroys this screen. The flag stops a
	/// second tap from repeating the hand-off before the deferred Destroy takes effect.
	/// </summary>
	void RecontractTab()
	{
		// 連打無効
		if(tab_recon_click)
			return;

		tab_recon_click = true;

		Destroy(eff);

		// 育てるデビルを格納
		App.sm.PeekComp<GoRequestFuncMgr>().MoveRecontract();

		// 自分削除
		Destroy(this.gameObject);
	}

	/// <summary>
	/// Skill-swap step. Places the pointer at (-90, 415, -40) and binds the skill-swap tab to
	/// SkillSwapTab. Unlike the recontract and upgrade steps, it does not place a base card.
	/// </summary>
	public void MoveSkillSwap()
	{
		BtnEnable();
		eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect");
		this.gameObject.AddChild(eff);
		eff.transform.position = new Vector3(-90, 415, -40);

		EUIImageButton merge = null;

		merge.AddEvent(this, "pnl_mid/grp_tap_btn/btn_skill_swap", "SkillSwapTab");
	}

	/// <summary>
	/// Mirrors RecontractTab for the skill-swap tab, with its own flag and a hand-off to
	/// GoRequestFuncMgr.MoveSkillSwap.
	/// </summary>
	void SkillSwapTab()
	{
		// 連打無効
		if(tab_skill_click)
			return;

		tab_skill_click = true;

		Destroy(eff);

		// 育てるデビルを格納
		App.sm.PeekComp<GoRequestFuncMgr>().MoveSkillSwap();

		// 自分削除
		Destroy(this.gameObject);
	}

	// 全UIのボタンをタップ時にチュートリアル確認する
	void BtnEnable()
	{
		// Covers all three tabs, both card-select buttons, the decision button and back. Each
		// entry point that binds a target button calls this first, so its own binding comes
		// afterwards.
		EUIImageButton init = null;
		init.AddEvent(this, "pnl_mid/grp_tap_btn/btn_skill_swap", "TutorialConfirm");
		init.AddEvent(this, "pnl_mid/grp_tap_btn/btn_recontract", "TutorialConfirm");
		init.AddEvent(this, "pnl_mid/grp_tap_btn/btn_upgrade", "TutorialConfirm");
		init.AddEvent(this, "pnl_mid/grp_merge_devil/grp_base_card/btn_base_select", "TutorialConfirm");
		init.AddEvent(this, "pnl_mid/grp_merge_devil/grp_victim_card/btn_victim_select", "TutorialConfirm");
		init.AddEvent(this, "pnl_bottom/grp_merge_devil_btn/grp_button/btn_decision", "TutorialConfirm");
		init.AddEvent(this, "pnl_bottom/btn_back", "TutorialConfirm");
	}
	
	/// <summary>
	/// Opens App.mdm.Confirm with the localized TUTORIAL_REQUEST_SELECT_BOTTOM_BUTTON text and -40
	/// as its second argument.
	/// </summary>
	void TutorialConfirm()
	{
		App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.TUTORIAL_REQUEST_SELECT_BOTTOM_BUTTON), -40);
	}
}
