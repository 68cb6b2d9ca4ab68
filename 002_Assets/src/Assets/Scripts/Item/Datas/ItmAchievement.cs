/*
 * Fills one achievement row of a scroll list from the achievement table and locale data, and shows
 * a selection sprite while the row has focus. Awake caches the child widgets by name, and
 * InvalidateAchievementInfo must then be called. That call picks the achievement, sets the
 * condition label, badge colour and cover sprites, and loads the clear message.
 */
using UnityEngine;


public class ItmAchievement : NScrollItem
{
	/////////////////////////////////////////////////////////////////////////////
	// component
	private UILabel lbl_condition;		// 완료/일일/일반/메인
	private UILabel lbl_msg;			// 메시지
	private UISprite spr_selected;		// 선택
	private UISprite spr_condition_bg_color;
	private UISprite spr_cover_1;
	private UISprite spr_cover_2;
	private UISprite spr_cover_3;
	
	/////////////////////////////////////////////////////////////////////////////
	// member
	public AchieveManager.Achieve m_achieve;

	/////////////////////////////////////////////////////////////////////////////
	// serialize

	/////////////////////////////////////////////////////////////////////////////
	// functions

	private void Awake()
	{
		lbl_condition = this.FGetComp<UILabel>("lbl_condition");
		lbl_msg = this.FGetComp<UILabel>("lbl_msg");
		spr_selected = this.FGetComp<UISprite>("spr_selected");
		spr_condition_bg_color = this.FGetComp<UISprite>("spr_condition_bg_color");
		spr_cover_1 = this.FGetComp<UISprite>("spr_cover_1");
		spr_cover_2 = this.FGetComp<UISprite>("spr_cover_2");
		spr_cover_3 = this.FGetComp<UISprite>("spr_cover_3");
		
		// The selection highlight starts hidden, and OnFocused is the only place that changes it.
		spr_selected.enabled = false;
	}
	
	/// <summary>
	/// With a null achieve, a new Achieve is built from achieve_id, which defaults to 0. The row
	/// type is read from ACHIEVEMENT_LIST by the resulting id before any widget is touched.
	/// </summary>
	public void InvalidateAchievementInfo(AchieveManager.Achieve achieve, int achieve_id = 0)
	{
		if(achieve != null) {
			m_achieve = achieve;
		} else {
			m_achieve = new AchieveManager.Achieve(achieve_id, true);
		}

		Def.ACHIEVE_TYPE achieve_type = (Def.ACHIEVE_TYPE)App.db.Get<int>(DATA_DB.DT.ACHIEVEMENT_LIST,DATA_DB.ACHIEVEMENT_LIST.type,m_achieve.id);
		// Cleared rows hide covers 2 and 3 and leave cover 1 as it is. Uncleared rows hide cover 1
		// plus one other cover chosen by type. Covers are only deactivated here.
		if(m_achieve.clear == true) {
			lbl_condition.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.COMPLETE));
			spr_cover_2.SetActiveR(false);
			spr_cover_3.SetActiveR(false);
			
			// Colour channels run from 0 to 1, so 187f/255f is about 0.73. The badge becomes red
			// 1, green 0.73, blue 0, against black for uncleared rows.
			spr_condition_bg_color.color = new Color(1f,(187f/255f),0f);
		} else {
			spr_condition_bg_color.color = new Color(0f,0f,0f);
			// A type other than DAILY, NORMAL or MAIN matches no case, so the label keeps its
			// previous text and only cover 1 is hidden below. DAILY sets the text but leaves the
			// label colour unchanged.
			switch(achieve_type) {
			case Def.ACHIEVE_TYPE.DAILY:
				spr_cover_3.SetActiveR(false);
				lbl_condition.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.DAILY));
				break;
			case Def.ACHIEVE_TYPE.NORMAL:
				spr_cover_3.SetActiveR(false);
				lbl_condition.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NORMAL));
				lbl_condition.color = new Color(1f,0f,0f);
				break;
			case Def.ACHIEVE_TYPE.MAIN:
				spr_cover_2.SetActiveR(false);
				lbl_condition.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.MAIN));
				// MAIN's 239/255 and 103/255 come to about 0.94 and 0.40, with full blue.
				lbl_condition.color = new Color((239f/255f),(103f/255f),(1f));
				break;
			}
			spr_cover_1.SetActiveR(false);
		}
		
		// message
		int message_id = App.db.Get<int>(DATA_DB.DT.ACHIEVEMENT_LIST, DATA_DB.ACHIEVEMENT_LIST.clear_locale, m_achieve.id);
		lbl_msg.SetText(App.db.GetLocale(LOCALE_DB.LT.ACHIEVEMENT_CLEAR_LOCALE, message_id));
	}

	/////////////////////////////////////////////////////////////////////////////
	// override
	public override void OnFocused(bool is_focused)
	{
		spr_selected.enabled = is_focused;
	}
}
