/*
 * Shows a modal with one skill's icon, rarity-colored name, description and a notice line. The
 * skill id and an optional cancel_btn_on flag are read from the context on top of App.mdm. When
 * the flag is 0, the cancel button, notice and its background are hidden, and a click on the
 * dialog closes it instead. Otherwise only the cancel button closes it.
 */
using UnityEngine;
using System.Collections.Generic;

public class DlgSkillInfo : DlgComp 
{
	int	skill_id;
	/// <summary>
	/// Holds the cancel_btn_on value. It defaults to 1 when the key is absent, and only 0 hides the
	/// cancel button and enables closing on click.
	/// </summary>
	int preview_on;

	UILabel		lbl_msg;
	UILabel		lbl_skill_name;
    UILabel		lbl_notice;
    UISprite 	dspr_skill_icon;
	EUIImageButton btn_cancel;

	// Use this for initialization
	void Start () 
	{
		lbl_msg				= this.FGetComp<UILabel>( "lbl_msg" );
		lbl_skill_name		= this.FGetComp<UILabel>( "lbl_skill_name" );
		lbl_notice			= this.FGetComp<UILabel>( "lbl_notice" );
		dspr_skill_icon		= this.FGetComp<UISprite>( "grp_skill/dspr_skill_icon" );
		btn_cancel			= Extensions.AddEvent( btn_cancel, this, "btn_close", "OnBtnCancel" );

		Dictionary<string, object> ctx = App.mdm.PeekCTX();
		// The context must contain skill_id stored as a boxed int, or this unboxing cast throws.
		skill_id = (int)ctx["skill_id"];
		if( ctx.ContainsKey("cancel_btn_on") ) 
		{
			preview_on = (int)ctx["cancel_btn_on"];
		}
		else 
		{
			preview_on = 1;
		}
		if( preview_on == 0 )
		{
			App.hom.Hide( btn_cancel.gameObject );
			App.hom.Hide( lbl_notice.gameObject );
			App.hom.Hide( this.GetGobj( "spr_notice_bg" ) );
		}
		InvalidateSkillInfo( skill_id );		
	}

	private void InvalidateSkillInfo( int skill_id )
	{
		//SPRITE установка
        AppTools.ChangeSkillIconAtlas( dspr_skill_icon, skill_id ,true);

		string skill_txt = App.db.GetLocale( LOCALE_DB.LT.SKILL_DESC_LOCALE, skill_id );
		string skill_name = App.db.GetLocale( LOCALE_DB.LT.SKILL_NAME_LOCALE, skill_id );
		lbl_msg.SetText( skill_txt );
		int rarity = App.db.Get<int>( DATA_DB.DT.CARD_SKILL, DATA_DB.CARD_SKILL.rarity, skill_id );
		lbl_skill_name.SetText( skill_name );
		lbl_skill_name.color = App.fn.GetRarityColor( (Def.RARITY)rarity );
		lbl_notice.SetText( App.db.GetLocale( LOCALE_DB.UI_LOCALE.SKILL_PREVIEW_APPLY_ONE_TIME ) );
	}

	// Event handler
	//---------------------------------------↓
	private void OnClick()
	{
		// With the cancel button shown (non-zero), clicks on the dialog itself are ignored, so the
		// user must press cancel.
		if( preview_on == 0 )
		{
			App.mdm.Pop();
		}
	}
	private void OnBtnCancel()
	{
		App.mdm.Pop();
	}
}
