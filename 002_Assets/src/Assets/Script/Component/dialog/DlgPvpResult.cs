/*
 * Shows the fame point change after a PvP match: a gain appears in green with after minus before,
 * any other case in red with before minus after, so equal values show as a loss of 0. Any click
 * closes the dialog.
 */
using UnityEngine;

public class DlgPvpResult : DlgComp
{
	private UILabel lbl_result;

	private bool is_click;

	void OnClick()
	{
		App.mdm.Pop();
		is_click = true;
		if (is_click == true) return;
	}

	public void InvalidateLabel(int before, int after)
	{
		lbl_result = this.FGetComp<UILabel>("lbl_result");

		string temp = null;

		if (before < after)
		{			
			lbl_result.color = Color.green;
			
			temp = string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GAIN_FAME_POINT), after - before);
		}
		else
		{
			lbl_result.color = Color.red;
			
			temp = string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.LOSE_FAME_POINT), before - after);
		}

		lbl_result.text = temp;
	}
}
