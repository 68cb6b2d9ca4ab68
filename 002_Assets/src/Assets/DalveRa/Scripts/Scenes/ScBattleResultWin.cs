/*
 * Shows the victory screen from App.my.dungeon.step_reward and the screen context. Awake wires OK
 * and, if the dungeon flagged a level-up, plays the level-up motion. Start shows one of four
 * groups by battle type, fills rewards, the raid-boss damage and piece or the guild point, the
 * card and the exp bar. level_up_ani blocks OnExit until the level-up dialog closes, and OnExit
 * returns by battle type.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

//-----------------------------------------------
// 전투에서 승리하였을 경우 나오는 씬 (pnl_battle_result_win): 보상, 레벨업, 돌아가기
//-----------------------------------------------
public class ScBattleResultWin : MonoBehaviour
{
	/// <summary>
	/// Every group is listed so Start can hide all but the chosen one.
	/// </summary>
	static readonly string[] GROUPS = { "grp_battle_normal", "grp_battle_raid", "grp_battle_raid_boss", "grp_battle_guild_pvp" };

	EUIImageButton btn_ok;
	bool level_up_ani = false;
	Def.BATTLE_TYPE brt;

	void Awake()
	{
		btn_ok = btn_ok.AddEvent(this, "pnl_bottom/grp_button/btn_ok", "OnExit");
		// Runs in Awake, before Start, so level_up_ani is already set by the time Start may begin
		// AutoExit.
		CheckLevelUp();
	}

	void Start()
	{
		StepReward sr = App.my.dungeon.step_reward;
		Dictionary<string, object> ctx = App.sm.PeekCTX();
		brt = sr.brt;

		string grp;
		switch (brt)
		{
		case Def.BATTLE_TYPE.RAID: grp = "grp_battle_raid"; break;
		case Def.BATTLE_TYPE.B_RAID:
		case Def.BATTLE_TYPE.G_BATTLE:
		case Def.BATTLE_TYPE.GUILD_RAID:
		case Def.BATTLE_TYPE.GUILD_PVP_SUHO: grp = "grp_battle_raid_boss"; break;
		case Def.BATTLE_TYPE.GUILD_PVP_MEMBER: grp = "grp_battle_guild_pvp"; break;
		default: grp = "grp_battle_normal"; break;
		}
		foreach (string g in GROUPS)
		{
			this.GetGobj("pnl_mid/" + g).SetActiveR(g == grp);
		}

		string path = "pnl_mid/" + grp + "/";
		this.FGetComp<UILabel>(path + "grp_coin/lbl_coin").SetText(sr.goods.coin);
		this.FGetComp<UILabel>(path + "grp_exp/lbl_exp").SetText(sr.goods.exp);
		this.FGetComp<UILabel>(path + "grp_fp/lbl_fp").SetText(sr.goods.fp);
		AppTools.ChangeDungeonBG(this.FGetComp<UISprite>(path + "dspr_bg"), App.my.dungeon.dungeon_id);

		// The card comes from ctx "card" when present. The raid-boss branch replaces it with the
		// event reward card, or with null when event_raid_reward is 0.
		Card card = ctx.ContainsKey("card") ? (Card)ctx["card"] : null;
		if (grp == "grp_battle_raid_boss")
		{
			this.FGetComp<UILabel>(path + "lbl_damage_num").SetText(ctx.Get<long>("total_damage"));
			this.FGetComp<UILabel>(path + "lbl_hit_num").SetText(ctx.Get<int>("all_hits"));

			int piece_id = ctx.Get<int>("piece_id");
			UISprite dspr_card_piece = this.FGetComp<UISprite>(path + "dspr_card_piece");
			dspr_card_piece.SetActiveR(piece_id != 0);
			if (piece_id != 0)
			{
				AppTools.ChangeUISpriteAtlas(dspr_card_piece, "Dalvera/UI/ui_raid", "piece_" + piece_id);
			}

			int event_raid_reward = ctx.Get<int>("event_raid_reward");
			card = event_raid_reward != 0 ? new Card(event_raid_reward) : null;

			if (ctx.Get<int>("complete_piece") == 1)
			{
				App.mdm.Reward(-40);
			}
		}
		else if (grp == "grp_battle_guild_pvp")
		{
			this.FGetComp<UILabel>(path + "grp_point/lbl_point").SetText(sr.goods.c_p);
		}

		GoCard go_card = this.FGetComp<GoCard>(path + "dlg_card_front");
		go_card.SetActiveR(card != null);
		if (card != null)
		{
			go_card.SetCard(card, Def.SPRITE_SUBSET._card, false);
		}

		UpdateExp();

		// Under auto progress the screen leaves after one second, but AutoExit first waits frame
		// by frame until level_up_ani clears.
		if (App.my.dungeon.auto_progress != DUNGEON.AutoProgress.NONE)
		{
			StartCoroutine(AutoExit(1.0f));
		}
	}

	IEnumerator AutoExit(float time)
	{
		yield return new WaitForSeconds(time);
		while (level_up_ani)
		{
			yield return null;
		}
		OnExit();
	}

	/// <summary>
	/// Shows progress within the current level. Example: min 100, max 200, exp 150 gives gap 50 and
	/// percent 0.5, so the labels read 50% and " 50". At max level, or with nothing left to gain,
	/// the bar and labels show 0.
	/// </summary>
	void UpdateExp()
	{
		UserInfo ui = App.my.user_info;
		int exp = ui.Get_exp();
		int lvl = App.fn.GetLevelFromExp(ui.Get_lvl(), exp);
		int exp_min = App.fn.GetMinExp(lvl);
		int range = App.fn.GetMaxExp(lvl) - exp_min;
		int gap = exp - exp_min;
		bool has_next = lvl < ui.Get_MAX_LEVEL() && range - gap > 0;
		float percent = has_next ? (float)gap / range : 0f;

		this.FGetComp<UISlider>("pnl_mid/grp_detail_info_top/pgb_exp").sliderValue = percent;
		this.FGetComp<UILabel>("pnl_mid/grp_detail_info_top/lbl_exp_percent").SetText(string.Format("{0}%", Math.Truncate(percent * 100f)));
		this.FGetComp<UILabel>("pnl_mid/grp_detail_info_top/lbl_exp").SetText(has_next ? string.Format("{0,3}", range - gap) : "0");
	}

	void OnExit()
	{
		// Does nothing while the level-up motion or dialog is up.
		if (level_up_ani)
			return;

		switch (brt)
		{
		case Def.BATTLE_TYPE.RAID:
			// A raid entered from the raid list clears the flag and the dungeon, then asks for the
			// boss list. Other raids return to the dungeon screen.
			if (App.my.dungeon.is_ent_raid)
			{
				// 레이드 목록에서 들어온 전투
				App.my.dungeon.is_ent_raid = false;
				App.lp.ReqRaidBossList(true);
				App.my.dungeon = null;
			}
			else
			{
				App.sm.PopUntil("pnl_dungeon");
			}
			break;
		case Def.BATTLE_TYPE.B_RAID:
			App.lp.ReqGlobalRaidInfo(20);
			break;
		case Def.BATTLE_TYPE.GUILD_RAID:
			App.lp.ReqCrewRaidInfo();
			break;
		case Def.BATTLE_TYPE.G_BATTLE:
			App.sm.PopUntil("pnl_guild_guardian_devil");
			break;
		default:
			App.sm.PopUntil("pnl_dungeon");
			break;
		}
	}

	// ▶레블업 체크
	void CheckLevelUp()
	{
		if (!App.my.dungeon.is_levelup)
			return;

		int lvl = App.my.user_info.Get_lvl();
		int exp = App.my.user_info.Get_exp();
		int next_lvl = lvl;
		// Climbs while exp reaches the next level's USER_EXP threshold, below MAX_LEVEL. Example:
		// level 5, exp 900, thresholds 500 for 6, 800 for 7 and 1200 for 8 gives next_lvl 7.
		while (next_lvl < App.my.user_info.Get_MAX_LEVEL() && exp >= App.db.Get<int>(DATA_DB.DT.USER_EXP, DATA_DB.USER_EXP.user_exp, next_lvl + 1))
		{
			next_lvl++;
		}

		App.acm.CheckAchieve(Def.ACHIEVE_CLEAR_TYPE.ACHIEVE_LV, -1, 1);
		level_up_ani = true;

		Animan ani = App.prefab.InstantiatePrefab("Motion/ani_level_up").FGetComp<Animan>();
		ani.PlayAnimation("ani_level_up", false, false);
		// The callback opens the level-up dialog, whose close clears level_up_ani. It then applies
		// the new level, redraws the exp bar and clears is_levelup so the check does not repeat.
		ani.AddCallBack(delegate()
		{
			App.sound.Play(Def.SOUND.se_levelup);
			Vector3 v = ani.transform.localPosition;
			v.z = -110.0f;
			ani.transform.localPosition = v;

			DlgComp dlg_comp = App.mdm.PushTouchScreen("dlg_level_up");
			dlg_comp.AddOutEndEvent(delegate() { level_up_ani = false; });
			dlg_comp.gameObject.FGetComp<GoAniLevelUp>().Levelup(lvl, next_lvl);

			App.my.ApplyLevelUp(next_lvl);
			UpdateExp();
			App.my.dungeon.is_levelup = false;
		});
	}
}
