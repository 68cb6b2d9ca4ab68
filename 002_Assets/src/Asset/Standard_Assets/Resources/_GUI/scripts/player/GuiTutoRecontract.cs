/*
 * Drives the recontract step of a tutorial on an already built panel. Start hides unrelated
 * navigation, and public entry points called from outside each place a highlight effect or a modal
 * blocker and bind one button to the next step. The other bound buttons only open a confirm
 * message through TutorialConfirm. The fields eff and modal hold the current highlight and blocker
 * so that the next step can destroy them. A step ends by fading the panel out and then opening the
 * owned-card list, the recontract movie and result panel, or the upgrade view.
 */
using UnityEngine;

public class GuiTutoRecontract : MonoBehaviour
{
	/// <summary>
	/// Current highlight effect. ButtonActive, DecisionActive, MoveOptionRecontract and MoveUpgrade
	/// create it, and the handler each of them binds destroys it.
	/// </summary>
	GameObject eff;
	/// <summary>
	/// Set by CardSet and RecontractEnd and read once in Start. Start runs after a call made in the
	/// same frame as instantiation, so a card placed by that call stays visible.
	/// </summary>
	bool card_set;
	/// <summary>
	/// Blocker sprite created by CardSet, RecontractEnd (outside Japan and Taiwan), MoveOption and
	/// MoveUp. It is destroyed by DecisionActive, MoveOptionRecontract and MoveUpgrade.
	/// </summary>
	GameObject modal;
	EUIImageButton recontract;
	bool     btn;
	/// <summary>
	/// One-shot guard for MoveUp, so repeated taps on the upgrade tab switch views only once.
	/// </summary>
	bool     tab_up;

	void Start()
	{
		// Shows the real recontract cash cost at first; RecontractEnd later overwrites this label
		// with a fixed "30".
		this.FGetComp<UILabel>("pnl_mid/grp_recontract/grp_power_recontract/grp_item/lbl_need_amount_now")
			.SetText( App.ci.GetCashCost(Def.CASH_COST_TYPE.RECONTRACT)); 

		// 不要なナビゲーションを非表示にする.
		this.GetGobj("pnl_mid/grp_merge_devil")					.SetActiveR(false);	// 悪魔合成.
		this.GetGobj("pnl_mid/grp_skill_swap")					.SetActiveR(false);	// 技入れかえ.
		this.GetGobj("pnl_mid/grp_upgrade")						.SetActiveR(false);	// 強化.
		this.GetGobj("pnl_mid/grp_tap_btn/btn_recontract")		.SetActiveR(false);	// 再契約.
		this.GetGobj("pnl_bottom/grp_merge_devil_btn")			.SetActiveR(false);
		this.GetGobj("pnl_bottom/grp_skill_swap_btn")			.SetActiveR(false);	// ナビゲーション消しここまで.
		// The option side and the power tab button start hidden and only appear through
		// MoveOption.
		this.GetGobj("pnl_mid/grp_recontract/grp_option_recontract/grp_option_point_asset")	.SetActiveR(false);
		this.GetGobj("pnl_mid/grp_recontract/grp_tab_btn/btn_power_recontract")				.SetActiveR(false);
		this.GetGobj("pnl_mid/grp_recontract/grp_option_recontract")							.SetActiveR(false);
		// The card front is hidden only when no card was set before Start ran.
		if( !card_set )
		{
			this.GetGobj("pnl_mid/grp_recontract/grp_power_recontract/dlg_card_front")	.SetActiveR(false);
		}

		// In Japan and Taiwan the panel opens directly on the option view with the power tab
		// hidden, and BtnEnable then binds the remaining buttons to TutorialConfirm.
		if( App.conf.country_code == Conf.LOCALE_COUNTRY.Japan  ||
			App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan )
		{
			MoveOption();
			this.GetGobj("pnl_mid/grp_recontract/grp_tab_btn/btn_power_recontract")			.SetActiveR(false);
			this.GetGobj("pnl_mid/grp_recontract/grp_tab_btn/grp_power_recontract_select")	.SetActiveR(false);
			BtnEnable();
		}
	}

	/// <summary>
	/// Entry point for the first step: it binds the card outline to OnBtn and places the highlight
	/// at the panel centre at z -20.
	/// </summary>
	public void ButtonActive()
	{
		BtnEnable();
		this.FGetComp<UIButtonMessage>("pnl_mid/grp_recontract/grp_power_recontract/card_select_outline")	.AddEvent(gameObject,"OnBtn");

		eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect");
		gameObject	.AddChild(eff);
		eff.transform.position = new Vector3( 0f, 0f, -20f );
	}

