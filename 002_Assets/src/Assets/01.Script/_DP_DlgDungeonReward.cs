/*
 * Reward popup shown after a dungeon clear. Awake reads four reward amounts from the modal
 * context, Start writes them into the labels with a locale message, and a click pops the popup
 * once.
 */
using UnityEngine;
using System.Collections.Generic;

public class DlgDungoenReward : DlgComp {

	// logic -----------------------------------------------------
	// dlg_guild_dungeon_clear_effect.swf

	// 메시지
	private UILabel lbl_msg;
	// 보상
	private UILabel lbl_fc;
	// 보상
	private UILabel lbl_coin;
	// 보상
	private UILabel lbl_up;
	// 경험치
	private UILabel lbl_exp;

	private long fc;
	private long coin;
	private long up;
	private long exp;

	// 클릭 여부
	bool m_clicked = false;

	#region MonoBehaviour
	void Awake(){
		InitComponent();

		
		Dictionary<string, object> ctx = App.mdm.PeekCTX();
		// Each value must be boxed as a long, because unboxing a boxed int with (long) throws
		// InvalidCastException.
		fc   = (long)ctx["c_fm"];
		coin = (long)ctx["c_coin"];
		up   = (long)ctx["c_up"];
		exp  = (long)ctx["c_exp"];
	}

	void Start () {
		SetLabel();
	}

	void Update () {
	
	}
	#endregion

	#region logic
	void InitComponent(){
		// dlg_guild_dungeon_clear_effect.swf
		lbl_msg = this.GetComp<UILabel>("lbl_msg");
		lbl_fc = this.GetComp<UILabel>("grp_reward_1/lbl_point");
		// Slot 2 holds up and slot 3 holds coin, the reverse of the field order.
		lbl_up = this.GetComp<UILabel>("grp_reward_2/lbl_point");
		lbl_coin = this.GetComp<UILabel>("grp_reward_3/lbl_point");
		lbl_exp = this.GetComp<UILabel>("grp_reward_4/lbl_point");
	}

	void SetLabel(){
		lbl_msg.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CLAER_CREW_FAME_POINT_MSG));
		lbl_fc.SetText(fc.ToString());
		lbl_coin.SetText(coin.ToString());
		lbl_up.SetText(up.ToString());
		lbl_exp.SetText(exp.ToString());
	}

	// onClick
	void OnClick(){
		// Later clicks return here, so Pop runs at most once for this popup.
		if ( m_clicked ){
			return;
		}
		m_clicked = true;
		App.mdm.Pop();
	}
	#endregion

}
