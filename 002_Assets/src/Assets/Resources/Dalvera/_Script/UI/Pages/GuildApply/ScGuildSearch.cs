/*
 * Runs the crew search screen. On start it requests the default crew list, and the reply arrives
 * through AddItemList, which rebuilds the scroll list from raw rows. The search button and the
 * input's submit both call OnBtnSearch, which asks for the default list again when the text is
 * blank. Join and letter both act on the list's last selected row. Join also stores that row in
 * GuildManager before opening the join dialog, and a sent letter comes back through SendMail.
 */
using System.Collections.Generic;
using UnityEngine;

// 크루 찾기 (pnl_guild_search): 추천 목록/이름 검색, 가입 신청, 리더에게 쪽지
public class ScGuildSearch : MonoBehaviour
{
	NScrollList scroll;
	UIInput ipt_search;
	EUIImageButton btn_back, btn_search, btn_join, btn_letter;

	void Awake()
	{
		string path = "pnl_bottom/grp_button";
		btn_back.AddEvent(this, path + "/btn_back", "OnBtnBack");
		btn_join.AddEvent(this, path + "/btn_join", "OnBtnJoin");
		btn_letter.AddEvent(this, path + "/btn_letter", "OnBtnLetter");
		btn_search.AddEvent(this, "pnl_mid/btn_search", "OnBtnSearch");

		ipt_search = this.FGetComp<UIInput>("pnl_mid/ipt_search");
		ipt_search.eventReceiver = gameObject;
		// Submitting the input runs the same handler as the search button.
		ipt_search.functionName = "OnBtnSearch";

		scroll = this.FGetComp<NScrollList>("pnl_mid/grp_grid");
		scroll.Init(App.prefab.LoadPrefab("ScrollList/itm_guild_list"), 1, false);
		// Confirming a row in the list acts like pressing the join button.
		scroll.AddConfirmEvt(gameObject, "OnBtnJoin");
	}

	void Start()
	{
		App.lp.ReqCrewList();
	}

	// [crewuid, kind, name, greeting, level, member now, member max, leader card id, leader uid, leader name]
	public void AddItemList(List<object> crew_list)
	{
		scroll.Clear();
		foreach (List<object> c in crew_list)
		{
			// Fields are picked by index in the order above. For example, index 2, the name, is
			// the first argument, and index 1, the kind, is turned into a symbol.
			GuildListData data = new GuildListData(c.Get<string>(2), c.Get<int>(4), c.Get<string>(3), c.Get<int>(5), c.Get<int>(6), c.Get<int>(7),
				GuildManager.instance.CheckSimbol(c.Get<int>(1)), c.Get<int>(0), c.Get<int>(8), c.Get<string>(9));
			scroll.Add().FGetComp<ItmGuildList>().SetItem(data);
		}
		scroll.MoveFront();
	}

	void OnBtnSearch()
	{
		string name = ipt_search.text.Trim();
		// Text of only spaces counts as empty and brings back the default list.
		if (name.Length == 0)
			App.lp.ReqCrewList();
		else
			App.lp.ReqCrewSearch(name);
	}

	void OnBtnJoin()
	{
		ItmGuildList itm = scroll.GetLatestSelectedItem<ItmGuildList>();
		if (itm == null)
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NO_SELECTED_ITEM), -40f);
			return;
		}
		GuildManager.instance.itmSend = itm.gameObject;
		App.mdm.Push("dlg_guild_join", new Dictionary<string, object> { { "GuildID", itm.itmGuildData.crewUid } });
	}

	void OnBtnLetter()
	{
		ItmGuildList itm = scroll.GetLatestSelectedItem<ItmGuildList>();
		// With no row selected the letter button does nothing, while join shows a notice.
		if (itm == null)
			return;
		Dictionary<string, object> ctx = new Dictionary<string, object>
		{
			{ "nickname", itm.itmGuildData.leaderName },
			{ "useruid", itm.itmGuildData.leaderId.ToString() }
		};
		// The Korean country code opens the Korean letter dialog, and every other code gets the
		// English one.
		App.mdm.Push(App.conf.country_code == Conf.LOCALE_COUNTRY.Korean ? "dlg_send_letter" : "dlg_send_letter_eng", ctx);
	}

	// 쪽지 보내기 완료 (Rwritemail)
	public void SendMail(Dictionary<string, object> dic)
	{
		Dictionary<string, object> wallet = dic.Get<Dictionary<string, object>>("wallet");
		// The wallet is updated only when the reply carries one.
		if (wallet != null)
			App.my.SetWallet(wallet);
		App.my.InvalidateInfoPanel();
		App.mdm.Pop();
		App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SEND_MAIL), -40f);
	}

	void OnBtnBack()
	{
		App.sm.Pop();
	}
}
