/*
 * Shows the tutorial request-select screen with one preset request highlighted. Tapping that
 * request fades the panel out and advances through GoRequestFuncMgr.Tutorial_next. The back and
 * decision buttons only show a confirm message.
 */
using UnityEngine;

public class GuiTutoReqSelect : MonoBehaviour
{
	GameObject eff;
	EUIImageButton btn_back;
	EUIImageButton btn_decision;

	void Start()
	{
		// Hides the real request list and shows the tutorial item already marked as selected.
		this.GetGobj("pnl_mid/grp_request_list")					.SetActiveR(false);
		this.GetGobj("pnl_mid/grp_tuto/itm_request/spr_selected")	.SetActiveR(true);	

		eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect");
		gameObject	.AddChild(eff);
		eff.transform.position = new Vector3( 0f, 97f, -20f );
		this.FGetComp<UIButtonMessage>("pnl_mid/grp_tuto/itm_request").AddEvent(gameObject,"OnSelect");
		// Index 1 selects the title, name and description of the same story entry.
		int num = 1;
		this.FGetComp<UILabel>("pnl_mid/lbl_number")						.SetText( App.db.GetLocale(LOCALE_DB.LT.STORY_TITLE_LOCALE, num) );
		this.FGetComp<UILabel>("pnl_mid/grp_tuto/itm_request/lbl_title")	.SetText( App.db.GetLocale(LOCALE_DB.LT.STORY_NAME_LOCALE, num) );
		this.FGetComp<UILabel>("lbl_story")									.SetText( App.db.GetLocale(LOCALE_DB.LT.STORY_DESC_LOCALE, num) ); 

		btn_back		.AddEvent(this, "pnl_bottom/grp_button/btn_back", "OnBtnBack");
		btn_decision	.AddEvent(this, "pnl_bottom/grp_button/btn_decision", "OnBtnDecision");
	}

	void OnSelect()
	{
		Destroy(eff);
		gameObject	.FGetComp<UIPanelAlpha>();
		var ani		=gameObject.FGetComp<Animan>();
		ani			.PlayAnimation( "dial_out", false, false);
		ani			.AddCallBack( CallBack );
	}

	void CallBack()
	{
		// Destroy is deferred to the end of the frame, so Tutorial_next still runs while this
		// panel exists.
		Destroy(gameObject);
		App.sm.PeekComp<GoRequestFuncMgr>().Tutorial_next();
	}

	void OnBtnBack()
	{
		App.mdm.Confirm( App.db.GetLocale(LOCALE_DB.UI_LOCALE.TUTORIAL_REQUEST_SELECT_BOTTOM_BUTTON) ,-40f );
	}

	void OnBtnDecision()
	{
		App.mdm.Confirm( App.db.GetLocale(LOCALE_DB.UI_LOCALE.TUTORIAL_REQUEST_SELECT_BOTTOM_BUTTON) ,-40f );
	}
}
