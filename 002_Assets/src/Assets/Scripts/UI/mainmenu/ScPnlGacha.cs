/*
 * Runs the gacha screen. Awake sends a jackpot request, starts the lobby music and wires the
 * buttons under one of three panels, picked by how many event gachas are open. Update moves the
 * mileage gauge toward the real mileage each frame and counts down the jackpot timer. Each draw
 * handler checks inventory room and currency, sometimes after a confirm dialog whose callback runs
 * the checks, then calls Gacha to send the request. The displayed mileage in
 * App.my.asset_info.mileage_temp is shared state written by Update, UpdateComponent and Gacha.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ScPnlGacha : MonoBehaviour {
	/// <summary>
	/// Seconds the gauge takes to close the gap between shown and real mileage; UpdateComponent
	/// divides the gap by this to get a per-second speed.
	/// </summary>
	private const float mileage_ani_time = 0.5f;
	/// <summary>
	/// Mileage that fills the gauge: the slider value is mileage divided by this, so 250 shows as
	/// 0.5.
	/// </summary>
	private const float mileage_max = 500f;

	private EUIImageButton btn_back;
	private EUIImageButton btn_card_total;
	private EUIImageButton btn_cash_charge;
	private UILabel lbl_card_now;
	private UILabel lbl_card_total;
	private EUIImageButton btn_fp_point;
	private UILabel lbl_fp_now;
	private UILabel lbl_fp_total;
	private EUIImageButton btn_ticket_point;
	private UILabel lbl_ticket_now;
	private UILabel lbl_ticket_total;
	private UISlider pgb_rage;
	private UILabel lbl_jackpot_timer;
	private UISlider pgb_mileage;
	private EUIImageButton btn_event_gacha;
	private EUIImageButton btn_event_gacha_2;
	private EUIImageButton btn_normal_gachax1;
	private EUIImageButton btn_normal_gachax10;
	private EUIImageButton btn_premium_gachax1;
	private EUIImageButton btn_premium_gachax10;
	private EUIImageButton btn_premium_gacha_today;
	
	/// <summary>
	/// Mileage units per second that Update adds to the shown value; only UpdateComponent sets it,
	/// so it stays 0 until that runs.
	/// </summary>
	private float mileage_dist;
	
	// 当選時エフェクト
	private GameObject jackpot_eff;
	// 日本向け告知アイコン
	private GameObject btn_premium_gacha_jpn;
	// オプションポイント報酬数( 0の場合は獲得できる設定報酬を受け取ることが出来ない )
	private int option_point_reward;

	void Awake(){

		// 幸運定期通信
		App.lp.ReqJackpot();
		App.sound.Play("bg_lobby");
		
		// コンポーネント初期化
		InitComponent();
	}
	// コンポーネント初期化
	private void InitComponent(){
		// The flag and the open count pick the active panel and set the path prefix that every
		// later lookup uses.
		bool event_2_flg = App.em.Is_Gacha_Event();
		int open_cnt = App.em.GetOpenGachaEventCnt();
		
		// 戻るボタン
		btn_back.AddEvent(this, "pnl_bottom/grp_button/btn_back", "OnBtnBack");
		
		// ストーンチャージボタン
		btn_cash_charge.AddEvent(this, "pnl_bottom/grp_button/btn_charge", "OnBtnCharge");
		
		// マイレージ説明モーダルボタン
		this.FGetComp<UIButtonMessage>("pnl_mid/grp_pgb/btn_help_1").AddEvent(gameObject, "OnBtnMileHelp");

		// 幸運説明モーダルボタン
		this.FGetComp<UIButtonMessage>("pnl_mid/grp_pgb/btn_help_2").AddEvent(gameObject, "OnBtnFortuneHelp");
		
		// イベントバナーパネル
		UIPanel pnl_event = this.GetComp<UIPanel>("pnl_mid/pnl_scroll_list_event");
		UIPanel pnl_event_2 = this.GetComp<UIPanel>("pnl_mid/pnl_scroll_list_event_2");
		// 通常ガチャパネル
		UIPanel pnl_scroll_list = this.GetComp<UIPanel>("pnl_mid/pnl_scroll_list");
		
		// Path prefix for the gacha buttons, labels and notices below; each branch sets it with a
		// trailing slash so the child names can be appended.
		string path = "";
		
		// 開催中のイベントガチャが1つ
		if(event_2_flg && open_cnt == 1) {
			pnl_event.SetActiveR(true);
			pnl_event_2.SetActiveR(false);
			pnl_scroll_list.SetActiveR(false);
			
			// ガチャID
			int gacha_id = App.em.event_gacha[0].GetEventGachaId();
			path = "pnl_mid/pnl_scroll_list_event/";
			// 告知バナーボタン
			btn_event_gacha.AddEvent(this, path + "grp_event_banner", "btn_event_gacha", "OnEventGachaClick" + gacha_id);
			
			string grp_event_path = path + "grp_event_banner/";
			EventManager.GachaEvent gacha_event = App.em.GetGachaEventInfo(gacha_id);
			int gacha_localeid = App.em.GetEventGachaBtnLocale(gacha_id);
			
			SetEventGachaComponent(grp_event_path, gacha_event, gacha_localeid, gacha_id);
		}
		// 開催中のイベントガチャが2つ
		else if(event_2_flg && open_cnt == 2) {
			pnl_event.SetActiveR(false);
			pnl_event_2.SetActiveR(true);
			pnl_scroll_list.SetActiveR(false);
			
			path = "pnl_mid/pnl_scroll_list_event_2/";
			// 告知バナーボタン
			btn_event_gacha.AddEvent(this, path + "grp_event_banner", "btn_event_gacha", "OnEventGachaClick1");
			btn_event_gacha_2.AddEvent(this, path + "grp_event_banner_2", "btn_event_gacha", "OnEventGachaClick2");
			
			string grp_event_path_1 = path + "grp_event_banner/";
			EventManager.GachaEvent gacha_event_1 = App.em.GetGachaEventInfo(1);
			int gacha_localeid_1 = App.em.GetEventGachaBtnLocale(1);
			SetEventGachaComponent(grp_event_path_1, gacha_event_1, gacha_localeid_1, 1);
			
			string grp_event_path_2 = path + "grp_event_banner_2/";
			EventManager.GachaEvent gacha_event_2 = App.em.GetGachaEventInfo(2);
			int gacha_localeid_2 = App.em.GetEventGachaBtnLocale(2);
			SetEventGachaComponent(grp_event_path_2, gacha_event_2, gacha_localeid_2, 2);
		}
		// イベント無し
		else {
			pnl_event.SetActiveR(false);
			pnl_event_2.SetActiveR(false);
			pnl_scroll_list.SetActiveR(true);
			
			path = "pnl_mid/pnl_scroll_list/";
		}
		
		GameObject btn_event_info = this.GetGobj(path + "btn_premium_gacha_jpn");
		// 日本国内でプレミアムが高いガチャで告知アイコン表示
		btn_event_info.SetActiveR(App.conf.country_code == Conf.LOCALE_COUNTRY.Japan);
		
		// オプションポイント報酬数を取得
		option_point_reward = App.db.Get<int>(DATA_DB.DT.OPTION_POINT_COST, DATA_DB.OPTION_POINT_COST.reward, 1);
		// 0の場合は, 獲得できる 告知を非表示
		if (option_point_reward == 0) {
			this.GetGobj(path + "grp_get_option_point_bg").SetActiveR(false);
		} 
		else {
			// オプションポイント告知文言更新
			this.FGetComp<UILabel>(path + "grp_get_option_point_bg/lbl_option_point_msg").SetText(String.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.OP_GET), option_point_reward));
		}

		// ガチャボタン
		btn_normal_gachax1.AddEvent(this, path + "btn_normal_gachax1", "OnNormalGachaClick");
		btn_normal_gachax10.AddEvent(this, path + "btn_normal_gachax10", "OnNormalGachaClickX10");
		btn_premium_gachax1.AddEvent(this, path + "btn_premium_gachax1", "OnPremiumGachaClick");
		btn_premium_gachax10.AddEvent(this, path + "btn_premium_gachax10", "OnPremiumGachaClickX10");
		btn_premium_gacha_today.AddEvent(this, path + "btn_premium_gacha_today", "OnPremiumGachaClickDaily");

		UILabel lbl_normal_gachax1 = this.GetComp<UILabel>(path + "btn_normal_gachax1/lbl_text");
		UILabel lbl_normal_gachax10 = this.GetComp<UILabel>(path + "btn_normal_gachax10/lbl_text");
		UILabel lbl_premium_gachax1 = this.GetComp<UILabel>(path + "btn_premium_gachax1/lbl_text");
		UILabel lbl_premium_gachax10 = this.GetComp<UILabel>(path + "btn_premium_gachax10/lbl_text");
		UILabel lbl_premium_gacha_today = this.GetComp<UILabel>(path + "btn_premium_gacha_today/lbl_text");

		lbl_normal_gachax1.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GACHA_NORMAL));
		lbl_normal_gachax10.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GACHA_NORMAL_X10));
		lbl_premium_gachax1.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GACHA_PREMIUM));
		lbl_premium_gacha_today.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.DAILY_GACHA_BUTTON));

		// During the all-gacha sale the X10 button gets the first-gacha text instead.
		if (App.my.daily_event.AllGachaIsSale()) {
			lbl_premium_gachax10.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.FIRST_GACHA_PREMIUM_X10));
		} else {
			lbl_premium_gachax10.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GACHA_PREMIUM_X10));
		}

		// Owning at least one ticket takes priority over the sale text, which matches
		// OnPremiumGachaClick spending a ticket before cash; with neither, the label set above
		// stays.
		if (App.my.item_info.Get_item_count(Def.ITEM_ID._GACHA_TICKET) > 0) {
			lbl_premium_gachax1.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GACHA_TICKT));
		} else if (App.my.daily_event.OneGachaIsSale()) {
			lbl_premium_gachax1.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ONE_DAY_100_GOLD));
		}

		// Same object as btn_event_info. Outside Japan it is hidden again, with a null check; in
		// Japan the plain single premium sprite is hidden instead.
		btn_premium_gacha_jpn = this.GetGobj(path + "btn_premium_gacha_jpn");
		if (App.conf.country_code != Conf.LOCALE_COUNTRY.Japan) {
			// 日本以外ではボタンを非表示
			if (btn_premium_gacha_jpn != null) {
				btn_premium_gacha_jpn.SetActive(false);
			}
		}
		// 日本ではプレミアムガチャ画像を非表示
		else {
			this.GetComp<UISprite>(path + "spr_premium_gachax1").SetActiveR(false);
		}

		// The "one" sprite shows only outside Japan and only when first_gacha equals 1.
		this.FGetComp<UISprite>(path + "spr_premium_gachax1_one").SetActiveR((App.conf.country_code != Conf.LOCALE_COUNTRY.Japan) && (App.my.daily_event.first_gacha == 1));


		// カードの合計ボタン
		btn_card_total.AddEvent(this, "pnl_mid/btn_card_total", "OnBtnCardTotal");
		// These labels are filled later by UpdateComponent, not here.
		lbl_card_now = this.GetComp<UILabel>("pnl_mid/btn_card_total", "lbl_card_now");
		lbl_card_total = this.GetComp<UILabel>("pnl_mid/btn_card_total", "lbl_card_total");
		
		// フレンドの合計ボタン
		btn_fp_point.AddEvent(this, "pnl_mid/btn_fp_point", "OnBtnFpPoint");
		lbl_fp_now = this.GetComp<UILabel>("pnl_mid/btn_fp_point", "lbl_friend_now");
		lbl_fp_total = this.GetComp<UILabel>("pnl_mid/btn_fp_point", "lbl_friend_total");
		
		// チケットの合計ボタン
		btn_ticket_point.AddEvent(this, "pnl_mid/btn_ticket_point", "OnBtnTicketPoint");
		lbl_ticket_now = this.GetComp<UILabel>("pnl_mid/btn_ticket_point", "lbl_ticket_now");
		lbl_ticket_total = this.GetComp<UILabel>("pnl_mid/btn_ticket_point", "lbl_ticket_total");
		pgb_rage = this.FGetComp<UISlider>("pnl_mid/grp_pgb/pgb_rage");
		// The rage slider starts at 0, and nothing else in this class moves it.
		pgb_rage.sliderValue = 0f;
		pgb_mileage = this.FGetComp<UISlider>("pnl_mid/grp_pgb/pgb_mileage");
		lbl_jackpot_timer = this.FGetComp<UILabel>("pnl_mid/grp_pgb/pgb_rage/lbl_jackpot_timer");
		this.GetGobj("pnl_mid/grp_tuto").SetActiveR(false);
	}
	
	void Update(){
		// マイレージゲージのアニメーション
		if(App.my.asset_info.mileage_temp < App.my.asset_info.Get_mileage()){
			App.my.asset_info.mileage_temp += this.mileage_dist * Time.deltaTime;
			this.pgb_mileage.sliderValue = App.my.asset_info.mileage_temp/ScPnlGacha.mileage_max;
		}
		else if(App.my.asset_info.mileage_temp > App.my.asset_info.Get_mileage()){
			App.my.asset_info.mileage_temp = App.my.asset_info.Get_mileage();
			this.pgb_mileage.sliderValue = App.my.asset_info.mileage_temp/ScPnlGacha.mileage_max;
		}
		
		// 幸運の残り時間
		DateTime end_time = App.my.asset_info.GetJackpotEndTime();
		// While the end time is after the synced UTC now, the rest is shown as HH : MM : SS. Hours
		// drops whole days, so 1 day 2 h shows "02".
		if(end_time.CompareTo(App.clock.GetSyncUtcTime()) > 0){
			TimeSpan remain = end_time - App.clock.GetSyncUtcTime();
			this.lbl_jackpot_timer.SetText(String.Format("{0:00} : {1:00} : {2:00}", remain.Hours, remain.Minutes, remain.Seconds));
		}
		else {
			// Once the time has passed, this branch sends a jackpot request, asks for the next
			// time, blanks the label and hides the effect. It repeats each frame until
			// GetJackpotEndTime returns a future time.
			App.lp.ReqJackpot();
			App.my.asset_info.GetNextJackpotTime();
			this.lbl_jackpot_timer.SetText(" ");
			if(this.jackpot_eff != null){
				this.jackpot_eff.SetActiveR(false);
			}
		}
	}
	
	// コンポーネント更新
	private void UpdateComponent(){
		// Clamping first keeps the speed from going negative. The speed comes from the current
		// gap, so any gap is covered in about mileage_ani_time seconds.
		if(App.my.asset_info.mileage_temp > App.my.asset_info.Get_mileage()){
			App.my.asset_info.mileage_temp = App.my.asset_info.Get_mileage();
		}
		this.mileage_dist = (App.my.asset_info.Get_mileage() - App.my.asset_info.mileage_temp)/ScPnlGacha.mileage_ani_time;
		
		this.lbl_card_now.SetText(App.my.GetCardCountWithoutTrade());
		this.lbl_fp_now.SetText(App.my.asset_info.Get_fp());
		this.lbl_ticket_now.SetText(App.my.item_info.Get_item_count(Def.ITEM_ID._GACHA_TICKET));
		this.lbl_card_total.SetText("/" + App.my.user_info.GetMaxOwnCardCnt());
		
		this.lbl_fp_total.SetText("/" + App.my.user_info.GetMaxFP());
		this.lbl_ticket_total.SetText("/" + App.my.user_info.GetMaxTicket());
		
		// Integer division: a jackpot of 10000 or more gives 1 or higher and shows the effect,
		// while 9999 gives 0.
		int jkpt_type = App.my.asset_info.Get_jackpot()/10000;
		this.pgb_mileage.sliderValue = App.my.asset_info.mileage_temp/ScPnlGacha.mileage_max;
		
		// Exact equality with 1 means the shown mileage is exactly 500. Each call that meets this
		// creates a new mileage effect under this object.
		if( this.pgb_mileage.sliderValue==1){
			GameObject mile_eff = App.prefab.InstantiatePrefab("Particle_fx/mileage");
			mile_eff.transform.parent = this.gameObject.transform;
		}
		
		if( jkpt_type>=1){
			// 表示してまた非表示にするのに時間がかかるようなので生成して使いまわし
			if(this.jackpot_eff == null) {
				this.jackpot_eff = App.prefab.InstantiatePrefab("Particle_fx/jacpot");
				this.jackpot_eff.transform.parent = this.gameObject.transform;
			}
			else {
				this.jackpot_eff.SetActiveR(true);
			}
		}
	}
	
	// 戻る
	private void OnBtnBack(){
		// Leaves the screen by requesting the explore screen with argument 0.
		App.lp.ReqMainExplore(0);
	}
	
	// チャージボタンのアクション
	private void OnBtnCharge(){
		App.fn.CashCharge();
	}
	
	// マイレージヘルプボタン
	private void OnBtnMileHelp(){
		App.mdm.Push("dlg_mileage_yuki");
	}
	
	// 運気ゲージヘルプボタン
	private void OnBtnFortuneHelp(){
		// Opens the help dialog with the jackpot gauge title and the gacha detail text.
		App.mdm.Help(Def.HELP_DLG.yuki, App.db.GetLocale(LOCALE_DB.UI_LOCALE.JACKPOT_GAGE), App.db.GetLocale(LOCALE_DB.UI_LOCALE.INFO_GACHA_DETAIL));
	}
	
	/// <summary>
	/// 告知ボタン(ガチャID:1)
	/// </summary>
	private void OnEventGachaClick1() {
		// Reached through the handler names that InitComponent built; the event info is fetched
		// again at click time.
		EventManager.GachaEvent gacha_event = App.em.GetGachaEventInfo(1);
		EventGacha(gacha_event);
	}
	
	/// <summary>
	/// 告知ボタン(ガチャID:2)
	/// </summary>
	private void OnEventGachaClick2() {
		EventManager.GachaEvent gacha_event = App.em.GetGachaEventInfo(2);
		EventGacha(gacha_event);
	}
	
	/// <summary>
	/// 各イベントガチャ情報をセット
	/// </summary>
	/// <param name="event_path">Event path.</param>
	/// <param name="gacha_event">Gacha event.</param>
	/// <param name="locale_id">Locale identifier.</param>
	/// <param name="gacha_id">Gacha identifier.</param>
	private void SetEventGachaComponent(string event_path, EventManager.GachaEvent gacha_event, int locale_id, int gacha_id){
		// イベントバナー画像
		UISprite spr_event_banner_top = this.FGetComp<UISprite>(event_path + "spr_event_image");
		// Sprite names come from the gacha id, e.g. id 1 gives "gacha_event_banner_1_top" and
		// "gacha_event_banner_1".
		spr_event_banner_top.spriteName = "gacha_event_banner_" + gacha_id + "_top";

		UISprite spr_event_gacha = this.FGetComp<UISprite>(event_path + "spr_event_gacha");
		spr_event_gacha.spriteName = "gacha_event_banner_" + gacha_id;

		// 告知ボタン画像・ボタンラベル
		UILabel lbl_event_gacha = this.GetComp<UILabel>(event_path + "btn_event_gacha/lbl_text");
		// locale_id is cast straight to the UI_LOCALE enum, so it must be a value of that enum.
		lbl_event_gacha.SetText(App.db.GetLocale((LOCALE_DB.UI_LOCALE)locale_id));

		//	イベント通貨所持要求(0:CASH, 1:EC)
		bool is_event_coin = (gacha_event.GetEventGachaCostType() == EventManager.GachaEvent.EVT_GACHA_COST.EVENT_COIN);

		// EC
		UILabel lbl_now = this.GetComp<UILabel>(event_path + "grp_event/lbl_now");
		UILabel lbl_sum = this.GetComp<UILabel>(event_path + "grp_event/lbl_sum");
		if(is_event_coin) {
			int ec_now = App.my.wallet_info.Get_event_coin();
			lbl_now.SetText(ec_now);
			int ec_sum = App.my.wallet_info.Get_event_coin_max();
			lbl_sum.SetText("/" + ec_sum);
		}
		else {
			this.GetGobj(event_path + "grp_event").SetActiveR(false);
		}
		
	}
	
	/// <summary>
	/// イベントガチャ.
	/// </summary>
	private void EventGacha(EventManager.GachaEvent gacha_event) {
		// Cash-priced events only open a confirm dialog here, and its callback EventGachaOk runs
		// the checks. Other events are checked and drawn at once.
		bool is_cash = (gacha_event.GetEventGachaCostType() == EventManager.GachaEvent.EVT_GACHA_COST.CASH);
		string price = is_cash ? "cash" : "ec";
	
		if(price == "cash") {
			App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CONFIRM_BUY), () => EventGachaOk(gacha_event));
			return;
		};
	
		// "cash" holds the cost amount in either currency. It is compared with event coins or with
		// cash depending on is_cash.
		int cash = gacha_event.GetEventGachaCostAmount();
		int ec = App.my.wallet_info.Get_event_coin();
		int cnt = App.fn.GetEventGachaCnt(gacha_event.GetEventGachaType());
		// アイテムの最大所持数チェック
		if(App.fn.IsGachaOverMax(cnt)){
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ITEM_FULL));
			return;
		}
		else if(!is_cash && ec < cash){
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.EVENT_COIN_INSUFFICIENT));
			return;
		}
		else if(is_cash && App.my.wallet_info.Get_cash() < cash){
			App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CASH_CAHRGE_SELECT), () => CashCharge());
			return;
		}
	
		// Boost key is "event_gacha" plus the id, e.g. "event_gacha2".
		string boost_str = "event_gacha" + gacha_event.GetEventGachaId();
		Gacha(boost_str, price, cash, cnt);
	}
	
	private void EventGachaOk(EventManager.GachaEvent gacha_event) {
		// Closes the confirm dialog first, so any dialog the checks open is not stacked on it.
		App.mdm.Pop();
		
		bool is_cash = (gacha_event.GetEventGachaCostType() == EventManager.GachaEvent.EVT_GACHA_COST.CASH);
		string price = is_cash ? "cash" : "ec";
		
		int cash = gacha_event.GetEventGachaCostAmount();
		int ec = App.my.wallet_info.Get_event_coin();
		int cnt = App.fn.GetEventGachaCnt(gacha_event.GetEventGachaType());
		// アイテムの最大所持数チェック
		if(App.fn.IsGachaOverMax(cnt)){
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ITEM_FULL));
			return;
		}
		else if(!is_cash && ec < cash){
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.EVENT_COIN_INSUFFICIENT));
			return;
		}
		else if(is_cash && App.my.wallet_info.Get_cash() < cash){
			App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CASH_CAHRGE_SELECT), () => CashCharge());
			return;
		}
		
		string boost_str = "event_gacha" + gacha_event.GetEventGachaId();
		Gacha(boost_str, price, cash, cnt);
	}

	/// <summary>
	/// 通常ガチャ.
	/// </summary>
	private void OnNormalGachaClick(){
		
		// アイテムの最大所持数チェック
		int cnt = 1;
		// Inventory room is checked before fp, so a full inventory is reported even when fp is
		// short.
		if(App.fn.IsGachaOverMax(cnt)){
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ITEM_FULL));
			return;
		}
		if(App.my.asset_info.Get_fp() < App.sv.gacha_cost.fp){
			App.fn.SetDlg_NotEnoughFP();
		}else{
			Gacha("fp", "fp", App.sv.gacha_cost.fp, cnt);
		}
	}
	
	/// <summary>
	/// 通常ガチャX10.
	/// </summary>
	private void OnNormalGachaClickX10(){
		
		// アイテムの最大所持数チェック
		int cnt = 10;
		if(App.fn.IsGachaOverMax(cnt)){
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ITEM_FULL));
			return;
		}
		// Ten draws need ten times the unit fp cost, e.g. a cost of 200 requires 2000 fp.
		if(App.my.asset_info.Get_fp() < App.sv.gacha_cost.fp * cnt){
			App.fn.SetDlg_NotEnoughFP();
		}else{
			Gacha("fp", "fp", App.sv.gacha_cost.fp, cnt);
		}
	}
	
	/// <summary>
	/// プレミアムガチャ(単体)
	/// </summary>
	private void OnPremiumGachaClick() {
		// A ticket holder pays with "gti" and skips the confirm dialog. Otherwise the dialog leads
		// to OnPremiumGachaClickOk.
		var price = App.my.item_info.Get_item_count(Def.ITEM_ID._GACHA_TICKET) > 0 ? "gti" : "cash";
		if(price == "cash")  {
			App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CONFIRM_BUY), () => OnPremiumGachaClickOk());
			return;
		}
		
		// アイテムの最大所持数チェック
		int cnt = 1;
		if(App.fn.IsGachaOverMax(cnt)){
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ITEM_FULL));
			return;
		}
		// The ticket path sends cost 1 and count 1.
		Gacha("ticket", "gti", 1, 1);
	}
	
	private void OnPremiumGachaClickOk() {
		App.mdm.Pop();
		
		// アイテムの最大所持数チェック
		int cnt = 1;
		if(App.fn.IsGachaOverMax(cnt)){
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ITEM_FULL));
			return;
		}
		// On sale, cash is compared with 85 in Japan or Taiwan and 80 elsewhere. The request still
		// carries premium_solo as its cost.
		if(App.my.daily_event.OneGachaIsSale()) {
			// セール価格
			int sale_cash = App.conf.country_code == Conf.LOCALE_COUNTRY.Japan
				|| App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan ? 85 : 80;
									
			if(App.my.wallet_info.Get_cash() >= sale_cash){
				Gacha("premium", "cash", App.sv.gacha_cost.premium_solo, 1);
			}else{
				App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CASH_CAHRGE_SELECT), () => CashCharge());
			}
		}else{
			if(App.my.wallet_info.Get_cash() >= App.sv.gacha_cost.premium_solo){
				Gacha("premium", "cash", App.sv.gacha_cost.premium_solo, 1);
			}else{
				App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CASH_CAHRGE_SELECT), () => CashCharge());
			}
		}
	}
	
	/// <summary>
	/// プレミアムガチャX10.
	/// </summary>
	private void OnPremiumGachaClickX10(){
		
		// The X10 draw always confirms first; every check runs in the callback.
		App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CONFIRM_BUY), () => OnPremiumGachaClickX10Ok());
		
	}
	
	private void OnPremiumGachaClickX10Ok() {
		App.mdm.Pop();
		
		// アイテムの最大所持数チェック
		int cnt = App.conf.country_code == Conf.LOCALE_COUNTRY.Japan
			|| App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan ? 11 : 8;
		if(App.fn.IsGachaOverMax(cnt)){
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ITEM_FULL));
			return;
		}
		//日本・台湾で11連ガチャを行う場合
		if( App.conf.country_code == Conf.LOCALE_COUNTRY.Japan
		 || App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan) {
			// During the all-gacha sale in Japan or Taiwan, cash must be at least 1000; otherwise
			// it must reach the group cost at index 0.
			if(App.my.daily_event.AllGachaIsSale()){ 
				if(App.my.wallet_info.Get_cash() < 1000){
					App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CASH_CAHRGE_SELECT), () => CashCharge());
					return;
				}
			} else {
				if(App.my.wallet_info.Get_cash() < App.sv.gacha_cost.Get_premium_group_cost(0)){
					App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CASH_CAHRGE_SELECT), () => CashCharge());
					return;
				}
			}
		} else {
			//全員8連
			if(App.my.wallet_info.Get_cash() < App.sv.gacha_cost.Get_premium_group_cost(0)){
				App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CASH_CAHRGE_SELECT), () => CashCharge());
				return;
			}
		}

		// オプションポイントが上限の場合は, オプションポイントを受け取る旨の警告を出す
		if ((option_point_reward != 0) && (App.my.wallet_info.Get_op() >= 30000)) {
			App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.OP_FULL_FROM_GACHA), () => 
			{
				App.mdm.PopAll();
				Gacha("premium", "cash", App.sv.gacha_cost.Get_premium_group_cost(0), cnt);
			});
		}
		else {
			Gacha("premium", "cash", App.sv.gacha_cost.Get_premium_group_cost(0), cnt);
		}
		
	}
	
	/// <summary>
	/// プレミアムガチャDaily.
	/// </summary>
	private void OnPremiumGachaClickDaily(){
		// アイテムの最大所持数チェック
		int cnt = 1;
		if(App.fn.IsGachaOverMax(cnt)){
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ITEM_FULL));
			return;
		}
		// Cash is checked before daily use, so a player short of cash is offered a charge even if
		// today's draw is used.
		if(App.my.wallet_info.Get_cash() >= App.sv.gacha_cost.premium_daily){
			// 使える?
			if(App.my.daily_event.DailyGachaIsUse()){
				Gacha("premium_daily_gacha", "cash", App.sv.gacha_cost.premium_daily, 1);
			}else{
				App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ALREADY_USE_DAILY_GACHA));
			}
		}else{
			App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CASH_CAHRGE_SELECT), () => CashCharge());
		}
	}
	
	/// <summary>
	/// ガチャ.
	/// </summary>
	private void Gacha(string boost_id_str, string price, int cash, int cnt){
		// Aligns the shown mileage with the current value before the request, so later gauge
		// animation starts from there.
		App.my.asset_info.mileage_temp = App.my.asset_info.Get_mileage();
		Dictionary<string,object> ctx = new Dictionary<string, object>();
		// The price key also goes into the shared context, separate from the request arguments.
		ctx.Add("price", price);
		App.sm.SetCTX(ctx);
		// The free flag is always 0 for draws started here.
		int open_free_sp_fg = 0;
		App.lp.ReqGacha(boost_id_str, price, cash, cnt, open_free_sp_fg);
	}
	
	// 幸運ゲージフル
	public void JackPot(){
		// Public entry that runs UpdateComponent, refreshing counts, gauge speed and effects; it
		// is the only caller of UpdateComponent in this class.
		this.UpdateComponent();
	}
	
	// ストーンチャージ
	private void CashCharge() {
		// Wrapper used as the callback of the charge-offer dialogs.
		App.fn.CashCharge();
	}
}
