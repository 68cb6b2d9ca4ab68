/*
 * Shows the card named by the user's crack reward, with its name, and lets the player take it or
 * leave. Both buttons close the screen, and only Get also sends the reward request.
 */
using UnityEngine;

// 균열 미궁 보상 카드 수령 화면 (pnl_crack_dungeon_reward)
public class ScCrackDungeonReward : MonoBehaviour
{
	EUIImageButton btn_get;
	EUIImageButton btn_exit;

	int card_id;

	void Awake()
	{
		// The card id is read once here and used by both the display and the reward request.
		card_id = App.my.user_info.CrackReward;

		GoCard go_card = this.FGetComp<GoCard>("pnl_mid/dlg_card_front");
		go_card.SetCard(new Card(card_id), Def.SPRITE_SUBSET._card, false);
		this.FGetComp<UILabel>("pnl_mid/lbl_card_name").SetText(App.fn.GetCardName(card_id));
		this.FGetComp<UILabel>("pnl_bottom/grp_button/btn_get/lbl_text").SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CRACKDUN_REWARD_GET));
		this.FGetComp<UILabel>("pnl_bottom/grp_button/btn_exit/lbl_text").SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CRACKDUN_REWARD_EXIT));

		btn_get.AddEvent(this, "pnl_bottom/grp_button/btn_get", "OnBtnGet");
		btn_exit.AddEvent(this, "pnl_bottom/grp_button/btn_exit", "OnBtnExit");
	}

	void OnBtnGet()
	{
		// 받은 뒤 Rcrackdungeonreward 가 미궁 목록을 다시 요청한다
		App.sm.Pop();
		App.lp.ReqCrackdungeonreward(card_id);
	}

	void OnBtnExit()
	{
		App.sm.Pop();
	}
}
