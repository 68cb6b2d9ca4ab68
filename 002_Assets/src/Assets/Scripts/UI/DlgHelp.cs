using UnityEngine;

// Help dialog (dlg_help_<character>): a title and a text; a tap anywhere closes it.
public class DlgHelp : DlgComp
{
	private UILabel lbl_title;
	private UILabel lbl_text;

	void Awake()
	{
		lbl_title = this.FGetComp<UILabel>("lbl_title");
		lbl_text = this.FGetComp<UILabel>("lbl_text");
	}

	public void UpdateDlgHelp(string title, string contents)
	{
		lbl_title.SetText(title);
		lbl_text.SetText(contents);
	}

	void OnClick()
	{
		App.mdm.Pop();
	}
}
