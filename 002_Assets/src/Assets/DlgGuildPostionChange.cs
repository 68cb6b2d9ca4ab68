/*
 * Lets a guild member's grade be changed. Awake reads the selected member and a semi-leader name
 * from the dialog manager's context, and the three grade buttons record a target grade. Pressing
 * OK runs CheckGradeState, which does one of three things: shows a message, opens a yes/no dialog
 * whose yes calls SendChangeGradeMessage and whose no calls CancelSend, or sends at once. The
 * button handlers and the request share changeGrade and leader_change.
 */
using System.Collections.Generic;
using UnityEngine;

public class DlgGuildPostionChange : MonoBehaviour
{

    /// <summary>
    /// Member being edited, taken from the context; its name, grade and userid feed the labels and
    /// the request.
    /// </summary>
    GuildMemberData     itmData;


    EUIImageButton  btn_ok;
    EUIImageButton  btn_cancel;
    UILabel         lbl_user_id;
    UILabel         lbl_position_now;
    UILabel         lbl_position_change;

    EUIImageButton  btn_crew;
    EUIImageButton  btn_leader;
    EUIImageButton  btn_semi_leader;


    Def.GUILD_GRADE changeGrade;
    /// <summary>
    /// Set to TRUE only when the target is LEADER and reset to FALSE only in CancelSend; its
    /// integer value is the third argument of ReqCrewEnrust.
    /// </summary>
    Def.LEADER_CHANGE leader_change;
    
    private string m_semi_leader_name;
    //---------------------------------------------------------------------------


    void Awake()
    {
        this.InitComponent();

        //---------------------------

        Dictionary<string, object> ctx = App.mdm.PeekCTX();
        // The context must hold a GuildMemberData under "itmData" and a string under
        // "semi_leader_name". A missing key throws KeyNotFoundException from the dictionary
        // indexer, and a wrong type throws InvalidCastException.
        this.itmData     = (GuildMemberData)ctx["itmData"];
        this.m_semi_leader_name = (string)ctx["semi_leader_name"];
    }

    void Start()
    {

        this.SetLabelText();
    }


    void InitComponent()
    {

        this.btn_ok      = this.AddEvent( this.btn_ok, "btn_basic_ok", "OnBtnOk" );
        this.btn_cancel  = this.AddEvent( this.btn_cancel, "btn_basic_cancel", "OnBtnCancel" );
        this.lbl_user_id = this.FGetComp<UILabel>( "grp_dial_title/lbl_user_id" );


        this.lbl_position_now    = this.FGetComp<UILabel>( "grp_after/lbl_position" );
        this.lbl_position_change = this.FGetComp<UILabel>( "grp_before/lbl_position" );


        this.btn_crew     = this.AddEvent( this.btn_crew, "btn_crew", "OnBtnCrew" );
        this.btn_leader   = this.AddEvent( this.btn_leader, "btn_leader", "OnBtnLeader" );
        this.btn_semi_leader = this.AddEvent( this.btn_semi_leader, "btn_semi_leader", "OnBtnSemiLeader" );
    }

    void OnBtnOk()
    {
        this.CheckGradeState();
    }


    void OnBtnCancel()
    {

        App.mdm.Pop();
    }

    void OnBtnCrew()
    {
        this.changeGrade = Def.GUILD_GRADE.CREW;
        // Each grade button only records the choice and previews its text; nothing is sent until
        // OK.
        this.lbl_position_change.SetText( GuildManager.instance.CheckGradeText( changeGrade ) );
    }

    void OnBtnLeader()
    {
        this.changeGrade = Def.GUILD_GRADE.LEADER;
        this.lbl_position_change.SetText( GuildManager.instance.CheckGradeText( changeGrade ) );
    }

    void OnBtnSemiLeader()
    {
        this.changeGrade = Def.GUILD_GRADE.SEMILEADER;
        this.lbl_position_change.SetText( GuildManager.instance.CheckGradeText( changeGrade ) );

    }



