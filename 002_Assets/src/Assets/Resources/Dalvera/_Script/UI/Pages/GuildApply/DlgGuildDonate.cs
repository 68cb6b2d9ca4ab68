/*
 * Lets the player donate upgrade points and coin to the guild. OK parses both amounts into the
 * upPoint and coin fields, then checks them in a fixed order before sending the donation request.
 * The parse has to run first, because the later checks and SendOkComplete all read those fields.
 * Any failed check pops this dialog and shows a localized confirm message instead of sending.
 */
using UnityEngine;
using System;

public class DlgGuildDonate : DlgComp
{
    private EUIImageButton btn_ok;
    private EUIImageButton btn_cancel;

    private UILabel lbl_msg_explain;
    private UILabel lbl_msg_warning;
    private UIInput ipt_guild_up;
    private UIInput ipt_guild_coin;

    /// <summary>
    /// Filled only by CheckInputStringType; SendOkComplete reuses them for its result message.
    /// </summary>
    int upPoint = 0;
    int coin = 0;
    int donation_minimum = 0;

    private void Awake()
    {
        InitComponent();
    }

    void Start()
    {
        SetData();
        SetLabel();
    }

    void Update()
    {

    }

    void InitComponent()
    {
        btn_ok = btn_ok.AddEvent(this, "btn_ok", "OnBtnOk");
        btn_cancel = btn_cancel.AddEvent(this, "btn_cancel", "OnBtnCancel");

        lbl_msg_explain = this.FGetComp<UILabel>("lbl_msg_1");
        lbl_msg_warning = this.FGetComp<UILabel>("lbl_msg_2");
        ipt_guild_up = this.FGetComp<UIInput>("grp_guild_up");
        ipt_guild_coin = this.FGetComp<UIInput>("grp_guild_coin");
    }

    void OnBtnOk()
    {
        // The && short-circuits, so CheckMinimum reads freshly parsed values and is skipped when
        // parsing failed.
        if(CheckInputStringType() && CheckMinimum()) {
            if(CheckMyGoods()) {
                // Only when the guild cap also holds is ReqCrewDonation sent, and this dialog then
                // stays open.
                if(CheckOverDonate()) {
                    App.mdm.Pop();
                    App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_DONATE_OVER), -40f);
                    return;
                } else {
                    App.lp.ReqCrewDonation(upPoint, coin);
                }
            } else {
                App.mdm.Pop();
                App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GOODS_INSUFFICIENT), -40f);
            }
        } else {
            App.mdm.Pop();
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.WRONG_NUMBER_INSERT), -40f);
        }
    }

    void OnBtnCancel()
    {
        App.mdm.Pop();
    }

    private void SetData()
    {
        this.donation_minimum = Def.CREW_DONATION_MINIMUM;
    }

    private void SetLabel()
    {
        lbl_msg_warning.SetText(string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_MINIMUM_NUMBER), donation_minimum));
        lbl_msg_explain.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_DONATE_INSERT_NUMBER));

        ipt_guild_up.label.SetText("0");
        ipt_guild_coin.label.SetText("0");
    }

    private bool CheckMinimum()
    {
        // Fails only when both amounts are below the minimum; one amount reaching it is enough.
        // With a minimum of 100, upPoint 50 and coin 200 pass, while 50 and 50 fail.
        if(upPoint < donation_minimum && coin < donation_minimum) {
            return false;
        }
        return true;
    }

    private bool CheckMyGoods()
    {
        if(App.my.wallet_info.Get_upgradepoint() < upPoint) //업그레이드 재료부터 검사
        {
            return false;
        }
        if (App.my.wallet_info.Get_coin() < coin)
        {
            return false;
        }
        return true;
    }

    private bool CheckInputStringType()
    {
        // Both values are parsed in one try block, so when the coin text fails, upPoint already
        // holds its new value and the whole input counts as wrong.
        try {
            upPoint = Convert.ToInt32(ipt_guild_up.label.text);
            coin = Convert.ToInt32(ipt_guild_coin.label.text);
        }
        catch(FormatException e) {
            DebugEmptyLogger.LogWarning(e);
            return false;
        }
        return true;
    }

    public void SendOkComplete()
    {
        string msg_preserve_up = string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_DONATE_UPGRADE_POINT_AND_SILVER), upPoint, coin);
        App.mdm.PopAll();
        App.mdm.Confirm(msg_preserve_up, -40f);
    }

    void SendCancel()
    {
        this.gameObject.SetActiveR(true);
    }

    /// <summary>
    /// 길드의 재력을 넘는지 체크합니다.
    /// </summary>
    private bool CheckOverDonate()
    {
        // Adds each amount to the guild's current wallet. For example, 900 silver plus a 200 coin
        // donation is over a cap of 1000 and returns true.
        long check_up = this.upPoint + GuildManager.instance.m_GuildInfo.Wallet.upgradepoint;
        long check_coin = this.coin + GuildManager.instance.m_GuildInfo.Wallet.silver;

        if (check_up > GuildManager.instance.GUILD_UPGRADEPOINT || check_coin > GuildManager.instance.GUILD_SILVER) {
            return true;
        }
        return false;
    }
}
