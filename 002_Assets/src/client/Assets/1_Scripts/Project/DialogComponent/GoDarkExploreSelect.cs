/*
 * Fills one time slot of the dark explore dialog from the DARK_EXPLORE row of a dungeon. On start
 * it checks the silver balance, then closes the dialog and hands the time and cost to the
 * ScDarkExplore screen.
 */
using UnityEngine;
using System.Collections.Generic;

// 어둠 탐색 시간 선택 칸 (dlg_dark_explore_select 의 grp_1..4): 시간과 은화 비용, 시작 버튼
public class GoDarkExploreSelect : MonoBehaviour
{
	EUIImageButton btn_start;
	int explore_time;
	int cost;

	public void SetDarkExploreInfo(int index, int dun_id)
	{
		// Both lists are read at the same slot index, so the time and the cost of one slot always
		// come from the same position.
		explore_time = App.db.Get<List<object>>(DATA_DB.DT.DARK_EXPLORE, DATA_DB.DARK_EXPLORE.explore_time, dun_id).Get<int>(index);
		cost = App.db.Get<List<object>>(DATA_DB.DT.DARK_EXPLORE, DATA_DB.DARK_EXPLORE.explore_cost, dun_id).Get<int>(index);

		this.FGetComp<UILabel>("lbl_time").SetText(explore_time + "H");
		this.FGetComp<UILabel>("grp_silver/lbl_sum").SetText(cost);
		btn_start.AddEvent(this, "btn_start", "OnBtnStart");
	}

	void OnBtnStart()
	{
		// Only the coin balance is checked here; on a shortage the dialog stays open and nothing
		// is sent.
		if (App.my.wallet_info.Get_coin() < cost)
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_SILVER));
			return;
		}
		App.mdm.Pop();
		App.sm.PeekComp<ScDarkExplore>().GoDarkExplore(explore_time, cost);
	}
}
