/*
 * Offers the two crew gacha draws at the prices in App.sv.c_gacha_cost: a normal draw pays up
 * points and guild coin, a premium draw pays cash. Draw refuses when the crew's card slots are
 * full, otherwise it sends the gacha id with its cost dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

// 크루 가챠 (pnl_gacha_guardian_devil): Rcrewgachacost의 가격으로 일반 뽑기(크루 지갑), 프리미엄 뽑기(캐시)
public class ScGuardianGacha : MonoBehaviour
{
	EUIImageButton btn_back, btn_normal, btn_premium;

	void Start()
	{
		ServerData.CrewGachaCost c = App.sv.c_gacha_cost;
		this.FGetComp<UILabel>("pnl_mid/grp_normal/lbl_guild_up").SetText(c.up);
		this.FGetComp<UILabel>("pnl_mid/grp_normal/lbl_guild_coin").SetText(c.coin);
		this.FGetComp<UILabel>("pnl_mid/grp_premium/lbl_cash").SetText(c.cash);

		btn_back.AddEvent(this, "pnl_bottom/grp_button/btn_back", "OnBtnBack");
		btn_normal.AddEvent(this, "pnl_mid/grp_normal/btn_gacha", "OnBtnNormal");
		btn_premium.AddEvent(this, "pnl_mid/grp_premium/btn_gacha", "OnBtnPremium");
	}

	void OnBtnNormal()
	{
		Draw("normal", new Dictionary<string, object> { { "c_up", App.sv.c_gacha_cost.up }, { "c_coin", App.sv.c_gacha_cost.coin } });
	}

	void OnBtnPremium()
	{
		// GoGuardianResultGacha treats a boost_id of premium the same way, with the same cost
		// keys.
		Draw("premium", new Dictionary<string, object> { { "cash", App.sv.c_gacha_cost.cash } });
	}

	void Draw(string gachaid, Dictionary<string, object> cost)
	{
		if (App.gm.m_GuildInfo.IsGachaOverMax())
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_CARD_SLOT_FULL), -40f);
			return;
		}
		App.lp.ReqCrewGacha(gachaid, cost);
	}

	void OnBtnBack()
	{
		App.sm.Pop();
	}
}
