/*
 * Shows the dungeon bonus reward result: UpdateData hides every result element, then shows the
 * clear or fail sprite, the reward amount with its currency label, and the mail gift message.
 * Awake caches those elements, so UpdateData must run after it. When the dungeon auto-progresses,
 * the dialog quits by itself after one second and taps are ignored; otherwise a tap quits.
 * Quitting pops every dialog and requests the next result step.
 */
using UnityEngine;
using MiniJSON;
using System.Collections;
using System.Collections.Generic;

#region DlgDungeonBonusReward
public class DlgDungeonBonusReward : DlgComp{
	enum RESULT_TYPE {
		FAIL,
		SUCCESS,
	}

	RESULT_TYPE result_type;
	int reward;

	GameObject spr_clear;
	GameObject spr_fail;
	GameObject msg_mail_gift;
	GameObject lbl_reward_point;

	UILabel lbl_get_point;
	UILabel lbl_message;

	public void UpdateData(int r_type, string b_type, int rew, bool is_gift) {
		// 0 maps to FAIL and 1 to SUCCESS; any other value is shown as a clear below, since only
		// FAIL is tested.
		result_type = (RESULT_TYPE) r_type;
		reward = rew;

		App.hom.Hide(spr_clear, spr_fail, msg_mail_gift, lbl_reward_point);

		// A zero reward leaves the amount label hidden and the currency text untouched.
		if (reward != 0)
		{
			App.hom.Show(lbl_reward_point);
			var lbl_reward = this.FGetComp<UILabel>("lbl_reward_point");
			lbl_reward.SetText(reward);

			// 보상 포인트 재화 종류에 따른 텍스트 셋팅
			switch (b_type) {
			// Any b_type other than these four keeps the label's previous text.
			case "coin":
				lbl_get_point.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SILVER_POINT));
				break;
			case "up":
				lbl_get_point.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.UPGRADE_POINT));
				break;
			case "orp":
				lbl_get_point.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.OPTION_POINT));
				break;
			case "fm":
				lbl_get_point.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.FAME_POINT));
				break;
			}
		}

		if(result_type == RESULT_TYPE.FAIL) {
			App.hom.Show(spr_fail);
		} else {
			App.hom.Show(spr_clear);
		}

		if (is_gift) {
			lbl_message.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.DUNGEON_EVENT_SUCCESS));
			App.hom.Show(msg_mail_gift);
		} else {
			lbl_message.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.DUNGEON_EVENT_FAIL));
			App.hom.Show(msg_mail_gift);
		}
	}

	void Awake() {
		spr_clear			= this.GetGobj( "spr_clear"		);
		spr_fail			= this.GetGobj( "spr_fail"		);
		msg_mail_gift		= this.GetGobj( "grp_message"	);
		lbl_reward_point	= this.GetGobj( "lbl_reward_point"	);

		lbl_message		= this.FGetComp<UILabel>("grp_message/lbl_message");
		lbl_get_point	= this.FGetComp<UILabel>("lbl_get_point");

		if (App.my.dungeon.auto_progress != 0) {
			this.StartCoroutine(this.AutoClick(1.0f));
		}
	}

	IEnumerator AutoClick(float time) {
		yield return new WaitForSeconds(time);
		Quit();
	}

	void OnClick() {
		if (App.my.dungeon.auto_progress == 0) {
			Quit();
		}
	}

	void Quit () {
		App.mdm.PopAll();
		App.lp.ReqResultCell_NotBattle( App.my.dungeon.step_reward.type_string );
	}
}
#endregion
