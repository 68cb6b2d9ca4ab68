using System.Collections.Generic;
using UnityEngine;

// pnl_card_get_result for a gacha of several cards: shows them; a tap goes on to pnl_gacha_all.
public class ScCardGetResult10 : MonoBehaviour
{
	private Dictionary<string, object> ctx;
	private bool click = false;

	void Start()
	{
		ctx = App.sm.PeekCTX();
		List<Card> cd_list = (List<Card>)ctx["cd_list"];
		// Card i goes into slot dlg_card_front_(i+1), so three cards fill slots 1 to 3.
		for (int i = 0; i < cd_list.Count; i++)
			this.FGetComp<GoCard>("pnl_mid/grp_card/dlg_card_front_" + (i + 1)).SetCard(cd_list[i], Def.SPRITE_SUBSET._thumbnail_image, false);
		App.sound.Play(Def.SOUND.se_card_get);

		BoxCollider box = this.FGetComp<BoxCollider>();
		// A 2000 by 2000 collider in front lets a tap anywhere on the screen reach OnClick.
		box.center = new Vector3(0, 0, -70);
		box.size = new Vector3(2000, 2000, 1);
	}

	void OnClick()
	{
		// The flag lets only the first tap leave, so Replace runs once.
		if (click)
			return;
		click = true;
		Exit();
	}

	void Exit()
	{
		// Passes a copy of the context to the next screen.
		App.sm.Replace("pnl_gacha_all", new Dictionary<string, object>(ctx));
	}
}
