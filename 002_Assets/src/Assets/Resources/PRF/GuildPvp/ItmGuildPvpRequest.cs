using UnityEngine;

// 점령전 신청 지역 한 줄 (itm_guild_pvp): 지역 이름, 점령 크루, 신청 가능/신청 완료 표시
public class ItmGuildPvpRequest : NScrollItem
{
	public int m_area_id;
	public int m_reg_id;
	public int m_crew_id;

	UISprite spr_selected;

	void Awake()
	{
		spr_selected = this.FGetComp<UISprite>("spr_selected");
		spr_selected.enabled = false;
	}

	// occupy_area_id: 우리 크루가 신청한 지역이면 그 지역 id, 아니면 -1
	public void UpdateInfo(int reg_id, int crew_id, int area_id, int occupy_area_id, bool occupy_check)
	{
		m_reg_id = reg_id;
		m_crew_id = crew_id;
		m_area_id = area_id;
		this.FGetComp<UILabel>("lbl_area_name").SetText(App.db.GetLocale(LOCALE_DB.LT.AREA_LOCALE, area_id));
		this.FGetComp<UILabel>("lbl_req").SetText(App.db.GetLocale(occupy_check ? LOCALE_DB.UI_LOCALE.CAN_GUILD_OCCUPIED : LOCALE_DB.UI_LOCALE.CAN_NOT_GUILD_OCCUPIED));
		this.FGetComp<UISprite>("spr_ready").SetActiveR(false);
		if (occupy_area_id == area_id)
			ReadyState();
	}

	// 우리 크루가 신청한 지역
	public void ReadyState()
	{
		this.FGetComp<UISprite>("spr_ready").SetActiveR(true);
	}

	// 이미 한 곳에 신청했으면 신청 안내를 감춘다
	public void HideReqLabel()
	{
		this.FGetComp<UILabel>("lbl_req").SetActiveR(false);
	}

	public override void OnFocused(bool is_focused)
	{
		spr_selected.enabled = is_focused;
	}
}
