/*
 * Previews a fusion result card read from the scene context key "result", along with its three
 * skill icons. OK asks for confirmation before requesting the fusion, and Cancel pops the scene
 * with a null context.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScPreFusionResult : MonoBehaviour
{
	Card		result_card;

	EUIImageButton btn_ok;
	EUIImageButton btn_cancel;

	UISprite[] dspr_skill_icon = new UISprite[3];
	
	void Start()
	{
		Dictionary<string, object> ctx = App.sm.PeekCTX();
		
		result_card = (Card)ctx["result"];

		this.FGetComp<GoCard>("pnl_mid/grp_card/dlg_card_front").SetCard(result_card, Def.SPRITE_SUBSET._card,false);

		btn_ok.AddEvent(this,		"pnl_mid/btn_ok",		"OnBtnOk");
		btn_cancel.AddEvent(this,	"pnl_mid/btn_cancel",	"OnBtnCancel");

		for ( int i = 0 ; i < 3 ; ++i )
		{
			dspr_skill_icon[i] = this.FGetComp<UISprite>( "pnl_mid/dspr_skill_icon_" + (i+1) );
			AppTools.ChangeSkillIconAtlas( dspr_skill_icon[i] , result_card.skills[i] , true );
		}
	}

	void OnBtnOk ()
	{
		// The fusion request is sent only from the dialog's confirm callback.
		App.mdm.SelectDlg( App.db.GetLocale(LOCALE_DB.UI_LOCALE.GO_FUSION) , FusionOk );
	}

	void OnBtnCancel ()
	{
		App.sm.Pop(null);
	}

	#region FusionOk

	void FusionOk()
	{
		App.lp.ReqCardFusion();
	}

	#endregion
}
