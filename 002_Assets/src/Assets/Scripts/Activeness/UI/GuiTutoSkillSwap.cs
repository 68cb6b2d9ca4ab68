/*
 * Drives the skill-swap tutorial on the devil work panel. Awake hides the other sections and both
 * card fronts, and binds the buttons to TutorialConfirm, which only shows a notice. Each public
 * step method rebinds one button through Guide to its real handler and places a pointer effect.
 * Each handler uses Clicked so it acts only once. It then either leaves for the tutorial card list
 * or result screen, or calls back into GoRequestFuncMgr for the next step. The cards shown are
 * fixed ones built by BaseCard and SubCard.
 */
using UnityEngine;

// Skill-swap tutorial overlay on pnl_devil_work: base card, sub card, skill icon, swap, decision; only the guided button works.
public class GuiTutoSkillSwap : MonoBehaviour
{
	const string P = "pnl_mid/grp_skill_swap/";
	GameObject eff;
	/// <summary>
	/// Guide sets this to false, and the first guided handler call sets it to true, so repeat
	/// presses do nothing until the next Guide.
	/// </summary>
	bool clicked = false;

	void Awake()
	{
		this.GetGobj("pnl_mid/grp_merge_devil").SetActiveR(false);
		this.GetGobj("pnl_mid/grp_recontract").SetActiveR(false);
		this.GetGobj("pnl_mid/grp_upgrade").SetActiveR(false);
		this.GetGobj("pnl_bottom/grp_merge_devil_btn").SetActiveR(false);
		this.GetGobj("pnl_bottom/grp_recontract_btn").SetActiveR(false);
		this.GetGobj(P + "grp_card/dlg_card_front_1").SetActiveR(false);
		this.GetGobj(P + "grp_card/dlg_card_front_2").SetActiveR(false);

		EUIImageButton btn = null;
		btn.AddEvent(this, "pnl_mid/grp_tap_btn/btn_merge_devil", "TutorialConfirm");
		btn.AddEvent(this, "pnl_mid/grp_tap_btn/btn_recontract", "TutorialConfirm");
		btn.AddEvent(this, "pnl_mid/grp_tap_btn/btn_upgrade", "TutorialConfirm");
		btn.AddEvent(this, P + "grp_card/btn_base_card_select", "TutorialConfirm");
		btn.AddEvent(this, P + "grp_card/btn_victim_card_select", "TutorialConfirm");
		btn.AddEvent(this, P + "grp_skill_down/btn_skill_select", "TutorialConfirm");
		btn.AddEvent(this, "pnl_bottom/grp_skill_swap_btn/grp_button/btn_skill_learn", "TutorialConfirm");
		btn.AddEvent(this, "pnl_bottom/btn_back", "TutorialConfirm");
	}

	/// <summary>
	/// The first skill is the parameter: 10 before the swap and 2 after, which is the sub card's
	/// first skill.
	/// </summary>
	static Card BaseCard(int skill_1)
	{
		return new Card(0, 261, 0, 2530, 0, 4860, new int[3] { skill_1, 43, 90 }, new int[4], Def.CARD_STATE.NORMAL, Def.POWER.A);
	}

	static Card SubCard()
	{
		return new Card(0, 142, 114500, 2040, 0, 4150, new int[3] { 2, 54, 3 }, new int[4], Def.CARD_STATE.NORMAL, Def.POWER.S);
	}

	void Guide(string path, string fn, Vector3 pos)
	{
		clicked = false;
		EUIImageButton btn = null;
		btn.AddEvent(this, path, fn);
		eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect");
		// The position is set after the effect is attached, as a world position.
		gameObject.AddChild(eff);
		eff.transform.position = pos;
	}

	bool Clicked()
	{
		// The first call destroys the pointer and returns false, so the caller acts; later calls
		// return true and the press is ignored.
		if (clicked)
			return true;
		clicked = true;
		Destroy(eff);
		return false;
	}

	// leave this screen for the tutorial card list, which picks the base or the sub card
	void ToCardList(bool base_card)
	{
		gameObject.FGetComp<UIPanelAlpha>();
		Animan ani = gameObject.FGetComp<Animan>();
		ani.PlayAnimation("dial_out", false, false);
		ani.AddCallBack(() =>
		{
			// The next screen is preloaded, added to the tutorial resource list and set up before
			// this panel destroys itself in the same callback.
			StartCoroutine(GoScreenManager.Inst.PreLoading("pnl_own_card_list"));
			GameObject screen = App.prefab.InstantiatePrefab("Panels/pnl_own_card_list");
			App.tr.t_res.Add(screen);
			GuiTutoCardList4Swap list = screen.FGetComp<GuiTutoCardList4Swap>();
			// true shows the base card image in the list, and false shows the sub card image.
			if (base_card)
				list.SetBaseCardImage();
			else
				list.SetSubCardImage();
			list.SelectButtonActive();
			Destroy(gameObject);
		});
	}

