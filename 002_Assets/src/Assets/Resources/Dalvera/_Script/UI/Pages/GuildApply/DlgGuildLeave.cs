/*
 * Withdraws the player from their guild. OK either blocks a leader who still has other members,
 * showing the leadership-transfer message, or sends a withdraw request. BtnOkComplete resets the
 * local guild data to a new GuildInfo with a new wallet, confirms, and requests main explore data.
 */
using UnityEngine;

public class DlgGuildLeave : DlgComp
{
    private EUIImageButton btn_ok;
    private EUIImageButton btn_cancel;
    private UILabel lbl_text;
    private UILabel lbl_text_2;

	// Use this for initialization
	void Awake () {
        InitComponent();
	}
	
	void Start () {

        SetLabel();
	}

    void InitComponent()
    {
        btn_ok = btn_ok.AddEvent(this, "btn_ok", "BtnOk");
        btn_cancel = btn_cancel.AddEvent(this, "btn_cancel", "BtnCancel");
        lbl_text = this.GetComp<UILabel>("lbl_text_1");
        lbl_text_2 = this.GetComp<UILabel>("lbl_text_2");
    }

    void BtnOk()
    {
        // Only a leader with more than one member is blocked; a sole leader may withdraw.
        if (App.gm.m_GuildInfo.member > 1 && App.gm.m_GuildInfo.myGrade == Def.GUILD_GRADE.LEADER) {
            App.mdm.Pop();
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_TRANSFER_LEADER_POSITION), -40f);
        } else {
            App.lp.ReqCrewWithdraw();
        }
    }

    public void BtnOkComplete()
    {
        GuildInfo g_info = new GuildInfo();
        GuildWallet gwallet = new GuildWallet();
        // Setting the wallet explicitly means code that reads m_GuildInfo.Wallet after leaving
        // finds a fresh wallet object.
        g_info.Wallet = gwallet;

        GuildManager.instance.SetGuildInfo(g_info);
        App.mdm.Pop();
        App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.COMPLETED), -40f);
        App.lp.ReqMainExplore(0);
    }

    void BtnCancel()
    {
        App.mdm.Pop();
    }

    void SetLabel()
    {
        lbl_text.text = App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_WITHDRAW_QUESTION);
        lbl_text_2.text = App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_IF_I_LEADER_NOT_WITHDRAW);
    }
}
