/*
 * Keeps the top bar in step with App.my: Update redraws level, nickname, exp bar, coin, cash and
 * energy every frame, while the gold glow changes only when InvalidateGoldEffect or HideGoldEffect
 * is called.
 */
using UnityEngine;

// Top info bar (pnl_info) over the non-solo screens: level, exp, energy, coin, cash.
public class ScPnlInfo : MonoBehaviour
{
	private UILabel lbl_lv;
	private UILabel lbl_nickname;
	private UISlider pgb_exp;
	private UILabel lbl_energy_now;
	private UILabel lbl_energy_max;
	private UILabel lbl_energy_time;
	private UILabel lbl_coin;
	private UILabel lbl_cash;
	private GameObject gold_effect;

	void Awake()
	{
		string path = "anc_noti/offset/";
		lbl_lv = this.FGetComp<UILabel>(path + "lbl_lv");
		lbl_nickname = this.FGetComp<UILabel>(path + "lbl_nickname");
		pgb_exp = this.FGetComp<UISlider>(path + "pgb_exp");
		lbl_energy_now = this.FGetComp<UILabel>(path + "grp_energy/lbl_energy_now");
		lbl_energy_max = this.FGetComp<UILabel>(path + "grp_energy/lbl_energy_max");
		lbl_energy_time = this.FGetComp<UILabel>(path + "grp_energy/lbl_energy_time");
		lbl_coin = this.FGetComp<UILabel>(path + "grp_coin/lbl_coin");
		lbl_cash = this.FGetComp<UILabel>(path + "grp_cash/lbl_cash");
		gold_effect = this.GetGobj(path + "grp_coin/ani_gold_effect");

		EUIImageButton btn = null;
		btn.AddEvent(this, path + "grp_cash/btn_cash_plus", "OnBtnCashPlus");
	}

	void Start()
	{
		InvalidateGoldEffect();
	}

	// the bar follows the wallet and energy that each reply brings, whether or not its handler invalidates the panel
	void Update()
	{
		UpdateMyInfo(App.my);
	}

	public void UpdateMyInfo(My my)
	{
		int lvl = my.user_info.Get_lvl();
		lbl_lv.SetText(lvl);
		lbl_nickname.SetText(my.user_info.Get_nickname());
		int ori = App.db.Get<int>(DATA_DB.DT.USER_EXP, DATA_DB.USER_EXP.user_exp, lvl);
		int next = App.fn.GetMaxExp(lvl);
		// The bar runs from the USER_EXP value of the level to GetMaxExp: with 1000 and 1500 and
		// 1200 exp it shows 0.4; at max level, or when that range is empty, it shows 0 instead of
		// dividing.
		pgb_exp.sliderValue = (lvl < my.user_info.Get_MAX_LEVEL() && next > ori) ? (float)(my.user_info.Get_exp() - ori) / (next - ori) : 0f;
		lbl_coin.SetText(my.wallet_info.Get_coin());
		lbl_cash.SetText(my.wallet_info.Get_cash());
		UpdateEnergy();
	}

	private void UpdateEnergy()
	{
		int now = App.my.energy_info.GetCurrEnerge();
		int max = App.my.energy_info.Get_energy_max();
		lbl_energy_now.SetText(now);
		lbl_energy_max.SetText("/" + max);
		System.TimeSpan rest = App.my.energy_info.GetRestTime();
		// The timer is blank when energy is full; otherwise minutes are not wrapped into hours, so
		// 3725 seconds left shows 62:05.
		lbl_energy_time.SetText(now >= max ? string.Empty : string.Format("{0:00}:{1:00}", (int)rest.TotalMinutes, rest.Seconds));
	}

	// coin glows while the "gold 1+1" event runs
	public void InvalidateGoldEffect()
	{
		int kind = (int)EventManager.EVT_KIND.GOLD_ONEPLUSONE;
		// event_notice is indexed by the event kind; the length check keeps a short list from
		// throwing.
		gold_effect.SetActiveR(kind < App.em.event_notice.Count && App.em.event_notice[kind] > 0);
	}

	public void HideGoldEffect()
	{
		gold_effect.SetActiveR(false);
	}

	private void OnBtnCashPlus()
	{
		App.sm.Hover("pnl_cash_shop");
	}
}
