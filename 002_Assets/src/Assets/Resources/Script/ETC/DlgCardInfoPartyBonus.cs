/*
 * Lists party bonuses. Awake wires the close button and readies the scroll list with its row
 * prefab. Start then reads the List<int> under "pb_lst" from the modal context and adds one row
 * per id, in list order. An empty list leaves the scroll list empty.
 */
using UnityEngine;
using System.Collections.Generic;


public class DlgCardInfoPartyBonus : DlgComp
{
	NScrollList scroll_list;
	EUIImageButton btn_close;

	void Awake()
	{
		Extensions.AddEvent(btn_close, this, "btn_close", "OnBtnBack");

		InitScrollList();

	}



	void Start()
	{
		Dictionary<string, object> p_ctx = App.mdm.PeekCTX ();
		List<int> pb_lst = (List<int>)p_ctx ["pb_lst"];

		for (int i = 0; i < pb_lst.Count; ++i) {
			scroll_list.Add ().FGetComp<ItmCardInfoPartyBonus> ().SetPartyBonus (pb_lst[i]);
		}
	}

	void InitScrollList()
	{
		scroll_list = this.FGetComp<NScrollList>("grp_grid");
		scroll_list.Init(App.prefab.LoadPrefab("ScrollList/itm_card_info_party_bonus"),1,false);
	}
	
	void OnBtnBack()
	{
		App.mdm.Pop();
	}
}
