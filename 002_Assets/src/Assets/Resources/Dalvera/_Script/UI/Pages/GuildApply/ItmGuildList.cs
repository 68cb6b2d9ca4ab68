/*
 * Shows one crew in the search list from a GuildListData. It keeps the data in itmGuildData so the
 * search screen can read the chosen crew's id and leader. The selection sprite starts hidden and
 * then follows the list focus.
 */
using UnityEngine;

// 크루 검색 결과 한 줄 (itm_guild_list): 심볼, 크루 이름, 레벨, 인원, 리더, 인사말
public class ItmGuildList : NScrollItem
{
	public GuildListData itmGuildData;

	UISprite spr_selected;

	void Awake()
	{
		spr_selected = this.FGetComp<UISprite>("spr_selected");
		spr_selected.enabled = false;
	}

	public void SetItem(GuildListData data)
	{
		itmGuildData = data;
		// The sprite name is built from the symbol's lower-case text, so each symbol value needs a
		// matching "simbol_" sprite.
		this.FGetComp<UISprite>("dspr_simbol").spriteName = "simbol_" + data.simbol.ToString().ToLower();
		AppTools.ChangeCardSpriteAtlas(this.FGetComp<UISprite>("dspr_card_thumbnail"), data.card_uid, Def.SPRITE_SUBSET._thumbnail_image, true);
		this.FGetComp<UILabel>("lbl_guild_name").SetText(data.guildName);
		this.FGetComp<UILabel>("lbl_level").SetText("Lv." + data.level);
		this.FGetComp<UILabel>("lbl_member").SetText(data.guild_now + "/" + data.guild_max);
		this.FGetComp<UILabel>("lbl_leader_name").SetText(data.leaderName);
		this.FGetComp<UILabel>("lbl_msg").SetText(data.helloMsg);
	}

	public override void OnFocused(bool is_focused)
	{
		spr_selected.enabled = is_focused;
	}
}