	// 再契約ボタン.
	void OnBtn()
	{
		// Handler for the card outline bound in ButtonActive; the btn flag lets only the first tap
		// start the fade-out and the callback chain.
		if( btn ){return;}btn = true;
		Destroy(eff);
		gameObject	.FGetComp<UIPanelAlpha>();
		var ani		 = gameObject.FGetComp<Animan>();
		// CallBack runs only when the fade-out animation reports completion, so the next panel
		// appears after the fade.
		ani			.PlayAnimation( "dial_out", false, false);
		ani			.AddCallBack( CallBack );
	}

	void CallBack()
	{
		// Starts preloading on this component, then creates the owned-card list, registers it in
		// App.tr.t_res and starts its first tutorial step before this panel is destroyed.
		StartCoroutine( GoScreenManager.Inst.PreLoading("pnl_own_card_list") );
		GameObject res = App.prefab.InstantiatePrefab("Panels/pnl_own_card_list");
		App.tr.t_res.Add(res);
		res			.FGetComp<GuiTutoOwnCardList>()		.ButtonActive();
		Destroy(gameObject);
	}

	// カードに強調.
	public void CardSet()
	{
		// Shows the pre-recontract card (power D) and covers the panel with a blocker at z -45.
		// Its fourth and sixth constructor values differ from RecontractEnd's card by 70 (1125 to
		// 1195) and 130 (1870 to 2000), the same numbers GuiTutoRecontractRe shows as AP and HP
		// after.
		BtnEnable();
		card_set = true;
		// DecisionActive is registered by name, so renaming that method breaks this callback.
		App.sm.PeekComp<GoRequestFuncMgr>().TutorialCallBack(gameObject,"DecisionActive");
		Card c = new Card(1, 72, 150, 1125, 0, 1870, new int[]{1,2,38}, new int[4], Def.CARD_STATE.NORMAL, Def.POWER.D,null, (Card.CardItem)null, null,Def.CARD_STATE_DETAIL.NONE,0);
		this.FGetComp<GoCard>("pnl_mid/grp_recontract/grp_power_recontract/dlg_card_front").SetCard(c, Def.SPRITE_SUBSET._card, false);	
		modal = App.prefab.InstantiatePrefab("Etc/spr_modal");
		modal.transform.parent = gameObject.transform;
		modal.transform.position = new Vector3(0f,0f,-45);
		App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
	}

	/// <summary>
	/// Removes the CardSet blocker, binds the bottom recontract button to BtnDecision and
	/// highlights it at (-271, -550).
	/// </summary>
	void DecisionActive()
	{
		Destroy(modal);
		recontract.AddEvent(this, "pnl_bottom/grp_recontract_btn/grp_button/btn_recontract", "BtnDecision");
		eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect");
		gameObject	.AddChild(eff);
		eff.transform.position = new Vector3( -271f, -550f, -40f );
	}

	void BtnDecision()
	{
		Destroy(eff);
		gameObject	.FGetComp<UIPanelAlpha>();
		var ani		 = gameObject.FGetComp<Animan>();
		ani			.PlayAnimation( "dial_out", false, false);
		// EndTuto runs after the fade, so the movie starts only once the panel has faded out.
		ani			.AddCallBack(EndTuto);
	}

	void EndTuto()
	{
		// The result panel is created, and this panel destroyed, only in the movie's completion
		// callback, so this panel stays alive while the movie plays.
		App.movie.PlayExternal(Def.MOVIE.recontract, () => {
			StartCoroutine( GoScreenManager.Inst.PreLoading("pnl_recontract_result") );
			var result = App.prefab.InstantiatePrefab("Panels/pnl_recontract_result");
			App.tr.t_res.Add(result);
			result.FGetComp<GuiTutoRecontractRe>();
			Destroy(gameObject);
		}, false);
	}

	public void RecontractEnd()
	{
		BtnEnable();
		card_set = true;
		Card c = new Card(1, 72, 150, 1195, 0, 2000, new int[]{1,2,38}, new int[4], Def.CARD_STATE.NORMAL, Def.POWER.S,null, (Card.CardItem)null, null,Def.CARD_STATE_DETAIL.NONE,0);
		this.FGetComp<GoCard>("pnl_mid/grp_recontract/grp_power_recontract/dlg_card_front").SetCard(c, Def.SPRITE_SUBSET._card, false);	
		this.FGetComp<UILabel>("pnl_mid/grp_recontract/grp_power_recontract/grp_item/lbl_need_amount_now")
			.SetText( "30" ); 

		if( App.conf.country_code != Conf.LOCALE_COUNTRY.Japan  &&
			App.conf.country_code != Conf.LOCALE_COUNTRY.Taiwan )
		{
			modal = App.prefab.InstantiatePrefab("Etc/spr_modal");
			modal.transform.parent = gameObject.transform;
			modal.transform.position = new Vector3(0f,0f,-40);
		}
		App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
	}

