/*
 * Shows a card after an option recontract. Start takes the card from the scene context under
 * "new_card", renders it and fills one label per option slot. A tap pops the scene with the card
 * and the RECONTRACT and OPTION states.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScOptionRecontractResult : MonoBehaviour
{
	Card		new_card;
	bool		is_click = false;

	#region Awake
	void Awake()
	{
		BoxCollider parent = this.FGetComp<BoxCollider>();
		// Enlarges the collider to 2000 by 2000, so taps across the screen reach OnClick.
		parent.center = new Vector3(0f, 0f, -70f);
		parent.size = new Vector3(2000f, 2000f, 1f);
	}
	#endregion

	void Start()
	{
		Dictionary<string, object> ctx = App.sm.PeekCTX();

		new_card = (Card)ctx["new_card"];
		this.FGetComp<GoCard>("pnl_mid/grp_card/dlg_card_front").SetCard(new_card, Def.SPRITE_SUBSET._card,false);
		UpdateOptions(new_card.options);
	}
	
	#region UpdateOptions

	void UpdateOptions(int[] options)
	{
		int i = 0;
		// Labels are numbered from 1, so options[0] fills lbl_option_1; an option id of 0 clears
		// its label, and any other id gets localized text coloured by its rarity.
		foreach (int opt in options)
		{
			++i;

			UILabel label = base.transform.FindChild("pnl_mid/dlg_card_option/lbl_option_"+i).GetComponent<UILabel>();
			if(opt == 0)
				label.SetText(string.Empty);
			else
			{
				string opt_name = App.db.GetLocale(LOCALE_DB.LT.OPTION_LOCALE, App.db.Get<int>(DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.opt_desc, opt));
				opt_name = string.Format(opt_name, 999);
				label.SetText(opt_name);
				int rarity = App.db.Get<int>(DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.rarity, opt);
				Color color = App.fn.GetRarityColor((Def.RARITY)rarity);
				label.color = color;
			}
		}
	}

	#endregion

	#region OnClick
	
	void OnClick()
	{
		if(is_click)
		{
			return;
		}
		is_click = true;
		
		Dictionary<string, object> ctx = new Dictionary<string, object>();
		ctx.Add("devil_work_state", Def.DEVIL_WORK_STATE.RECONTRACT);
		ctx.Add("recontract_state", Def.RECONTRACTSTAT.OPTION);
		ctx.Add("card", new_card);
		
		App.sm.Pop(ctx);
	}
	
	#endregion
}
