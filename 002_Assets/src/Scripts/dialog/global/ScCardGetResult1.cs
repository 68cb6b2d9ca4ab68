using System.Collections.Generic;
using UnityEngine;

// pnl_card_get_result for one card (single gacha or devil upgrade): shows the card; a tap leaves.
public class ScCardGetResult1 : MonoBehaviour
{
	public bool m_isCardUpgrade;
	private Dictionary<string, object> ctx;
	private bool click = false;

	void Start()
	{
		ctx = App.sm.PeekCTX();
		m_isCardUpgrade = ctx.ContainsKey("isCardUpgrade") && (bool)ctx["isCardUpgrade"];
		this.FGetComp<GoCard>("pnl_mid/grp_card/dlg_card_front").SetCard((Card)ctx["card"], Def.SPRITE_SUBSET._card, false);
		this.GetGobj("pnl_mid/grp_card/dlg_guardian_devil_card_front").SetActiveR(false);
		App.sound.Play(Def.SOUND.se_card_get);

		BoxCollider box = this.FGetComp<BoxCollider>();
		box.center = new Vector3(0, 0, -70);
		box.size = new Vector3(2000, 2000, 1);
	}

	void OnClick()
	{
		if (click)
			return;
		click = true;
		if (m_isCardUpgrade)
			ExitFromUpgrade();
		else
			ExitFromGacha();
	}

	// gacha: on to the result screen (one more / edit party / merge)
	void ExitFromGacha()
	{
		App.sm.Replace("pnl_result_gacha", new Dictionary<string, object>(ctx));
	}

	// devil upgrade: back to pnl_devil_work
	void ExitFromUpgrade()
	{
		App.sm.Pop();
	}
}
