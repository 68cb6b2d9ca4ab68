/*
 * Screen for working on the crew's leader guardian. The outer panel shows the guardian's card and
 * the guild wallet and opens the level-up dialog; the nested GuardianOption draws the option
 * slots, opens the option-select dialog for a filled slot, and offers to reset the options for a
 * fixed coin and up-point cost. Both halves read App.gm.m_GuildInfo each time they draw, so
 * calling UpdateInfo or UpdateOption again redraws from the current guild state.
 */
using System.Collections.Generic;
using UnityEngine;

// 수호신 강화 (pnl_guild_guardian_devil_work): 리더 수호신 정보와 크루 재화, 레벨 업, 약진(옵션) 고르기/초기화
public class ScGuardianDevilWork : MonoBehaviour
{
	// 약진 슬롯 묶음 (grp_guardian_devil_option): 리더 수호신의 약진 5칸
	public class GuardianOption : MonoBehaviour
	{
		EUIImageButton btn_reset;

		void Awake()
		{
			btn_reset.AddEvent(this, "btn_option_reset", "OnBtnReset");
			// Slot buttons grp_option_1 to grp_option_5 send OnBtnOption1 to OnBtnOption5, which
			// map to list indices 0 to 4.
			for (int i = 1; i <= 5; i++)
				this.FGetComp<UIButtonMessage>("grp_option_" + i).AddEvent(gameObject, "OnBtnOption" + i);
		}

		public void InitOptionList()
		{
			List<int> options = App.gm.m_GuildInfo.leader_guardian.g_options;
			for (int i = 0; i < options.Count; i++)
			{
				string path = "grp_option_" + (i + 1);
				// An option id of 0 marks an empty slot: its icon is hidden and its text cleared.
				bool has = options[i] != 0;
				this.FGetComp<UISprite>(path + "/dspr_skill_icon").SetActiveR(has);
				this.FGetComp<UILabel>(path + "/lbl_msg").SetText(has ? App.db.GetLocale(LOCALE_DB.LT.OPTION_LOCALE, App.db.Get<int>(DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.opt_desc, options[i])) : string.Empty);
				if (has)
					AppTools.ChangeUIThumnail(this.FGetComp<UISprite>(path + "/dspr_skill_icon"), "cgd_op_" + App.db.Get<int>(DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.crew_option_icon_id, options[i]), false);
			}
		}

		void OnBtnOption1() { SelectOption(0); }
		void OnBtnOption2() { SelectOption(1); }
		void OnBtnOption3() { SelectOption(2); }
		void OnBtnOption4() { SelectOption(3); }
		void OnBtnOption5() { SelectOption(4); }

		void SelectOption(int idx)
		{
			int option_id = App.gm.m_GuildInfo.leader_guardian.g_options[idx];
			if (option_id == 0)
			{
				App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GUARDIAN_OPTION_IS_EMPTY), -40f);
				return;
			}
			// The dialog gets both the option id and its 0-based slot index.
			App.mdm.PushComp<DlgGuardianOptionSelect>("dlg_guardian_option_select", new Dictionary<string, object> { { "option_id", option_id }, { "idx", idx } }, -40f);
		}

		void OnBtnReset()
		{
			// Both costs come from Def.CREW_GUARDIAN_OPTION_INIT_COST under the keys coin and up.
			int c_coin = Def.CREW_GUARDIAN_OPTION_INIT_COST.TryGetValueEx<int>("coin");
			int c_up = Def.CREW_GUARDIAN_OPTION_INIT_COST.TryGetValueEx<int>("up");
			App.mdm.SelectGuildCost(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GUARDIAN_OPTION_INIT_MSG_1), App.db.GetLocale(LOCALE_DB.UI_LOCALE.GUARDIAN_OPTION_INIT_MSG_2), c_coin, c_up, delegate
			{
				App.mdm.Pop();
				GuildWallet wallet = App.gm.m_GuildInfo.Wallet;
				// The wallet is read after the cost dialog closes, and coin is checked before up
				// points; the request is sent only when both cover the cost.
				if (wallet.silver < c_coin)
					App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_CREW_COIN), -40f);
				else if (wallet.upgradepoint < c_up)
					App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_CREW_UP_POINT), -40f);
				else
					App.lp.ReqCrewCardOption(2, App.gm.m_GuildInfo.leader_guardian.carduid, 0, 0, c_up, c_coin);
			});
		}
	}

	public GuardianOption grp_guardian_devil_option;
	// 능력 계승 (Rcrewpreskillswap): 카드 능력 계승 화면을 쓴다
	public GuiSkillSwap grp_skill_swap;

	GoGuardianInfo pnl_card_info;
	EUIImageButton btn_back, btn_level_up;

	void Awake()
	{
		pnl_card_info = this.FGetComp<GoGuardianInfo>("pnl_mid/pnl_card_info");
		grp_guardian_devil_option = this.FGetComp<GuardianOption>("pnl_mid/grp_guardian_devil_option");
		grp_skill_swap = this.GetComp<GuiSkillSwap>("pnl_mid/grp_skill_swap");
		btn_back.AddEvent(this, "pnl_bottom/grp_button/btn_back", "OnBtnBack");
		btn_level_up.AddEvent(this, "pnl_bottom/grp_button/btn_guardian_level_up", "OnBtnLevelUp");
	}

	void Start()
	{
		UpdateInfo();
		UpdateOption();
	}

	public void UpdateInfo()
	{
		pnl_card_info.SetCard(App.gm.m_GuildInfo.leader_guardian);
		GuildWallet wallet = App.gm.m_GuildInfo.Wallet;
		this.FGetComp<UILabel>("pnl_mid/grp_guild_summon_point/lbl_summon_point").SetText(wallet.c_exp);
		this.FGetComp<UILabel>("pnl_mid/grp_guild_up/lbl_up").SetText(wallet.upgradepoint);
		this.FGetComp<UILabel>("pnl_mid/grp_guild_coin/lbl_coin").SetText(wallet.silver);
	}

	public void UpdateOption()
	{
		grp_guardian_devil_option.InitOptionList();
	}

	void OnBtnLevelUp()
	{
		// Level 40 is the cap: at 40 or above only a notice is shown.
		if (App.gm.m_GuildInfo.leader_guardian.level >= 40)
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GUARDIAN_ALREADY_LEVEL_UP), -40f);
			return;
		}
		App.mdm.PushComp<DlgGuardianLevelUp>("dlg_guardian_level_up", null, -40f);
	}

	void OnBtnBack()
	{
		App.lp.ReqCrewGExplore();
	}
}
