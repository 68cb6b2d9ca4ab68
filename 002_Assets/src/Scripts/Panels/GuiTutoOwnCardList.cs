/*
 * Runs a scripted tutorial version of the owned-card list, with fixed demo cards in place of the
 * real list and one highlighted card as the way forward. Start fills the view according to ch. One
 * of ButtonActive, ButtonActiveFromMerge or ButtonActiveRight then adds a tutorial effect and
 * binds the card's click to a matching handler. That handler destroys the effect and plays
 * dial_out, and its animation callback opens pnl_devil_work set up for the next step before
 * destroying this panel. BtnEnable points the sort, decision and back buttons at a localized
 * confirm prompt.
 */
using UnityEngine;

public class GuiTutoOwnCardList : MonoBehaviour
{
	/// <summary>
	/// Tutorial effect instance created by the ButtonActive methods, kept so the click handler can
	/// destroy it before the panel animates out.
	/// </summary>
	private GameObject eff;
	/// <summary>
	/// Selects which demo cards Start shows: 0 by default, incremented by ButtonActiveFromMerge and
	/// set to 2 by ButtonActiveRight. Start reads it only once, so a value set after Start has run
	/// does not change the view.
	/// </summary>
	private int ch;

	public GuiTutoOwnCardList(){}
	
	void Awake()
	{
		// The sort button label shows the owned-date option's text.
		UILabel sort_name = this.FGetComp<UILabel>(
			"pnl_mid/btn_card_sort/lbl_card_sort");
		sort_name.SetText(App.fn.GetSortOptLocale(
			Def.OWN_CARD_LIST_SORT_OPT.OWNED_DATE));
	}
	
