/*
 * Confirms a retry that costs fp; the price label and the amount deducted both come from the same
 * RETRY_FP_COST lookup.
 */
using UnityEngine;

public class DlgRetry : DlgComp
{
	// labels
	private UILabel lbl_text;
	private UILabel lbl_price;

	//-----------------------
	// UIWidgets
	//-----------------------

	private EUIImageButton		btn_ok;
	private EUIImageButton		btn_cancle;

	private void Awake()
	{
		lbl_text = this.GetComp<UILabel>("lbl_text");
		lbl_text.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOTICE_RETRY));

		lbl_price = this.FGetComp<UILabel>("lbl_price");
		lbl_price.SetText(App.ci.GetFpCost(Def.FP_COST_TYPE.RETRY_FP_COST));

		btn_ok.AddEvent(this, "btn_ok", "OnBtnOk");
		btn_cancle.AddEvent(this, "btn_cancel", "OnBtnCancel");
	}

	private void Start()
	{
	}	

	private void Update()
	{
	}

	/// <summary>
	/// The dialog closes before the check; with enough fp the local fp is reduced and the retry
	/// request is sent, otherwise only a notice appears, e.g. 8 fp against a cost of 10 spends
	/// nothing.
	/// </summary>
	private void OnBtnOk()
	{
		App.mdm.Pop();

		// 진입시 fp를 추가로 소모한다.
		int now_fp = App.my.asset_info.Get_fp();
		int require_fp = App.ci.GetFpCost(Def.FP_COST_TYPE.RETRY_FP_COST);

		if (now_fp >= require_fp)
		{
			App.my.asset_info.Set_fp(now_fp - require_fp);
			App.lp.ReqLoseAction("retry");
		}
		else
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_FP)); // fp 부족
		}
	}

	private void OnBtnCancel()
	{
		App.mdm.Pop();
	}

}
