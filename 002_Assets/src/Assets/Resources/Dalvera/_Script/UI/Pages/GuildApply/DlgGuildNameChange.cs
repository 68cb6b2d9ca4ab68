/*
 * Renames the guild. OK runs the typed name through a chain of checks, then sends a rename request
 * with the price read from row 186 of the CASH_COST table. Each failing check pops the dialog,
 * shows its own message and stops the chain. BtnOkComplete writes the new name into GuildManager's
 * guild info and refreshes the guild management screen.
 */
using System;
using System.Linq;
using System.Linq;
using UnityEngine;

public class DlgGuildNameChange : DlgComp
{
    private EUIImageButton btn_ok;
    private EUIImageButton btn_cancel;
    private UIInput ipt_guild_name;
    private UILabel lbl_sum;

    private UILabel lbl_msg;

    // Use this for initialization
    void Awake()
    {
        InitComponent();
    }

    void Start()
    {
        SetText();
    }

	void Update()
	{

	}

    void InitComponent()
    {
        btn_ok = btn_ok.AddEvent(this, "btn_ok", "BtnOk");
        btn_cancel = btn_cancel.AddEvent(this, "btn_cancel", "BtnCancel");

        ipt_guild_name = this.GetComp<UIInput>("grp_guild_name/ipt_guild_name");
        lbl_sum = this.GetComp<UILabel>("grp_gold/lbl_sum");
        lbl_msg = this.GetComp<UILabel>("grp_guild_name/lbl_msg");
    }

    void BtnOk()
    {
        if(CheckCondition()) {
            App.lp.ReqCrewRename(
                App.db.Get<int>(DATA_DB.DT.CASH_COST, DATA_DB.CASH_COST.cost, 186),
                ipt_guild_name.label.text);
        }
    }

    private bool CheckCondition()
    {
        // Checks run in this order: empty, IsHangul, same as the current name, slang,
        // CheckGuildName, longer than 8 characters, then too little cash for the price. The first
        // failure decides the message.
        if(this.ipt_guild_name.label.text == "") {
            App.mdm.Pop();
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.WRONG_INSERT));
            return false;
        }

        if (App.sp.IsHangul(this.ipt_guild_name.label.text))
        {
            App.mdm.Pop();
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_MAKE_HANGUL_CHACK));
            return false;
        }
        if(this.ipt_guild_name.label.text == GuildManager.instance.m_GuildInfo.guildName) {
            App.mdm.Pop();
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ALREADY_CONSIST_NAME));
            return false;
        }
        // A name counts as inappropriate when CheckSlang's output contains an asterisk.
        if(App.sp.CheckSlang(this.ipt_guild_name.label.text).Contains("*")) {
            App.mdm.Pop();
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.INCLUDES_INAPPROPRIATE_WORDS));
            return false;
        }
        if (!App.fn.CheckGuildName(this.ipt_guild_name.label.text))
        {
            App.mdm.Pop();
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GUILD_NAME_ERROR));
            return false;
        }
        // Length counts UTF-16 chars, so an 8-character name passes and a 9-character one fails.
        if(this.ipt_guild_name.label.text.Length > 8) {
            App.mdm.Pop();
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_NAME_LENGTH_EXCEED));
            return false;
        }
		if (App.my.wallet_info.Get_cash() < App.db.Get<int>(DATA_DB.DT.CASH_COST, DATA_DB.CASH_COST.cost, 186))
		{
            App.mdm.Pop();
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_GOLD));
            return false;
		}
        return true;
    }

    public void BtnOkComplete()
    {
        // The name is read from the input again at completion, so it has to be the same text that
        // was sent with the request.
        GuildManager.instance.m_GuildInfo.guildName = ipt_guild_name.label.text;
        ScGuildManagement.instance.DataUpdate();
        App.mdm.Pop();
        App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CHANGE_COMPLETE));
    }

    void BtnCancel()
    {
        App.mdm.Pop();
    }

    /// <summary>
    /// 텍스트들을 셋팅합니다.
    /// </summary>
    void SetText()
    {
        lbl_sum.SetText(App.db.Get<int>(DATA_DB.DT.CASH_COST, DATA_DB.CASH_COST.cost, 186));
		this.lbl_msg.text = App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_INSERT_NAME_TO_CHANGE)
			+ "\n" + App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_NAME_CHANGE_DESC);
		// The prompt is written into the input's own label with a markup prefix, rather than into
		// a separate label.
		this.ipt_guild_name.label.text =
            "[BBBBBB]" +
            App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_INSERT_CREW_NAME);
    }
}
