/*
 * Shows bonus option texts. The opener must call the public InitComponent with option ids, which
 * binds the label and button and builds one localized line per option.
 */
using UnityEngine;
using System.Collections.Generic;

public class DlgWeakPoint : DlgComp
{
	private UILabel lbl_text;  
	EUIImageButton btn_ok;

	public void InitComponent (List<string>option_ids)
	{
		lbl_text = this.FGetComp<UILabel>("lbl_text");
		lbl_text.SetText(string.Empty);
		btn_ok.AddEvent(this, "btn_ok", "OnBtnBack");

		GetBonus(option_ids);
	}

	private void GetBonus (List<string>option_ids)
	{
		string strOptions = string.Empty;
		for(int idx = 0 ; idx < option_ids.Count; idx++)
		{
			if(idx < option_ids.Count)
			{
				string optId = option_ids[idx];
				int opt_text_id = App.db.Get<int>(DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.opt_desc, optId);

				// An option whose description id is 0 adds no line.
				if(opt_text_id != 0)
				{
					string opt_txt = App.db.GetLocale(LOCALE_DB.LT.OPTION_LOCALE, opt_text_id);
					strOptions = strOptions + opt_txt + "\n";
				}
			}
		}
		// TrimEnd with an empty array strips trailing whitespace, so the last "\n" is removed.
		strOptions = strOptions.TrimEnd(new char[]{});

		if(string.IsNullOrEmpty(strOptions))
		{
			// With no text to show, the label gets a single space rather than an empty string.
			lbl_text.SetText(" ");
		}
		else
		{
			lbl_text.SetText(strOptions);	
		}

	}
	void Start()
	{
	}

	void OnBtnBack()
	{
		App.mdm.Pop();
	}
}
