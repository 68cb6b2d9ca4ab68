/*
 * Fills one guild bonus row from the CREW_BONUS table. InvalidateGuildBonus picks the icon, level
 * label, name and description for a bonus id and its learned level, and level 0 shows a
 * not-learned state.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Go guild bonus.
/// 
/// 길드 보너스 창(유저에게 뿌려짐.)
/// </summary>
public class GoGuildBonus : MonoBehaviour 
{

    //---------------------------------------------------------------------------
    // UI

    private UISprite        dspr_bonus_icon;

    private UILabel         lbl_info;
    private UILabel         lbl_level;
    private UILabel         lbl_bonus_name;
    //---------------------------------------------------------------------------


    void Awake()
    {
        this.dspr_bonus_icon    = this.FGetComp<UISprite>("dspr_bonus_icon");
        this.lbl_info           = this.FGetComp<UILabel>("lbl_info");
        this.lbl_level          = this.FGetComp<UILabel>("lbl_level");
        this.lbl_bonus_name     = this.FGetComp<UILabel>("lbl_bonus_name");
    }

    /// <summary>
    /// Invalidates the guild bonus.
    /// 
    /// 길드 보너스 데이터 갱신.
    /// </summary>
    /// <param name="bonus_id">Bonus identifier.</param>
    /// <param name="bonus_level">Bonus level.</param>
    public void InvalidateGuildBonus( int bonus_id, int bonus_level )
    {
        // Per-level description locale ids are stored as objects and cast to int; an element that
        // is not a boxed int throws InvalidCastException.
        List<int> desc_levels = App.db.Get<List<object>>( DATA_DB.DT.CREW_BONUS, DATA_DB.CREW_BONUS.desc_locale, bonus_id )
            .ConvertAll<int>( o => (int)o );
        
        int level_text;
        if( bonus_level == 0 )
        {
            AppTools.ChangeSkillIconAtlas( this.dspr_bonus_icon, 0, true );
            this.lbl_level.SetActiveR( false );
            this.lbl_bonus_name.SetText( App.db.GetLocale( LOCALE_DB.UI_LOCALE.NOT_LEARN_CREW_BONUS ) );
            // Level 0 uses the first description, the same one as level 1.
            level_text = desc_levels[0];
        }
        else
        {
            AppTools.ChangeUIThumnail( this.dspr_bonus_icon, "crew_bonus_" + bonus_id, false );
            this.lbl_level.SetText( "Lv. " + bonus_level );
            List<int> name_levels = App.db.Get<List<object>>( DATA_DB.DT.CREW_BONUS, DATA_DB.CREW_BONUS.name_locale, bonus_id )
                .ConvertAll<int>( o => (int)o );

           // Levels are 1-based while the lists are 0-based. For bonus_id 3 at level 2, the icon
           // is "crew_bonus_3", the label reads "Lv. 2" and index 1 of both lists is used.
           // bonus_level must not exceed the list length, or the index throws.
           int name_text_id = name_levels[bonus_level - 1];

            this.lbl_bonus_name.SetText( App.db.GetLocale( LOCALE_DB.LT.CREW_BONUS_NAME_LOCALE, name_text_id ) );
            level_text = desc_levels[bonus_level - 1];
        }

        this.lbl_info.SetText( App.db.GetLocale( LOCALE_DB.LT.CREW_BONUS_DESC_LOCALE, level_text ) );
    }
}
