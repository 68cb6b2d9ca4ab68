/*
 * Lets a guild's symbol be changed for a cost read from the CASH_COST table and checked against
 * the wallet's cash. Awake binds the UI, and Start fills the cost and message labels and registers
 * SelectIcon with DlgComp's end event. SelectIcon pre-selects the current symbol through the same
 * handlers the buttons use. The handlers keep one highlight visible and record the choice in
 * def_simbol, and BtnOk checks the choice and the balance before sending ReqCrewRekind. The guild
 * info keeps its old symbol until the public BtnOkComplete writes def_simbol, refreshes
 * ScGuildManagement and pops the dialog.
 */
using UnityEngine;

/// <summary>
/// Dlg guild simbol change.
/// 
///  길드 심볼 교체 창.
/// </summary>
public class DlgGuildSimbolChange : DlgComp
{

    //---------------------------------------------------------------------------
    // GameObject

    EUIImageButton      btn_ok;
    EUIImageButton      btn_cancel;

    GameObject      btn_simbol_devil;
    GameObject      btn_simbol_moon;
    GameObject      btn_simbol_skypia;

    GameObject      simbol_devil;
    GameObject      simbol_moon;
    GameObject      simbol_skypia;

    UILabel         lbl_sum;
    UILabel         lbl_msg;


    //---------------------------------------------------------------------------
    private Def.GUILD_SIMBOL def_simbol = Def.GUILD_SIMBOL.NONE;
    //---------------------------------------------------------------------------

    void Awake()
    {


        this.InitComponent();
    }

