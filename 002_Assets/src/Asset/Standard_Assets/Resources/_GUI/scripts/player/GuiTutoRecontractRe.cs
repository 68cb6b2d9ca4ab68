/*
 * Shows the tutorial's fixed recontract result. Start places a power S card and fills the before
 * and after labels with constant values. A tap then fades the panel out and hands control back
 * through GoRequestFuncMgr.RecontractEnd.
 */
using UnityEngine;

public class GuiTutoRecontractRe : MonoBehaviour
{
	void Start()
	{
		Card c = new Card(1, 72, 150, 1195, 0, 2000, new int[]{1,2,38}, new int[4], Def.CARD_STATE.NORMAL, Def.POWER.S,null, (Card.CardItem)null, null,Def.CARD_STATE_DETAIL.NONE,0);
		this.FGetComp<GoCard>("pnl_mid/grp_card/dlg_card_front").SetCard(c, Def.SPRITE_SUBSET._card, false);

		// The collider is widened to 2000 by 2000 at z -30 so that a tap over the whole panel
		// reaches OnClick.
		BoxCollider box = gameObject.FGetComp<BoxCollider>();
		box.center= new Vector3(0, 0, -30);
		box.size = new Vector3(2000, 2000, 1);
		HardCoding();
	}

	void HardCoding() // 再契約後の表示.
	{
		var root = "pnl_mid/grp_result/";
		// ここから必要なAPとHPとDPだけ先に。
		this.FGetComp<UILabel>(root+ "lbl_ap_total")	.SetText( "1195" ); 
		this.FGetComp<UILabel>(root+ "lbl_dp_total")	.SetText( "0" ); 
		this.FGetComp<UILabel>(root+ "lbl_hp_total")	.SetText( "2000" ); 
		this.FGetComp<UILabel>(root+ "lbl_ap_after")	.SetText( "70" ); 
		this.FGetComp<UILabel>(root+ "lbl_dp_after")	.SetText( "0" ); 
		this.FGetComp<UILabel>(root+ "lbl_hp_after")	.SetText( "130" ); 
		this.FGetComp<UISprite>(root+ "dspr_ap_after")	.spriteName = "text_image_ap_b"; 
		this.FGetComp<UISprite>(root+ "dspr_dp_after")	.spriteName = "text_image_dp_b"; 
		this.FGetComp<UISprite>(root+ "dspr_hp_after")	.spriteName = "text_image_hp_b"; 
		// All down arrows, the AP and HP no-change marks and the DP up mark are hidden, so only
		// the remaining indicators show.
		this.FGetComp<UISprite>(root+ "spr_ap_down")	.gameObject.SetActiveR(false); 
		this.FGetComp<UISprite>(root+ "spr_dp_down")	.gameObject.SetActiveR(false); 
		this.FGetComp<UISprite>(root+ "spr_hp_down")	.gameObject.SetActiveR(false); 
		this.FGetComp<UISprite>(root+ "spr_ap_no_change").gameObject.SetActiveR(false); 
		this.FGetComp<UISprite>(root+ "spr_dp_up")		.gameObject.SetActiveR(false); 
		this.FGetComp<UISprite>(root+ "spr_hp_no_change").gameObject.SetActiveR(false); 
		this.FGetComp<UISprite>(root+ "dspr_power_after").spriteName = App.fn.GetPowerSpriteName(Def.POWER.S, 2); 
		this.FGetComp<UISprite>(root+ "dspr_power_before").spriteName = App.fn.GetPowerSpriteName(Def.POWER.D, 2); 
	}

	void OnClick()
	{
		gameObject	.FGetComp<UIPanelAlpha>();
		var ani		 = gameObject.FGetComp<Animan>();
		ani			.PlayAnimation( "dial_out", false, false);
		ani			.AddCallBack( CallBack );
	}

	void CallBack()
	{
		Destroy(gameObject);
		App.sm.PeekComp<GoRequestFuncMgr>().RecontractEnd();
	}

}