	public void MoveOptionRecontract()
	{
		Destroy(modal);
		eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect");
		gameObject	.AddChild(eff);
		eff.transform.position = new Vector3( 176f, -330f, -40f );
		EUIImageButton btn_tab = null;
		btn_tab.AddEvent(this, "pnl_mid/grp_recontract/grp_tab_btn/btn_option_recontract", "MoveOption");	
	}

	void MoveOption()
	{
		DebugEmptyLogger.Log("option");
		Destroy(eff);
		this.GetGobj("pnl_mid/grp_recontract/grp_option_recontract")						.SetActiveR(true);
		this.GetGobj("pnl_mid/grp_recontract/grp_option_recontract/spr_selected_mark_2")	.SetActiveR(false);

		this.GetGobj("pnl_mid/grp_recontract/grp_option_recontract/grp_option_point_asset")			.SetActiveR(true);
		this.GetGobj("pnl_mid/grp_recontract/grp_tab_btn/btn_power_recontract")						.SetActiveR(true);
		this.GetGobj("pnl_mid/grp_recontract/grp_tab_btn/btn_option_recontract")					.SetActiveR(false);
		this.GetGobj("pnl_mid/grp_recontract/grp_power_recontract")									.SetActiveR(false);
		// Current option points from the wallet, shown against a total that is always written as
		// "/30000".
		this.FGetComp<UILabel>("pnl_mid/grp_recontract/grp_option_recontract/grp_option_point_asset/lbl_option_point_now")
			.SetText( App.my.wallet_info.Get_op() );
		this.FGetComp<UILabel>("pnl_mid/grp_recontract/grp_option_recontract/grp_option_point_asset/lbl_option_point_total")
			.SetText( "/" + 30000 );
		// The option-point cost is read from the cost table with key 1.
		var cost = App.db.Get<int>(DATA_DB.DT.OPTION_POINT_COST, DATA_DB.OPTION_POINT_COST.cost, 1);
		this.FGetComp<UILabel>("pnl_mid/grp_recontract/grp_option_recontract/grp_option_point_asset/lbl_use_option_point")
			.SetText( cost ); 
		
		this.GetGobj("pnl_mid/grp_recontract/grp_option_recontract/dlg_card_front")			.SetActiveR(false);

		// Index 0 of the result feeds the point group's count and index 1 the gold group's count.
		var val = App.my.GetOptRecontractCnt();
		var pt = val[0];
		var gold = val[1]; 

		this.FGetComp<UILabel>("pnl_mid/grp_recontract/grp_option_recontract/grp_option_point_asset/lbl_use_option_cnt")
			.SetText(pt); 
		this.FGetComp<UILabel>("pnl_mid/grp_recontract/grp_option_recontract/grp_option_gold_asset/lbl_use_option_cnt")
			.SetText(gold); 

		modal = App.prefab.InstantiatePrefab("Etc/spr_modal");
		modal.transform.parent = gameObject.transform;
		modal.transform.position = new Vector3(0f,0f,-45);
		App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
	}

	public void MoveUpgrade()
	{
		Destroy(modal);
		eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect");
		gameObject	.AddChild(eff);
		eff.transform.position = new Vector3( 270f, 415f, -40f );
		EUIImageButton btn_tab = null;
		btn_tab.AddEvent(this, "pnl_mid/grp_tap_btn/btn_upgrade", "MoveUp");	
	}

