/*
 * Confirms buying the next level of a crew bonus. Start reads the bonus id, current level and
 * symbol kind from the dialog context, looks up the next level's three costs in CREW_LEVEL,
 * discounts them when the kind is the guild's own symbol, and shows them with that level's name
 * and description. BtnOk closes the dialog, then either reports the first currency the guild
 * wallet lacks or sends the upgrade request with the same three costs.
 */
using System.Collections.Generic;
using UnityEngine;

// 크루 보너스 최초 습득 / 강화 (dlg_guild_bonus_first, dlg_guild_bonus_upgrade): 다음 레벨의 비용은 CREW_LEVEL, 크루 심볼의 보너스는 할인
public class DlgGuildBonus : DlgComp
{
	private EUIImageButton btn_ok;
	private EUIImageButton btn_cancel;

	int bonus_id;
	int next_level;
	int need_coin;
	int need_up;
	int need_fm;

	void Awake()
	{
		btn_ok = btn_ok.AddEvent(this, "btn_ok", "BtnOk");
		btn_cancel = btn_cancel.AddEvent(this, "btn_cancel", "BtnCancel");
	}

	void Start()
	{
		Dictionary<string, object> ctx = App.mdm.PeekCTX();
		bonus_id = ctx.Get<int>("bonus_id");
		// Everything below is for the level being bought: a bonus at Lv.2 reads CREW_LEVEL row 3
		// and index 2 of the locale lists.
		next_level = ctx.Get<int>("bonus_level") + 1;

		bool own = (Def.GUILD_SIMBOL)ctx["kind"] == App.gm.m_GuildInfo.guildSimbol;
		need_coin = Cost(DATA_DB.CREW_LEVEL.coin_cost, own);
		need_up = Cost(DATA_DB.CREW_LEVEL.up_cost, own);
		need_fm = Cost(DATA_DB.CREW_LEVEL.fame_cost, own);

		List<object> names = App.db.Get<List<object>>(DATA_DB.DT.CREW_BONUS, DATA_DB.CREW_BONUS.name_locale, bonus_id);
		List<object> descs = App.db.Get<List<object>>(DATA_DB.DT.CREW_BONUS, DATA_DB.CREW_BONUS.desc_locale, bonus_id);
		this.FGetComp<UILabel>("lbl_name").SetText(App.db.GetLocale(LOCALE_DB.LT.CREW_BONUS_NAME_LOCALE, names.Get<int>(next_level - 1)));
		this.FGetComp<UILabel>("lbl_desc").SetText(App.db.GetLocale(LOCALE_DB.LT.CREW_BONUS_DESC_LOCALE, descs.Get<int>(next_level - 1)));
		this.FGetComp<UILabel>("lbl_level").SetText("Lv." + next_level);
		this.FGetComp<UILabel>("grp_guild_coin/lbl_guild_coin").SetText(need_coin);
		this.FGetComp<UILabel>("grp_guild_up/lbl_guild_up").SetText(need_up);
		this.FGetComp<UILabel>("grp_guild_fp/lbl_guild_coin").SetText(need_fm);
	}

	int Cost(DATA_DB.CREW_LEVEL col, bool own)
	{
		int cost = App.db.Get<int>(DATA_DB.DT.CREW_LEVEL, col, next_level);
		// The discount is truncated to an int before it is taken off, so it rounds down; if
		// Def.CREW_BONUS_DISCOUNT were 0.1, a cost of 1005 would become 1005 - 100 = 905.
		return own ? cost - (int)(cost * Def.CREW_BONUS_DISCOUNT) : cost;
	}

	void BtnOk()
	{
		GuildWallet wallet = App.gm.m_GuildInfo.Wallet;
		App.mdm.Pop();
		// Checked in the order fame, coin, up points; only the first shortage is reported.
		if (wallet.fame < need_fm)
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_CREW_FAME));
			return;
		}
		if (wallet.silver < need_coin)
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_CREW_COIN));
			return;
		}
		if (wallet.upgradepoint < need_up)
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_CREW_UP_POINT));
			return;
		}
		App.lp.ReqCrewBonusUpgrade(bonus_id, next_level, need_up, need_fm, need_coin);
	}

	void BtnCancel()
	{
		App.mdm.Pop();
	}
}