    void SetLabelText()
    {
        this.lbl_user_id.SetText( this.itmData.name );
        this.lbl_position_now.SetText( GuildManager.instance.CheckGradeText( this.itmData.grade ) );
        this.lbl_position_change.SetText( '-' );
    }


    void CheckGradeState()
    {

        // The checks run top to bottom and the first match wins. For example, a CREW member with
        // SEMILEADER chosen while GuildInfo.semileader is 0 falls through to the
        // CREW_USER_TO_SEMILEADER question, and yes sends the request.
        if(this.changeGrade == Def.GUILD_GRADE.NONE)
        {   
            App.mdm.Confirm( App.db.GetLocale( LOCALE_DB.UI_LOCALE.NOT_CHANGE_DEFAULT_POSITION ), -40f );
        }
        else if( this.changeGrade == this.itmData.grade )
        {
            App.mdm.Confirm( App.db.GetLocale( LOCALE_DB.UI_LOCALE.NO_CHANGE ), -40f );
        }
        else if(  this.changeGrade == Def.GUILD_GRADE.LEADER  )
        {
            // The flag is set before the dialog opens so that SendChangeGradeMessage, called on
            // yes, passes TRUE.
            leader_change   = Def.LEADER_CHANGE.TRUE;
            App.mdm.SelectDlg( string.Format( App.db.GetLocale( LOCALE_DB.UI_LOCALE.CREW_TRANSFER_LEADER_QUESTION),
                this.itmData.name ) ,
                this.SendChangeGradeMessage, this.CancelSend, -40f);
           
        }
        else if( this.itmData.grade == Def.GUILD_GRADE.SEMILEADER )
        {
            // Compares the enums by their underlying numeric values, so the result depends on the
            // declared order of the GUILD_GRADE members.
            if( this.changeGrade > Def.GUILD_GRADE.SEMILEADER )
            {   
                App.mdm.SelectDlg( string.Format( App.db.GetLocale( LOCALE_DB.UI_LOCALE.CREW_DISMISS_SEMILEADER_QUESTION ),
                    this.itmData.name ) ,
                    this.SendChangeGradeMessage, this.CancelSend, -40f);
            }
            if( this.m_semi_leader_name != string.Empty && this.itmData.grade == Def.GUILD_GRADE.CREW )
            {
                App.mdm.SelectDlg( string.Format( App.db.GetLocale( LOCALE_DB.UI_LOCALE.CREW_DISMISS_SEMILEADER_QUESTION ),
                    this.m_semi_leader_name ) ,
                    this.SendChangeGradeMessage, this.CancelSend, -40f);
            }
            
        }
        else if( this.changeGrade == Def.GUILD_GRADE.SEMILEADER )
        {
            // A positive semileader count means the guild already has one, so the question names
            // m_semi_leader_name from the context instead of the selected member.
            if(GuildManager.instance.m_GuildInfo.semileader > 0 )
            {   
                App.mdm.SelectDlg( string.Format( App.db.GetLocale( LOCALE_DB.UI_LOCALE.CREW_DISMISS_SEMILEADER_QUESTION ),
                    this.m_semi_leader_name ) ,
                    this.SendChangeGradeMessage, this.CancelSend, -40f);

            }
            else
            {

                App.mdm.SelectDlg( string.Format( App.db.GetLocale( LOCALE_DB.UI_LOCALE.CREW_USER_TO_SEMILEADER ),    
                    this.itmData.name ) ,
                    this.SendChangeGradeMessage, this.CancelSend, -40f);
            }
          
        }
        else
        {   
            // Changes that match none of the cases above are sent without a confirmation dialog.
            this.SendChangeGradeMessage();
        }
    }

    void SendChangeGradeMessage()
    {
     
        int userid  = this.itmData.userid;
        int grade = (int) this.changeGrade;

        App.lp.ReqCrewEnrust( userid, grade, (int)leader_change );

    }

    void CancelSend()
    {
        leader_change   = Def.LEADER_CHANGE.FALSE;

        // Reactivates this dialog's GameObject after the no choice.
        this.gameObject.SetActiveR( true );
    }
}
