/*
 * Builds the result panel shown after a gacha draw, using the card and boost_id from the scene
 * context. Start clears gacha_id_lst, builds a scaled card preview that opens the card detail
 * dialog when tapped, wires the buttons, and may add a particle effect at the merge button. Back
 * pops the scene, edit party pushes the party editor, and merge devil either pushes the devil work
 * scene or sends a request. One-more picks a confirmation dialog based on boost_id. The dialog's
 * callback checks the balance and then calls ReqGacha, or offers a cash charge.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class GoPnlResultGacha : MonoBehaviour
{
	EUIImageButton	btn_back;
	EUIImageButton	btn_edit_party;
	EUIImageButton	btn_merge_devil;
	EUIImageButton	btn_onemore;
	EUIImageButton	btn_view_back;

	GameObject		m_dlg_card_front;
	Card			card;
	/// <summary>
	/// Decides which one-more path OnBtnOneMore takes, and the event retry path passes it on as the
	/// gacha type.
	/// </summary>
	string			boost_id = string.Empty;
	int				cost;
	/// <summary>
	/// When false, the one-more button does nothing.
	/// </summary>
	public bool		enable_onemore = true;

	void	Start()
	{
		App.sv.gacha_id_lst.Clear();		// 最低レア以外の星ルールで引く基本5体を変更する可能性があるので

		InitComponent();
		InvalidateMergeDevilEffect();
	}

	void	InitComponent()
	{
		Dictionary<string, object>	ctx = App.sm.PeekCTX();
		card	= (Card)ctx["card"];
		// A context that lacks "card" or "boost_id" throws a KeyNotFoundException here.
		boost_id	= (string)ctx["boost_id"];

		m_dlg_card_front = App.prefab.InstantiatePrefab("Dial/dlg_card_front");
		m_dlg_card_front.FGetComp<GoCard>().SetCard(card, Def.SPRITE_SUBSET._card, false);
		GameObject	go_pnl_mid = transform.FindChild("pnl_mid").gameObject;
		go_pnl_mid.AddChild(m_dlg_card_front);
		Vector3	pos	= m_dlg_card_front.transform.localPosition;
		pos.z--;
		m_dlg_card_front.transform.localPosition	= pos;
		Vector3	scl	= m_dlg_card_front.transform.localScale;
		// Only x and y are scaled to 0.7, so the prefab's z scale stays as it is.
		scl.x	= 0.7f;
		scl.y	= 0.7f;
		m_dlg_card_front.transform.localScale	= scl;

		// Tapping the preview calls ViewResult on this object.
		UIButtonMessage btn_msg = (UIButtonMessage)m_dlg_card_front.AddComponent<UIButtonMessage>();
		btn_msg.target	= gameObject;
		btn_msg.functionName	= "ViewResult";

		string	path	= "pnl_bottom/grp_button";
		btn_back.AddEvent(	this, path, "btn_back",				"OnBtnBack");
		btn_edit_party.AddEvent(	this, path, "btn_edit_party",		"OnBtnEditParty");
		// Only the merge button's returned value is kept, because InvalidateMergeDevilEffect reads
		// its position.
		btn_merge_devil	= btn_merge_devil.AddEvent(	this, path, "btn_merge_devil",		"OnBtnMergeDevil");
		btn_onemore.AddEvent(	this, path, "btn_onemore",			"OnBtnOneMore");
		path	= "pnl_mid";
		btn_view_back.AddEvent(	this, path, "btn_view_back",		"OnViewBack");

		// 図鑑回しのONE MOREを消す
		if(boost_id == "premium_daily_gacha") {
			this.GetGobj("pnl_bottom/grp_button/btn_onemore").SetActiveR(false);
		}
	}

	void	ViewResult()
	{
		Dictionary<string, object>	ctx = App.sm.PeekCTX();
		Dictionary<string, object> arg = new Dictionary<string, object>() {
			{"card",			(Card)ctx["card"]},
			{"absorb_level",	App.my.user_info.Get_lvl()}
		};
		App.mdm.Push("dlg_card_detail", arg, -40f, null);
	}

	// マージ悪魔
	void	InvalidateMergeDevilEffect()
	{
		// The effect is added when any one of notice slots 0, 8 or 9 holds a non-negative value.
		if(App.em.event_notice[0] >= 0
		|| App.em.event_notice[8] >= 0
		|| App.em.event_notice[9] >= 0) {
			GameObject go;
			if(App.conf.country_code == Conf.LOCALE_COUNTRY.Japan) {
				go = App.prefab.InstantiatePrefab("Particle_fx/gacha_full_jpn");
			} else {
				go	= App.prefab.InstantiatePrefab("Particle_fx/gacha_full");
			}
			gameObject.AddChild(go);
			go.transform.position	= btn_merge_devil.gameObject.transform.position;
			// Setting localPosition overwrites the world position set on the line above, so the
			// effect always ends up at (90, -557, -20) under this object.
			go.transform.localPosition	= new Vector3(90f, -557f, -20f);
		}
	}

	void OnBtnBack() {
		this.GetGobj("star_loop").SetActiveR(false);
		App.sm.Pop(null);
	}

	void	OnBtnEditParty()
	{
		this.GetGobj("star_loop").SetActiveR(false);
		Dictionary<string, object> ctx = new Dictionary<string, object>() {{"edit_cards", App.my.GetPartyCards()}};
		App.sm.PushCom<ScEditParty>("pnl_edit_party", ctx);
	}

	void	OnBtnMergeDevil()
	{
		// For example, a level 4 user outside Japan and Taiwan gets the lock help, while a level 4
		// user in Japan goes on to the merge.
		if(App.conf.country_code != Conf.LOCALE_COUNTRY.Japan &&
		   App.conf.country_code != Conf.LOCALE_COUNTRY.Taiwan &&
		   App.my.user_info.Get_lvl() < 5) {
			App.mdm.Help(	Def.HELP_DLG.yuki,
							App.db.GetLocale(LOCALE_DB.UI_LOCALE.MERGEDEVIL_LOCK_HELP_TITLE),
							App.db.GetLocale(LOCALE_DB.UI_LOCALE.MERGEDEVIL_LOCK_HELP_CONTENTS));
			return;
		}
		App.um.InitData();
		this.GetGobj("star_loop").SetActiveR(false);
		// マージ機能が使用可能で
		// エディットパーティーに結果のカードが含まれている場合のみは、エディットパーティー経由で
		// 含まれてなかった場合はマージ悪魔結果画面を経由しない処理に行く
		if(App.sv.CheckControlFlag(Def.CONTROL_FLAG.COMBINE) && App.my.cardlist.Any(c => { return c.carduid == card.carduid; })) {
			var ctx = new Dictionary<string, object>() {
				{"card",				card},
				{"devil_work_state",	0},
				{"victim_cards",		null}
			};
			App.sm.PushCom<ScDevilWork>("pnl_devil_work", ctx);
		} else {
			App.lp.ReqDevilWork();
		}
	}

	void	OnBtnOneMore()
	{
		if(!enable_onemore)	return;

		// When the check for one more card fails, only a confirmation is shown and no draw is
		// offered.
		if(App.fn.IsGachaOverMax(1)) {
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ITEM_FULL), -40f);
		} else {
			// BGM stops as soon as the capacity check passes, before the user answers any dialog.
			App.sound.StopBgm();
			// A ticket is used when one is held, then the first-sale offer, then the regular
			// price; a boost_id that matches no branch shows nothing.
			if(boost_id == "ticket" || boost_id == "premium") {
				if(App.my.item_info.Get_item_count(Def.ITEM_ID._GACHA_TICKET) > 0) {
					App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ONEMORE_TICKET_GACHA), TicketUse, null, -40f);
				} else if(App.my.daily_event.OneGachaIsSale()) {
					App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ONEMORE_PREMIUM_FIRST_GACHA), FirstCashUse, null, -40f);
				} else {
					App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ONEMORE_PREMIUM_GACHA), CashUse, null, -40f);
				}
			} else if(boost_id == "event_gacha1") {
				string	text;
				text	= App.db.GetLocale((LOCALE_DB.UI_LOCALE)(App.em.GetEventGachaRetryLocale(1)));
				App.mdm.SelectDlg(text, EventUse1, null, -40f);
			} else if(boost_id == "event_gacha2") {
				string	text;
				text	= App.db.GetLocale((LOCALE_DB.UI_LOCALE)(App.em.GetEventGachaRetryLocale(2)));
				App.mdm.SelectDlg(text, EventUse2, null, -40f);
			} else if(boost_id == "fp") {
				App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ONEMORE_FP_GACHA), FpUse, null, -40f);
			}
		}
	}

	void TicketUse()
	{
		App.mdm.Pop();
		App.lp.ReqGacha("ticket", "gti", 1, 1, 0);
	}
	void FirstCashUse()
	{
		App.mdm.Pop();
		// For example, a Japanese user with 84 cash is below 85 and is offered the cash charge
		// dialog.
		int price = App.conf.country_code == Conf.LOCALE_COUNTRY.Japan ||
					App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan ? 85 : 80;
		if(App.my.wallet_info.Get_cash() < price) {
			App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CASH_CAHRGE_SELECT), CashCharge, null, -40f);
		} else {
			App.lp.ReqGacha("premium", "cash", App.sv.gacha_cost.premium_solo, 1, 0);
		}
	}
	void CashUse()
	{
		App.mdm.Pop();
		if(App.my.wallet_info.Get_cash() < App.sv.gacha_cost.premium_solo) {
			App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CASH_CAHRGE_SELECT), CashCharge, null, -40f);
		} else {
			App.lp.ReqGacha("premium", "cash", App.sv.gacha_cost.premium_solo, 1, 0);
		}
	}
	void FpUse()
	{
		App.mdm.Pop();
		if(App.my.asset_info.Get_fp() < App.sv.gacha_cost.fp) {
			App.fn.SetDlg_NotEnoughFP();
		} else {
			App.lp.ReqGacha("fp", "fp", App.sv.gacha_cost.fp, 1, 0);
		}
	}
	void EventUse1()
	{
		EventRetry(App.em.GetGachaEventInfo(1));
	}
	void EventUse2()
	{
		EventRetry(App.em.GetGachaEventInfo(2));
	}
	void EventRetry(EventManager.GachaEvent gacha_event)
	{
		App.mdm.Pop();

		// Any cost type other than CASH is treated as event coin.
		bool		cashType	= gacha_event.GetEventGachaCostType() == EventManager.GachaEvent.EVT_GACHA_COST.CASH;
		string 		costType	= cashType ? "cash" : "ec";
		int 		costSpend	= gacha_event.GetEventGachaCostAmount();
		int			my_ec		= App.my.wallet_info.Get_event_coin();
		
		// For example, a cost of 30 event coins with 20 held shows the insufficient-coin
		// confirmation and sends no request.
		if(!cashType && my_ec < costSpend) {
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.EVENT_COIN_INSUFFICIENT), -40f);
			return;
		} else if(cashType && App.my.wallet_info.Get_cash() < costSpend) {
			App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CASH_CAHRGE_SELECT), CashCharge, null, -40f);
			return;
		}
		
		// boost_id, either event_gacha1 or event_gacha2, is sent as the gacha type.
		App.lp.ReqGacha(boost_id, costType, costSpend, 1, 0);
	}

	void OnViewBack()
	{
	}

	public void	CardRemove()
	{
		// Destroys the preview card that InitComponent instantiated.
		Destroy(m_dlg_card_front);
	}

	void CashCharge()
	{
		App.fn.CashCharge();
	}
}