	void Start()
	{
		// 表示物 無効化 
		this.GetGobj("pnl_mid/pnl_list").SetActiveR(false);
		this.GetGobj("pnl_mid/btn_card_storage").SetActiveR(false);
		this.GetGobj("grp_card_sub/grp_own_card_list_sub_2").SetActiveR(false);
		this.GetGobj("grp_card_sub/grp_own_card_list_sub_3").SetActiveR(false);
		this.GetGobj("grp_card_sub/grp_own_card_list_sub_4").SetActiveR(false);
		this.GetGobj("grp_card_sub/grp_own_card_list_sub_5").SetActiveR(false);
		this.GetGobj("grp_card_select/spr_select_mark").SetActiveR(false);
		this.GetGobj ("pnl_bottom/grp_button/btn_card_seal").SetActiveR (false);
		this.GetGobj ("pnl_bottom/grp_button/btn_sale_devil_auto").SetActiveR (false);

		// Hands this object and the method name ButtonActive to the request manager as a string,
		// so that name must stay in step with the public method below.
		App.sm.PeekComp<GoRequestFuncMgr>().TutorialCallBack(this.gameObject, "ButtonActive");
		// Demo cards built from fixed values; c1 and c3 share the same second argument and int
		// array and differ only in a few numeric fields.
		Card c1 = new Card(1, 72, 0, 1015, 0, 1690, new int[3]{1,2,38}, new int[4]{0,0,0,0}, Def.CARD_STATE.NORMAL, Def.POWER.D, null, null, null, Def.CARD_STATE_DETAIL.NONE, 0);
		Card c2 = new Card(0, 24, 0, 400, 0, 1400, new int[3]{1,15,51}, new int[4]{0,0,0,0}, Def.CARD_STATE.NORMAL, Def.POWER.B, null, null, null, Def.CARD_STATE_DETAIL.NONE, 0);
		Card c3 = new Card(1, 72, 150, 1125, 0, 1870, new int[3]{1,2,38}, new int[4]{0,0,0,0}, Def.CARD_STATE.NORMAL, Def.POWER.D, null, null, null, Def.CARD_STATE_DETAIL.NONE, 0);

		// Worked cases: ch 0 shows c3 alone with count 1; ch 1 shows c1 with c2 in the second slot
		// and count 2; ch 2 shows c2 alone with count 1. Any other value leaves the slots and
		// labels untouched.
		switch(ch){
		case 0:
			this.GetGobj("pnl_mid/grp_tuto/grp_card_front").FGetComp<GoCard>().SetCard(c3, Def.SPRITE_SUBSET._card, false);
			this.GetGobj("grp_card_select/grp_card_front").FGetComp<GoCard>().SetCard(c3, Def.SPRITE_SUBSET._card, false);
			this.GetGobj("grp_card_sub/grp_own_card_list_sub_1").FGetComp<GoCard>().SetCard(c3, Def.SPRITE_SUBSET._card, false);
			this.GetGobj("pnl_mid/grp_tuto/grp_card_front_2").FGetComp<GoCard>().SetActiveR(false);
			this.GetGobj("pnl_mid/grp_tuto/grp_card_front_3").FGetComp<GoCard>().SetActiveR(false);
			this.FGetComp<UILabel>("pnl_mid/btn_card_total/lbl_card_now").SetText("1");
			// The total label is a slash followed by the user's maximum owned card count, so
			// together with the count label it reads like 1/ and then that limit.
			this.FGetComp<UILabel>("pnl_mid/btn_card_total/lbl_card_total").SetText("/"+App.my.user_info.GetMaxOwnCardCnt());
			break;
		case 1:
			this.GetGobj("pnl_mid/grp_tuto/grp_card_front").FGetComp<GoCard>().SetCard(c1, Def.SPRITE_SUBSET._card, false);
			this.GetGobj("grp_card_select/grp_card_front").FGetComp<GoCard>().SetCard(c1, Def.SPRITE_SUBSET._card, false);
			this.GetGobj("grp_card_sub/grp_own_card_list_sub_1").FGetComp<GoCard>().SetCard(c1, Def.SPRITE_SUBSET._card, false);
			this.GetGobj("pnl_mid/grp_tuto/grp_card_front_2").FGetComp<GoCard>().SetCard(c2, Def.SPRITE_SUBSET._card, false);
			this.GetGobj("pnl_mid/grp_tuto/grp_card_front_3").FGetComp<GoCard>().SetActiveR(false);
			this.FGetComp<UILabel>("pnl_mid/btn_card_total/lbl_card_now").SetText("2");
			this.FGetComp<UILabel>("pnl_mid/btn_card_total/lbl_card_total").SetText("/"+App.my.user_info.GetMaxOwnCardCnt());
			break;
		case 2:
			this.GetGobj("pnl_mid/grp_tuto/grp_card_front").FGetComp<GoCard>().SetCard(c2, Def.SPRITE_SUBSET._card, false);
			this.GetGobj("grp_card_select/grp_card_front").FGetComp<GoCard>().SetCard(c2, Def.SPRITE_SUBSET._card, false);
			this.GetGobj("grp_card_sub/grp_own_card_list_sub_1").FGetComp<GoCard>().SetCard(c2, Def.SPRITE_SUBSET._card, false);
			this.GetGobj("pnl_mid/grp_tuto/grp_card_front_2").FGetComp<GoCard>().SetActiveR(false);
			this.GetGobj("pnl_mid/grp_tuto/grp_card_front_3").FGetComp<GoCard>().SetActiveR(false);
			this.FGetComp<UILabel>("pnl_mid/btn_card_total/lbl_card_now").SetText("1");
			this.FGetComp<UILabel>("pnl_mid/btn_card_total/lbl_card_total").SetText("/"+App.my.user_info.GetMaxOwnCardCnt());
			break;
		}
	}

	public void ButtonActive(){
		this.BtnEnable();
		// The handler is bound by its name, so BtnOn must keep this exact spelling.
		this.FGetComp<UIButtonMessage>("pnl_mid/grp_tuto/grp_card_front").AddEvent(this.gameObject, "BtnOn");
		this.eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect");
		this.gameObject.AddChild(this.eff);
		this.eff.transform.position = new Vector3(-219, -264, -20);
	}

	public void ButtonActiveFromMerge(){
		// Incrementing from the default 0 gives 1, the two-card layout, if this runs before Start.
		this.ch ++;
		this.BtnEnable();
		// Bound by string to BtnOnFromMrege, so the spelling here and in the method name must
		// match.
		this.FGetComp<UIButtonMessage>("pnl_mid/grp_tuto/grp_card_front").AddEvent(this.gameObject, "BtnOnFromMrege");
		this.eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect");
		this.gameObject.AddChild(this.eff);
		this.eff.transform.position = new Vector3(-219, -264, -20);
	}
	
