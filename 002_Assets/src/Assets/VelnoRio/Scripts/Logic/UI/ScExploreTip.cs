/*
 * Holds the help-tip text for one explore area and forwards icon presses to the active ScExplore
 * screen. SetTipLocale looks up the area's help id and resolves it to a locale string. OnPress
 * shows that text and signals the start or end of a press.
 */
using UnityEngine;

public class ScExploreTip : MonoBehaviour
{
    //UI の表示
    private string locale;
    private bool is_tip_show = true;


    /*
     *set area_id 
     *get tip locale
     */
    public void SetTipLocale(int area_id)
    {
        int help_id = App.db.Get<int>(DATA_DB.DT.AREA_POSITION, DATA_DB.AREA_POSITION.help_id, area_id);
        // A help id of 0 means the area has no tip, so later presses are ignored.
        if (help_id == 0)
        {
            is_tip_show = false;
            return;
        }
        this.locale = App.db.GetLocale((LOCALE_DB.UI_LOCALE)help_id);
    }

    /*
     * icon press method
     */
    private void OnPress(bool is_press)
    {
        // No tip text is pushed and no press is forwarded once the tip is disabled.
        if (is_tip_show == false) { return; }

        ScExplore sc_explore = App.sm.PeekComp<ScExplore>();

        sc_explore.ChangeTipLabel(this.locale);

        if (is_press == true)
        {
            sc_explore.DungeonOnPress();
        }
        else
        {
            sc_explore.DungeonOnPressEnd();
        }

    }
    
}
