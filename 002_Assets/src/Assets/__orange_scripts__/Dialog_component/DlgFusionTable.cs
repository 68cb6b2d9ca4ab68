/*
 * Lists fusion results in a scroll list: for each key passed in the dialog context under key_lst,
 * every result id in that key's fusion data becomes one row.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class DlgFusionTable : DlgComp {
	NScrollList scroll_list;
	EUIImageButton btn_close;

	void Awake() {
		this.btn_close.AddEvent(this, "btn_close", "OnBtnBack");
		InitScrollList();
	}

	void Start () {
		Dictionary<string, object> ctx = App.mdm.PeekCTX();
		List<string> key_lst = (List<string>)ctx["key_lst"];

		for (var j=0; j<key_lst.Count; j++)  
		{
			Dictionary<string, object> fusion_data = App.db.Get<Dictionary<string, object>>(DATA_DB.DT.CARD_FUSION, DATA_DB.CARD_FUSION.result_card, key_lst[j]);

			// Keys of the fusion data are result ids stored as strings; a non-numeric key makes
			// Convert.ToInt32 throw.
			var list = fusion_data.Keys.ToList().ConvertAll<int>(k => System.Convert.ToInt32(k));
			foreach(var i in list) {
				this.scroll_list.Add().FGetComp<ItmFusionTable>().SetFusionList(key_lst[j], i);
			}
		}
	}

	void InitScrollList() {
		scroll_list = this.FGetComp<NScrollList>("grp_grid");
		scroll_list.Init(
				App.prefab.LoadPrefab("ScrollList/itm_7star_combined_system"),
				1, false
		); 
	}

	void OnBtnBack() {
		// pop cur panel;
		App.mdm.Pop();
	}
}
