/*
 * A yes/no dialog whose actions come from Init: either a plain callback or one that receives a
 * stored object, plus an optional cancel callback.
 */
using UnityEngine;

public class DlgSelect : DlgComp
{
	// label
	private UILabel lbl_text;

	//-----------------------
	// UIWidgets
	//-----------------------

	private EUIImageButton btn_cancel;
	private EUIImageButton btn_ok;

	public delegate void VoidFn();
	public delegate void CancelFn();
	public delegate void Fn_factor(object ob);
	private VoidFn ok_fn;
	private CancelFn cancel_fn;
	private Fn_factor ok_fn_fac;
	private object obj;

	private void Awake()
	{
		btn_cancel.AddEvent(this, "btn_cancel", "OnBtnCancel");
		btn_ok.AddEvent(this, "btn_ok", "OnBtnOk");

		lbl_text = this.FGetComp<UILabel>("lbl_text");
	}

	/// <summary>
	/// OK does not pop the dialog itself, unlike cancel; if both kinds of callback were set, only
	/// the plain one runs.
	/// </summary>
	void OnBtnOk()
	{
		if (ok_fn != null)
			ok_fn();
		else if (ok_fn_fac != null)
			ok_fn_fac(obj);
	}
	
	void OnBtnCancel()
	{
		if (cancel_fn != null)
			cancel_fn();

		App.mdm.Pop();
	}

	/// <summary>
	/// Needs Awake to have run first, because it writes to the label found there.
	/// </summary>
	public void Init(string content, VoidFn  ok_fn, CancelFn cancel_fn = null)
	{
		lbl_text.SetText(content);
		
		this.ok_fn = ok_fn;
		this.cancel_fn = cancel_fn;
	}

	public void Init(string content, Fn_factor  ok_fn, object ob, CancelFn cancel_fn = null)
	{
		lbl_text.SetText(content);
		
		this.ok_fn_fac = ok_fn;
		this.obj = ob;
		this.cancel_fn = cancel_fn;
	}

	
}
