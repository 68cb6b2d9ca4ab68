/*
 * Works like GuiTutoDlgClear but rewards a different item. Start hides grp_jpn_frame when it
 * exists and passes a one-entry dictionary with key "hpo" and count 3 to
 * App.fn.InvalidateItemIconByType, which fills the thumbnail, count and name widgets. Start also
 * shows 100 coins and the localized reward message, and OnClick pops the dialog through App.mdm.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuiTutoDlgClear2 : MonoBehaviour
{
    /* ------------------------------------------------------------------------------------------------
	 */
	private void			Start()
	{
		GameObject gobj = this.GetGobj( "grp_jpn_frame" );
		if ( gobj != null ) { App.hom.Hide( gobj ); }

		// 다이나믹 아이템 아이콘.
		UISprite 	spr_item 		= this.FGetComp<UISprite>( new [] { "dspr_item_thumbnail" } );
		UILabel		lbl_item_cnt	= this.FGetComp<UILabel>( new[] {"lbl_itm_num"} );
		UILabel		lbl_item_name	= this.FGetComp<UILabel>( new[] {"lbl_item_name"} );

		Dictionary<string, object> ditm = new Dictionary<string, object>();
		ditm.Add("hpo", 3 );
		App.fn.InvalidateItemIconByType( ditm, spr_item, lbl_item_cnt, lbl_item_name );
		// 점수.
		this.FGetComp<UILabel>( new[] {"grp_coin/lbl_coin"} ).SetText( 100 );
		// 보상 메세지.
		this.FGetComp<UILabel>( new []{"lbl_item_msg"} ).SetText( App.db.GetLocale( LOCALE_DB.UI_LOCALE.SENT_REWARD ));
	}

    /* ------------------------------------------------------------------------------------------------
     */
    void					OnClick()
    {
        App.mdm.Pop();
    }
}
