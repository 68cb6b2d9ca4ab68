/*
 * Shows a single fusion row; other code calls SetFusionTable with the key and result id, and the
 * close button pops the dialog.
 */
using UnityEngine;

public class DlgFusionTableOne : DlgComp {
	EUIImageButton btn_close;

	void Awake() {
		this.btn_close.AddEvent(this, "btn_close", "OnBtnBack");
	}

	public void SetFusionTable(string key, int result_id) {
		var item = this.FGetComp<ItmFusionTable>("itm_7star_combined_system");
		item.SetFusionList(key, result_id);
	}

	void OnBtnBack() {
		// pop cur panel;
		App.mdm.Pop();
	}
}
