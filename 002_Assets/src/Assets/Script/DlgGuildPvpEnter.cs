/*
 * Shows the occupying crew's name, its "suho" card name, the member count and both crews' points
 * from the dialog context. OK passes the context's ItmDungeon back to the explore screen's
 * CheckEnterDungeon with true, and Cancel only closes the dialog.
 */
using System.Collections.Generic;
using UnityEngine;

// 점령 미궁 입장 (dlg_guild_pvp_enter): 점령 크루, 그 수호 데빌, 단원 수, 양 크루의 전투 포인트; 입장은 점령 미궁으로 (ScExplore.RCrewBattleEnter)
public class DlgGuildPvpEnter : DlgComp
{
	private EUIImageButton btn_ok;
	private EUIImageButton btn_cancel;

	ItmDungeon itm_dungeon;

	void Awake()
	{
		btn_ok = btn_ok.AddEvent(this, "btn_ok", "BtnOk");
		btn_cancel = btn_cancel.AddEvent(this, "btn_cancel", "BtnCancel");
	}

	void Start()
	{
		Dictionary<string, object> ctx = App.mdm.PeekCTX();
		itm_dungeon = ctx["ItmDungeon"] as ItmDungeon;
		List<object> suho = ctx.Get<List<object>>("suho");

		this.FGetComp<UILabel>("lbl_guild_name").SetText(ctx.Get<string>("crew_name"));
		// The card id is the second element of the "suho" list.
		this.FGetComp<UILabel>("lbl_suho").SetText(App.fn.GetCardName(suho.Get<int>(1)));
		this.FGetComp<UILabel>("lbl_member").SetText(ctx.Get<int>("member_count"));
		this.FGetComp<UILabel>("grp_point/lbl_point").SetText(ctx.Get<int>("crew_pvp_point"));
		this.FGetComp<UILabel>("grp_my_point/lbl_point").SetText(ctx.Get<int>("my_crew_pvp_point"));
	}

	void BtnOk()
	{
		App.sm.PeekComp<ScExplore>().CheckEnterDungeon(itm_dungeon, true);
	}

	void BtnCancel()
	{
		App.mdm.Pop();
	}
}
