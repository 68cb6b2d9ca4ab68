/*
 * Shows a tutorial version of the gacha page with fixed ticket and card counts, and hides the
 * premium button marked for Japan in every other country. Outside code calls ButtonActive to turn
 * on the single-draw button. Pressing it plays the page out and runs the normal gacha movie. In
 * the movie callback the page builds the card result panel, hands it to GoRequestFuncMgr and
 * destroys itself.
 */
using UnityEngine;
// トップメニュー ガチャページ
public class GuiTutoGacha : MonoBehaviour
{
	private EUIImageButton button;
	private EUIImageButton btn_back;
	private EUIImageButton btn_charge;
	private GameObject eff;
	private GameObject modal;
	void Start()
	{
		this.GetGobj("pnl_mid/grp_tuto").SetActiveR(true);
		this.GetGobj("pnl_mid/pnl_scroll_list").SetActiveR(false);
		this.GetGobj("pnl_mid/pnl_scroll_list_event").SetActiveR(false);
		this.FGetComp<UILabel>("pnl_mid/btn_ticket_point/lbl_ticket_now").SetText(1);
		this.FGetComp<UILabel>("pnl_mid/btn_card_total/lbl_card_now").SetText(7);
		this.FGetComp<UILabel>("pnl_mid/btn_card_total/lbl_card_total").SetText("/42");
		// The back and charge buttons only show the localized confirm message.
		btn_back.AddEvent(this, "pnl_bottom/grp_button/btn_back", "TutorialConfirm");
		btn_charge.AddEvent(this, "pnl_bottom/grp_button/btn_charge", "TutorialConfirm");
        if (App.conf.country_code != Conf.LOCALE_COUNTRY.Japan)
        {
            this.GetGobj("pnl_mid/grp_tuto/btn_premium_gacha_jpn").SetActiveR(false);
        }
	}

	private void TutorialConfirm()
	{
		App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.TUTORIAL_REQUEST_SELECT_BOTTOM_BUTTON), -40);
	}

	public void ButtonActive()
	{
		button.AddEvent(this, "pnl_mid/grp_tuto/btn_premium_gachax1", "OnBtn");
		eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect") as GameObject;
		Extensions.AddChild(gameObject, eff);
		// The effect is placed by world position, unlike the local positions set on the explore
		// and result pages.
		eff.transform.position = new Vector3(0,0,-20);
	}
	private void OnBtn()
	{
		Destroy(eff);
		gameObject.FGetComp<UIPanelAlpha>();
		Animan ani = gameObject.FGetComp<Animan>();
		ani.PlayAnimation("dial_out", false, false);
		App.movie.PlayExternal(Def.MOVIE.normal_gacha, delegate()
		{ StartCoroutine(GoScreenManager.Inst.PreLoading("pnl_card_get_result"));
		GameObject ani_model = App.prefab.InstantiatePrefab("Panels/pnl_card_get_result") as GameObject;
		
		App.tr.t_res.Add(ani_model);
		ani_model.FGetComp<GuiTutoGachaAni>();
		Destroy(gameObject);
		App.sm.PeekComp<GoRequestFuncMgr>().GameObjectSetting(ani_model);
		return;
		}
		, false);

	}
}