	private void BtnOn(){
		UnityEngine.Object.Destroy(this.eff);
		UIPanelAlpha alpha = this.gameObject.FGetComp<UIPanelAlpha>();
		Animan anim = this.gameObject.FGetComp<Animan>();
		anim.PlayAnimation("dial_out", false, false);
		// The next panel is built only once dial_out finishes, through the callback registered
		// here.
		anim.AddCallBack(this.CallBack);
	}

	private void BtnOnFromMrege(){
		UnityEngine.Object.Destroy(this.eff);
		UIPanelAlpha alpha = this.gameObject.FGetComp<UIPanelAlpha>();
		Animan anim = this.gameObject.FGetComp<Animan>();
		anim.PlayAnimation("dial_out", false, false);
		anim.AddCallBack(this.CallBackFromMerge);
	}
	
	private void CallBack()
	{
		StartCoroutine(GoScreenManager.Inst.PreLoading("pnl_devil_work"));
		
		GameObject panel = App.prefab.InstantiatePrefab("Panels/pnl_devil_work");
		App.tr.t_res.Add(panel);
		
		// CardSet runs while both the new panel and this component still exist; this panel is
		// destroyed only afterwards.
		panel.FGetComp<GuiTutoRecontract>().CardSet();
		
		Object.Destroy(this.gameObject);		
	}

	private void CallBackFromMerge(){
		StartCoroutine(GoScreenManager.Inst.PreLoading("pnl_devil_work"));
		
		GameObject panel = App.prefab.InstantiatePrefab("Panels/pnl_devil_work");
		App.tr.t_res.Add(panel);

		// The modal sprite is parented to the new panel, so Unity destroys it along with that
		// panel; only the merge path adds one.
		GameObject modal = App.prefab.InstantiatePrefab("Etc/spr_modal");
		modal.transform.parent = panel.transform; 
		modal.transform.position = new Vector3(0, 0, -45);
		panel.FGetComp<GuiTutoDevilMerge>().CardSet();
		
		Object.Destroy(this.gameObject);		
	}

	public void ButtonActiveRight(){
		// Sets ch directly to 2, the single-c2 layout, whereas ButtonActiveFromMerge increments
		// it.
		this.ch = 2;
		this.BtnEnable();
		this.FGetComp<UIButtonMessage>("pnl_mid/grp_tuto/grp_card_front").AddEvent(this.gameObject, "BtnOnFromMregeRight");
		this.eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect");
		this.gameObject.AddChild(this.eff);
		this.eff.transform.position = new Vector3(-219, -264, -20);
	}
	
	private void BtnOnFromMregeRight(){
		UnityEngine.Object.Destroy(this.eff);
		UIPanelAlpha alpha = this.gameObject.FGetComp<UIPanelAlpha>();
		Animan anim = this.gameObject.FGetComp<Animan>();
		anim.PlayAnimation("dial_out", false, false);
		anim.AddCallBack(this.CallBackFromMergeRight);
	}

	private void CallBackFromMergeRight(){
		StartCoroutine(GoScreenManager.Inst.PreLoading("pnl_devil_work"));
		
		GameObject panel = App.prefab.InstantiatePrefab("Panels/pnl_devil_work");
		App.tr.t_res.Add(panel);
		
		// Calls CardSetRight instead of CardSet on GuiTutoDevilMerge, which separates this path
		// from CallBackFromMerge.
		panel.FGetComp<GuiTutoDevilMerge>().CardSetRight();
		
		Object.Destroy(this.gameObject);		
	}

	private void BtnEnable(){
		EUIImageButton tmp1 = null;
		EUIImageButton tmp2 = null;
		EUIImageButton tmp3 = null;
		tmp1.AddEvent(this, "pnl_mid/btn_card_sort", "TutorialConfirm");
		tmp2.AddEvent(this, "pnl_bottom/grp_button/btn_decision", "TutorialConfirm");
		tmp3.AddEvent(this, "pnl_bottom/grp_button/btn_back", "TutorialConfirm");
	}

	private void TutorialConfirm(){
		// Shown when a button that BtnEnable bound to this method is pressed; the second argument
		// is passed on unchanged.
		App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.TUTORIAL_REQUEST_SELECT_BOTTOM_BUTTON), -40);
	}
}
