/*
 * Fills the guardian card info panel from one GuardianCard: the card face, name, level, and
 * attack, defense and health labels, then one icon slot per entry in g_options.
 */
using UnityEngine;

// 고른 수호신의 정보 (pnl_card_info): 카드 앞면, 이름, 레벨, 공/방/체, 약진(옵션) 아이콘
public class GoGuardianInfo : MonoBehaviour
{
	public void SetCard(GuardianCard card)
	{
		this.FGetComp<GoCard>("grp_card").SetCard(card, Def.SPRITE_SUBSET._card, true);
		this.FGetComp<UILabel>("lbl_name").SetText(App.fn.GetCardName(card.id));
		this.FGetComp<UILabel>("lbl_level").SetText("Lv." + card.level);
		this.FGetComp<UILabel>("lbl_ap").SetText(card.ap);
		this.FGetComp<UILabel>("lbl_dp").SetText(card.dp);
		this.FGetComp<UILabel>("lbl_hp").SetText(card.hp);
		// Option i goes to slot dspr_option_(i+1). A zero option hides its slot; a nonzero one
		// looks up its icon id in the CARD_OPTION table to pick the sprite.
		for (int i = 0; i < card.g_options.Count; i++)
		{
			UISprite icon = this.FGetComp<UISprite>("grp_option/dspr_option_" + (i + 1));
			icon.SetActiveR(card.g_options[i] != 0);
			if (card.g_options[i] != 0)
				AppTools.ChangeUIThumnail(icon, "cgd_op_" + App.db.Get<int>(DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.crew_option_icon_id, card.g_options[i]), false);
		}
	}
}
