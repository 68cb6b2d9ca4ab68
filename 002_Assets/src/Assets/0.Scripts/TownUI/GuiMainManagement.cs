/*
 * Runs the lobby management page. Awake picks the China button row or the other one and hides the
 * other, wires the buttons, and hands the six party slots to GuiMainDeck; Start fills the card and
 * party-point counters, the party slots and the first secretary line. The card-cap and storage
 * buttons confirm a cash price, BuyOk checks cash and sends the purchase, and RBuyCardNumItem and
 * RUpgradeStorage take the replies, update App.my and report how much the cap grew.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// Lobby page "management": party view, card / party-point counters, merge, sell, shop, party, storage, card cap.
public class GuiMainManagement : MonoBehaviour
{
	private UILabel lbl_card_now;
	private UILabel lbl_card_total;
	private UILabel lbl_pp_now;
	private UILabel lbl_pp_total;
	private UILabel lbl_message;
	private GoGrpCardParty[] party_view = new GoGrpCardParty[6];
	private int msg_id = 0;
	private bool voice_delay = false;

	void Awake()
	{
		bool chn = App.conf.country_code == Conf.LOCALE_COUNTRY.China;
		string btn_path = chn ? "pnl_bottom/grp_button_chn/" : "pnl_bottom/grp_button/";
		// The China row has a menu button where the other row has party editing.
		this.GetGobj(chn ? "pnl_bottom/grp_button" : "pnl_bottom/grp_button_chn").SetActiveR(false);

		EUIImageButton btn = null;
		btn.AddEvent(this, btn_path + "btn_merge_devil", "OnBtnMergeDevil");
		btn.AddEvent(this, btn_path + "btn_sale_devil", "OnBtnSaleDevil");
		btn.AddEvent(this, btn_path + "btn_devil_contest", "OnBtnShop");
		if (chn)
			btn.AddEvent(this, btn_path + "btn_menu", "OnBtnMenu");
		else
			btn.AddEvent(this, btn_path + "btn_edit_party", "OnBtnEditParty");

		btn.AddEvent(this, "pnl_mid/btn_card_total", "OnBtnCardTotal");
		btn.AddEvent(this, "pnl_mid/btn_pp_point", "OnBtnPpPoint");
		btn.AddEvent(this, "pnl_mid/btn_card_plus", "OnBtnCardPlus");
		btn.AddEvent(this, "pnl_mid/btn_card_storage", "OnBtnStorage");
		btn.AddEvent(this, "pnl_mid/btn_storage_plus", "OnBtnStoragePlus");

		lbl_card_now = this.FGetComp<UILabel>("pnl_mid/btn_card_total/lbl_card_now");
		lbl_card_total = this.FGetComp<UILabel>("pnl_mid/btn_card_total/lbl_card_total");
		lbl_pp_now = this.FGetComp<UILabel>("pnl_mid/btn_pp_point/lbl_pp_now");
		lbl_pp_total = this.FGetComp<UILabel>("pnl_mid/btn_pp_point/lbl_pp_total");

		this.FGetComp<UIButtonMessage>("pnl_mid/dlg_secratary/btn_voice").AddEvent(gameObject, "OnBtnVoice");
		lbl_message = this.FGetComp<UILabel>("pnl_mid/dlg_secratary/lbl_message");
		// A click message on this object itself also cycles the secretary line.
		UIButtonMessage btn_message = gameObject.AddComponent<UIButtonMessage>();
		btn_message.trigger = UIButtonMessage.Trigger.OnClick;
		btn_message.AddEvent(gameObject, "ChangeMsg");

		for (int i = 0; i < 6; i++)
			party_view[i] = this.FGetComp<GoGrpCardParty>("pnl_mid/pnl_party_view/grp_card_party_image_" + (i + 1));
		this.FGetComp<GuiMainDeck>("pnl_mid/pnl_party_view").InitCardComponent(party_view);
	}

	void Start()
	{
		ChangeMsg();
		UpdateCardCnt();
		UpdatePPCnt();
		UpdatePartyStatus();
	}

	public void UpdateCardCnt()
	{
		lbl_card_now.SetText(App.my.GetCardCountWithoutTrade());
		lbl_card_total.SetText("/" + App.my.user_info.GetMaxOwnCardCnt());
	}

	public void UpdatePPCnt()
	{
		// Party points are the sum of the cost of each filled party slot; empty slots are null and
		// skipped.
		lbl_pp_now.SetText(App.my.GetPartyCards().Where(c => c != null).Sum(c => c.cost));
		lbl_pp_total.SetText("/" + App.my.user_info.GetMaxPP());
	}

	public void UpdatePartyStatus()
	{
		List<Card> cards = App.my.GetPartyCards();
		for (int i = 0; i < party_view.Length; i++)
		{
			// The list may hold fewer than six cards or null entries; those slots are hidden.
			Card c = i < cards.Count ? cards[i] : null;
			if (c != null)
			{
				party_view[i].UpdateCard(new BattleCard(c));
				App.hom.Show(party_view[i].gameObject);
			}
			else
				App.hom.Hide(party_view[i].gameObject);
		}
	}

	private void ChangeMsg()
	{
		List<int> msg_ids = App.db.Get<List<object>>(DATA_DB.DT.DYNAMIC_TEXT, DATA_DB.DYNAMIC_TEXT.seqs, 1).ConvertAll<int>(o => (int)o);
		// msg_id wraps to 0 once it passes the end of the list, so with three ids the lines go 0,
		// 1, 2, 0.
		if (msg_id >= msg_ids.Count)
			msg_id = 0;
		lbl_message.SetText(App.db.GetLocale(LOCALE_DB.LT.UI_LOCALE, msg_ids[msg_id++]));
	}

	private void OnBtnVoice()
	{
		if (voice_delay)
			return;
		// Further touches are ignored until Delay clears the flag one second later.
		voice_delay = true;
		App.fn.PlaySoundSituation(Def.SOUND_SITUATION.TOUCH_MANAGEMENT_CHARACTER, false);
		StartCoroutine(Delay(1f));
	}

	IEnumerator Delay(float time)
	{
		yield return new WaitForSeconds(time);
		voice_delay = false;
	}

	private void OnBtnMergeDevil()
	{
		App.lp.ReqDevilWork();
	}

	private void OnBtnSaleDevil()
	{
		App.sm.PushCom<ScCardSell>("pnl_card_sell");
	}

	private void OnBtnShop()
	{
		if (!App.sv.CheckControlFlag(Def.CONTROL_FLAG.SHOP))
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_OFF), -40f);
			return;
		}
		App.sm.Push("pnl_shop");
	}

	private void OnBtnMenu()
	{
		App.sm.Push("pnl_menu");
	}

	private void OnBtnEditParty()
	{
		App.sm.PushCom<ScEditParty>("pnl_edit_party", new Dictionary<string, object>() { { "edit_cards", App.my.GetPartyCards() } });
	}

	// the card count opens the own card list to lock and unlock cards
	private void OnBtnCardTotal()
	{
		App.sm.PushCom<ScPnlOwnCardList>("pnl_own_card_list", new Dictionary<string, object>() { { "layout", ScPnlOwnCardList.LAYOUT.LOCK } });
	}

	private void OnBtnPpPoint()
	{
		App.mdm.Help(Def.HELP_DLG.bell, App.db.GetLocale(LOCALE_DB.UI_LOCALE.WHAT_PP), App.db.GetLocale(LOCALE_DB.UI_LOCALE.INFO_WHAT_PP));
	}

	private void OnBtnStorage()
	{
		App.lp.ReqScanStorage();
	}

	// card cap: buy the next LIMIT_ITEM step with cash
	private void OnBtnCardPlus()
	{
		// Each bought card-cap item is one step, so with two already bought the next step is 3 and
		// its price comes from GetCardNumPlusCost(3).
		int next = App.my.item_cardnum.Count + 1;
		if (next > Def.MAX_CARD_NUM_ITEM)
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CARD_NUM_MAX), -40f);
			return;
		}
		int cost = App.fn.GetCardNumPlusCost(next);
		// next and cost are captured now, so the request carries the step and price the dialog
		// showed.
		App.mdm.SelectCardNumDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CARD_NUM_PLUS), cost, () => BuyOk(cost, () => App.lp.ReqBuyShopItemCardNum(next, cost)));
	}

	private void OnBtnStoragePlus()
	{
		int step = App.my.storage_upgrade_num;
		if (step >= Def.MAX_STORAGE_NUM_ITME)
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CARD_NUM_MAX), -40f);
			return;
		}
		// Unlike the card cap, the current step is what goes to the request, while the price is
		// for step + 1.
		int cost = App.fn.GetStorageNumPlusCost(step + 1);
		int max = App.my.user_info.Get_MAX_STORAGE();
		App.mdm.SelectCardNumDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.STORAGE_NUM_PLUS), cost, () => BuyOk(cost, () => App.lp.ReqUpgradeStorage(cost, step, max)));
	}

	private void BuyOk(int cost, System.Action req)
	{
		// The price dialog is closed first; when cash is short a charge offer is shown instead and
		// no request is sent.
		App.mdm.Pop();
		if (App.my.wallet_info.Get_cash() < cost)
		{
			App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CASH_CAHRGE_SELECT), (DlgSelect.VoidFn)App.fn.CashCharge);
			return;
		}
		req();
	}

	// reply of Qbuyshopitemcardnum: {itemid, extra_cardnum:[default, per_lvl, extra], wallet}
	public void RBuyCardNumItem(Dictionary<string, object> dic)
	{
		int before = App.my.user_info.GetMaxOwnCardCnt();
		App.my.item_cardnum.Add(dic.Get<int>("itemid"));
		List<object> extra = dic.Get<List<object>>("extra_cardnum");
		// The default cap is set to the first plus the third value of extra_cardnum; the second is
		// not used here.
		App.my.user_info.Set_DEFAULT_CARD_MAX(extra.Get<int>(0) + extra.Get<int>(2));
		App.my.SetWallet(dic.Get<Dictionary<string, object>>("wallet"));
		App.my.InvalidateInfoPanel();
		UpdateCardCnt();
		// The message shows the growth of GetMaxOwnCardCnt, e.g. 10 when it goes from 100 to 110.
		App.mdm.Confirm(string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CARD_NUM_PLUS_MSG), App.my.user_info.GetMaxOwnCardCnt() - before), -40f);
	}

	// reply of QupgradeStorage: {upgrade:[step, max], wallet}
	public void RUpgradeStorage(Dictionary<string, object> dic)
	{
		int before = App.my.user_info.Get_MAX_STORAGE();
		List<object> upgrade = dic.Get<List<object>>("upgrade");
		// Both step and cap come from the reply rather than being counted up locally.
		App.my.storage_upgrade_num = upgrade.Get<int>(0);
		App.my.user_info.Set_MAX_STORAGE(upgrade.Get<int>(1));
		App.my.SetWallet(dic.Get<Dictionary<string, object>>("wallet"));
		App.my.InvalidateInfoPanel();
		App.mdm.Confirm(string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.STORAGE_NUM_PLUS_MSG), App.my.user_info.Get_MAX_STORAGE() - before), -40f);
	}
}
