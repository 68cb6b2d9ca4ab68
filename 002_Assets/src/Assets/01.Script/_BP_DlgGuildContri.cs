/*
 * Read-only card that shows one crew member's stats. Awake takes a GuildMemberData from the modal
 * context, and InitComponent binds the close button and the labels. Start then writes the member's
 * name, grade text, level, day, week and total points, the scaled expected share and the two
 * donation figures.
 */
using UnityEngine;
using System.Collections.Generic;

public class DlgGuildContri : MonoBehaviour {

	// logic -----------------------------------------------------
	private EUIImageButton btn_cancel;
	private GuildMemberData itmData;

	#region MonoBehaviour
	void Awake(){

		// wf_m_care_001
		Dictionary<string,object> ctx = App.mdm.PeekCTX();
		// This must run before InitComponent, which reads itmData.userid. The context value must
		// be a GuildMemberData, or the cast throws.
		itmData = (GuildMemberData)ctx["itmData"];
		
		InitComponent();
	}

	void Start () {
		SetLabel();		
	}

	void Update () {
		
	}
	#endregion


	#region logic

	private UILabel lbl_id;
	private UILabel lbl_position;
	private UILabel lbl_day_point_num;
	private UILabel lbl_week_point_num;
	private UILabel lbl_contri_point_num;
	private UILabel lbl_expect_point_num;
	private UILabel lbl_upgrade_point_num;
	private UILabel lbl_silver_point_num;
	private UILabel lbl_lv;

	void InitComponent(){
		btn_cancel = btn_cancel.AddEvent(this, "btn_close", "BtnCancel");

		// Both ids are only written to the debug log; neither changes what the labels show.
		int userid1 = itmData.userid;
		DebugEmptyLogger.Log("itmData.userid : " + userid1);

		int my_uid = System.Convert.ToInt32(App.my.Get_useruid());
		DebugEmptyLogger.Log("my_uid : " + my_uid);

		lbl_id = this.GetComp<UILabel>("grp_title/lbl_id");
		lbl_position = this.GetComp<UILabel>("grp_title/lbl_position");
		lbl_day_point_num = this.GetComp<UILabel>("grp_detail/grp_point_1/lbl_point_num");
		lbl_week_point_num = this.GetComp<UILabel>("grp_detail/grp_point_2/lbl_point_num");
		lbl_contri_point_num = this.GetComp<UILabel>("grp_detail/grp_point_3/lbl_point_num");
		lbl_expect_point_num = this.GetComp<UILabel>("grp_share/grp_point/lbl_point_num");
		lbl_upgrade_point_num = this.GetComp<UILabel>("grp_donated/grp_point_1/lbl_point_num");
		lbl_silver_point_num = this.GetComp<UILabel>("grp_donated/grp_point_2/lbl_point_num");
		lbl_lv = this.GetComp<UILabel>("grp_title/lbl_lv");
	}

	// Label 설정
	void SetLabel(){
		// The expected share is the weekly points multiplied by Def.CREW_FAME_CHANGE_VARIABLE. For
		// example, 12 weekly points with a factor of 10 show 120, while lbl_week_point_num shows
		// the raw 12.
		int week_point = itmData.week_point * Def.CREW_FAME_CHANGE_VARIABLE;

		lbl_id.SetText(itmData.name);
		// The grade number is turned into display text by GuildManager rather than shown directly.
		lbl_position.SetText(GuildManager.instance.CheckGradeText(itmData.grade));
		lbl_day_point_num.SetText(itmData.day_point);
		lbl_week_point_num.SetText(itmData.week_point);
		lbl_contri_point_num.SetText(itmData.total_cont);
		lbl_expect_point_num.SetText(week_point);
		lbl_upgrade_point_num.SetText(itmData.donation_upgrade);
		lbl_silver_point_num.SetText(itmData.donation_coin);
		lbl_lv.SetText("Lv." + itmData.level);
	}

	void BtnCancel(){
		App.mdm.Pop();
	}
	#endregion
}
