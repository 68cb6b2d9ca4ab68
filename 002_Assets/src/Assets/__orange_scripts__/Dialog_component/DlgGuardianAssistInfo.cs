/*
 * Fills two labels with fixed guild assist messages; Awake caches them and Start sets the
 * localized text.
 */
using UnityEngine;

public class DlgGuardianAssistInfo : MonoBehaviour {
	UILabel lbl_msg_1;
	UILabel lbl_msg_2;

	void Awake () {
		this.lbl_msg_1 = this.FGetComp<UILabel>("lbl_msg_1");
		this.lbl_msg_2 = this.FGetComp<UILabel>("lbl_msg_2");
	}

	void Start() {
		lbl_msg_1.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GUILD_ASSIST_MSG_1));
		lbl_msg_2.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GUILD_ASSIST_MSG_2));
	}
}
