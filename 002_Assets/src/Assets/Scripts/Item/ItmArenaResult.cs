/*
 * Shows one past arena match in a scroll list: opponent class, profile card, win or lose stamp,
 * level, rating and name, with a selection frame while focused. UpdateData takes a
 * DlgRankResult.ResultData, keeps it in result_data, and fills the widgets in one pass.
 */
using UnityEngine;


public class ItmArenaResult : NScrollItem
{
	/////////////////////////////////////////////////////////////////////////////
	// component
	private UISprite spr_selected;
	
	/////////////////////////////////////////////////////////////////////////////
	// member
	public DlgRankResult.ResultData result_data;
	
	/////////////////////////////////////////////////////////////////////////////
	// serialize
	/////////////////////////////////////////////////////////////////////////////
	// functions
	void Awake()
	{
		spr_selected = this.FGetComp<UISprite>("spr_selected");
		// The selection frame starts hidden, and only OnFocused changes it.
		spr_selected.enabled = false;
	}
	
	void Update()
	{


	}
	
	public void UpdateData(DlgRankResult.ResultData rd)
	{
		result_data = rd;
		
		// Widgets are looked up on every UpdateData call instead of being cached in Awake.
		UISprite dspr_arena_level = this.GetComp<UISprite>("dspr_arena_level");
		UISprite dspr_card_thumbnail = this.GetComp<UISprite>("dspr_card_thumbnail");
		UISprite dspr_text_image_result = this.GetComp<UISprite>("dspr_text_image_result");
		UILabel lbl_level = this.GetComp<UILabel>("lbl_level");
		UILabel lbl_my_rating = this.GetComp<UILabel>("lbl_my_rating");
		UILabel lbl_name = this.GetComp<UILabel>("lbl_name");
		UILabel lbl_my_arena_level = this.GetComp<UILabel>("lbl_my_arena_level");
		
		// The class picks the badge sprite by name: class 3 uses arena_level_3.
		dspr_arena_level.spriteName = string.Format("arena_level_{0}", rd.m_class);
		
		AppTools.ChangeCardSpriteAtlas(dspr_card_thumbnail, rd.m_profile, Def.SPRITE_SUBSET._thumbnail_image, true);

		
		// Only a result of 1 counts as a win; every other value shows the lose stamp.
		if (rd.m_result == 1)
		{
			dspr_text_image_result.spriteName = "text_image_win";
		}
		else
		{
			dspr_text_image_result.spriteName = "text_image_lose";
		}
		
		lbl_level.SetText(rd.m_level.ToString());
		lbl_my_rating.SetText(rd.m_rating.ToString());
		
		lbl_name.SetText(rd.m_nickname);
		
		// The ARENA_RANK locale string is used as a format string that receives the class.
		lbl_my_arena_level.SetText(string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ARENA_RANK), rd.m_class));
	}
	
	/////////////////////////////////////////////////////////////////////////////
	// override
	public override void OnFocused(bool is_focused)
	{
		base.OnFocused(is_focused);
		
		spr_selected.enabled = is_focused;
		
	}

}
