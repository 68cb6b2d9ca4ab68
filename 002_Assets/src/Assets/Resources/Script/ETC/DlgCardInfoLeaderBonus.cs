/*
 * Shows a leader bonus's name and description. Start reads "leader_bonus_id" from the modal
 * context, which must hold that key as an int, and maps it through PARTY_BONUS to a description
 * id. That id keys both locale lookups. OnClick pops the dialog.
 */
using UnityEngine;
using System.Collections.Generic;


public class DlgCardInfoLeaderBonus : DlgComp
{
	UILabel lbl_bonus_info, lbl_bonus_name;


	void Start()
	{
		lbl_bonus_name = this.FGetComp<UILabel> ("grp_leader_bonus/lbl_bonus_name");
		lbl_bonus_info = this.FGetComp<UILabel> ("grp_leader_bonus/lbl_bonus_info");

		Dictionary<string, object> p_ctx = App.mdm.PeekCTX ();
		int leader_bonus_id = (int)p_ctx ["leader_bonus_id"];

		int bonus_desc_id = App.db.Get<int> (DATA_DB.DT.PARTY_BONUS, DATA_DB.PARTY_BONUS.party_bonus_desc, leader_bonus_id);

		lbl_bonus_name.SetText (App.db.GetLocale (LOCALE_DB.LT.PARTY_BNAME_LOCALE, bonus_desc_id));
		lbl_bonus_info.SetText (App.db.GetLocale (LOCALE_DB.LT.PARTY_BDESC_LOCALE, bonus_desc_id));
	}
	
	void OnClick()
	{
		App.mdm.Pop();
	}
}
