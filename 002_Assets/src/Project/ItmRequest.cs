using UnityEngine;

// Row of pnl_request_select: one story; restricted while the user's level is under the story's level.
public class ItmRequest : NScrollItem
{
	public int story_id;
	public bool is_restricted;

	public void Init(int story_id)
	{
		this.story_id = story_id;
		// Locked only while the level is strictly below the story's level: level 9 against 10 is
		// locked, level 10 is open.
		is_restricted = App.my.user_info.Get_lvl() < App.db.Get<int>(DATA_DB.DT.STORY_INFO, DATA_DB.STORY_INFO.registrict_level, story_id);
		this.FGetComp<UILabel>("lbl_title").SetText(App.db.GetLocale(LOCALE_DB.LT.STORY_NAME_LOCALE, story_id));
		this.FGetComp<UISprite>("spr_clear").enabled = App.my.story_info.IsClearRequest(story_id);
		this.FGetComp<UISprite>("spr_lock").enabled = is_restricted;
		// Init clears the highlight so a freshly set row starts unfocused; OnFocused sets it
		// later.
		this.FGetComp<UISprite>("spr_selected").enabled = false;
	}

	public override void OnFocused(bool is_focused)
	{
		this.FGetComp<UISprite>("spr_selected").enabled = is_focused;
	}
}
