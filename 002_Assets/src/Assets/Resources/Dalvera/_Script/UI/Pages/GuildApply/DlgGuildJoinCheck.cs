/*
 * Appears when the player has no guild and offers three choices. Cancel closes it, create replaces
 * it with the guild setup dialog, and search closes it and pushes the guild search panel.
 */
using UnityEngine;

public class DlgGuildJoinCheck : MonoBehaviour {

    EUIImageButton btn_cancel;
    EUIImageButton btn_crew_create;//버튼
    EUIImageButton btn_crew_search;//버튼
    UILabel lbl_text;


	// Use this for initialization
	void Awake () {
        InitComponent();
	}
	
	void Start () {
        lbl_text.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_NO_JOIN));
	}

    void Update () {

	}

    void InitComponent()
    {
        btn_cancel = btn_cancel.AddEvent(this, "btn_cancel", "OnBtnCancel");
        btn_crew_create = btn_crew_create.AddEvent(this, "btn_crew_create", "OnBtnCrewCreate");
        btn_crew_search = btn_crew_search.AddEvent(this, "btn_crew_search", "OnBtnCrewSearch");
        lbl_text = this.GetComp<UILabel>("lbl_text");
    }

    void OnBtnCancel()
    {
        App.mdm.Pop();
    }

    void OnBtnCrewCreate()
    {
        // Popping before Push swaps this dialog for the setup dialog rather than stacking on top
        // of it.
        App.mdm.Pop();
        App.mdm.Push("dlg_guild_set_up");
    }

    void OnBtnCrewSearch()
    {
        App.mdm.Pop();
        App.sm.Push("pnl_guild_search", null);
    }
}
