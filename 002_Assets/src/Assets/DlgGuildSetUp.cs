/*
 * Collects a new guild's name and symbol and sends a creation request. Start binds the UI through
 * InitComponent, then fills the required level, coin labels and prompts. The three symbol buttons
 * each trigger a handler by name that shows one selection highlight and records the symbol in
 * m_DefGuildSimBol. On OK, CheckCondition validates the symbol, name, coin and level in a fixed
 * order. Only if every check passes is the name stored in GuildManager's guild info and
 * ReqCrewCreate sent.
 */
using UnityEngine;

/// <summary>
/// Dlg guild set up.
/// 
///   길드 생성 창.
/// </summary>
public class DlgGuildSetUp : MonoBehaviour
{
    //---------------------------------------------------------------------------
    // GameObject

    EUIImageButton  btn_ok;
    EUIImageButton  btn_cancel;

    GameObject      btn_simbol_devil;
    GameObject      btn_simbol_moon;
    GameObject      btn_simbol_skypia;

    GameObject      simbol_devil;
    GameObject      simbol_moon;
    GameObject      simbol_skypia;
    
    //---------------------------------------------------------------------------
    // UI


    UIInput         ipt_guild_name;

    UILabel         lbl_lvl_sum;
    UILabel         lbl_coin_sum;
    UILabel         lbl_msg;


    //---------------------------------------------------------------------------

    // 길드 심볼 타입 데프.
    // 심볼 중 세 개를 선택.
    [SerializeField]
    Def.GUILD_SIMBOL        m_DefGuildSimBol;

    //---------------------------------------------------------------------------


    void Start()
    {
        // InitComponent must run first, because the lines below write to labels and the input that
        // it looks up.
        this.InitComponent();

        this.lbl_lvl_sum.SetText( Def.CREW_CREATION_LEVEL.ToString() );
        this.lbl_coin_sum.SetText( Def.CREW_CREATION_COIN.ToString() );

        // Writes the localized prompt, prefixed with an NGUI color tag, into the input's display
        // label rather than into its text value.
        this.ipt_guild_name.label.text = "[BBBBBB]" + App.db.GetLocale( LOCALE_DB.UI_LOCALE.CREW_INSERT_CREW_NAME );

        this.lbl_msg.text = App.db.GetLocale( LOCALE_DB.UI_LOCALE.CREW_WANT_TO_SELECT_SYMBOL );
        
    }

    void Update()
    {


    }


    /// <summary>
    /// Resets the serialized symbol to NONE, so any value set in the Inspector is overwritten when
    /// Start runs.
    /// </summary>
    void InitComponent()
    {
        // 심볼 DEF 초기화.
        this.m_DefGuildSimBol   = Def.GUILD_SIMBOL.NONE;


        // 이벤트 체크.
        this.AddEvent( this.btn_ok,     "btn_ok",       "OnBtnGuildMakeSend" );
        this.AddEvent( this.btn_cancel, "btn_cancel",   "BtnGuildCancel" );


        string  grp_guild_simbol            = "grp_guild_simbol/";

        this.btn_simbol_devil   =   this.GetGobj( grp_guild_simbol + "btn_simbol_devil" );
        this.btn_simbol_moon    =   this.GetGobj( grp_guild_simbol + "btn_simbol_moon" );
        this.btn_simbol_skypia  =   this.GetGobj( grp_guild_simbol + "btn_simbol_skypia" );

        
        // UIButtonMessage is added at runtime, and NGUI sends its functionName as a message to
        // target on click. The strings set below must therefore match the handler method names
        // exactly, and renaming a handler breaks the link without a compile error.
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

        // All highlights start hidden, matching the NONE symbol; each handler then shows exactly
        // one.
        this.simbol_devil.SetActiveR( false );
        this.simbol_moon.SetActiveR( false );
        this.simbol_skypia.SetActiveR( false );




        this.ipt_guild_name     = this.GetComp<UIInput>( "grp_guild_name/ipt_guild_name" );
        this.lbl_coin_sum       = this.GetComp<UILabel>( "grp_coin/lbl_sum" );
        this.lbl_lvl_sum        = this.GetComp<UILabel>( "grp_livel/lbl_sum" );
        this.lbl_msg            = this.GetComp<UILabel>( "grp_guild_simbol/lbl_msg" );



    }


    void OnBtnSimbolDevil()
    {
        this.simbol_devil.SetActiveR( true );
        this.simbol_moon.SetActiveR( false );
        this.simbol_skypia.SetActiveR( false );
       
        // The recorded symbol is what ReqCrewCreate later sends as an integer.
        this.m_DefGuildSimBol   = Def.GUILD_SIMBOL.DEVIL;
    }

