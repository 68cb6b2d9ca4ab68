/*
 * Dialog that shows three text lines set by SetLabel and is popped by a click.
 */
using UnityEngine;

public class DlgConfirm3Line : DlgComp {
	private UILabel lbl_txt_1;
	private UILabel lbl_txt_2;
	private UILabel lbl_txt_3;
	
	private void Awake() {
		InitComponent();
	}
	
	private void Start () {
		
	}
	
	private void InitComponent() {
		lbl_txt_1 = this.FGetComp<UILabel>("lbl_txt_1");
		lbl_txt_2 = this.FGetComp<UILabel>("lbl_txt_2");
		lbl_txt_3 = this.FGetComp<UILabel>("lbl_txt_3");
	}
	
	/// <summary>
	/// The labels are fetched in Awake, so this must be called after it.
	/// </summary>
	public void SetLabel(string msg_1, string msg_2, string msg_3) {
		lbl_txt_1.SetText(msg_1);
		lbl_txt_2.SetText(msg_2);
		lbl_txt_3.SetText(msg_3);
	}
	
	private void OnClick() {
		App.mdm.Pop();
	}
}
