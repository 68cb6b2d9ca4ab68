/*
 * Picks an obtained card for the profile: the all-card list runs as the PROFILE panel,
 * SetSelectCardID records the pick and unchecks every listed item, and the decision button sends
 * the current and picked ids to dlg_edit_profile.
 */
using System.Collections.Generic;

// pnl_all_card_list as the profile-card picker: obtained cards only; the chosen one goes to dlg_edit_profile.
public class ScObtainedCardList : ScAllCardList
{
	/// <summary>
	/// Stays -1 until SetSelectCardID runs; the decision button refuses -1.
	/// </summary>
	private int select_card_id = -1;

	protected override Def.PNL_TYPE pnl_type { get { return Def.PNL_TYPE.PROFILE; } }

	protected override void InitComponent()
	{
		EUIImageButton btn = null;
		btn.AddEvent(this, "pnl_bottom/grp_button/btn_decision", "OnBtnDecision");
	}

	public void SetSelectCardID(int card_id)
	{
		select_card_id = card_id;
		foreach (ItmAllCardList itm in scroll_list.GetItems<ItmAllCardList>())
			itm.ReleaseCheck();
	}

	void OnBtnDecision()
	{
		if (select_card_id == -1)
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NO_SELECTED_ITEM), -40f);
			return;
		}
		App.mdm.PushComp<DlgEditProfile>("dlg_edit_profile", new Dictionary<string, object>() { { "before", App.my.profile_card_id }, { "after", select_card_id } }, -40f);
	}
}