    void OnBtnSimbolMoon()
    {
        this.simbol_devil.SetActiveR( false );
        this.simbol_moon.SetActiveR( true );
        this.simbol_skypia.SetActiveR( false );
        
        this.m_DefGuildSimBol   = Def.GUILD_SIMBOL.MOON;
    }


    void OnBtnSimbolSkypia()
    {
        this.simbol_devil.SetActiveR( false );
        this.simbol_moon.SetActiveR( false );
        this.simbol_skypia.SetActiveR( true );
        
        this.m_DefGuildSimBol   = Def.GUILD_SIMBOL.SKYPIA;
    }

    void OnBtnGuildMakeSend()
    {  
        if( this.CheckCondition() )
        {
            // The name is stored locally before the request is sent. A later submit with the same
            // text therefore fails CheckCondition's equality check against this value.
            GuildManager.instance.m_GuildInfo.guildName   = this.ipt_guild_name.text;

            App.lp.ReqCrewCreate( (int)this.m_DefGuildSimBol, this.ipt_guild_name.text, (int)Def.CREW_CREATION_COIN ); 


        }
    }   

    void BtnGuildCancel()
    {
        App.mdm.Pop();
    }

    bool CheckCondition()
    {
        string guildName    = this.ipt_guild_name.text;

        //아무것도 선택하지 않았을 경우
        if( this.m_DefGuildSimBol == Def.GUILD_SIMBOL.NONE )
        {
            // Every failing check pops App.mdm before showing its message and returns false, so
            // only the first failing check in this order is reported.
            App.mdm.Pop();
            App.mdm.Confirm( App.db.GetLocale( LOCALE_DB.UI_LOCALE.NO_GUILD_SIMBOL ), -40f );
            
            return false;
        }

        // Only an exactly empty string fails here; a name made of spaces moves on to the later
        // checks.
        if( guildName == string.Empty )
        {
            App.mdm.Pop();
            App.mdm.Confirm( App.db.GetLocale( LOCALE_DB.UI_LOCALE.WRONG_INSERT ) , -40f);
                        
            return false;
        }

        if(guildName == GuildManager.instance.m_GuildInfo.guildName )
        {
            App.mdm.Pop();
            App.mdm.Confirm( App.db.GetLocale( LOCALE_DB.UI_LOCALE.ALREADY_CONSIST_NAME ) , -40f);
            
            return false;
        }

        if( App.sp.IsHangul(guildName)) 
        {
            App.mdm.Pop();
            App.mdm.Confirm( App.db.GetLocale( LOCALE_DB.UI_LOCALE.CREW_MAKE_HANGUL_CHACK ) , -40f);
            
            return false;
        }


        // CheckSlang's result is treated as containing a filtered word when it has an asterisk.
        if( App.sp.CheckSlang(guildName).Contains("*") )
        {
            App.mdm.Pop();
            App.mdm.Confirm( App.db.GetLocale( LOCALE_DB.UI_LOCALE.INCLUDES_INAPPROPRIATE_WORDS ) , -40f);
            
            return false;
        }


        if( !App.fn.CheckGuildName( guildName ) )
        {
            App.mdm.Pop();
            App.mdm.Confirm( App.db.GetLocale( LOCALE_DB.UI_LOCALE.GUILD_NAME_ERROR ) , -40f);
            
            return false;
        }

        // Length counts UTF-16 code units. For example, a nine-letter name that passed the earlier
        // checks fails here, while eight letters pass.
        if(guildName.Length > 8 )
        {
            App.mdm.Pop();
            App.mdm.Confirm( App.db.GetLocale( LOCALE_DB.UI_LOCALE.CREW_NAME_LENGTH_EXCEED ) , -40f);
            
            return false;
        }


        // Coin and level are compared against the same Def constants shown in the labels at Start.
        if( App.my.wallet_info.Get_coin() < (int)Def.CREW_CREATION_COIN )
        {
            App.mdm.Pop();
            App.mdm.Confirm( App.db.GetLocale( LOCALE_DB.UI_LOCALE.SILVER_INSUFFICIENT ) , -40f);
            
            return false;
        }

        if( App.my.user_info.Get_lvl() < (int)Def.CREW_CREATION_LEVEL )
        {
            App.mdm.Pop();
            App.mdm.Confirm( App.db.GetLocale( LOCALE_DB.UI_LOCALE.LEVEL_INSUFFICIENT ) , -40f);
            
            return false;
        }

        return true;
    }

}
