/*
 * Confirm dialog whose content label is set through UpdateContent; its click handler does nothing.
 */
using UnityEngine;

public class DlgConfirm : DlgComp {
	private UILabel lbl_content;
	
	private void Awake() {
		lbl_content = transform.FindChild("lbl_content").GetComponent<UILabel>();
	}
	
	public void UpdateContent(string content) {
		lbl_content.SetText(content);
	}
	
	private void OnClick() {
		// 너 그 자리에 머물러라!
	}
}
