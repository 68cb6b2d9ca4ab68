/*
 * Sets up the tutorial party-potion dialog. Awake registers OnBtnSet for the btn_ok child and
 * writes the quantity "X1" and two localized texts. It also switches the icon to the party health
 * potion sprite from the "Gstar/UI/ui_2" atlas and hides the gacha button if it exists. Start adds
 * a pointing-finger effect.
 */
using UnityEngine;

public class GuiTutoDlgPartyPotion : MonoBehaviour
{
	EUIImageButton		btn_ok;
	UISprite			dspr_potion;
	GameObject			eff;							// 이펙트.

    /* ------------------------------------------------------------------------------------------------
     */
	void			Awake()
	{
		btn_ok.AddEvent( this, "btn_ok", "OnBtnSet");

		// 수량.
		this.FGetComp<UILabel>( new [] {"lbl_sum"} ).SetText( "X1" );
		// 설명.
		this.FGetComp<UILabel>( new [] {"lbl_text1"} ).SetText( App.db.GetLocale( LOCALE_DB.UI_LOCALE.PARTY_HEALTH_POTION_MSG ) );
		// 획득 포션.
		this.FGetComp<UILabel>( new [] {"lbl_text2"} ).SetText( App.db.GetLocale( LOCALE_DB.UI_LOCALE.POTION_COUNT ) );

		UISprite dspr_potion = this.FGetComp<UISprite>( new [] {"dspr_icon"} );
		dspr_potion.ChangeUISpriteAtlas( "Gstar/UI/ui_2", "icon_item_party_health_potion" );

		// 뽑기 버튼.
		GameObject gobj = this.GetGobj( "btn_bonus_item_gacha" );
		if ( gobj != null ) 					{ App.hom.Hide( gobj ); }
	}

	void			Start()
	{
		// 이펙트.
		eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect");
		// The effect is parented to the dialog, so this offset is relative to the dialog.
		gameObject.AddChild(eff);	eff.transform.localPosition = new Vector3(14f, -196f, -10f);
	}

    /* ------------------------------------------------------------------------------------------------
     */
    void				OnBtnSet()
	{
		// Unlike the other tutorial dialogs, this handler does not pop itself; it only asks
		// GoRequestFuncMgr to use the tutorial potion.
		App.sm.PeekComp<GoRequestFuncMgr>().TutorialPotionUse();
	}

}