    // Use this for initialization
    void Start()
    {  
        // 금액 설정.
        this.SetText();

        // SelectIcon is only registered here, not called, so def_simbol stays NONE until DlgComp
        // fires that event.
        this.AddInEndEvent( this.SelectIcon );
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Inits the component.
    /// 
    /// 컴포넌트 초기화
    /// </summary>
    void InitComponent()
    {
        // 이벤트 체크.
        this.btn_ok         = this.AddEvent( this.btn_ok, "btn_ok", "BtnOk" );
        this.btn_cancel     = this.AddEvent( this.btn_cancel, "btn_cancel",  "BtnCancel" );




        string  grp_guild_simbol            = "grp_guild_simbol/";

        this.btn_simbol_devil   =   this.GetGobj( grp_guild_simbol + "btn_simbol_devil" );
        this.btn_simbol_moon    =   this.GetGobj( grp_guild_simbol + "btn_simbol_moon" );
        this.btn_simbol_skypia  =   this.GetGobj( grp_guild_simbol + "btn_simbol_skypia" );

        
        // NGUI's UIButtonMessage calls the handler named by functionName on target, so these
        // strings must match the method names below.
        this.btn_simbol_devil.AddComponent<UIButtonMessage>();
        this.btn_simbol_moon.AddComponent<UIButtonMessage>();
        this.btn_simbol_skypia.AddComponent<UIButtonMessage>();


        UIButtonMessage     message;

        message                 = this.btn_simbol_devil.FGetComp<UIButtonMessage>();
        message.target          = this.gameObject;
        message.functionName    = "OnBtnSimbolDevil";

        message                 = this.btn_simbol_moon.FGetComp<UIButtonMessage>();
        message.target          = this.gameObject;
        message.functionName    = "OnBtnSimbolMoon";

        message                 = this.btn_simbol_skypia.FGetComp<UIButtonMessage>();
        message.target          = this.gameObject;
        message.functionName    = "OnBtnSimbolSkypia";


        this.simbol_devil       = this.GetGobj( grp_guild_simbol + "grp_simbol_devil_select" );
        this.simbol_moon        = this.GetGobj( grp_guild_simbol + "grp_simbol_moon_select" );
        this.simbol_skypia      = this.GetGobj( grp_guild_simbol + "grp_simbol_skypia_select" );

        // Highlights start hidden; SelectIcon or a button press shows one.
        this.simbol_devil.SetActiveR( false );
        this.simbol_moon.SetActiveR( false );
        this.simbol_skypia.SetActiveR( false );


        this.lbl_sum        = this.GetComp<UILabel>( "grp_gold/lbl_sum" );
        this.lbl_msg        = this.GetComp<UILabel>( "grp_guild_simbol/lbl_msg" );
        
        
    }
    
    /// <summary>
    /// Selects the guild's current symbol.
    /// 
    /// 현재 길드 심볼을 선택.
    /// </summary>
    void SelectIcon()
    {
        // Each known symbol calls its button handler, which both highlights it and sets
        // def_simbol. Any other value, such as NONE, matches no case and leaves nothing selected.
        switch( GuildManager.instance.m_GuildInfo.guildSimbol )
        {

        case Def.GUILD_SIMBOL.MOON:     OnBtnSimbolMoon();      break;
        case Def.GUILD_SIMBOL.SKYPIA:   OnBtnSimbolSkypia();    break;
        case Def.GUILD_SIMBOL.DEVIL:    OnBtnSimbolDevil();     break;
        
        }

    }


    /// <summary>
    /// Sets the text.
    /// 
    /// 텍스트 설정.
    /// </summary>
    void SetText()
    {
        // SetText, BtnOk and CheckCondition all read this same CASH_COST entry, so the shown,
        // checked and sent prices come from one table value. Change all three together.
        this.lbl_sum.SetText( App.db.Get<int>( DATA_DB.DT.CASH_COST, DATA_DB.CASH_COST.cost, 187 ) );

        // Joins two localized lines with a newline character.
        this.lbl_msg.text   = App.db.GetLocale( LOCALE_DB.UI_LOCALE.CREW_SELECT_WANT_TO_SYMBOL ) 
                                + '\n' + App.db.GetLocale( LOCALE_DB.UI_LOCALE.CREW_SYMBOL_CHANGE_DESC );
    }

    void BtnOk()
    {
        if( this.CheckCondition() )
        {
            // Sends the cost and the chosen symbol as integers; the local symbol is not updated
            // here.
            App.lp.ReqCrewRekind( App.db.Get<int>( DATA_DB.DT.CASH_COST, DATA_DB.CASH_COST.cost, 187 ),
                                 (int)this.def_simbol ); 
        }    
    }

    bool CheckCondition()
    {
        // Because SelectIcon pre-selects the current symbol, pressing OK without choosing another
        // one lands here.
        if( this.def_simbol == GuildManager.instance.m_GuildInfo.guildSimbol )
        {
            App.mdm.Pop();
            App.mdm.Confirm( App.db.GetLocale( LOCALE_DB.UI_LOCALE.USED_SYMBOL_NOW ), -40f );

            return false;
        }

        if( App.my.wallet_info.Get_cash() <  App.db.Get<int>( DATA_DB.DT.CASH_COST, DATA_DB.CASH_COST.cost, 187 ) )
        {
            App.mdm.Pop();
            App.mdm.Confirm( App.db.GetLocale( LOCALE_DB.UI_LOCALE.NOT_ENOUGH_GOLD ) , -40f);
            return false;
        }
            
        return true;
    }


    public void BtnOkComplete()
    {
        // Only from this line on does the guild info hold the new symbol, and DataUpdate is called
        // after it.
        GuildManager.instance.m_GuildInfo.guildSimbol = this.def_simbol;



        ScGuildManagement.instance.DataUpdate();
        
        App.mdm.Pop();
        App.mdm.Confirm( App.db.GetLocale( LOCALE_DB.UI_LOCALE.CHANGE_COMPLETE ), -40f );
    }

    void BtnCancel()
    {
        App.mdm.Pop();
    }

    void OnBtnSimbolDevil()
    {
        this.simbol_devil.SetActiveR( true );
        this.simbol_moon.SetActiveR( false );
        this.simbol_skypia.SetActiveR( false );
        
        def_simbol   = Def.GUILD_SIMBOL.DEVIL;
    }

    void OnBtnSimbolMoon()
    {
        this.simbol_devil.SetActiveR( false );
        this.simbol_moon.SetActiveR( true );
        this.simbol_skypia.SetActiveR( false );
       
        def_simbol   = Def.GUILD_SIMBOL.MOON;
    }


    void OnBtnSimbolSkypia()
    {
        this.simbol_devil.SetActiveR( false );
        this.simbol_moon.SetActiveR( false );
        this.simbol_skypia.SetActiveR( true );
        
        def_simbol   = Def.GUILD_SIMBOL.SKYPIA;
    }
}
