/*
 * Shows a guardian card gained by a crew gacha or upgrade; the first tap anywhere leaves, going
 * back for an upgrade and otherwise on to the gacha result screen with a copy of the context.
 */
using System.Collections.Generic;
using UnityEngine;

// pnl_card_get_result의 수호신판 (크루 가챠, 수호신 강화): 수호신 카드를 보여주고, 누르면 가챠 결과 화면 또는 이전 화면으로
public class ScGuardianGetResult : MonoBehaviour
{
	Dictionary<string, object> ctx;
	bool click = false;

	void Start()
	{
		ctx = App.sm.PeekCTX();
		this.GetGobj("pnl_mid/grp_card/dlg_card_front").SetActiveR(false);
		this.FGetComp<GoCard>("pnl_mid/grp_card/dlg_guardian_devil_card_front").SetCard((GuardianCard)ctx["card"], Def.SPRITE_SUBSET._card, true);
		App.sound.Play(Def.SOUND.se_card_get);

		BoxCollider box = this.FGetComp<BoxCollider>();
		// The collider is widened to 2000 by 2000 so a tap anywhere on the panel reaches OnClick.
		box.center = new Vector3(0, 0, -70);
		box.size = new Vector3(2000, 2000, 1);
	}

	void OnClick()
	{
		if (click)
			return;
		click = true;
		if (ctx.ContainsKey("isGuardianUpgrade"))
			App.sm.Pop();
		else
			App.sm.ReplaceCom<GoGuardianResultGacha>("pnl_guardian_result_gacha", new Dictionary<string, object>(ctx));
	}
}
