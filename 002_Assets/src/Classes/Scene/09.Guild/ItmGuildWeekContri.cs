/*
 * Weekly contribution row: SetItem stores the member data in itmData and draws name, level, crew
 * grade text and week points, and OnFocused shows or hides the highlight that Awake turns off.
 */
using UnityEngine;

// 주간 공헌 순위의 한 줄 (itm_guild_week_contri): 이름, 레벨, 직위, 주간 공헌 포인트
public class ItmGuildWeekContri : NScrollItem
{
	public GuildMemberData itmData;

	UISprite spr_selected;

	void Awake()
	{
		spr_selected = this.FGetComp<UISprite>("spr_selected");
		spr_selected.enabled = false;
	}

	public void SetItem(GuildMemberData data)
	{
		itmData = data;
		AppTools.ChangeCardSpriteAtlas(this.FGetComp<UISprite>("dspr_card_thumbnail"), data.card_uid, Def.SPRITE_SUBSET._thumbnail_image, true);
		this.FGetComp<UILabel>("lbl_user_name").SetText(data.name);
		this.FGetComp<UILabel>("lbl_user_level").SetText("Lv." + data.level);
		this.FGetComp<UILabel>("lbl_position").SetText(GuildManager.instance.CheckGradeText(data.grade));
		this.FGetComp<UILabel>("lbl_week_point").SetText(data.week_point);
	}

	public override void OnFocused(bool is_focused)
	{
		spr_selected.enabled = is_focused;
	}
}