	void MoveUp()
	{
		if( tab_up ){return;}tab_up = true;
		Destroy(eff);
		modal = App.prefab.InstantiatePrefab("Etc/spr_modal");
		modal.transform.parent = gameObject.transform;
		modal.transform.position = new Vector3(0f,0f,-45);
		// Hides the recontract view and shows only the first upgrade page, showing the recontract
		// tab and hiding the upgrade tab.
		this.GetGobj("pnl_bottom/grp_recontract_btn")							.SetActiveR(false);
		this.GetGobj("pnl_mid/grp_recontract")								.SetActiveR(false);
		this.GetGobj("pnl_mid/grp_upgrade")									.SetActiveR(true);
		this.GetGobj("pnl_mid/grp_upgrade/grp_upgrade_2")						.SetActiveR(false);
		this.GetGobj("pnl_mid/grp_tap_btn/btn_upgrade")						.SetActiveR(false);	
		this.GetGobj("pnl_mid/grp_tap_btn/btn_recontract")					.SetActiveR(true);	
		// The card, the thumbnail and every number and text on the page are cleared to 0 or empty,
		// so no card appears chosen.
		this.GetGobj("pnl_mid/grp_upgrade/grp_upgrade_1/grp_card/dlg_card_front_1")			.SetActiveR(false);
		this.GetGobj("pnl_mid/grp_upgrade/grp_upgrade_1/grp_down_info/grp_card_info_1/dspr_card_thumbnail")		.SetActiveR(false);
		this.FGetComp<UILabel>("pnl_mid/grp_upgrade/grp_upgrade_1/grp_down_info/grp_card_info_1/lbl_sum_1")	.SetText( 0 ); 
		this.FGetComp<UILabel>("pnl_mid/grp_upgrade/grp_upgrade_1/grp_down_info/grp_card_info_1/lbl_sum_2")	.SetText( 0 ); 
		this.FGetComp<UILabel>("pnl_mid/grp_upgrade/grp_upgrade_1/grp_down_info/grp_card_info_1/lbl_devil_name")	.SetText(string.Empty); 
		this.FGetComp<UILabel>("pnl_mid/grp_upgrade/grp_upgrade_1/grp_item/lbl_amount_now")					.SetText( 0 ); 
		this.FGetComp<UILabel>("pnl_mid/grp_upgrade/grp_upgrade_1/grp_upgrade_info/grp_need_point/lbl_point").SetText( 0 ); 
		this.FGetComp<UILabel>("pnl_mid/grp_upgrade/grp_upgrade_1/grp_upgrade_info/grp_own_point/lbl_point")	.SetText( 0 ); 
		this.FGetComp<UILabel>("pnl_mid/grp_upgrade/grp_upgrade_1/lbl_upgrade_text")						.SetText( string.Empty ); 
		App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
		// Reports the end of this step to GoRequestFuncMgr after the view has been switched.
		App.sm.PeekComp<GoRequestFuncMgr>().MoveUpgradeEnd();
	}

	void BtnEnable()
	{
		EUIImageButton btn_merge_devil = null;
		EUIImageButton btn_skill_swap = null;
		EUIImageButton btn_power_select_card = null;
		EUIImageButton btn_option_select_card = null;
		EUIImageButton btn_option_point = null;
		EUIImageButton btn_option_gold = null;
		EUIImageButton btn_recontract = null;
		EUIImageButton btn_back = null;
		EUIImageButton btn_upgrade = null;
		EUIImageButton btn_power_tab = null;
		EUIImageButton btn_option_tab = null;
		btn_merge_devil			.AddEvent(this, "pnl_mid/grp_tap_btn/btn_merge_devil", "TutorialConfirm");	
		btn_skill_swap			.AddEvent(this, "pnl_mid/grp_tap_btn/btn_skill_swap", "TutorialConfirm");	
		btn_upgrade				.AddEvent(this, "pnl_mid/grp_tap_btn/btn_upgrade", "TutorialConfirm");	
		btn_power_select_card	.AddEvent(this, "pnl_mid/grp_recontract/grp_power_recontract/btn_select_card", "TutorialConfirm");	
		btn_option_select_card	.AddEvent(this, "pnl_mid/grp_recontract/grp_option_recontract/btn_select_card", "TutorialConfirm");	
		btn_option_point		.AddEvent(this, "pnl_mid/grp_recontract/grp_option_recontract/btn_option_recontract_point", "TutorialConfirm");
		btn_option_gold			.AddEvent(this, "pnl_mid/grp_recontract/grp_option_recontract/btn_option_recontract_gold", "TutorialConfirm");
		btn_recontract			.AddEvent(this, "pnl_bottom/grp_recontract_btn/grp_button/btn_recontract", "TutorialConfirm");	
		btn_back				.AddEvent(this, "pnl_bottom/btn_back", "TutorialConfirm");	
		btn_power_tab			.AddEvent(this, "pnl_mid/grp_recontract/grp_tab_btn/btn_power_recontract", "TutorialConfirm");	
		btn_option_tab			.AddEvent(this, "pnl_mid/grp_recontract/grp_tab_btn/btn_option_recontract", "TutorialConfirm");	
	}

	void TutorialConfirm()
	{
		App.mdm.Confirm( App.db.GetLocale(LOCALE_DB.UI_LOCALE.TUTORIAL_REQUEST_SELECT_BOTTOM_BUTTON) ,-40f );
	}
}
