/*
 * Shows the three skills of the card passed in the dialog context. On a pick it closes the dialog
 * and passes the slot index 0..2 to the skill swap group of the ScDevilWork screen.
 */
using System.Collections.Generic;
using UnityEngine;

// Choice of the base card's skill to swap (dlg_skill_swap_sub, ctx "card").
public class DlgSkillSwap : DlgComp
{
	void Start()
	{
		Card card = (Card)App.mdm.PeekCTX()["card"];
		EUIImageButton btn = null;
		for (int i = 0; i < 3; i++)
		{
			string path = "grp_skill_" + (i + 1) + "/";
			int skill_id = card.skills[i];
			AppTools.ChangeSkillIconAtlas(this.FGetComp<UISprite>(path + "dspr_skill_icon"), skill_id);
			// An id of 0 or less leaves the name blank, while the icon is still set from that id.
			this.FGetComp<UILabel>(path + "lbl_skill_name").SetText(skill_id > 0 ? App.db.GetLocale(LOCALE_DB.LT.SKILL_NAME_LOCALE, skill_id) : string.Empty);
			btn.AddEvent(this, path + "btn_select", "OnBtnSkill" + (i + 1));
		}
		btn.AddEvent(this, "btn_cancel", "OnBtnCancel");
	}

	void OnBtnSkill1() { Select(0); }
	void OnBtnSkill2() { Select(1); }
	void OnBtnSkill3() { Select(2); }

	private void Select(int idx)
	{
		App.mdm.Pop();
		App.sm.PeekComp<ScDevilWork>().grp_skill_swap.SkillCheck(idx);
	}

	void OnBtnCancel()
	{
		App.mdm.Pop();
	}
}
