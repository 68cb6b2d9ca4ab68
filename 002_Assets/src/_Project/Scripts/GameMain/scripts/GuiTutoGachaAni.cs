/*
 * Shows the tutorial gacha result with one fixed card and guides the player through it. Start
 * registers BoxActive as the tutorial callback and fills the front card view. Outside code moves
 * one highlight effect with RankEffect, RarityEffect and PowerEffect. After BoxActive enlarges the
 * collider, the first click plays the panel out, reports ResultGachaClick and destroys the panel
 * when the animation calls back.
 */
using UnityEngine;
// ガチャ結果表示ページ
public class GuiTutoGachaAni : MonoBehaviour
{
	private GameObject eff;
	private bool click = false;
	void Awake()
	{
	}
	void Start()
	{
		App.sm.PeekComp<GoRequestFuncMgr>().TutorialCallBack(gameObject, "BoxActive");
		Card card = new Card(1,207,0,1600,0,3400L,new int[]{2,49,3},new int[4],Def.CARD_STATE.NORMAL, Def.POWER.D);
		GameObject card_back1 = this.GetGobj ("pnl_mid/grp_card/dlg_card_front");
		GoCard goCard1 = card_back1.FGetComp<GoCard>();
		goCard1.SetCard (card, Def.SPRITE_SUBSET._card, false);
		this.GetGobj("pnl_mid/grp_card/dlg_guardian_devil_card_front").SetActiveR(false);
		App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
	}
	void OnClick ()
	{
		// One-shot guard: a second click returns before the animation or the ResultGachaClick
		// report can run again.
		if(click==true)
		{
			return;
		}
		click = true;
		gameObject.FGetComp<UIPanelAlpha>();
		Animan ani = gameObject.FGetComp<Animan>();
		ani.PlayAnimation("dial_out", false, false);
		ani.AddCallBack(GoDestroy);
		App.sm.PeekComp<GoRequestFuncMgr>().ResultGachaClick();
	}
	void GoDestroy()
	{
		Destroy(gameObject);
	}
	void BoxActive()
	{
		Destroy(eff);
		// The collider grows to 2000 by 2000 at z -70, so taps over a much wider area reach
		// OnClick.
		BoxCollider box = this.FGetComp<BoxCollider>();
		box.center = new Vector3(0,0,-70);
		box.size = new Vector3(2000,2000,1);
		
	}
	public void RankEffect()
	{
		eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect") as GameObject;
		Extensions.AddChild(this.GetGobj("pnl_mid/grp_card/dlg_card_front"), eff);
		eff.transform.localPosition = new Vector3(-176f,-420f,-10f);
	}
	/// <summary>
	/// RarityEffect and PowerEffect only move the effect created by RankEffect, so RankEffect must
	/// run first.
	/// </summary>
	public void RarityEffect()
	{
		eff.transform.localPosition = new Vector3(-100f,510f,-10f);
	}
	public void PowerEffect()
	{
		eff.transform.localPosition = new Vector3(272f,-451f,-10f);
	}
}
