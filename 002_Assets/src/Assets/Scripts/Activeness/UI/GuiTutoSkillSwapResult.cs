/*
 * Shows the tutorial's skill-swap result. Start hides the guardian card face, fills the card and
 * both skill icons with fixed values, wires OK and cancel, and plays a sound. OK plays dial_out
 * once; when it ends, the panel is destroyed and GoRequestFuncMgr.SkillSwapEnd runs. Cancel only
 * opens a confirm with the TUTORIAL_REQUEST_SELECT_BOTTOM_BUTTON text.
 */
using UnityEngine;

// Skill-swap tutorial result on pnl_skill_swap_result: the skill before and after; OK ends the swap, a tap elsewhere is refused.
public class GuiTutoSkillSwapResult : MonoBehaviour
{
	bool clicked = false;

	void Start()
	{
		this.GetGobj("pnl_mid/grp_card/dlg_guardian_devil_card_front").SetActiveR(false);
		this.FGetComp<GoCard>("pnl_mid/grp_card/dlg_card_front").SetCard(
			new Card(0, 261, 0, 2530, 0, 4860, new int[3] { 2, 43, 90 }, new int[4], Def.CARD_STATE.NORMAL, Def.POWER.A), Def.SPRITE_SUBSET._card, false);
		AppTools.ChangeSkillIconAtlas(this.FGetComp<UISprite>("pnl_mid/grp_skill_down/dspr_skill_icon_1"), 10, true);
		AppTools.ChangeSkillIconAtlas(this.FGetComp<UISprite>("pnl_mid/grp_skill_down/dspr_skill_icon_2"), 2, true);

		// AddEvent ignores the button it is called on, so a null variable is enough to reach it;
		// each call finds its button by path.
		EUIImageButton btn = null;
		btn.AddEvent(this, "pnl_mid/btn_ok", "OnBtnOk");
		btn.AddEvent(this, "pnl_mid/btn_cancel", "TutorialConfirm");
		App.sound.Play(Def.SOUND.se_card_get);
	}

	void OnBtnOk()
	{
		// clicked blocks a second tap while dial_out plays, so SkillSwapEnd runs only once.
		if (clicked)
			return;
		clicked = true;
		App.sound.Play(Def.SOUND.se_skill_success);
		// The result is unused; FGetComp adds a UIPanelAlpha when the panel has none.
		gameObject.FGetComp<UIPanelAlpha>();
		Animan ani = gameObject.FGetComp<Animan>();
		ani.PlayAnimation("dial_out", false, false);
		ani.AddCallBack(() =>
		{
			Destroy(gameObject);
			App.sm.PeekComp<GoRequestFuncMgr>().SkillSwapEnd();
		});
	}

	void TutorialConfirm()
	{
		App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.TUTORIAL_REQUEST_SELECT_BOTTOM_BUTTON), -40);
	}
}
