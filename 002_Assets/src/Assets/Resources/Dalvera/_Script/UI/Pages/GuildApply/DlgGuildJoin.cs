/*
 * Sends a request to join a guild. Awake reads the target guild ID from the dialog context. Start
 * shows the guild's name from GuildManager.instance.itmSend and a default message. OK runs the
 * message through the slang check before sending it with that ID.
 */
using UnityEngine;
using System.Collections.Generic;

public class DlgGuildJoin : MonoBehaviour {

    private EUIImageButton btn_ok;
    private EUIImageButton btn_cancel;
    private UILabel lbl_Name;
    private UIInput ipt_msg;
    private ItmGuildList itmGuild;

    private int nGuildId;


    void Awake()
    {
        InitComponent();
        Dictionary<string, object> ctx = App.mdm.PeekCTX();
        // The context must hold an int under "GuildID"; a missing key or another boxed type throws
        // here.
        nGuildId = (int)ctx["GuildID"];
        DebugEmptyLogger.Log(nGuildId.ToString());
    }


	void Start () {
        InitLabel();
        ipt_msg.text = App.db.GetLocale(LOCALE_DB.UI_LOCALE.DEFAULT_SEND_MESSAGE);
	}

	void Update () {
	}

    void InitComponent()
    {
        btn_ok = btn_ok.AddEvent(this,"btn_basic_set", "BtnJoinOk");
        btn_cancel = btn_cancel.AddEvent(this,"btn_basic_cancel", "BtnCancel");
        lbl_Name = this.GetComp<UILabel>("lbl_user_id");
        ipt_msg = this.GetComp<UIInput>("ipt_msg");

        if(GuildManager.instance.itmSend == null)
        {
            DebugEmptyLogger.LogError("GuildManager.instance.itmSend == null");
        }
    }

    void InitLabel()
    {
        itmGuild = GuildManager.instance.itmSend.FGetComp<ItmGuildList>();
        if (itmGuild == null)
        {
            DebugEmptyLogger.LogError("itmGuild == null");
            return;
        }
        lbl_Name.text = itmGuild.itmGuildData.guildName;
    }

    void BtnJoinOk()
    {
        // Runs first, so the input already holds the slang-filtered message before the label text
        // is read and sent.
        OnSubmit();
        DebugEmptyLogger.Log(ipt_msg.label.text);
        App.lp.ReqCrewJoin(nGuildId, ipt_msg.label.text);
    }
    void BtnCancel()
    {
        App.mdm.Pop();
    }

    void OnSubmit()
    {
        //금지어 체크를 합시다.
        string stemp = App.sp.CheckSlang(this.ipt_msg.text);
        this.ipt_msg.text = stemp;
    }
}
