using UnityEngine;
using DATA_DB;

// Row of the title list: the title's name in its colour, greyed when not owned; id 0 is "no title".
public class ItmTitleList : NScrollItem
{
	private int title_id;
	private bool is_have;

	public void UpdateItem(int id, bool own)
	{
		title_id = id;
		is_have = own;
		string name = id == 0 ? "-" : "[" + App.db.Get<string>(DT.TITLE_LIST, TITLE_LIST.color, id.ToString()) + "]" + App.db.GetLocale(LOCALE_DB.LT.TITLE_NAME_LOCALE, id.ToString());
		this.FGetComp<UILabel>("lbl_title").SetText(name);
		this.FGetComp<UISprite>("spr_lock").enabled = !own;
	}

	public int GetTitleID()
	{
		return title_id;
	}

	public bool IsHave()
	{
		return is_have;
	}

	public override void OnFocused(bool is_focused)
	{
		this.FGetComp<UISprite>("spr_selected").enabled = is_focused;
	}
}
