/*
 * Holds and shows one dungeon row of the explore list, filled by Init from a DungeonInfo and a
 * DungeonData. Init needs the labels Awake looks up, so it must run after Awake. The public fields
 * keep entry costs, clear data and admission counts for the screen that enters the dungeon.
 * CheckLimitedlvl and GetRemainCnt answer that screen's level and count checks.
 */
using UnityEngine;
using System.Collections.Generic;

// 미궁 목록의 한 줄 (pnl_explore)
public class ItmDungeon : NScrollItem
{
	UILabel lbl_name;
	UILabel lbl_level;
	UILabel lbl_cost;
	UILabel lbl_clear_num;
	UILabel lbl_admission;
	UISprite spr_selected;
	UISprite spr_clear;

	public int id;
	public DUNGEON.DUN_TYPE dun_type;
	public int area_id;
	public int energy;
	public int fp;
	public int coin;
	public int silver;
	public DungeonData.ENTERANCE_COST cost_type;
	public Dictionary<string, object> clear_point;
	public int clear_count;
	public int admission_cnt_limit;
	public int cur_admission_cnt;
	public int length;

	int min_level;
	int max_level;

	void Awake()
	{
		lbl_name = this.FGetComp<UILabel>("lbl_dungeon_name");
		lbl_level = this.FGetComp<UILabel>("lbl_level");
		lbl_cost = this.FGetComp<UILabel>("lbl_cost");
		lbl_clear_num = this.FGetComp<UILabel>("lbl_clear_num");
		lbl_admission = this.FGetComp<UILabel>("lbl_admission");
		spr_selected = this.FGetComp<UISprite>("spr_selected");
		spr_clear = this.FGetComp<UISprite>("spr_clear");
		spr_selected.enabled = false;
	}

	public override void OnFocused(bool is_focused)
	{
		spr_selected.enabled = is_focused;
	}

	public void Init(DungeonInfo info, DungeonData data)
	{
		id = info.id;
		length = info.length;
		min_level = info.min_user_level;
		max_level = info.max_user_level;
		dun_type = data.type;
		area_id = data.area_id;
		// need_resource is indexed by ENTERANCE_COST, so each cost is read from its own slot.
		energy = data.need_resource[(int)DungeonData.ENTERANCE_COST.ENERGY];
		fp = data.need_resource[(int)DungeonData.ENTERANCE_COST.FP];
		coin = data.need_resource[(int)DungeonData.ENTERANCE_COST.EVENT_COIN];
		silver = data.need_resource[(int)DungeonData.ENTERANCE_COST.SILVER];
		clear_point = data.clear_point;
		clear_count = data.clear_count;
		admission_cnt_limit = data.limit_cnt;
		cur_admission_cnt = data.current_cnt;

		// 입장 비용은 처음으로 0이 아닌 자원
		cost_type = DungeonData.ENTERANCE_COST.ENERGY;
		// The first nonzero slot in enum order wins. If every slot is 0 the type stays ENERGY and
		// the cost label shows 0.
		for (int i = 0; i < (int)DungeonData.ENTERANCE_COST.MAX; i++)
		{
			if (data.need_resource[i] != 0)
			{
				cost_type = (DungeonData.ENTERANCE_COST)i;
				break;
			}
		}

		lbl_name.SetText(info.name);
		// A max level of 0 or less means no upper bound, so only the minimum is shown: "Lv.20"
		// instead of "Lv.20~30".
		lbl_level.SetText(max_level > 0 ? string.Format("Lv.{0}~{1}", min_level, max_level) : "Lv." + min_level);
		lbl_cost.SetText(data.need_resource[(int)cost_type]);
		lbl_clear_num.SetText(string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NUMBER_OF_CLEAR), clear_count));
		// A limit of 0 means no admission limit and hides the count.
		lbl_admission.SetActiveR(admission_cnt_limit != 0);
		lbl_admission.SetText(GetRemainCnt() + "/" + admission_cnt_limit);
		spr_clear.SetActiveR(data.is_cleared);
	}

	// 레벨 제한에 걸리면 true
	public bool CheckLimitedlvl(int lvl)
	{
		// With min 10 and max 0, level 9 is limited and 99 is not. With max 30, level 31 is
		// limited as well.
		return lvl < min_level || (max_level > 0 && lvl > max_level);
	}

	public int GetRemainCnt()
	{
		// With a limit of 3 and 1 entry made, this gives 2.
		return admission_cnt_limit - cur_admission_cnt;
	}
}
