/*
 * Shows one row of the record reward table: the required record, the reward icon and a got mark.
 */
using UnityEngine;
using System.Collections.Generic;

// 어둠의 근원 기록 보상표의 한 줄 (itm_darkness_cell_reward, ABYSS_RECORD_REWARD)
public class ItmDarknessReward : NScrollItem
{
	public void UpdateItm(List<object> itm)
	{
		int record = itm.Get<int>(DATA_DB.ABYSS_RECORD_REWARD.record);
		Dictionary<string, object> reward = itm.Get<Dictionary<string, object>>(DATA_DB.ABYSS_RECORD_REWARD.reward);

		this.FGetComp<UILabel>("lbl_record").SetText(record);
		App.fn.InvalidateItemIcon(reward, this.FGetComp<UISprite>("dspr_item"), this.FGetComp<UILabel>("lbl_count"), this.FGetComp<UILabel>("lbl_name"), true);
		// The mark shows once the player's dungeon record reaches the row's record, e.g. record 30
		// with a player record of 30 shows it.
		this.FGetComp<UISprite>("spr_get").SetActiveR(App.my.user_info.Get_dungeon_record() >= record);
	}
}
