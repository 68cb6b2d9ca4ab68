/*
 * One row of a scrolling guardian list. SetInfo stores the card and draws its thumbnail, level and
 * in-party mark. Two overlay sprites, both hidden in Awake, then follow the list's calls:
 * spr_check shows selection and spr_selected shows focus.
 */
using UnityEngine;

// 수호신 목록 한 줄 (itm_guild_guardian_devil): 썸네일, 레벨, 전투 파티(리더) 표시, 선택 표시
public class ItmGuardianEdit : NScrollItem
{
	/// <summary>
	/// Kept so the sell screen can read carduid from each selected row.
	/// </summary>
	public GuardianCard m_card;

	UISprite spr_selected;
	UISprite spr_check;

	void Awake()
	{
		spr_selected = this.FGetComp<UISprite>("spr_selected");
		spr_selected.enabled = false;
		spr_check = this.FGetComp<UISprite>("spr_check");
		spr_check.enabled = false;
	}

	public void SetInfo(GuardianCard card)
	{
		m_card = card;
		AppTools.ChangeCardSpriteAtlas(this.FGetComp<UISprite>("dspr_card_thumbnail"), card.id, Def.SPRITE_SUBSET._thumbnail_image, true);
		this.FGetComp<UILabel>("lbl_level").SetText("Lv." + card.level);
		this.FGetComp<UISprite>("spr_leader").SetActiveR(card.status == Def.CARD_STATE.IN_PARTY);
	}

	public override void FixedOnClick()
	{
		base.FixedOnClick();
		// The check mark takes whatever is_selected the base click handling left, so it is read
		// after base.FixedOnClick.
		spr_check.enabled = is_selected;
	}

	public override void SetSelected(bool is_selected)
	{
		base.SetSelected(is_selected);
		spr_check.enabled = is_selected;
	}

	public override void OnFocused(bool is_focused)
	{
		spr_selected.enabled = is_focused;
	}
}
