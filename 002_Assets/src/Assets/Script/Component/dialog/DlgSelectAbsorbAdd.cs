/*
 * Confirms absorbing one card into another, showing the base card's ap, dp and hp before and
 * after. Start reads base_card and offer_card from the dialog context and computes each gain as
 * the offer card's stat times a per-card rate from the card table, truncated. OK reads the same
 * context, closes the dialog, checks the coin cost and then sends the absorb request.
 */
using UnityEngine;
using System.Collections.Generic;

public class DlgSelectAbsorbAdd : DlgComp
{

	/// <summary>
	/// The label. 설명
	/// </summary>
	private UILabel lbl_text;

	/// <summary>
	/// The lbl coin. 비용 라벨
	/// </summary>
	private UILabel lbl_coin;

	// 기존 카드의 수치
	private UILabel lbl_ap_before;
	private UILabel lbl_dp_before;
	private UILabel lbl_hp_before;

	// 흡수된 카드로 변화된 수치
	private UILabel lbl_ap_after;
	private UILabel lbl_dp_after;
	private UILabel lbl_hp_after;

	//-----------------------
	// UIWidgets
	//-----------------------
	
	private EUIImageButton btn_ok;
	private EUIImageButton btn_cancel;
	
	private void Awake()
	{
		// comp
		this.InitComponent();
	}
	
	/// <summary>
	/// Inits the component.
	/// </summary>
	private void InitComponent()
	{
		lbl_text			= this.FGetComp<UILabel>("lbl_text");

		lbl_coin			= this.FGetComp<UILabel>("grp_coin/lbl_coin");

		lbl_ap_before		= this.FGetComp<UILabel>("grp_rank_1/lbl_ap");
		lbl_dp_before		= this.FGetComp<UILabel>("grp_rank_1/lbl_dp");
		lbl_hp_before		= this.FGetComp<UILabel>("grp_rank_1/lbl_hp");

		lbl_ap_after		= this.FGetComp<UILabel>("grp_rank_2/lbl_ap");
		lbl_dp_after		= this.FGetComp<UILabel>("grp_rank_2/lbl_dp");
		lbl_hp_after		= this.FGetComp<UILabel>("grp_rank_2/lbl_hp");

		
		lbl_text.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ABSORB_DESC_2));

		// The cost shown here and the cost checked in OnBtnOk come from the same ABSORB lookup.
		int coin = App.ci.GetCoinCost(Def.COIN_COST_TYPE.ABSORB);
		lbl_coin.SetText(coin);

		btn_ok.AddEvent(this, "btn_ok", "OnBtnOk");
		btn_cancel.AddEvent(this, "btn_cancel", "OnBtnCancel");
	}
	
	private void Start()
	{
		Dictionary<string, object> ctx = App.mdm.PeekCTX();

		Card base_card = (Card)ctx["base_card"];
		Card offer_card = (Card)ctx["offer_card"];

		// 현 능력치 적용
		lbl_ap_before.SetText(base_card.ap);
		lbl_dp_before.SetText(base_card.dp);
		lbl_hp_before.SetText(base_card.hp);

		// 합성 시 추가될 능력치 계산
		
		List<object> raw_data = App.db.Get<List<object>>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.absorb_ap_dp_hp, offer_card.id);

		// 소수점 버림
		float temp_ap = offer_card.ap * raw_data.Get<float>(0);
		float temp_dp = offer_card.dp * raw_data.Get<float>(1);
		float temp_hp = offer_card.hp * raw_data.Get<float>(2);

		// The three rates in the table row are in ap, dp, hp order; for example, offer ap 155 with
		// rate 0.1 gives 15.5, truncated to 15, so the after label shows base ap plus 15.
		double add_ap = System.Math.Truncate(temp_ap);
		double add_dp = System.Math.Truncate(temp_dp);
		double add_hp = System.Math.Truncate(temp_hp);

		double edit_ap = (double)base_card.ap + add_ap;
		double edit_dp = (double)base_card.dp + add_dp;
		double edit_hp = (double)base_card.hp + add_hp;

		lbl_ap_after.SetText(edit_ap);
		lbl_dp_after.SetText(edit_dp);
		lbl_hp_after.SetText(edit_hp);

		Color good_color = (Color)App.fn.GetGoodColor();

		// Color is decided on the untruncated product, so a gain between 0 and 1 still shows the
		// good color even though the after value equals the before value.
		lbl_ap_after.color = (temp_ap == 0) ? Color.white : good_color;
		lbl_dp_after.color = (temp_dp == 0) ? Color.white : good_color;
		lbl_hp_after.color = (temp_hp == 0) ? Color.white : good_color;
	}
	
	private void OnBtnOk()
	{
		Dictionary<string, object> ctx = App.mdm.PeekCTX();

		Card base_card = (Card)ctx["base_card"];
		Card offer_card = (Card)ctx["offer_card"];
		int absorb_idx = (int)ctx["absorb_idx"];

		// cost confirm
		int cost = App.ci.GetCoinCost(Def.COIN_COST_TYPE.ABSORB);

		// The context is read before Pop, since PeekCTX reads the top dialog and another dialog is
		// on top afterwards.
		App.mdm.Pop();

		// Coin below the cost only shows a notice; coin equal to the cost is enough.
		if (App.my.wallet_info.Get_coin() < cost)
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_SILVER));
		}
		else
		{
			App.lp.ReqAbsorb(base_card.carduid, offer_card.carduid, absorb_idx, cost); 
		}
	}

	private void OnBtnCancel()
	{
		App.mdm.Pop();
	}
}
