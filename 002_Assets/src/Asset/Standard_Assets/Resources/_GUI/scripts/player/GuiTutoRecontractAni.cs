/*
 * Waits for the 3d_card particle effect to finish, then opens the recontract result panel once and
 * destroys itself; the called flag stops Update from repeating this.
 */
using UnityEngine;

public class GuiTutoRecontractAni : MonoBehaviour
{
	ParticleSystem	card_particle;
	bool called;

	void Awake()
	{
		InitElement();
	}
	
	void InitElement()
	{
		card_particle = this.FGetComp<ParticleSystem>("3d_card");
	}
	
	void Update()
	{
		if( !card_particle.IsAlive() && !called )
		{
			called = true;
			StartCoroutine( GoScreenManager.Inst.PreLoading("pnl_recontract_result") );
			GameObject res = App.prefab.InstantiatePrefab("Panels/pnl_recontract_result");
			App.tr.t_res.Add(res);		
			res.FGetComp<GuiTutoRecontractRe>();
			Destroy(gameObject);
		}
	}
}
