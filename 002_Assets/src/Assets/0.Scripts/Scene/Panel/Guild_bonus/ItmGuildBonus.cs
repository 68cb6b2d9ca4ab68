/*
 * Fills one crew bonus row from CREW_BONUS: the level picks which entry of the name and
 * description locale lists is shown, level 0 also shows the lock mark, and focus toggles the
 * selection highlight that Awake hides.
 */
using System.Collections.Generic;
using UnityEngine;

// 크루 보너스 한 줄 (itm_guild_bonus): 보너스 이름/설명(레벨별 로케일), 레벨, 사용 중지 표시
public class ItmGuildBonus : NScrollItem
{
	/// <summary>
	/// Public copies of the last values passed to InvalidateGuildBonusInfo.
	/// </summary>
	public int bonus_id;
	public int bonus_level;

	UISprite spr_selected;

	void Awake()
	{
		spr_selected = this.FGetComp<UISprite>("spr_selected");
		spr_selected.enabled = false;
	}

	public void InvalidateGuildBonusInfo(int bonus_id, int bonus_level, bool is_disuse)
	{
		this.bonus_id = bonus_id;
		this.bonus_level = bonus_level;

		// 레벨 0은 1레벨 설명을 보여준다
		int idx = Mathf.Max(0, bonus_level - 1);
		List<object> names = App.db.Get<List<object>>(DATA_DB.DT.CREW_BONUS, DATA_DB.CREW_BONUS.name_locale, bonus_id);
		List<object> descs = App.db.Get<List<object>>(DATA_DB.DT.CREW_BONUS, DATA_DB.CREW_BONUS.desc_locale, bonus_id);
		this.FGetComp<UILabel>("lbl_name").SetText(App.db.GetLocale(LOCALE_DB.LT.CREW_BONUS_NAME_LOCALE, names.Get<int>(idx)));
		this.FGetComp<UILabel>("lbl_desc").SetText(App.db.GetLocale(LOCALE_DB.LT.CREW_BONUS_DESC_LOCALE, descs.Get<int>(idx)));
		this.FGetComp<UILabel>("lbl_level").SetText("Lv." + bonus_level);
		this.FGetComp<UISprite>("spr_lock").SetActiveR(bonus_level == 0);
		this.FGetComp<UISprite>("spr_disuse").SetActiveR(is_disuse);
	}

	public override void OnFocused(bool is_focused)
	{
		spr_selected.enabled = is_focused;
	}
}
