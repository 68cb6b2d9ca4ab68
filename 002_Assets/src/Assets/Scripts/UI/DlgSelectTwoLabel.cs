/*
 * Awake finds the two labels, and Init fills them and stores the callbacks; subclasses can add to
 * Init. OK only calls ok_fn, while Cancel calls cancel_fn and then pops the dialog.
 */
using UnityEngine;

// Yes/no dialog with a question and a second line (prefab dlg_guild_leave).
public class DlgSelectTwoLabel : DlgComp
{
	public delegate void VoidFn();
	public delegate void CancelFn();

	private UILabel lbl_text_1;
	private UILabel lbl_text_2;
	private EUIImageButton btn_ok;
	private EUIImageButton btn_cancel;
	private VoidFn ok_fn;
	private CancelFn cancel_fn;

	void Awake()
	{
		btn_ok.AddEvent(this, "btn_ok", "OnBtnOk");
		btn_cancel.AddEvent(this, "btn_cancel", "OnBtnCancel");
		lbl_text_1 = this.FGetComp<UILabel>("lbl_text_1");
		lbl_text_2 = this.FGetComp<UILabel>("lbl_text_2");
	}

	public void Init(string msg_1, string msg_2, VoidFn ok_fn, CancelFn cancel_fn = null)
	{
		lbl_text_1.SetText(msg_1);
		lbl_text_2.SetText(msg_2);
		this.ok_fn = ok_fn;
		this.cancel_fn = cancel_fn;
	}

	void OnBtnOk()
	{
		if (ok_fn != null)
			ok_fn();
	}

	void OnBtnCancel()
	{
		if (cancel_fn != null)
			cancel_fn();
		App.mdm.Pop();
	}
}
