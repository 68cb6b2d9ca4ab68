/*
 * Plays the boss weak-point cutscene. Play fills up to 14 bonus rows from the given card option
 * ids and shows how many rows have text. It then starts the in or out animation at 0.6 speed and
 * registers OnEnd as its end callback. AddEvent stores the single function OnEnd calls, and a
 * later AddEvent replaces it.
 */
using System.Collections.Generic;
using UnityEngine;

// 보스 약점(보스 파티 보너스) 컷신: ani_battle_party_bonus 프리팹에 약점 옵션을 보여준다
public class GoAniBossWeak : MonoBehaviour
{
	private const int LBL_MAX_CNT = 14;

	public delegate void VoidFn();
	private VoidFn callback_fn;

	public void Play(List<string> option_ids, bool is_in)
	{
		int shown = 0;
		for (int i = 0; i < LBL_MAX_CNT; i++)
		{
			string path = "grp_bonus_list/grp_bonus_" + (i + 1);
			// An index past the list's end, or an option whose description locale id is 0, gives 0
			// and hides that row. With 3 ids, rows 4 to 14 are hidden.
			int desc = i < option_ids.Count ? App.db.Get<int>(DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.opt_desc, option_ids[i]) : 0;
			this.GetGobj(path).SetActiveR(desc != 0);
			if (desc != 0)
			{
				this.FGetComp<UILabel>(path + "/lbl_bonus").SetText(App.db.GetLocale(LOCALE_DB.LT.OPTION_LOCALE, desc));
				shown++;
			}
		}

		// Only rows actually shown are counted. Options with descriptions 0, 7 and 9 show 2.
		this.FGetComp<UILabel>("grp_bonus_list/lbl_party_bonus_num").SetText(shown);
		this.FGetComp<UILabel>("lbl_party_bonus").SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.WEAK_POINT_EFFECT));

		Animan animan = this.FGetComp<Animan>();
		animan.PlayAnimation(is_in ? "party_bonus_in" : "party_bonus_out", false, false);
		animan.SetSpeed(0.6f);
		animan.AddCallBack(OnEnd);
	}

	public void AddEvent(VoidFn callback_fn)
	{
		this.callback_fn = callback_fn;
	}

	private void OnEnd()
	{
		if (callback_fn != null)
		{
			callback_fn();
		}
	}
}
