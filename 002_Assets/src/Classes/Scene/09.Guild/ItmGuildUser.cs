/*
 * Crew member row. SetItem keeps the member data in itmData and draws the row; InvalidateBadgeIcon
 * reads itmData again, so SetItem must run before any badge refresh.
 */
using UnityEngine;

// 크루원 목록의 한 줄 (itm_guild_user): 대표 카드, 이름, 레벨, 직위, 주간 공헌, 접속일, 배지 받음 표시
public class ItmGuildUser : NScrollItem
{
	public GuildMemberData itmData;

	UISprite spr_selected;

	void Awake()
	{
		spr_selected = this.FGetComp<UISprite>("spr_selected");
		// Hidden until OnFocused turns it on.
		spr_selected.enabled = false;
	}

	public void SetItem(GuildMemberData data)
	{
		itmData = data;
		AppTools.ChangeCardSpriteAtlas(this.FGetComp<UISprite>("dspr_card_thumbnail"), data.card_uid, Def.SPRITE_SUBSET._thumbnail_image, true);
		this.FGetComp<UILabel>("lbl_user_name").SetText(data.name);
		this.FGetComp<UILabel>("lbl_user_level").SetText("Lv." + data.level);
		this.FGetComp<UILabel>("lbl_position").SetText(GuildManager.instance.CheckGradeText(data.grade));
		this.FGetComp<UILabel>("lbl_point").SetText(data.week_point);
		this.FGetComp<UILabel>("lbl_days").SetText(App.fn.GetDaysAgoMsg(App.clock.GetBetweenDays(data.last_login)));
		this.FGetComp<UISprite>("dspr_rank").spriteName = App.fn.GetPowerSpriteName(data.rank);
		InvalidateBadgeIcon();
	}

	public void InvalidateBadgeIcon()
	{
		// Calling this alone after the member's badge flag changes updates the mark without
		// redrawing the rest of the row.
		this.FGetComp<UISprite>("spr_heart_badge").SetActiveR(itmData.is_badge_receive_on);
	}

	public override void OnFocused(bool is_focused)
	{
		spr_selected.enabled = is_focused;
	}
}
