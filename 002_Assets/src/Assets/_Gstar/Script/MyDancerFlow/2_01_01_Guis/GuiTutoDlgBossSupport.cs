/*
 * Runs the tutorial dialog for requesting boss support, filled with fixed sample values, and waits
 * for the player to pick the one mercenary card. Awake hides the mercenary button, sets the
 * support-count and price labels to 0, the held-amount label to 600 and the card price to 0, hides
 * the selection mark, and gives three price and asset icons the same sprite. Start adds a
 * pointing-finger effect, hooks the card's click to ItmFous and fills the card with fixed stats.
 * ItmFous marks the card, shows one supporter, moves the finger and registers BtnOk, which pops
 * the dialog and asks GoRequestFuncMgr for the last boss battle. ItmFous relies on the label and
 * mark references that Awake caches.
 */
using UnityEngine;

public class GuiTutoDlgBossSupport : MonoBehaviour
{
    UILabel		lbl_support_now;
	UILabel		lbl_price;
	UILabel		lbl_gold;
	UILabel		itm_lbl_price;
	GameObject	spr_select_mark;
	// effect
	GameObject	eff;

	/* ------------------------------------------------------------------------------------------------
	 */
	private void			Awake()
	{
		// 용병 버튼 비활성.
		App.hom.Hide( this.GetGobj( "btn_mercenary" ));
		// 지원가능인원.
		lbl_support_now = this.FGetComp<UILabel>( new[] {"grp_price/lbl_support_now"});
		lbl_support_now.SetText( 0 );
		// 비용.
		lbl_price = this.FGetComp<UILabel>( new[] {"grp_price/lbl_price"});
		lbl_price.SetText( 0 );
		// 소지금.
		lbl_gold = this.FGetComp<UILabel>( new[] {"grp_asset/lbl_gold"});
		lbl_gold.SetText( 600 );
		// 선택 마크.
		spr_select_mark = this.GetGobj( "grp_tuto/itm_mercenary/spr_select_mark" );
		App.hom.Hide( spr_select_mark );
		// 가격.
		itm_lbl_price = this.FGetComp<UILabel>( new[] {"grp_tuto/itm_mercenary/lbl_price"});
		itm_lbl_price.SetText( 0 );

		UISprite dspr_item = null;
		dspr_item = this.FGetComp<UISprite>( new [] { "grp_tuto/itm_mercenary/spr_cash" } );
		dspr_item.spriteName = "icon_friend_point_mini_size";
		dspr_item = this.FGetComp<UISprite>( new [] { "grp_price/dspr_price" } );
		dspr_item.spriteName = "icon_friend_point_mini_size";
		dspr_item = this.FGetComp<UISprite>( new [] { "grp_asset/dspr_asset" } );
		dspr_item.spriteName = "icon_friend_point_mini_size";
	}

	private void			Start()
	{
		// 손가락 이펙트.
		eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect");
		// The effect is made a child of the dialog, so the position below is relative to the
		// dialog and the effect goes away with it.
		gameObject.AddChild(eff);	eff.transform.localPosition = new Vector3(7f, 310f, -20f);
		// 카드.
		this.FGetComp<UIButtonMessage>( new[] {"grp_tuto/itm_mercenary"} ).AddEvent( gameObject, "ItmFous" );

		// Every stat of this card is a fixed literal, so the tutorial always shows the same card.
		Card card = new Card( 0, 526, 0, 5680, 0, 7890, new[] { 57, 90, 71 }, new[] { 0, 0, 0, 0 }, Def.CARD_STATE.NORMAL, Def.POWER.S ); 
		GoCard go_card = this.FGetComp<GoCard>( new[] {"grp_tuto/itm_mercenary"} );
		go_card.SetCard( card, Def.SPRITE_SUBSET._card, false );
	}

	/* ------------------------------------------------------------------------------------------------
	 */
	void		ItmFous()
	{
		App.hom.Show( spr_select_mark );	// 마크 사용.
		lbl_support_now.SetText( 1 );		// 지원 인원.
		lbl_price.SetText( 0 );				// 비용.
		// The finger moves from the card to a second spot once the card is picked.
		eff.transform.localPosition = new Vector3(232f, -461f, -20f);

		EUIImageButton btn_ok = null;
		btn_ok.AddEvent( this, "btn_ok", "BtnOk" );
	}

	/* ------------------------------------------------------------------------------------------------
	 */
	void					BtnOk()
	{
		// The dialog is popped first, and only then is the boss battle requested.
		App.mdm.Pop();
		// 튜토 멍멍이 지원 요청.
		App.sm.PeekComp<GoRequestFuncMgr>().LastBossBattle();
	}
}
