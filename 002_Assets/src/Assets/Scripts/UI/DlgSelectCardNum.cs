/*
 * Init fills the text and the cash cost and stores the callbacks. OK only calls ok_fn, leaving the
 * closing to it, while Cancel calls cancel_fn and then pops the dialog.
 */
using UnityEngine;

// Yes/no dialog for a cash purchase (card cap, storage, friend cap): a text and the cash cost.
public class DlgSelectCardNum : DlgComp
{
	public delegate void VoidFn();
	public delegate void CancelFn();

	private UILabel lbl_text;
	private UILabel lbl_cost;
	private EUIImageButton btn_ok;
	private EUIImageButton btn_cancel;
	private VoidFn ok_fn;
	private CancelFn cancel_fn;

	void Awake()
	{
		btn_ok.AddEvent(this, "btn_ok", "OnBtnOk");
		btn_cancel.AddEvent(this, "btn_cancel", "OnBtnCancel");
		lbl_text = this.FGetComp<UILabel>("lbl_text");
		lbl_cost = this.FGetComp<UILabel>("lbl_cost");
	}

	/// <summary>
	/// Must be called after Awake, because the labels are looked up there.
	/// </summary>
	public void Init(int cost, string content, VoidFn ok_fn, CancelFn cancel_fn = null)
	{
		lbl_text.SetText(content);
		lbl_cost.SetText(cost);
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
