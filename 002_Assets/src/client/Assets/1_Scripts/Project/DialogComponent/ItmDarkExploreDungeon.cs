using UnityEngine;

// 어둠 탐색 미궁 선택 목록의 한 줄 (itm_dark_explore_dungeon)
public class ItmDarkExploreDungeon : NScrollItem
{
	public int dun_id;

	UISprite spr_selected;

	void Awake()
	{
		spr_selected = this.FGetComp<UISprite>("spr_selected");
		spr_selected.enabled = false;
	}

	public override void OnFocused(bool is_focused)
	{
		spr_selected.enabled = is_focused;
	}

	// dun_id: DARK_EXPLORE 테이블의 키 (미궁 아이디)
	public void SetItm(int dun_id)
	{
		this.dun_id = dun_id;
		int name_id = App.db.Get<int>(DATA_DB.DT.DUNGEON_DATA, DATA_DB.DUNGEON_DATA.dungeon_name, dun_id);
		this.FGetComp<UILabel>("lbl_dungeon_name").SetText(App.db.GetLocale(LOCALE_DB.LT.DUNGEON_NAME_LOCALE, name_id));
		AppTools.ChangeDungeonBG(this.FGetComp<UISprite>("dspr_bg"), dun_id);
	}
}