	public void ButtonBaseActive()
	{
		Guide(P + "grp_card/btn_base_card_select", "OnBaseSelect", new Vector3(-180, 130, -40));
	}

	void OnBaseSelect()
	{
		if (!Clicked())
			ToCardList(true);
	}

	public void UpdateBaseCard()
	{
		SetBaseCard(BaseCard(10));
		// Asks the tutorial manager to call ButtonSubActive on this object next, which guides the
		// sub card button.
		App.sm.PeekComp<GoRequestFuncMgr>().TutorialCallBack(gameObject, "ButtonSubActive");
	}

	void SetBaseCard(Card card)
	{
		this.GetGobj(P + "grp_card/dlg_card_front_1").SetActiveR(true);
		this.FGetComp<GoCard>(P + "grp_card/dlg_card_front_1").SetCard(card, Def.SPRITE_SUBSET._card, false);
		AppTools.ChangeSkillIconAtlas(this.FGetComp<UISprite>(P + "grp_skill_down/dspr_skill_icon_1"), card.skills[0]);
	}

	void ButtonSubActive()
	{
		Guide(P + "grp_card/btn_victim_card_select", "OnSubSelect", new Vector3(180, 130, -40));
	}

	void OnSubSelect()
	{
		if (!Clicked())
			ToCardList(false);
	}

	public void UpdateSubCard()
	{
		Card card = SubCard();
		this.GetGobj(P + "grp_card/dlg_card_front_2").SetActiveR(true);
		this.FGetComp<GoCard>(P + "grp_card/dlg_card_front_2").SetCard(card, Def.SPRITE_SUBSET._card, false);
		// The sub card's three skills go to icons 2 to 4, and icon 1 holds the base card's first
		// skill.
		for (int i = 0; i < 3; i++)
			AppTools.ChangeSkillIconAtlas(this.FGetComp<UISprite>(P + "grp_skill_down/dspr_skill_icon_" + (i + 2)), card.skills[i]);
	}

	// choose the sub card's first skill
	public void IconActive()
	{
		Guide(P + "grp_card/dlg_card_front_2/dspr_icon_skill_1", "OnIcon", new Vector3(120, 0, -40));
	}

	void OnIcon()
	{
		if (Clicked())
			return;
		this.GetGobj(P + "grp_card/grp_z/spr_skill_frame_1").SetActiveR(true);
		// The next step is handed to GoRequestFuncMgr.
		App.sm.PeekComp<GoRequestFuncMgr>().SwapButtonActive();
	}

	public void SwapButtonActive()
	{
		Guide(P + "grp_skill_down/btn_skill_select", "OnSwap", new Vector3(0, -300, -40));
	}

	void OnSwap()
	{
		if (Clicked())
			return;
		this.GetGobj(P + "grp_skill_down/spr_skill_frame_1").SetActiveR(true);
		App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
	}

	public void DecisionActive()
	{
		Guide("pnl_bottom/grp_skill_swap_btn/grp_button/btn_skill_learn", "OnDecision", new Vector3(0, -550, -40));
	}

	void OnDecision()
	{
		if (Clicked())
			return;
		gameObject.FGetComp<UIPanelAlpha>();
		Animan ani = gameObject.FGetComp<Animan>();
		ani.PlayAnimation("dial_out", false, false);
		ani.AddCallBack(() =>
		{
			StartCoroutine(GoScreenManager.Inst.PreLoading("pnl_skill_swap_result"));
			GameObject screen = App.prefab.InstantiatePrefab("Panels/pnl_skill_swap_result");
			App.tr.t_res.Add(screen);
			screen.FGetComp<GuiTutoSkillSwapResult>();
			Destroy(gameObject);
		});
	}

	// after the swap: the base card with its new skill
	public void SkillSwapEnd()
	{
		// Rebuilding the base card with skill 2 shows the sub card's first skill taken over, and
		// the sub card front is then hidden.
		SetBaseCard(BaseCard(2));
		this.GetGobj(P + "grp_card/dlg_card_front_2").SetActiveR(false);
	}

	void TutorialConfirm()
	{
		App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.TUTORIAL_REQUEST_SELECT_BOTTOM_BUTTON), -40);
	}
}
