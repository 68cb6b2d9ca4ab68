/*
 * Shows a tutorial skill-swap particle effect over a demo card built from fixed values. When the
 * particle reports its end through the callback set in Awake, the next steps run. It preloads and
 * instantiates the swap result panel, adds it to App.tr.t_res and destroys itself.
 */
using UnityEngine;

public class GuiTutoAniSkillSwap : MonoBehaviour {
	#region MEMBER VARIABLES
	NParticle particle;
	GoCard gc;
	#endregion

	#region EXECUTION EVENTS
	private void Awake() {
		particle = this.FGetComp<NParticle>("card1_3d");
		particle.SetCallBack(OnParticleEnd);

		gc = this.FGetComp<GoCard>("pnl_card/dlg_card_front");
		gc.SetCard(new Card(0, 424, 250, 4925, 1135, 9865, new int[] { 1, 49, 110 }, new int[3], Def.CARD_STATE.NORMAL, Def.POWER.B, null, null, null), Def.SPRITE_SUBSET._card);
	}

	private void OnParticleEnd() {

		StartCoroutine(GoScreenManager.Inst.PreLoading("pnl_skill_swap_result"));

		GameObject obj = App.prefab.InstantiatePrefab("Panels/pnl_skill_swap_result");
		App.tr.t_res.Add(obj);

		obj.FGetComp<GuiTutoSkillSwapResult>();

		Destroy(gameObject);
	}

	private void Update() { }
	#endregion
}
