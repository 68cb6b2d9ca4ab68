/*
 * Shows the guardian just drawn by a crew gacha and lets the player draw again or leave. Start
 * builds the card front from the scene context's card, and the retry reuses that context's
 * boost_id to choose both the message and the cost keys.
 */
using System.Collections.Generic;
using UnityEngine;

// 크루 가챠 결과 (pnl_guardian_result_gacha): 뽑은 수호신, 한 번 더, 돌아가기
public class GoGuardianResultGacha : MonoBehaviour
{
	EUIImageButton btn_back, btn_onemore;
	GameObject card_front;
	string boost_id;

	void Start()
	{
		Dictionary<string, object> ctx = App.sm.PeekCTX();
		boost_id = (string)ctx["boost_id"];
		card_front = App.prefab.InstantiatePrefab("Dial/dlg_guardian_devil_card_front");
		this.GetGobj("pnl_mid").AddChild(card_front);
		card_front.FGetComp<GoCard>().SetCard((GuardianCard)ctx["card"], Def.SPRITE_SUBSET._card, true);

		btn_back.AddEvent(this, "pnl_bottom/grp_button/btn_back", "OnBtnBack");
		btn_onemore.AddEvent(this, "pnl_bottom/grp_button/btn_onemore", "OnBtnOneMore");
	}

	// 다음 결과로 바뀌기 전에 지금 카드를 치운다 (Rcrewgacha)
	public void CardRemove()
	{
		// card_front is cleared afterwards, so a second call does nothing.
		if (card_front != null)
			Destroy(card_front);
		card_front = null;
	}

	void OnBtnOneMore()
	{
		if (App.gm.m_GuildInfo.IsGachaOverMax())
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_CARD_SLOT_FULL), -40f);
			return;
		}
		bool premium = boost_id == "premium";
		App.mdm.SelectDlg(App.db.GetLocale(premium ? LOCALE_DB.UI_LOCALE.GUILD_PREMIUM_GACHA_RETRY_MSG : LOCALE_DB.UI_LOCALE.GUILD_NORMAL_GACHA_RETRY_MSG), delegate
		{
			App.mdm.Pop();
			// Prices are read from App.sv.c_gacha_cost when the player accepts; premium sends only
			// cash, and any other boost_id sends up points and coin, under the same keys
			// ScGuardianGacha uses.
			ServerData.CrewGachaCost c = App.sv.c_gacha_cost;
			Dictionary<string, object> cost = premium
				? new Dictionary<string, object> { { "cash", c.cash } }
				: new Dictionary<string, object> { { "c_up", c.up }, { "c_coin", c.coin } };
			App.lp.ReqCrewGacha(boost_id, cost);
		}, null, -40f);
	}

	void OnBtnBack()
	{
		App.lp.ReqCrewGExplore();
	}
}
