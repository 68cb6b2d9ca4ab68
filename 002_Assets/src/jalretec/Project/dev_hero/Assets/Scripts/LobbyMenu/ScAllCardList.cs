/*
 * Lists every card from App.fn.GetAllCardListInfo in a scroll list, passing -1 in place of the id
 * for unobtained cards. Subclasses can override pnl_type and InitComponent, and a PROFILE type
 * keeps only the obtained cards.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// pnl_all_card_list as the card encyclopedia: every card, the obtained ones shown; a tap opens the card.
public class ScAllCardList : MonoBehaviour
{
	protected NScrollList scroll_list;

	protected virtual Def.PNL_TYPE pnl_type { get { return Def.PNL_TYPE.ALBUM; } }

	void Awake()
	{
		EUIImageButton btn = null;
		btn.AddEvent(this, "pnl_bottom/grp_button/btn_back", "OnBtnBack");
		scroll_list = this.FGetComp<NScrollList>("pnl_mid/pnl_scroll_list");
		scroll_list.Init(App.prefab.LoadPrefab("ScrollList/itm_all_card_list"), 1, false);
		// InitComponent runs at the end of Awake, after the scroll list is set up, so an override
		// can already use scroll_list.
		InitComponent();
	}

	protected virtual void InitComponent()
	{
	}

	void Start()
	{
		List<CardListInfo> infos = App.fn.GetAllCardListInfo();
		if (pnl_type == Def.PNL_TYPE.PROFILE)
			infos = infos.FindAll(i => i.is_obtained);

		// Counts the obtained cards of the list as filtered, so for PROFILE the count equals the
		// number of rows.
		this.FGetComp<UILabel>("pnl_mid/grp_card_int/lbl_card_int_now").SetText(infos.Count(i => i.is_obtained));
		foreach (CardListInfo info in infos)
			scroll_list.Add().FGetComp<ItmAllCardList>().UpdateItm(info.is_obtained ? info.card_id : -1, pnl_type);
		scroll_list.PreOnLoad();
		scroll_list.MoveFront();
	}

	void OnBtnBack()
	{
		App.sm.Pop();
	}
}
